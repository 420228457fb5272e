using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using GSLibrary.Common.Connection;
using GSLibrary.Common.Security;
using MinoDex;
using MinoDex.Fish;
using FrameView = MinoDex.Fish.FrameView;
using PoolView = MinoDex.Fish.PoolView;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Program.Tests.TestKit;

namespace Program.Tests.Fish
{
    /// <summary>
    /// The MinoDex.Fish game's scene as the tests build it (the scene's data set by reflection), and a loopback
    /// game server that speaks the GSSocketManager protocol: the ticket line, then AES messages a line.
    /// </summary>
    sealed class FishScene : IDisposable
    {
        public const string Key = "k3y";
        public const int PlayerId = 7;

        public readonly TcpListener server;
        /// <summary>The game's namespace: its scripts of the same names (MinoDex.Fish, MinoDex.Fish4...).</summary>
        readonly string game;
        public MonoBehaviour Manager, Controller, Pool;
        public MonoBehaviour[] Guns, Users;
        public FishDataManager manager => (FishDataManager)Manager;
        public FishGameController controller => (FishGameController)Controller;
        public PoolView pool => (PoolView)Pool;
        public GunView[] guns => Guns.Cast<GunView>().ToArray();
        public UserInfoView[] users => Users.Cast<UserInfoView>().ToArray();
        StreamReader reader;
        StreamWriter writer;

        /// <summary>The game's script of a name.</summary>
        public Type Script(string name) => typeof(PoolView).Assembly.GetType(game + "." + name, true);

        public FishScene(string game = "MinoDex.Fish", int fishType = 3)
        {
            this.game = game;
            EngineLoop.Reset();
            prefabs = null;
            server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            SocketClient.ServerHost = "127.0.0.1";
            SocketClient.ServerPort = ((IPEndPoint)server.LocalEndpoint).Port;

            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            // the scene's objects come to life together, once their data is set
            var root = new GameObject("Game");
            root.SetActive(false);
            var background = Add(root, "Background", "Fish_BackgroundBehavior");
            if (Has(background, "tacoBg")) Set(background, "tacoBg", Fill(Add(background.gameObject, "TacoMap", "TacoMapController")).gameObject);
            Fill(background);
            MonoBehaviour area = Fill(Add(root, "GameArea", "Fish_GameAreaBehavior"));
            Guns = new MonoBehaviour[4];
            Users = new MonoBehaviour[4];
            for (int i = 0; i < 4; i++)
            {
                Guns[i] = Fill(Add(root, "Gun" + (i + 1), "GunView"));
                Users[i] = Fill(Add(root, "User" + (i + 1), "UserInfoView"));
            }
            Pool = Add(root, "Pool", "PoolView");
            Set(Pool, "gunList", Typed(Guns, Script("GunView")));
            Set(Pool, "userList", Typed(Users, Script("UserInfoView")));
            Set(Pool, "group1Pref", new[] { FishGroupPrefab(fishType) });
            var payoutText = Prefab("PayoutText");
            payoutText.AddComponent<Text>();
            Set(Pool, "payoutTextPrefab", new[] { payoutText, payoutText, payoutText, payoutText });
            Fill(Pool);
            // the route L0 runs from left to right across the middle of the sea
            object routes = Get<object>(Pool, "rc");
            Get<Transform>(routes, "leftPoint").localPosition = new Vector3(-1f, 0f, 0f);
            Get<Transform>(routes, "rightPoint").localPosition = new Vector3(1f, 0f, 0f);
            // the sea: fish inside it can be hit
            area.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(100f, 100f);
            area.GetComponent<BoxCollider2D>().isTrigger = true;
            area.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
            // each gun fires bullets whose net collects the fish it touches
            GameObject bullet = Prefab("Bullet");
            bullet.AddComponent<SpriteRenderer>();
            Set(bullet.AddComponent(Script("Fish_BulletBehavior")), "speed", 5f);
            GameObject net = Prefab("Net");
            net.AddComponent(Script("NetBehavior"));
            Set(bullet.GetComponent(Script("Fish_BulletBehavior")), "explosivePrefab", net);
            GameObject laser = Prefab("LaserBullet");
            Type laserBullet = typeof(PoolView).Assembly.GetType(game + ".Fish_LaserBulletBehavior");
            if (laserBullet != null) laser.AddComponent(laserBullet);
            foreach (MonoBehaviour gun in Guns)
            {
                Set(gun, "bulletPrefs", new[] { bullet, bullet, bullet, bullet });
                if (!Has(gun, "laserBase") || !Has(Get<object>(gun, "laserBase"), "bulletPerfab")) continue;
                Set(Get<object>(gun, "laserBase"), "bulletPerfab", laser);
                Set(Get<object>(gun, "laserBase"), "gv", gun);
            }
            Manager = Fill(Add(root, "FishDataManager", "FishDataManager"));
            Controller = Fill((MonoBehaviour)root.AddComponent(Script("FishGameController")));
            Set(Controller, "pv", Pool);
            Set(Controller, "fv", Fill(Add(root, "Frame", "FrameView")));
            Set(Controller, "ev", Fill(Add(root, "Error", "Fish_ErrorView")));
            // the scene's references between its main scripts (the pool's game area, the background's pool...)
            MonoBehaviour[] main = Guns.Concat(Users).Concat(new[] { background, area, Pool, Manager, Controller }).ToArray();
            foreach (MonoBehaviour script in main)
                foreach (MonoBehaviour target in new[] { area, Pool, Controller, Manager }) Refer(script, target);
            root.SetActive(true);
            EngineLoop.RunFrame();
        }

