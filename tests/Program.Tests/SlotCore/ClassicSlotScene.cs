using System;
using System.Collections.Generic;
using System.Reflection;
using DrataVik.StarterPack.Net;
using Integrate;
using UnityEngine;
using UnityEngine.Audio;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using Scene = Program.Tests.SlotUI.SlotMachineScene;

namespace Program.Tests.SlotCore
{
    /// <summary>
    /// A classic slot room's scene, as Unity would load it, set in code: room 201 (SlotRoom201LuckyAngler on
    /// SlotMachineDragon, 5 reels × 3 rows, 25 lines) with its ReelSpinManager, ReelsLineManager and big win on the root, five
    /// ReelManagers of four SlotIconManager symbols each (three rows and one above), the play bar, the free-spin bar,
    /// the top bar with its setting and help panels, the pop-ups, the audio managers and the lobby's AdaptiveGameManager
    /// with the game login's URL and ticket. Serialized fields are filled as the scene's objects fill them.
    /// </summary>
    /// A room's own classes (its RoomNNNN spin, reel and line managers, play and free-spin bars) take the classic ones' places through <see cref="Parts"/>.
    internal sealed class ClassicSlotScene
    {
        public readonly List<string> Exceptions = new List<string>();
        public readonly GameObject Root;
        public readonly SlotMachineCore Room;
        public readonly ReelSpinManager Spin;
        public readonly ReelsLineManager Lines;
        public readonly ReelManager[] Reels = new ReelManager[5];
        public readonly GameAudioManager Audio;
        public readonly Component BigWin;
        public readonly SM_PlayControllerManager Play;
        public readonly AudioMixer Mixer = new AudioMixer();
        readonly Transform scene;
        readonly tk2dSpriteCollectionData symbols;

        public ClassicSlotScene(string gameServiceUrl, string ticket) : this(gameServiceUrl, ticket, new Parts()) { }

        /// <summary>A room's own classes where they stand in for the classic ones.</summary>
        public sealed class Parts
        {
            public Type Room = typeof(SlotRoom201LuckyAngler), Spin = typeof(ReelSpinManager), Reel = typeof(ReelManager), Lines = typeof(ReelsLineManager);
            public Type Play = typeof(SM_PlayControllerManager), FreeSpin = typeof(SM_FreeSpinControllerManager), BigWin = typeof(ValbeTia.SlotMachine.CustomBigWin.CustomBigWinRoom2800);
            public Type Audio = typeof(GameAudioManager), PopUps = typeof(PopUpManagerV1);
            public Type[] Extra = new Type[0];
            /// <summary>What the room's own scene holds beyond the others, set once the scene is wired.</summary>
            public Action<ClassicSlotScene> Setup = scene => { };
            public int Rows = 3;
        }

