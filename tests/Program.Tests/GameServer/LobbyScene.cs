using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ValbeTia.Lobby;
using DataManager = ValbeTia.SlotMachine.DataManager;
using Xunit;
using static Program.Tests.TestKit;

namespace Program.Tests.GameServer
{
    /// <summary>The lobby app's scenes built in code: the kept DataManager, the logon scene, the kiosk lobby.</summary>
    class LobbyScene
    {
        public readonly GameObject root;
        public readonly List<string> exceptions = new List<string>();

        /// <summary>
        /// The root stays inactive until Start, so the engine runs no Awake or OnEnable on its
        /// components before Fill and the setters have run.
        /// </summary>
        public LobbyScene(string name)
        {
            root = new GameObject(name);
            root.SetActive(false);
            // Any exception logged from now on is caught, from any scene, and the handler is never
            // removed.
            Application.logMessageReceived += (text, trace, type) => { if (type == LogType.Exception) exceptions.Add(text); };
        }

        /// <summary>The app started on its data folder (a new one: a first start): the first scene holds the DataManager (the game helper
        /// kept across scenes), then AppStartManager's checks lead on to the logon or the lobby.</summary>
        public static DataManager AppStart(string dataFolder = null)
        {
            // Each call gets a fresh folder unless one is given. Passing the same folder again
            // stands for a restart that keeps the saved login.
            Application.persistentDataPath = dataFolder ?? System.IO.Directory.CreateTempSubdirectory("program-start-").FullName;
            // Emptying the cache makes every room start out needing a download.
            Caching.ClearCache();
            DataManager.isReadyAutoLogin = true;
            var manager = new GameObject("_DataManagerGameHelper") { tag = "GameMetadata" }.AddComponent<DataManager>();
            Fill(manager, manager.transform);
            // The manager, the camera and the loading indicator must outlive the scene changes the
            // tests wait for.
            UnityEngine.Object.DontDestroyOnLoad(manager.gameObject);
            var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            UnityEngine.Object.DontDestroyOnLoad(camera.gameObject);
            var loading = new GameObject("LoadingIndicator").AddComponent<LoadingIndicatorManager>();
            Fill(loading, loading.transform);
            // Fill leaves GameObject fields as bare objects, so the Text the manager reads has to
            // be added here.
            loading.title.AddComponent<Text>();
            UnityEngine.Object.DontDestroyOnLoad(loading.gameObject);
            StartScene();
            return manager;
        }

        /// <summary>The AppStart scene (AppStartManager) as the app loads it: its version and status checks, then the scene it leads on to.</summary>
        public static string StartScene()
        {
            Scene loaded = SceneManager.GetActiveScene();
            var scene = new LobbyScene("AppStart");
            scene.Add<ValbeTia.AppStartManager>("AppStartManager");
            scene.Start();
            // Waits until AppStartManager has moved on from the scene that was active before; the
            // name returned is where it led.
            TestKit.Pump(() => SceneManager.GetActiveScene() != loaded);
            return SceneManager.GetActiveScene().name;
        }

        /// <summary>A scene object with its component; what is set beforehand stays, the rest is filled.</summary>
        public T Add<T>(string name, Action<T> set = null) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(root.transform);
            T component = go.AddComponent<T>();
            // The setter runs before Fill, so the fields it sets are non-null and Fill leaves them
            // alone.
            set?.Invoke(component);
            Fill(component, go.transform);
            return component;
        }

        public void Start()
        {
            root.SetActive(true);
            // One engine frame is enough for the components' Awake and Start to run.
            EngineLoop.Run(1);
        }

        /// <summary>The logon scene: LogonManager with its inputs, buttons and the secondary-ID prompt.</summary>
        public static LogonManager Logon(out SecondaryIdRegistrationHandler prompt, out LobbyScene scene)
        {
            scene = new LobbyScene("Logon");
            var logon = scene.Add<LogonManager>("LogonManager");
            foreach (string title in new[] { "titlePlayerId", "titlePassword", "titleRememberInfo", "titleSubmit" })
                ((GameObject)Get<object>(logon, title)).AddComponent<Text>();
            logon.loginButton.AddComponent<Button>();
            logon.saveUI.AddComponent<Toggle>();
            prompt = (SecondaryIdRegistrationHandler)Get<object>(logon, "secondaryRegistrationHandler");
            prompt.gameObject.AddComponent<CanvasGroup>();
            scene.Start();
            return logon;
        }