        /// <summary>The scene's references to one of its main scripts: each empty serialized field of its type.</summary>
        static void Refer(MonoBehaviour script, MonoBehaviour target)
        {
            for (Type t = script.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && f.FieldType == target.GetType() && f.GetValue(script) == null)
                        f.SetValue(script, target);
        }

        static Array Typed(MonoBehaviour[] items, Type type)
        {
            Array array = Array.CreateInstance(type, items.Length);
            Array.Copy(items, array, items.Length);
            return array;
        }

        public void Dispose() => server.Stop();

        static GameObject prefabs;

        /// <summary>A prefab: active itself, kept under an inactive holder so that only its clones live; a trigger collider on a kinematic body.</summary>
        public static GameObject Prefab(string name)
        {
            if (prefabs == null)
            {
                prefabs = new GameObject("Prefabs");
                prefabs.SetActive(false);
            }
            var go = new GameObject(name);
            go.transform.SetParent(prefabs.transform, false);
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            go.AddComponent<Rigidbody2D>().isKinematic = true;
            return go;
        }

        /// <summary>A group of one fish of the type, its collider tagged Fish.</summary>
        public GameObject FishGroupPrefab(int fishType)
        {
            // active, as the pool looks into it for its fish; far from the sea and with no body, it meets nothing
            var group = new GameObject("Group" + fishType);
            group.transform.position = new Vector3(3000f, 0f, 0f);
            group.SetActive(false);   // while its data is set
            var fish = new GameObject("Fish") { tag = "Fish" };
            fish.transform.SetParent(group.transform, false);
            fish.AddComponent<Animator>();
            fish.AddComponent<SpriteRenderer>();
            fish.AddComponent<BoxCollider2D>().size = new Vector2(4f, 4f);
            Component fishBehavior = fish.AddComponent(Script("FishBehavior"));
            Set(fishBehavior, "fishType", fishType);
            // its serialized arrays (special effects...) the prefab holds empty
            for (Type t = fishBehavior.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.FieldType.IsArray && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && f.GetValue(fishBehavior) == null)
                        f.SetValue(fishBehavior, Array.CreateInstance(f.FieldType.GetElementType(), 0));
            group.AddComponent(Script("GroupBehavior"));
            group.SetActive(true);
            return group;
        }

        MonoBehaviour Add(GameObject parent, string name, string script)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return (MonoBehaviour)go.AddComponent(Script(script));
        }

        /// <summary>The game connects with its ticket (as GameImpl.OnInitialize does) and the server takes it.</summary>
        public void Connect()
        {
            Manager.GetType().GetMethod("InitGame", new[] { typeof(string), typeof(int), typeof(string) }).Invoke(Manager, new object[] { "203.0.113.10", 8800, Key + "##ticket" });
            Task<TcpClient> accept = server.AcceptTcpClientAsync();
            TestKit.Pump(() => accept.IsCompleted);
            reader = new StreamReader(accept.Result.GetStream());
            writer = new StreamWriter(accept.Result.GetStream()) { AutoFlush = true, NewLine = "\n" };
            Assert.Equal(Key + "##ticket", ReadLine());
        }

        public void Send(string json)
        {
            writer.WriteLine(AESEncryption.ByteArrayToString(AESEncryption.AES_Encrypt(json, Key)));
        }

        /// <summary>Sends one message and runs frames while the data manager takes it.</summary>
        public void Deliver(string json)
        {
            Send(json);
            var clock = System.Diagnostics.Stopwatch.StartNew();
            Pump(() => clock.ElapsedMilliseconds > 150);
        }

        string ReadLine()
        {
            Task<string> line = reader.ReadLineAsync();
            TestKit.Pump(() => line.IsCompleted);
            return line.Result;
        }