        public ClassicSlotScene(string gameServiceUrl, string ticket, Parts parts)
        {
            EngineLoop.Reset();
            Application.logMessageReceived += (text, trace, type) => { if (type == LogType.Exception) Exceptions.Add(text + "\n" + trace); };
            var game = new GameObject("AdaptiveGameManager").AddComponent<AdaptiveGameManager>();
            game.LoginGameUrl = gameServiceUrl;
            game.LoginGameToken = ticket;
            game.CurrentRunningGameData = new GameData { gameId = "201" };

            scene = new GameObject("Scene").transform;
            scene.gameObject.SetActive(false);
            Child(scene, "Main Camera").AddComponent<Camera>().tag = "MainCamera";
            Child(scene, "FadeBackground").AddComponent<tk2dSprite>(); // found by name
            Root = new GameObject(parts.Room.Name);
            Root.transform.SetParent(scene);
            Room = (SlotMachineCore)Root.AddComponent(parts.Room);
            Spin = (ReelSpinManager)Root.AddComponent(parts.Spin);
            Lines = (ReelsLineManager)Root.AddComponent(parts.Lines);
            Spin.slotdata = new SlotData();
            Spin.slotReelsObject = new GameObject[5];
            symbols = Child(scene, "SymbolCollection").AddComponent<tk2dSpriteCollectionData>();
            symbols.spriteDefinitions = new[] { new tk2dSpriteDefinition { name = "101" } };
            for (int c = 0; c < 5; c++)
            {
                var reel = new GameObject("reel" + (c + 1));
                reel.transform.SetParent(scene);
                Reels[c] = (ReelManager)reel.AddComponent(parts.Reel);
                Reels[c].slotReels = new GameObject[parts.Rows + 1];
                for (int r = 0; r <= parts.Rows; r++)
                {
                    var icon = new GameObject("icon" + r);
                    icon.transform.SetParent(reel.transform);
                    icon.AddComponent<tk2dSprite>().SetSprite(symbols, 0);
                    icon.AddComponent<tk2dSpriteAnimator>();
                    icon.AddComponent<SlotIconManager>();
                    Reels[c].slotReels[r] = icon;
                }
                Spin.slotReelsObject[c] = reel;
            }
            BigWin = Child(Root.transform, "BigWin").AddComponent(parts.BigWin);
            Lines.reelsLine = new GameObject[26];
            Lines.reelsSymbols = new GameObject[0];
            for (int l = 0; l < Lines.reelsLine.Length; l++) Lines.reelsLine[l] = Child(Root.transform, "line" + l);

            Audio = (GameAudioManager)Child(scene, "GameAudioManager").AddComponent(parts.Audio);
            Audio.asReels = new AudioSource[5];
            for (int c = 0; c < 5; c++) Audio.asReels[c] = Child(Audio.transform, "asReel" + c).AddComponent<AudioSource>();
            Add<SM_AudioManager>("SM_AudioManager");
            Play = (SM_PlayControllerManager)Child(scene, "PlayModeContent").AddComponent(parts.Play);
            Play.autoSpinOptions = new GameObject[Play.autoSpinValues.Length];
            for (int i = 0; i < Play.autoSpinOptions.Length; i++)
            {
                Play.autoSpinOptions[i] = Child(Play.transform, "autoSpin" + Play.autoSpinValues[i]);
                Play.autoSpinOptions[i].AddComponent<tk2dUIItem>();
                Play.autoSpinOptions[i].AddComponent<tk2dSprite>().SetSprite(symbols, 0);
                Child(Play.autoSpinOptions[i].transform, "TitleSpin").AddComponent<EasyFontTextMesh>();
            }
            Add<SM_ControlPanel>("ControlPanel");
            Child(scene, "FreeSpinController").AddComponent(parts.FreeSpin);
            Add<SM_FreeSpinManager>("FreeSpinMode");
            Add<SM_SettingManager>("SettingContent");
            Add<HelpManagerV1>("HelpContent");
            var topBar = Add<SM_TopUIBarManager>("TopBar");
            var mask = Child(topBar.transform, "TransparentMask"); // the Resources prefab the top bar loads
            mask.AddComponent<tk2dUIItem>();
            TestKit.Set(topBar, "goTransparentMask", mask);
            Child(scene, "PopUpManager").AddComponent(parts.PopUps);
            foreach (Type extra in parts.Extra) Child(scene, extra.Name).AddComponent(extra);
            Add<ErrorMessageManager>("ErrorMessageManager");
            Add<LoadingIndicatorManager>("LoadingIndicator");
            foreach (FieldInfo f in Fields(Room)) // the room's big win on the object it names
                if (f.Name == "bigWinContent" && f.FieldType == typeof(GameObject)) f.SetValue(Room, BigWin.gameObject);
            foreach (FieldInfo f in Fields(Room)) // the room's feature games wait inactive in the scene until they start
                if (f.Name.Contains("jackpotGame") && f.GetValue(Room) == null && typeof(Component).IsAssignableFrom(f.FieldType))
                {
                    GameObject feature = Child(Root.transform, f.Name);
                    feature.SetActive(false);
                    f.SetValue(Room, feature.AddComponent(f.FieldType));
                }
            foreach (FieldInfo f in Fields(Room)) // a frame over each reel for its climax
                if (f.FieldType == typeof(GameObject[]) && f.Name.ToLowerInvariant().Contains("reel") && f.GetValue(Room) == null)
                {
                    var frames = new GameObject[5];
                    for (int c = 0; c < 5; c++) frames[c] = Child(Root.transform, f.Name + c);
                    f.SetValue(Room, frames);
                }
            if (Lines is LineManagerV3 v3) // the coins won shown on the line, a text at each reel's row
            {
                v3.payout = new LineManagerV3.PayoutInfoV2 { payoutReel = new LineManagerV3.PayoutInfoV2.PayoutReel[5] };
                for (int c = 0; c < 5; c++)
                {
                    v3.payout.payoutReel[c] = new LineManagerV3.PayoutInfoV2.PayoutReel { textPayout = new GameObject[parts.Rows] };
                    for (int r = 0; r < parts.Rows; r++) (v3.payout.payoutReel[c].textPayout[r] = Child(Root.transform, "payout" + c + r)).AddComponent<EasyFontTextMesh>();
                }
            }
            var wired = new HashSet<MonoBehaviour>();
            for (bool more = true; more; )
            {
                more = false;
                foreach (MonoBehaviour component in scene.GetComponentsInChildren<MonoBehaviour>(true))
                    if (wired.Add(component)) { Wire(component, component.transform); more = true; }
            }
            parts.Setup(this);
            foreach (FieldInfo f in Fields(BigWin)) if (f.FieldType == typeof(GameObject)) ((GameObject)f.GetValue(BigWin)).AddComponent<Animator>();
        }

