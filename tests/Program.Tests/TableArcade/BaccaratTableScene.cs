using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CybeTra;
using CybeTra.Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Program.Tests.TableArcade
{
    /// <summary>
    /// The landscape baccarat game under the lobby's host: what the game's bundle starts with (the game, its data manager and
    /// music on one object, which the game keeps once the host initializes it), the baccarat lobby (Baccarat_LobbyMainView, its
    /// controller and table list), and the table's scene that the lobby loads once its play button has joined a table
    /// (Baccarat_GameController and Landscape_GameMainView with every view it hands the table on to). The views' own scene
    /// data (objects, texts, images, buttons, animators) is filled in as a scene holds it: each empty serialized object field
    /// gets an object of its own, each array eight (a scoreboard road its cells with their pair marks), each sprite and
    /// sound one, each view field the scene's view. The card view's animator plays the deal's clips, whose events go on with it.
    /// </summary>
    class BaccaratTableScene
    {
        /// <summary>The scene the lobby loads for a table.</summary>
        const string TableScene = "SM_TB_Baccarat_Game";
        /// <summary>
        /// Starts as the lobby's kit and is replaced by the table's kit once the table scene loads.
        /// </summary>
        SceneKit kit = new SceneKit("SM_TB_Baccarat_Lobby");
        public Landscape_GameMainView main;
        readonly Dictionary<Type, Component> views = new Dictionary<Type, Component>();

        public BaccaratTableScene(global::GameServer.GameHost host, string player)
        {
            SceneKit.Host(host, player, "baccarat");
            var game = new GameObject("BaccaratGame");
            // Kept inactive while its components go on, so their Awake runs only at
            // SetActive(true), with all of them present.
            game.SetActive(false);
            game.AddComponent<GameImpl>();
            game.AddComponent<Baccarat_DataManager>();
            Fill(game.AddComponent<CybeTra.Sound.Baccarat_MusicController>(), game);
            View<CybeTra.Sound.Baccarat_SfxController>();
            View<CybeTra.Lobby.Baccarat_LobbyMainView>();
            TestKit.Set(View<CybeTra.Lobby.Baccarat_LobbyTableListView>(), "tableListColumn", Prefab<CybeTra.Lobby.Baccarat_LobbyTabView>());
            // Subscribed before the lobby can load the table scene, so that load is never missed.
            SceneManager.sceneLoaded += OpenTable;
            game.SetActive(true);
            kit.Start();
        }

        /// <summary>The lobby's play buttons, one a table of the list the server sent.</summary>
        public Button[] PlayButtons => ((GameObject)TestKit.Get<object>(View<CybeTra.Lobby.Baccarat_LobbyTableListView>(), "tableListParent")).GetComponentsInChildren<CybeTra.Lobby.Baccarat_LobbyTabView>()
            .Select(tab => ((GameObject)TestKit.Get<object>(tab, "playButton")).GetComponent<Button>()).ToArray();

        /// <summary>The lobby's play button of the first table: the table joined, its scene loaded, its round open for bets.</summary>
        public Landscape_BetView Join()
        {
            // The play buttons appear only once the server's table list has arrived.
            TestKit.Pump(() => PlayButtons.Length > 0);
            // Sent as a pointer click through the event system, the way a real tap reaches the
            // button.
            ExecuteEvents.Execute(PlayButtons[0].gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            // OpenTable turns the bet glow off, so seeing it on means the table's round has
            // opened.
            TestKit.Pump(() => main != null && ((GameObject)TestKit.Get<object>(View<Landscape_BetView>(), "betGlowObject")).activeSelf);
            return View<Landscape_BetView>();
        }

        /// <summary>The table's scene, loaded by the lobby: its controller registers with the data manager, which hands it the table.</summary>
        void OpenTable(Scene scene, LoadSceneMode mode)
        {
            // sceneLoaded fires for every scene. Only the table scene is built here.
            if (scene.name != TableScene) return;
            // Unsubscribed so a later load of the table scene does not rebuild it.
            SceneManager.sceneLoaded -= OpenTable;
            // Cleared so the table's views are made under the table's kit rather than reused from
            // the lobby.
            views.Clear();
            kit = new SceneKit(TableScene);
            var controller = kit.Add<Baccarat_GameController>("Controller");
            // Registered before any view is filled, so a field of the controller's type gets this
            // controller.
            views[typeof(Baccarat_GameController)] = controller;
            main = View<Landscape_GameMainView>();
            // The controller is added without Fill, so its main view is set by hand.
            controller.landscapeMainView = main;
            // the prefabs the lists copy: the more-tables rows (a table's lobby tab) and the player list's row
            TestKit.Set(View<Landscape_MoreTableView>(), "tableListColumn", new[] { Prefab<Baccarat_GameLobbyTabView>(), Prefab<Baccarat_GameLobbyTabView>() });
            TestKit.Set(View<Landscape_PlayerListManager>(), "sidePlayer", Prefab<Landscape_PlayerListView>());
            ((GameObject)TestKit.Get<object>(View<Landscape_BetView>(), "betGlowObject")).SetActive(false);   // the bet glow off until a round opens
            TestKit.Set(View<Landscape_IdleView>(), "timerText", new[] { Thing("Timer0", main.gameObject), Thing("Timer1", main.gameObject) });
            // the deal's clips on the card view: cards dealt and flipped, each side's points, the pair check; the third cards
            var cards = View<Landscape_CardView>();
            foreach (string points in new[] { "playerAmtObj", "bankerAmtObj" }) Thing("AmtText", (GameObject)TestKit.Get<object>(cards, points));
            var voice = TestKit.Get<CybeTra.Sound.VoicePack>(View<CybeTra.Sound.Baccarat_SfxController>(), "numberPacks");   // the points' voices: 0 to 9, natural 8 and 9
            // Twelve clips, numbers 0 to 11. Each is 4410 samples at 44100 Hz, 0.1 s mono.
            voice.englishClip = voice.chineseClip = Enumerable.Range(0, 12).Select(n => AudioClip.Create("Number" + n, 4410, 1, 44100, false)).ToArray();
            Animator dealer = cards.GetComponent<Animator>();
            TestKit.Set(cards, "cardAnimator", dealer);
            // A 1 s clip firing the card, the slide and the check at 0.2, 0.4 and 0.8 s.
            AnimationClip Third(string name, string card, string check) => SceneKit.Clip(name, 1, (card, 0.2f), ("ExtraCardSlide", 0.4f), (check, 0.8f));
            dealer.runtimeAnimatorController = SceneKit.Clips(
                SceneKit.Clip("ShuffleCardAnimation", 2, ("CardFlip", 0.25f), ("SlidePlayer", 0.5f), ("PlayerCheck", 0.75f), ("SlideBanker", 1), ("BankerCheck", 1.25f), ("CheckPair", 2)),
                Third("PlayerExtraCardAnimation", "PlayerExtraCard", "PlayerExtraCheck"),
                Third("BankerWithoutPlayerExtraCardAnimation", "BankerExtraCard", "BankerExtraCheck"),
                Third("BankerWithPlayerExtraCardAnimation", "BankerExtraCard", "BankerExtraCheck"));
            kit.Start();
        }

        GameObject Prefab<T>() where T : Component
        {
            GameObject go = Thing(typeof(T).Name, kit.root);
            Fill(go.AddComponent<T>(), go);
            return go;
        }

        public T View<T>() where T : Component => (T)View(typeof(T));

        Component View(Type type)
        {
            // There is one view per type, so every field and lookup of that type shares it.
            if (views.TryGetValue(type, out Component view)) return view;
            GameObject go = kit.Child(type.Name);
            // The Animator goes on first, so it is already there when the view awakes and when its
            // animator is looked up.
            go.AddComponent<Animator>();
            // Registered before Fill, so a field referring back to this type gets this view
            // instead of recursing.
            views[type] = view = go.AddComponent(type);
            Fill(view, view.gameObject);
            return view;
        }

        void Fill(object target, GameObject owner)
        {
            // Walks the base types only while they are the game's own. Unity's base classes are
            // left alone.
            for (Type t = target.GetType(); t != null && t.Assembly == typeof(Baccarat_DataManager).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only public or [SerializeField] fields are filled, and only while null, so
                    // values already set are kept.
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(target) != null) continue;
                    object value = Make(f.FieldType, f.Name, owner);
                    if (value != null) f.SetValue(target, value);
                }
        }

        object Make(Type type, string name, GameObject owner)
        {
            if (type == typeof(GameObject)) return Thing(name, owner);
            if (type == typeof(AudioClip)) return AudioClip.Create(name, 4410, 1, 44100, false);
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            if (typeof(Component).IsAssignableFrom(type))
            {
                // The game's own component types resolve to the scene's shared view. Portrait ones
                // stay null.
                if (type.Assembly == typeof(Baccarat_DataManager).Assembly) return type.Name.StartsWith("Portrait") ? null : View(type);
                // An abstract component type cannot be added, so the field is left null.
                if (type.IsAbstract) return null;
                GameObject go = Thing(name, owner);
                // The object may already carry the type, so it is reused instead of added twice.
                return go.GetComponent(type) ?? go.AddComponent(type);
            }
            // Null for a non-array, but it is used only after IsArray has passed.
            Type element = type.GetElementType();
            if (type.IsArray && (element == typeof(GameObject) || element == typeof(AudioClip) || element == typeof(Sprite)
                || typeof(Component).IsAssignableFrom(element) || Serialized(element)))
            {
                // Road fields get their road's cell count, with pair marks. Other fitting arrays
                // get eight elements.
                bool road = Roads.TryGetValue(name, out int cells) && element == typeof(GameObject);
                var array = Array.CreateInstance(element, road ? cells : 8);
                for (int i = 0; i < array.Length; i++) array.SetValue(road ? Cell(name + i, owner) : Make(element, name + i, owner), i);
                return array;
            }
            // Any other array is left empty, not null.
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (Serialized(type))
            {
                // A plain serialized class is built with its parameterless constructor and filled
                // in turn.
                object value = Activator.CreateInstance(type);
                Fill(value, owner);
                return value;
            }
            return null;
        }

        /// <summary>A plain class of the scripts held in a serialized field, which the scene holds filled in.</summary>
        static bool Serialized(Type type) =>
            type.IsClass && type.GetConstructor(Type.EmptyTypes) != null && type.Assembly == typeof(Baccarat_DataManager).Assembly && !typeof(UnityEngine.Object).IsAssignableFrom(type);

        /// <summary>The scoreboards' roads and their cells: fifteen columns of six, the eye roads six of six.</summary>
        static readonly Dictionary<string, int> Roads = new Dictionary<string, int>
        {
            ["pearlColumn"] = 90, ["bigRoadColumn"] = 90, ["bigEyesColumn"] = 36, ["smallEyesColumn"] = 36, ["ccEyesColumn"] = 36,
        };

        /// <summary>A road cell of the scoreboard: an image with its pair marks.</summary>
        GameObject Cell(string name, GameObject owner)
        {
            GameObject cell = kit.Add<Image>(name, owner).gameObject, pairs = kit.Child("PairContent", cell);
            kit.Child("PlayerPair", pairs);
            kit.Child("BankerPair", pairs);
            return cell;
        }

        /// <summary>A scene object: a text, an image, a button, an animator and a localized label, a bar (…Bar) a scroll bar; and a child with an animator.</summary>
        GameObject Thing(string name, GameObject owner)
        {
            GameObject go = kit.Child(name, owner);
            // Every component a scene field might look up is put on, so GetComponent finds each
            // one.
            go.AddComponent<Text>(); go.AddComponent<Image>(); go.AddComponent<Button>(); go.AddComponent<Animator>(); go.AddComponent<WelleNia.Localization.UILocalization>();
            if (name.EndsWith("Bar")) go.AddComponent<Scrollbar>();
            // The Content child covers views that animate a child object.
            kit.Child("Content", go).AddComponent<Animator>();
            return go;
        }
    }
}