        /// <summary>The next request the game sends, pings left aside; null once the socket is closed.</summary>
        public string Receive()
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < 3000)
            {
                string line = ReadLine();
                if (line == null) return null;
                string json = AESEncryption.AES_Decrypt(AESEncryption.StringToByteArray(line.Trim('[', ']')), Key);
                if (json != "{\"id\":0,\"actionId\":2,\"eventData\":[]}") return json;
            }
            return "(nothing but pings)";
        }

        /// <summary>Enters the room: verified, the table list answered by a join, the start data, the seat.</summary>
        public void Enter(int credit = 1000, params int[] fishTypes)
        {
            Connect();
            Deliver("{\"actionId\":1,\"id\":0,\"eventData\":{\"id\":" + PlayerId + ",\"username\":\"Alice\",\"credit\":" + credit
                + ",\"serverDateTime\":\"2026-01-01\",\"setting\":[1],\"baseCurrType\":1,\"baseCurrRate\":1,\"playerCurrType\":1,\"playerCurrRate\":1,\"ctryCode\":\"MY\"}}");
            Deliver("{\"actionId\":1,\"id\":1,\"eventData\":[]}");
            Assert.Equal("{\"id\":1,\"actionId\":1,\"eventData\":[1,-1]}", Receive());
            // start data: [table, ?, players (-1: none), [[roundStart, now, map], fish]]
            Deliver("{\"actionId\":1,\"id\":2,\"eventData\":[[0,1],0,-1,[[100,110,1],[" + string.Join(",", (fishTypes.Length == 0 ? new[] { 3 } : fishTypes).Select((t, i) => "[1,\"L0\",[0,0],10.05,30,[[" + (501 + i) + "," + t + ",2,0,[0]]]]")) + "]]]}");
            Assert.Equal("{\"id\":2,\"actionId\":1,\"eventData\":[]}", Receive());
            // sit in: [code, [playerId, name, gunType, seatId, credit, angle, bet]]
            Deliver("{\"actionId\":2,\"id\":2,\"eventData\":[0,[" + PlayerId + ",\"Alice\",1,2," + credit + ",0,10]]}");
        }

        /// <summary>
        /// Stands for the scene's data of one script: each engine or plug-in object that its serialized fields
        /// name and that the scene left empty gets a blank object (arrays four of them), a child of the script's object.
        /// </summary>
        public T Fill<T>(T script, int depth = 0) where T : MonoBehaviour
        {
            for (Type t = script.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.GetValue(script) != null) continue;
                    Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                    if (!IsBlank(type) && !(depth < 2 && IsPart(type)))
                    {
                        // a serialized array of anything else the scene holds, never missing: sprites and sounds four blank ones, the rest empty
                        if (f.FieldType.IsArray && type == typeof(Sprite))
                            f.SetValue(script, Enumerable.Range(0, 4).Select(i => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero)).ToArray());
                        else if (f.FieldType.IsArray && type == typeof(AudioClip))
                            f.SetValue(script, Enumerable.Range(0, 4).Select(i => AudioClip.Create(f.Name + i, 4410, 1, 44100, false)).ToArray());
                        else if (f.FieldType.IsArray && type != typeof(Transform)) f.SetValue(script, Array.CreateInstance(type, 0));
                        continue;
                    }
                    if (f.FieldType.IsArray)
                    {
                        Array items = Array.CreateInstance(type, 4);
                        for (int i = 0; i < 4; i++) items.SetValue(Blank(type, script.transform, f.Name + i, depth), i);
                        f.SetValue(script, items);
                    }
                    else
                    {
                        f.SetValue(script, Blank(type, script.transform, f.Name, depth));
                    }
                }
            }
            return script;
        }

        static bool IsBlank(Type type)
        {
            if (type == typeof(GameObject)) return true;
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return false;
            string assembly = type.Assembly.GetName().Name;
            return assembly == "UnityEngine" || assembly == "Plugins";
        }

        /// <summary>A part of a view that the scene holds under it (an effect, a panel), not one of the game's main scripts.</summary>
        bool IsPart(Type type)
        {
            return typeof(MonoBehaviour).IsAssignableFrom(type) && !type.IsAbstract && type.Assembly.GetName().Name == "Assembly-CSharp"
                && !new[] { "PoolView", "GunView", "UserInfoView", "FishGameController", "FishDataManager", "Fish_GameAreaBehavior" }.Contains(type.Name);
        }

        object Blank(Type type, Transform parent, string name, int depth)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            if (type == typeof(GameObject))
            {
                go.AddComponent<Animator>();
                go.AddComponent<Button>();
                go.AddComponent<SpriteRenderer>();
                go.AddComponent<Image>();
                go.AddComponent<RawImage>();
                var gun = new GameObject("Gun");
                gun.transform.SetParent(go.transform, false);
                gun.AddComponent<Animator>();
                gun.AddComponent<Text>();
                return go;
            }
            if (type == typeof(Transform)) return go.transform;
            if (IsPart(type)) { go.AddComponent<Animator>(); go.AddComponent<AudioSource>(); }
            if (type == typeof(Button)) go.AddComponent<Image>();   // its target graphic
            Component c = go.GetComponent(type) ?? go.AddComponent(type);
            if (c is MonoBehaviour script && IsPart(type)) Fill(script, depth + 1);
            return c;
        }
    }
}