        /// <summary>Opens the room: Awake, OnEnable and Start run, the room logs in.</summary>
        public void Open() => scene.gameObject.SetActive(true);

        /// <summary>True while no script has thrown; the first fault fails the test with its trace.</summary>
        public bool NoFault()
        {
            Xunit.Assert.True(Exceptions.Count == 0, string.Join("\n", Exceptions));
            return true;
        }

        T Add<T>(string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(scene);
            return go.AddComponent<T>();
        }

        static IEnumerable<FieldInfo> Fields(object target)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)))) yield return f;
        }

        internal static GameObject Child(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            return go;
        }

        /// <summary>count objects named name0, name1 ... under the scene's root, each with the components given.</summary>
        internal static GameObject[] Objects(ClassicSlotScene scene, string name, int count, params Type[] components)
        {
            var objects = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                objects[i] = Child(scene.Root.transform, name + i);
                foreach (Type c in components) objects[i].AddComponent(c);
            }
            return objects;
        }

        /// <summary>Fills the serialized fields a scene fills: components, objects (texts, buttons, sprites), clips and mixer groups.</summary>
        void Wire(object target, Transform holder, int depth = 0)
        {
            foreach (FieldInfo f in Fields(target))
                if (typeof(Component).IsAssignableFrom(f.FieldType) && f.GetValue(target) == null && scene.GetComponentInChildren(f.FieldType, true) is Component found)
                    f.SetValue(target, found);
            Scene.Fill(target, holder, true);
            if (depth > 3) return;
            foreach (FieldInfo f in Fields(target))
                {
                    object value = f.GetValue(target);
                    if (f.FieldType == typeof(GameObject) && value == null)
                    {
                        GameObject go = Child(holder, f.Name);
                        string n = f.Name.ToLowerInvariant();
                        if (n.Contains("text") || n.Contains("title") || n.Contains("count") || n.Contains("value")) { go.AddComponent<EasyFontTextMesh>(); go.AddComponent<tk2dTextMesh>(); go.AddComponent<UnityEngine.UI.Text>(); go.AddComponent<tk2dSprite>().SetSprite(symbols, 0); }
                        else if (n.Contains("button") || n.Contains("btn") || n.Contains("toggle")) { go.AddComponent<tk2dSprite>().SetSprite(symbols, 0); go.AddComponent<tk2dUIItem>(); Child(go.transform, "Toggle"); Child(go.transform, "Label").AddComponent<EasyFontTextMesh>(); }
                        else { go.AddComponent<tk2dSprite>().SetSprite(symbols, 0); go.AddComponent<tk2dSpriteAnimator>(); }
                        f.SetValue(target, go);
                    }
                    else if (f.FieldType == typeof(AudioClip) && value == null) f.SetValue(target, AudioClip.Create(f.Name, 4410, 1, 44100, false));
                    else if (f.FieldType == typeof(AudioClip[]) && (value == null || ((AudioClip[])value).Length == 0))
                        f.SetValue(target, new[] { AudioClip.Create(f.Name, 4410, 1, 44100, false) });
                    else if (f.FieldType == typeof(AudioMixer) && value == null) f.SetValue(target, Mixer);
                    else if (f.FieldType == typeof(AudioMixerGroup) && value == null) f.SetValue(target, Mixer.FindMatchingGroups(f.Name)[0]);
                    else if (value != null && !f.FieldType.IsValueType && f.FieldType.IsSerializable && !(value is UnityEngine.Object) && !(value is System.Collections.IEnumerable))
                        Wire(value, holder, depth + 1);
                }
        }
    }
}
