using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Integrate;
using UnityEngine;
using UnityEngine.UI;
using DrataVik.StarterPack.Net;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;
using static Program.Tests.TestKit;

namespace Program.Tests.Global
{
    /// <summary>
    /// Stands for the objects of a classic slot room's scene that its games find (the lobby's game helper with the
    /// room's id, the room's managers), under an inactive root. Serialized fields are filled as the scene fills them:
    /// a GameObject field gets a child holding the components that the scene's objects carry (tk2d button, sprite and
    /// text, UI image, text, canvas group), a component field a child with that component, arrays empty.
    /// Logged exceptions are collected.
    /// </summary>
    internal sealed class ClassicSlotScene : IDisposable
    {
        static readonly Type[] ObjectKit = { typeof(RectTransform), typeof(tk2dUIItem), typeof(tk2dSprite), typeof(tk2dTextMesh), typeof(Image), typeof(CanvasGroup), typeof(EasyFontTextMesh) };

        public readonly List<string> Exceptions = new List<string>();
        public readonly GameObject Root;
        public readonly AdaptiveGameManager GameManager;

        public readonly global::GameServer.GameHost Server;
        public SpinManager Spin;
        public SlotMachineCore Machine;

        /// <summary>The room's objects; the game server stand-in on loopback, the player's session open on it.</summary>
        public ClassicSlotScene(string gameId)
        {
            Server = GameServer.Loopback.Start();
            Application.logMessageReceived += (text, trace, type) => { if (type == LogType.Exception) Exceptions.Add(text + "\n" + trace); };
            GameManager = Shell.Stucture.Singleton<AdaptiveGameManager>.Instance;
            GameManager.CurrentRunningGameData = new GameData { gameId = gameId };
            GameManager.LoginGameUrl = BaseConnector.GameServiceUrl = BaseConnector.ServerUrl + "/SlotService/";
            Root = new GameObject("Room" + gameId);
            Root.SetActive(false);
            Child("Main Camera", Root).AddComponent<Camera>().tag = "MainCamera";
        }

        /// <summary>The classic room's managers: the machine (its spin manager and room root), audio, play bar, help, settings, top bar.</summary>
        public ClassicSlotScene Room<TSpin, TMachine>() where TSpin : SpinManager where TMachine : SlotMachineCore => Room<TSpin, TMachine, GameAudioManager>();

        public ClassicSlotScene Room<TSpin, TMachine, TAudio>() where TSpin : SpinManager where TMachine : SlotMachineCore where TAudio : GameAudioManager
        {
            GameObject machine = Child("SlotMachine", Root);
            Spin = machine.AddComponent<TSpin>();
            Fill(Spin, machine.transform);
            Machine = machine.AddComponent<TMachine>();
            Fill(Machine, machine.transform);
            Spin.sessionId = Server.Accounts.OpenSession(Server.Accounts.Login("player"));
            var audio = Add<TAudio>("Audio");
            audio.asReels = new AudioSource[Machine.Cols()];
            for (int i = 0; i < audio.asReels.Length; i++) audio.asReels[i] = audio.gameObject.AddComponent<AudioSource>();
            audio.asMultiSource = new[] { audio.gameObject.AddComponent<AudioSource>(), audio.gameObject.AddComponent<AudioSource>() };
            audio.clip.customJackpotSound = new[] { AudioClip.Create("jackpot", 44100, 1, 44100, false) };
            audio.clip.lineBetSfx = Array.ConvertAll(Machine.LineBetValues(), bet => AudioClip.Create("lineBet" + bet, 4410, 1, 44100, false));
            Add<SM_PlayControllerManager>("PlayController");
            Add<HelpManagerV1>("HelpContent");
            var loading = Add<LoadingIndicatorManager>("LoadingIndicator"); // kept from the lobby
            loading.title.AddComponent<Text>();
            Add<SoundBox>("SoundBox"); // the lobby's sounds, kept
            var setting = Add<SM_SettingManager>("Setting");
            foreach (GameObject toggle in new[] { setting.toggleQuickSpinObject, setting.toggleMusicObject, setting.toggleSoundEffectObject })
                Child("Toggle", toggle);
            var topBar = Add<SM_TopUIBarManager>("TopBar");
            Set(topBar, "goTransparentMask", Child("TransparentMask", Root, true)); // the prefab it loads
            return this;
        }

