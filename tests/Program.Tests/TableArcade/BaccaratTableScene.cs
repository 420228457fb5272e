using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CybeTra;
using CybeTra.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Program.Tests.TableArcade
{
    /// <summary>
    /// The landscape baccarat table: data manager, Baccarat_GameController and Landscape_GameMainView with every view it
    /// hands the table on to. The views' own scene data (objects, texts, images, buttons, animators) is filled in as a scene
    /// holds it: each empty serialized object field gets an object of its own, each array eight (a scoreboard road ninety cells), each sprite and sound one, each view field the table's view.
    /// </summary>
    class BaccaratTableScene
    {
        SceneKit kit = new SceneKit("Lobby");
        public readonly GameImpl game;
        public readonly Baccarat_DataManager data;
        public Landscape_GameMainView main;
        readonly Dictionary<Type, Component> views = new Dictionary<Type, Component>();

        /// <summary>What the lobby leaves running when the table opens: the game helper, the game, its data manager and music.</summary>
        public BaccaratTableScene()
        {
            var helper = kit.Add<DrataVik.StarterPack.SampleGameHelper>("GameMetadata");
            helper.gameObject.tag = "GameMetadata";
            game = kit.Add<GameImpl>("GameImpl");
            data = kit.Add<Baccarat_DataManager>("DataManager");
            View<CybeTra.Sound.Baccarat_MusicController>();
            kit.Start();
        }

        /// <summary>The table's scene, loaded once the game is connected: its controller registers with the data manager.</summary>
        public void OpenTable()
        {
            kit = new SceneKit("BaccaratTable");
            var controller = kit.Add<Baccarat_GameController>("Controller");
            main = View<Landscape_GameMainView>();
            controller.landscapeMainView = main;
            // the prefabs the lists copy: the more-tables rows (a table's lobby tab) and the player list's row
            TestKit.Set(View<Landscape_MoreTableView>(), "tableListColumn", new[] { Prefab<Baccarat_GameLobbyTabView>(), Prefab<Baccarat_GameLobbyTabView>() });
            TestKit.Set(View<Landscape_PlayerListManager>(), "sidePlayer", Prefab<Landscape_PlayerListView>());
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
            if (views.TryGetValue(type, out Component view)) return view;
            GameObject go = kit.Child(type.Name);
            go.AddComponent<Animator>();
            views[type] = view = go.AddComponent(type);
            Fill(view, view.gameObject);
            return view;
        }

        void Fill(object target, GameObject owner)
        {
            for (Type t = target.GetType(); t != null && t.Assembly == typeof(Baccarat_DataManager).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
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
                if (type.Assembly == typeof(Baccarat_DataManager).Assembly) return type.Name.StartsWith("Portrait") ? null : View(type);
                if (type.IsAbstract) return null;
                GameObject go = Thing(name, owner);
                return go.GetComponent(type) ?? go.AddComponent(type);
            }
            Type element = type.GetElementType();
            if (type.IsArray && (element == typeof(GameObject) || element == typeof(AudioClip) || element == typeof(Sprite)
                || typeof(Component).IsAssignableFrom(element) || Serialized(element)))
            {
                int count = name.EndsWith("Column") ? 90 : 8;   // the scoreboard's road cells
                var array = Array.CreateInstance(element, count);
                for (int i = 0; i < count; i++) array.SetValue(Make(element, name + i, owner), i);
                return array;
            }
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (Serialized(type))
            {
                object value = Activator.CreateInstance(type);
                Fill(value, owner);
                return value;
            }
            return null;
        }

        /// <summary>A plain class of the scripts held in a serialized field, which the scene holds filled in.</summary>
        static bool Serialized(Type type) =>
            type.IsClass && type.GetConstructor(Type.EmptyTypes) != null && type.Assembly == typeof(Baccarat_DataManager).Assembly && !typeof(UnityEngine.Object).IsAssignableFrom(type);

        /// <summary>A scene object: a text, an image, a button, an animator, a scroll bar and a localized label, and a child with a text, an image and an animator.</summary>
        GameObject Thing(string name, GameObject owner)
        {
            GameObject go = kit.Child(name, owner);
            go.AddComponent<Text>(); go.AddComponent<Image>(); go.AddComponent<Button>(); go.AddComponent<Animator>(); go.AddComponent<Scrollbar>(); go.AddComponent<WelleNia.Localization.UILocalization>();
            GameObject child = kit.Child("Content", go);
            child.AddComponent<Text>(); child.AddComponent<Image>(); child.AddComponent<Animator>();
            return go;
        }
    }
}