        /// <summary>The kiosk lobby scene: KioskLobbyManager with its room prefab (OneSGameRoom), the recently played bar, the
        /// running jackpot, the statement, the cash-out controller and the lobby's audio.</summary>
        public static KioskLobbyManager Kiosk(out LobbyScene scene)
        {
            scene = new LobbyScene("AppLobby");
            var prefabs = new GameObject("Prefabs");
            // The inactive parent keeps the room template's own scripts from running; only the
            // lobby's copies run.
            prefabs.SetActive(false);
            var room = new GameObject("GameThumb");
            room.transform.SetParent(prefabs.transform);
            room.AddComponent<Button>();
            var thumb = room.AddComponent<ValbeTia.Lobby.Model.OneSGameRoom>();
            Fill(thumb, room.transform);
            foreach (string image in new[] { "bigThumbnail", "smallThumbnail", "bigThumbnailDim", "smallThumbnailDim" })
                ((GameObject)Get<object>(thumb, image)).AddComponent<Image>();
            new GameObject("BG").AddComponent<Image>().transform.SetParent(thumb.downloadIcon.transform);
            thumb.progressText.AddComponent<Text>();
            ((Text)Get<object>(thumb, "textComingSoon")).transform.SetParent(new GameObject("ComingSoon").transform);

            scene.Add<ValbeTia.SlotMachine.Sound.NewLobbyAudioManager>("LobbyAudio");
            scene.Add<LobbyRunningJackpot>("RunningJackpot");
            var statement = scene.Add<LobbyPlayerStatement>("Statement");
            foreach (string row in new[] { "targetHeader", "targetCloneRowData" })
            {
                foreach (string cell in new[] { "Date", "WinLose", "Balance", "Turnover", "ValidTurnover", "Settlement" })
                    new GameObject(cell).AddComponent<Text>().transform.SetParent(((GameObject)Get<object>(statement, row)).transform);
                new GameObject("_ImgBg").AddComponent<Image>().transform.SetParent(((GameObject)Get<object>(statement, row)).transform);
            }
            scene.Add<CashOutController>("CashOut");
            scene.Add<LobbyRecentlyPlayedManager>("RecentlyPlayed");
            // gameThumb and statementManager must point at the prefab and the statement built
            // above, not at new blank objects Fill would make.
            var lobby = scene.Add<KioskLobbyManager>("LobbyManager", l => { Set(l, "gameThumb", room); Set(l, "statementManager", statement); });
            foreach (Button category in (Button[])Get<object>(lobby, "categoryButtons")) category.gameObject.AddComponent<Image>();
            ((GameObject)Get<object>(lobby, "dimmer")).AddComponent<Button>();
            ((GameObject)Get<object>(lobby, "statementCanvas")).AddComponent<CanvasGroup>();
            // The listener is added in code, since nothing else wires the logout button.
            scene.Add<Button>("LogoutButton").onClick.AddListener(lobby.SendLogOutRequestToServer);   // the scene's persistent listener
            scene.Start();
            return lobby;
        }

        /// <summary>A returning player (a secondary ID named before) logs in at the logon the start leads to, and comes back through
        /// the start to the lobby; the session is the DataManager's.</summary>
        public static void LogIn(global::GameServer.GameHost host, string playerId)
        {
            // A secondary ID named beforehand means the prompt is not shown, so the login goes
            // straight back to AppStart.
            host.Accounts.Login(playerId).SecondaryLoginId = playerId;
            LogonManager logon = Logon(out _, out _);
            logon.playerIdInput.text = playerId;
            logon.playerPasswordInput.text = "pw";
            logon.loginButton.GetComponent<Button>().onClick.Invoke();
            TestKit.Pump(() => SceneManager.GetActiveScene().name == "AppStart");
            // On this second pass the start holds a token and leads on to the lobby.
            Assert.Equal("AppLobby", StartScene());
        }

        /// <summary>What a scene holds for a script: each serialized reference to an object or component gets one under the holder
        /// (arrays two), the project's own components filled in turn; serializable classes, strings and lists as Unity's serializer makes them.</summary>
        public static void Fill(object target, Transform holder, int depth = 0)
        {
            // The walk stops at MonoBehaviour, so the engine's own fields are never set.
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Read-only, static, non-serialized and already-set fields are skipped; the
                    // null check is what keeps values from setters.
                    if (f.IsInitOnly || f.IsStatic || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(target) != null) continue;
                    Type ft = f.FieldType;
                    if (ft.IsArray && Creatable(ft.GetElementType()))
                    {
                        // Each creatable array gets two elements, so code that reads [0] and [1]
                        // finds real objects.
                        Array items = Array.CreateInstance(ft.GetElementType(), 2);
                        for (int i = 0; i < 2; i++) items.SetValue(Create(ft.GetElementType(), f.Name + i, holder, depth), i);
                        f.SetValue(target, items);
                    }
                    else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (ft == typeof(string)) f.SetValue(target, "");
                    else if (Creatable(ft)) f.SetValue(target, Create(ft, f.Name, holder, depth));
                    else if (ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                             && !typeof(IEnumerable).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null && depth < 4)
                    {
                        object value = Activator.CreateInstance(ft);
                        f.SetValue(target, value);
                        Fill(value, holder, depth + 1);
                    }
                }
        }

        static bool Creatable(Type type) => type == typeof(GameObject) || Asset(type)
            || typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Transform) && type != typeof(RectTransform) && type != typeof(Camera);

        /// <summary>Art a scene names (fonts, textures, sprites, clips): blank ones.</summary>
        static bool Asset(Type type) => typeof(UnityEngine.Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject)
            && !type.IsAbstract && (type == typeof(Texture2D) || type.GetConstructor(Type.EmptyTypes) != null);

        static object Create(Type type, string name, Transform holder, int depth)
        {
            if (type == typeof(Texture2D)) return new Texture2D(2, 2);
            if (Asset(type)) return Activator.CreateInstance(type);
            var go = new GameObject(name);
            go.transform.SetParent(holder);
            if (type == typeof(GameObject)) return go;
            Component component = go.AddComponent(type);
            // Only the project's components are filled; engine components such as Text keep their
            // defaults.
            if (type.Assembly == typeof(LogonManager).Assembly && depth < 4) Fill(component, go.transform, depth + 1);
            return component;
        }
    }
}