        /// <summary>A component on its own child of the root (or of parent), its fields filled.</summary>
        public T Add<T>(string name = null, GameObject parent = null) where T : Component
        {
            GameObject go = Child(name ?? typeof(T).Name, parent ?? Root);
            T component = go.AddComponent<T>();
            Fill(component, go.transform);
            return component;
        }

        public static GameObject Child(string name, GameObject parent, bool withKit = false, int depth = 0)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            if (withKit)
                foreach (Type t in ObjectKit)
                    if (go.GetComponent(t) == null) Fill(go.AddComponent(t), go.transform, depth + 1);
            return go;
        }

        /// <summary>The scene loads; with a room, it logs in to the game service.</summary>
        public void Start()
        {
            Root.SetActive(true);
            EngineLoop.Run(2);
            if (Machine == null) return;
            TestKit.Pump(() => GameManager.loginData.coinBalance > 0);
            EngineLoop.Run(60 * 3); // the room opens for play
        }

        /// <summary>Spins the room's session on the server until it is in the mode (a spin of the room's reels that won it); the last reply.</summary>
        public SimpleJSON.JSONNode SpinUntil(int mode)
        {
            var spin = new ValbeTia.Net.SlotSpinConnector();
            spin.SetParam(new ValbeTia.Net.SlotSpinConnector.SpinRequest { ProtocolVersion = "1.0", SessionId = Spin.sessionId, Client = 2, SlotId = int.Parse(GameManager.CurrentGameId), BetValue = 1, LineBet = 1, TotalLines = 25 });
            var answers = new GameServer.Answers();
            string[] play = { "Spin", "FreeSpin", "Bonus", "Jackpot" }; // what the room plays in each mode
            int current = 0;
            for (int i = 0; i < 300; i++)
            {
                spin.SetUrl(BaseConnector.GameServiceUrl + play[current]);
                SimpleJSON.JSONNode reply = answers.Run(Machine, spin);
                current = reply["CurrentMode"].AsInt;
                if (current == mode) return reply;
                if (current == 1) // the stand-in's free spins retrigger without end: the room logs in again
                {
                    var login = new ValbeTia.Net.SlotLoginConnector();
                    login.SetParam(new ValbeTia.Net.SlotLoginConnector.LoginRequest { ProtocolVersion = "1.0", SlotId = GameManager.CurrentGameId, Client = 2, SessionId = Server.Accounts.OpenSession(Server.Accounts.Login("player")) });
                    Spin.sessionId = answers.Run(Machine, login)["SessionId"];
                    spin.SetParam(new ValbeTia.Net.SlotSpinConnector.SpinRequest { ProtocolVersion = "1.0", SessionId = Spin.sessionId, Client = 2, SlotId = int.Parse(GameManager.CurrentGameId), BetValue = 1, LineBet = 1, TotalLines = 25 });
                    current = 0;
                }
            }
            throw new InvalidOperationException("the server never reached mode " + mode);
        }

        public void Dispose() => Server.Stop();

        /// <summary>Fills the serialized fields left empty, as a scene's data holds them.</summary>
        public static void Fill(object target, Transform holder, int depth = 0)
        {
            if (depth > 4) return;
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    Type ft = f.FieldType;
                    object value = f.GetValue(target);
                    if (value is UnityEngine.Object o ? o : value != null) continue;
                    if (ft == typeof(GameObject)) f.SetValue(target, Child(f.Name, holder.gameObject, true, depth));
                    else if (ft == typeof(UnityEngine.Audio.AudioMixerGroup)) f.SetValue(target, Activator.CreateInstance(ft, true));
                    else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (ft == typeof(string)) f.SetValue(target, "");
                    else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && ft != typeof(Transform) && ft != typeof(RectTransform) && ft != typeof(Camera) && !typeof(MonoBehaviour).IsAssignableFrom(ft) || ft.Namespace == "UnityEngine.UI" || ft.Name.StartsWith("tk2d") || ft == typeof(EasyFontTextMesh))
                    {
                        if (ft.IsAbstract) continue;
                        GameObject child = Child(f.Name, holder.gameObject);
                        Component component = child.AddComponent(ft);
                        f.SetValue(target, component);
                        Fill(component, child.transform, depth + 1);
                    }
                    else if (ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && !typeof(IEnumerable).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        object inner = Activator.CreateInstance(ft);
                        f.SetValue(target, inner);
                        Fill(inner, holder, depth + 1);
                    }
                }
            }
        }
    }
}
