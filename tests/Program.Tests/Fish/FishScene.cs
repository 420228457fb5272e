using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Integrate;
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
    /// A fish game's scene as its prefabs hold it, built in code (the scene's data set by reflection) under the lobby's
    /// host: AdaptiveGameManager (tagged GameMetadata) holds the ticket of the stand-in's game login, the game's
    /// GameImpl hands itself to it from the FishGameController's start, and the game plays against the game-server
    /// stand-in on loopback.
    /// </summary>
    sealed class FishScene : IDisposable
    {
        public readonly global::GameServer.GameHost Host;
        public readonly string Player, Ticket;
        /// <summary>The game's namespace: its scripts of the same names (MinoDex.Fish, MinoDex.Fish4...).</summary>
        readonly string game;
        public MonoBehaviour Manager, Controller, Pool, Bottom, Side;
        public MonoBehaviour[] Guns, Users;
        public readonly List<string> Errors = new List<string>();
        public FishDataManager manager => (FishDataManager)Manager;
        public FishGameController controller => (FishGameController)Controller;
        public PoolView pool => (PoolView)Pool;
        public GunView[] guns => Guns.Cast<GunView>().ToArray();
        public UserInfoView[] users => Users.Cast<UserInfoView>().ToArray();

        /// <summary>The game's script of a name.</summary>
        public Type Script(string name) => typeof(PoolView).Assembly.GetType(game + "." + name, true);

        /// <summary>The game's script of a name, where the game has one.</summary>
        Type Optional(string name) => typeof(PoolView).Assembly.GetType(game + "." + name);

        /// <summary>The fish types the stand-in serves (1-14 but 8); the game's special fish are those of its profile there.</summary>
        public static readonly int[] FishTypes = { 1, 2, 3, 4, 5, 6, 7, 9, 10, 11, 12, 13, 14 };

        /// <summary>The game's scene under the host, the host holding a ticket of the stand-in's game (fish, fish4...) for the player (or one expired at once).</summary>
        public FishScene(string game, string server, string player, double roundSeconds = 30, bool ticketExpired = false)
        {
            this.game = game;
            Player = player;
            Host = Program.Tests.GameServer.Loopback.Start(roundSeconds);
            if (ticketExpired) Host.Tickets.Lifetime = TimeSpan.Zero;
            prefabs = null;
            Application.logMessageReceived += Log;
            Program.Tests.LobbyNet.HostedGameTests.PutPopupParentInResources();
            var lobby = new GameObject("AdaptiveGameManager").AddComponent<AdaptiveGameManager>();
            UnityEngine.Object.DontDestroyOnLoad(lobby.gameObject);
            lobby.CurrentRunningGameData = new GameData { gameId = "700001" };
            lobby.LoginGameToken = Ticket = Host.IssueTicket(player, server);

            // a 2D sea: the orthographic camera sees 17.8 x 10 units around the origin
            var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            camera.orthographic = true;
            camera.transform.position = new Vector3(0f, 0f, -10f);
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
                Guns[i] = Add(root, "Gun" + (i + 1), "GunView");
                Guns[i].gameObject.AddComponent<Canvas>();   // the gun's UI, in whose scale the lightning's beam is sized
                // the lightning's marks of the fish it picks: one a fish type, then the bosses' and the weapon fish's
                if (Has(Guns[i], "gun03SelectedObj"))
                {
                    Type mark = Script("GunView").GetNestedType("FishType");
                    Array marks = Array.CreateInstance(mark, 24);
                    for (int n = 0; n < 24; n++)
                    {
                        object m = Activator.CreateInstance(mark);
                        Set(m, "type", n < 18 ? n + 1 : 0);
                        Set(m, "obj", Blank(typeof(GameObject), Guns[i].transform, "Mark" + n, 0));
                        marks.SetValue(m, n);
                    }
                    Set(Guns[i], "gun03SelectedObj", marks);
                }
                // a gun of each type the game changes to (the normal ones, then the lightning, drill, laser, bomb...)
                if (Has(Guns[i], "gunType"))
                    Set(Guns[i], "gunType", Enumerable.Range(1, 8).Select(n => (GameObject)Blank(typeof(GameObject), Guns[i].transform, "GunType" + n, 0)).ToArray());
                Fill(Guns[i]);
                if (Has(Guns[i], "gunTypeHandler")) GunSets(Guns[i]);
                // seats 1 and 2 at the bottom, 3 and 4 at the top
                Guns[i].transform.position = new Vector3(i == 0 || i == 3 ? -4f : 4f, i < 2 ? -4.5f : 4.5f, 0f);
                Users[i] = Add(root, "User" + (i + 1), "UserInfoView");
                // the coins that count up a win beside the player
                if (Has(Users[i], "coinPrefab"))
                    Set(Users[i], "coinPrefab", Enumerable.Range(0, 4).Select(n => { GameObject coin = Prefab("Coin" + n); coin.AddComponent<Text>(); return coin; }).ToArray());
                if (Has(Users[i], "CoinPrefab"))   // BranoNex's: a coin that shows the amount
                {
                    GameObject coin = Prefab("Coin");
                    Fill((MonoBehaviour)coin.AddComponent(Script("CoinChild")));
                    Set(Users[i], "CoinPrefab", coin);
                }
                Fill(Users[i]);
            }
            Pool = Add(root, "Pool", "PoolView");
            Set(Pool, "gunList", Typed(Guns, Script("GunView")));
            Set(Pool, "userList", Typed(Users, Script("UserInfoView")));
            Set(Pool, "group1Pref", FishTypes.Select(FishGroupPrefab).ToArray());
            Set(Pool, "swPref", global::GameServer.FishGame.Clients[server].Specials.Select(FishGroupPrefab).ToArray());
            var payoutText = Prefab("PayoutText");
            payoutText.AddComponent<Text>().gameObject.AddComponent<Animator>();
            if (Has(Pool, "payoutTextPrefab")) Set(Pool, "payoutTextPrefab", new[] { payoutText, payoutText, payoutText, payoutText });
            if (Has(Pool, "specialEffectMain")) Set(Pool, "specialEffectMain", new[] { ChainPrefab(), ChainPrefab() });
            if (Has(Pool, "sb"))   // Fish9's slash blade: a trigger circle on a body that follows the pointer
            {
                var blade = new GameObject("SlashBlade");
                blade.transform.SetParent(root.transform, false);
                blade.AddComponent<Rigidbody2D>().isKinematic = true;
                blade.AddComponent<CircleCollider2D>().isTrigger = true;
                Set(Pool, "sb", Fill((MonoBehaviour)blade.AddComponent(Script("Fish_SlashBehavior"))));
            }
            Fill(Pool);
            // the routes: from the sea's edges, just outside the camera's view
            object routes = Get<object>(Pool, "rc");
            foreach (var (point, at) in new[] { ("left", new Vector3(-10f, 0f)), ("right", new Vector3(10f, 0f)), ("top", new Vector3(0f, 6f)), ("btm", new Vector3(0f, -6f)) })
            {
                Get<Transform>(routes, point + "Point").localPosition = at;
                Get<Transform>(routes, "long" + char.ToUpper(point[0]) + point.Substring(1) + "Point").localPosition = at * 1.5f;
            }
            // the sea: fish inside it can be hit
            area.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(17.8f, 10f);
            area.GetComponent<BoxCollider2D>().isTrigger = true;
            area.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
            // its walls, off which bullets bounce back to the inner edge (the wall's marker)
            foreach (var (name, at, size) in new[] { ("LeftWall", new Vector2(-9.4f, 0f), new Vector2(1f, 12f)), ("RightWall", new Vector2(9.4f, 0f), new Vector2(1f, 12f)),
                ("TopWall", new Vector2(0f, 6f), new Vector2(20f, 1f)), ("BottomWall", new Vector2(0f, -6f), new Vector2(20f, 1f)) })
            {
                var wall = new GameObject(name) { tag = "Wall" };
                wall.transform.SetParent(area.transform, false);
                wall.transform.position = at;
                wall.AddComponent<BoxCollider2D>().size = size;
                var edge = new GameObject("Edge");
                edge.transform.SetParent(wall.transform, false);
                edge.transform.position = at - at.normalized;
            }
            // each gun fires bullets whose net collects the fish it touches
            GameObject bullet = Prefab("Bullet");
            bullet.AddComponent<SpriteRenderer>();
            var bulletBehavior = (MonoBehaviour)bullet.AddComponent(Script("Fish_BulletBehavior"));
            Set(bulletBehavior, "speed", BulletSpeed);
            GameObject net = Prefab("Net");
            Fill((MonoBehaviour)net.AddComponent(Script("NetBehavior")));
            if (Has(bulletBehavior, "explosivePrefab")) Set(bulletBehavior, "explosivePrefab", net);
            if (Has(bulletBehavior, "rb")) Set(bulletBehavior, "rb", bullet.GetComponent<Rigidbody2D>());   // BranoNex's bullet moves its body
            Fill(bulletBehavior);
            // the drill: a bullet that flies through the fish, its net
            GameObject drill = Prefab("DrillBullet");
            drill.AddComponent<Animator>();
            if (Optional("Fish_DrillBulletBehavior") != null)
            {
                Component drillBullet = drill.AddComponent(Script("Fish_DrillBulletBehavior"));
                GameObject drillNet = Prefab("DrillNet");
                if (Optional("Fish_DrillNetBehavior") != null) Fill((MonoBehaviour)drillNet.AddComponent(Script("Fish_DrillNetBehavior")));
                Set(drillBullet, "netPrefab", drillNet);
                Fill((MonoBehaviour)drillBullet);
            }
            GameObject laser = Prefab("LaserBullet");
            Type laserBullet = typeof(PoolView).Assembly.GetType(game + ".Fish_LaserBulletBehavior");
            if (laserBullet != null)
            {
                Component laserBehavior = laser.AddComponent(laserBullet);
                Set(laserBehavior, "netPerfab", LaserNet(net));
                // its blank clip: the beam's net, then its end
                var beam = new AnimationClip { name = "Laser", length = 1f };
                beam.AddEvent(new AnimationEvent { functionName = "CreateNet", time = 0.3f });
                beam.AddEvent(new AnimationEvent { functionName = "FireEnd", time = 1f });
                laser.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { beam }, defaultState = "Laser" };
                Fill((MonoBehaviour)laserBehavior);
            }
            GameObject boom = BoomPrefab(net);
            foreach (MonoBehaviour gun in Guns)
            {
                if (!Has(gun, "bulletPrefs")) continue;   // Fish10's guns: their gun sets' pools
                Set(gun, "bulletPrefs", new[] { bullet, bullet, bullet, bullet });
                // MicroFish: its own bullets from a set of their own; the weapons fire themselves, with no shot button
                if (Has(gun, "myBulletPrefs"))
                {
                    Set(gun, "myBulletPrefs", new[] { bullet, bullet, bullet, bullet });
                    Set(gun, "shotButton", new Button[0]);
                }
                if (Has(gun, "boomEffect")) Set(gun, "boomEffect", boom);
                if (Has(gun, "drillBase"))
                {
                    Set(Get<object>(gun, "drillBase"), "BulletPrefab", drill);
                    Set(Get<object>(gun, "drillBase"), "gv", gun);
                }
                if (!Has(gun, "laserBase") || !Has(Get<object>(gun, "laserBase"), "bulletPerfab")) continue;
                Set(Get<object>(gun, "laserBase"), "bulletPerfab", laser);
                Set(Get<object>(gun, "laserBase"), "gv", gun);
            }
            Manager = Add(root, "FishDataManager", "FishDataManager");
            Set(Manager, "integrateWithOneS", true);
            Fill(Manager);
            // the bottom bar (Fish10's: its auto and lock nodes, the side bar's home button)
            MonoBehaviour side = Side = null;
            if (Optional("Fish_BottomFeaturesController") != null) Bottom = Fill(Add(root, "BottomFeatures", "Fish_BottomFeaturesController"));
            else
            {
                Bottom = Add(root, "BottomBar", "BottomBarController");
                Type node = Script("BottomBarController").GetNestedType("NodeProperties");
                Array nodes = Array.CreateInstance(node, 2);
                for (int n = 0; n < 2; n++)
                {
                    object properties = Activator.CreateInstance(node);
                    Set(properties, "nodeType", Enum.ToObject(Script("BottomBarNode").GetNestedType("NodeType"), n + 1));
                    Set(properties, "node", Fill(Add(Bottom.gameObject, "Node" + n, "BottomBarNode")));
                    nodes.SetValue(properties, n);
                }
                Set(Bottom, "nodeProperties", nodes);
                Fill(Bottom);
                side = Side = Fill(Add(root, "SideBar", "SideBarController"));
                // its help panel's one tab
                MonoBehaviour help = Get<MonoBehaviour>(side, "helpPanelView");
                Array tabs = Array.CreateInstance(help.GetType().GetNestedType("TabProperties"), 1);
                tabs.SetValue(Activator.CreateInstance(tabs.GetType().GetElementType()), 0);
                Fill(tabs.GetValue(0), help.transform, 1);
                Set(help, "tabProperties", tabs);
            }
            MonoBehaviour impl = Add(root, "GameImpl", "GameImpl");
            if (side != null) Set(impl, "sideBarController", side);
            Fill(impl);
            Controller = Fill((MonoBehaviour)root.AddComponent(Script("FishGameController")));
            Set(Controller, "pv", Pool);
            Set(Controller, "fv", Fill(Add(root, "Frame", "FrameView")));
            // the error view's message: a Text of its own
            MonoBehaviour error = Add(root, "Error", "Fish_ErrorView");
            var message = new GameObject("ErrorMessage");
            message.transform.SetParent(error.transform, false);
            message.AddComponent<Text>();
            Set(error, "errorMessage", message);
            Set(Controller, "ev", Fill(error));
            // the scene's references between its main scripts (the pool's game area, the background's pool...)
            MonoBehaviour[] main = Guns.Concat(Users).Concat(new[] { background, area, Pool, Manager, Controller, Bottom, side, impl }.Where(m => m != null)).ToArray();
            foreach (MonoBehaviour script in main)
                foreach (MonoBehaviour target in new[] { area, Pool, Controller, Manager, impl }) Refer(script, target);
            root.SetActive(true);
            EngineLoop.RunFrame();
        }

        void Log(string text, string trace, LogType type)
        {
            if (type == LogType.Error || type == LogType.Exception) Errors.Add(text + trace);
        }

        readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        /// <summary>
        /// Runs frames until the condition holds, the engine's clock kept to the real one: the stand-in's rounds last
        /// real seconds, the game's fish swim on the frames' clock, and the two keep step as they do on a device.
        /// </summary>
        public void Run(Func<bool> until, int milliseconds = 5000)
        {
            TestKit.Pump(() =>
            {
                while (Time.time > clock.Elapsed.TotalSeconds) System.Threading.Thread.Sleep(1);
                return until();
            }, milliseconds);
        }

        /// <summary>The player turns the gun to the fish: the pointer held on it a moment.</summary>
        public void Aim(Component fish)
        {
            PointAt(fish);
            Input.Hold(KeyCode.Mouse0, true);
            Wait(0.1f);
            Input.Hold(KeyCode.Mouse0, false);
            EngineLoop.RunFrame();
        }

        /// <summary>The player taps the button, again every third of a second while nothing comes of it, until the condition holds.</summary>
        public void Tap(Button button, Func<bool> until, int milliseconds = 5000)
        {
            float next = 0f;
            Run(() =>
            {
                if (Time.time >= next) { button.onClick.Invoke(); next = Time.time + 0.33f; }
                return until();
            }, milliseconds);
        }

        /// <summary>
        /// The gun change's button: the bottom bar's where it has one (MicroFish's gun holds none), else the gun's own; Fish10's
        /// gun changes its look with the bet (its plus button).
        /// </summary>
        public Button ChangeGun(MonoBehaviour gun) => Has(gun, "gunTypeHandler") ? Get<Button>(gun, "plusBetButton")
            : Has(Bottom, "changeWeaponObj") ? BottomButton("changeWeaponObj") : Get<GameObject>(gun, "weaponBase").GetComponent<Button>();

        /// <summary>
        /// The auto shot's button, to start it or stop it: the gun's own where it has one (MicroFish's), Fish10's bottom bar's
        /// auto node (a toggle), else the bottom bar's.
        /// </summary>
        public Button Auto(MonoBehaviour gun, bool start) => Has(gun, "autoBtn") ? Get<Button>(gun, "autoBtn")
            : Has(Bottom, "nodeProperties") ? Get<Button>(Get<object>(Get<Array>(Bottom, "nodeProperties").GetValue(0), "node"), "buttonObject")
            : start ? BottomButton("autoObj", "autoShootButton") : BottomButton("autoObj", "stopShootButton");

        /// <summary>The bottom bar's button of the first of the names the game gives it (Fish10's: its side bar's).</summary>
        public Button BottomButton(params string[] names)
        {
            MonoBehaviour bar = new[] { Bottom, Side }.First(b => b != null && names.Any(n => Has(b, n)));
            object button = Get<object>(bar, names.First(n => Has(bar, n)));
            return button as Button ?? ((GameObject)button).GetComponent<Button>();
        }

        /// <summary>
        /// The weapons that weapon fish killed on the way handed the gun: while its shot button shows (the drill's, the
        /// laser's), the player aims at a fish and taps it until the shot goes and the server hands the gun back; a game
        /// whose gun fires its weapon itself (MicroFish, no shot button) and the locks of a bomb crab's explosion or a
        /// chain's show are waited out. The weapons fired by the button, in turn.
        /// </summary>
        public List<int> UseWeapons(MonoBehaviour gun)
        {
            var used = new List<int>();
            Button[] shot = Has(gun, "shotButton") ? Get<Button[]>(gun, "shotButton") : new Button[0];
            bool Armed() => shot.Length > 0 && shot[0].gameObject.activeSelf;
            // Fish10's weapons fire by pointer until their bullets are spent and the server hands the normal gun back
            bool ByPointer() => Has(gun, "gunTypeHandler") && GunType(gun) > 1;
            Run(() => Armed() || ByPointer() || Ready(gun) && GunType(gun) <= 3, 25000);
            while (ByPointer())
            {
                int weapon = GunType(gun);
                used.Add(weapon);
                FireAt(gun, 0, () => GunType(gun) != weapon, 30000);
                Run(() => ByPointer() || Ready(gun));
            }
            while (Armed())
            {
                int weapon = GunType(gun);
                used.Add(weapon);
                Aim(Swimming());
                double balance = Account.Balance;
                Tap(shot[0], () => Account.Balance < balance, 12000);
                Run(() => GunType(gun) != weapon);
                Wait(0.2f);
            }
            return used;
        }

        /// <summary>Whether the gun fires: not locked by a weapon's explosion or show, nor the round's end, nor (Fish10's) its gun set's swap.</summary>
        static bool Ready(MonoBehaviour gun) => !Get<bool>(gun, "_isControlLocked") && !Get<bool>(gun, "shootLocked") && (!Has(gun, "gunTypeHandler") || !Get<bool>(Selected(gun), "gunLocked"));

        /// <summary>Lets the game run for the seconds, as a player waits a moment.</summary>
        public void Wait(float seconds)
        {
            float until = Time.time + seconds;
            Run(() => Time.time >= until);
        }

        /// <summary>The player's gun once seated at the table (its start data, the sit-in).</summary>
        public MonoBehaviour Seated()
        {
            Run(() => Guns.Any(g => Get<bool>(g, "_myOwnGun")));
            return Guns.First(g => Get<bool>(g, "_myOwnGun"));
        }

        /// <summary>The player's account at the stand-in.</summary>
        public global::GameServer.Account Account => Host.Accounts.Login(Player);

        /// <summary>The fish swimming in the camera's view that a bullet can hit.</summary>
        public IEnumerable<Component> InView() => UnityEngine.Object.FindObjectsOfType(Script("FishBehavior")).Cast<Component>().Where(f =>
            Get<object>(f, "fish") != null && f.gameObject.activeInHierarchy && f.GetComponent<Collider2D>().enabled
            && Math.Abs(f.transform.position.x) < 8f && Math.Abs(f.transform.position.y) < 4f);

        /// <summary>A fish of the type (0: any of the normal ones) in view, once one swims there.</summary>
        public Component Swimming(int fishType = 0)
        {
            Component found = null;
            Run(() => (found = InView().FirstOrDefault(f => Is(f, fishType))) != null, 20000);
            return found;
        }

        static bool Is(Component fish, int fishType) => fishType == 0 ? Get<int>(fish, "fishType") < 100 : Get<int>(fish, "fishType") == fishType;

        /// <summary>A special fish: a weapon fish, a boss, or one whose death takes others along (its specialType).</summary>
        static bool Special(Component fish) => Get<int>(fish, "fishType") > 100 || SpecialType(fish) > 0;

        /// <summary>The specialType of the fish the server sent (a chain's: its show).</summary>
        public static int SpecialType(Component fish) => (int)Get<object>(fish, "fish").GetType().GetProperty("specialType").GetValue(Get<object>(fish, "fish"));

        /// <summary>
        /// The player holds the pointer down on a fish of the type (0: any normal one) with a clear line of fire, following
        /// it, until the condition holds; while there is none the pointer is let go.
        /// </summary>
        public void FireAt(MonoBehaviour gun, int fishType, Func<bool> until, int milliseconds = 20000) => FireAt(gun, new[] { fishType }, until, milliseconds);

        /// <summary>The same at a fish of any of the types.</summary>
        public void FireAt(MonoBehaviour gun, int[] fishTypes, Func<bool> until, int milliseconds = 20000) =>
            FireAt(gun, f => fishTypes.Any(t => Is(f, t) && (t > 0 || !Special(f))), until, milliseconds);

        /// <summary>The same at a fish that the player picks.</summary>
        public void FireAt(MonoBehaviour gun, Func<Component, bool> pick, Func<bool> until, int milliseconds = 20000)
        {
            var seen = new Dictionary<Component, Vector3>();
            var fired = new Dictionary<UnityEngine.Object, float>();
            Run(() =>
            {
                List<Component> fish = InView().ToList();
                // where each fish will be when a bullet reaches it (it swims on a straight route)
                var known = new HashSet<Component>(seen.Keys);
                var ahead = fish.ToDictionary(f => f, f =>
                {
                    Vector3 at = f.transform.position, speed = seen.TryGetValue(f, out Vector3 last) ? (at - last) / Time.deltaTime : Vector3.zero;
                    Vector3 lead = at;
                    for (int i = 0; i < 3; i++) lead = at + speed * ((lead - gun.transform.position).magnitude / BulletSpeed);
                    return lead;
                });
                seen = fish.ToDictionary(f => f, f => f.transform.position);
                // the smallest fish first, which die the soonest
                Component target = fish.OrderBy(f => Get<int>(f, "fishType")).FirstOrDefault(f => known.Contains(f) && pick(f)
                    && fish.All(other => other == f || Clear(gun.transform.position, ahead[f], ahead[other], Special(other))));
                // one bullet at a time, so that none is left flying (and bouncing off the walls) once the condition holds;
                // one that missed and still bounces after a second is let be
                foreach (UnityEngine.Object bullet in UnityEngine.Object.FindObjectsOfType(Script("Fish_BulletBehavior")))
                    if (!fired.ContainsKey(bullet)) fired[bullet] = Time.time;
                bool flying = fired.Any(b => b.Key != null && Time.time - b.Value < 1f);
                Input.Hold(KeyCode.Mouse0, target != null && !flying);
                if (target != null) Input.mousePosition = Camera.main.WorldToScreenPoint(ahead[target]);
                return until();
            }, milliseconds);
            Input.Hold(KeyCode.Mouse0, false);
            EngineLoop.RunFrame();
        }

        /// <summary>The speed of the scene's bullets (units a second).</summary>
        const float BulletSpeed = 20f;

        /// <summary>
        /// Whether a fish at the point leaves the line of fire from the gun to its target free: none stands before the
        /// target but right at it (in the same net), and a special fish not beside it either (the net would take it).
        /// </summary>
        static bool Clear(Vector2 gun, Vector2 target, Vector2 point, bool special)
        {
            Vector2 line = target - gun;
            float along = Vector2.Dot(point - gun, line) / line.sqrMagnitude;
            float off = (gun + line * Mathf.Max(0f, along) - point).magnitude;
            float near = (point - target).magnitude;
            return special ? (along > 1f || off > 1.1f) && near > 1.5f : along > 1f || off > 1.1f || near < 1f;
        }

        /// <summary>Whether the stand-in has let the game's ticket go (its connection closed).</summary>
        public bool TicketReleased()
        {
            var check = Host.Tickets.Check(Ticket, out global::GameServer.Ticket ticket);
            if (check == global::GameServer.TicketCheck.Accepted) Host.Tickets.Release(ticket);
            return check == global::GameServer.TicketCheck.Accepted;
        }

        /// <summary>The pointer over the object, as the player moves it there.</summary>
        public static void PointAt(Component target) => Input.mousePosition = Camera.main.WorldToScreenPoint(target.transform.position);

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

        /// <summary>The scene the engine ran before the game's (leaving the game loads the lobby's in its place).</summary>
        readonly string before = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        public void Dispose()
        {
            Input.Hold(KeyCode.Mouse0, false);
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != before)
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene(before);
                EngineLoop.RunFrame();
            }
            Application.logMessageReceived -= Log;
            Resources.Unregister("Prefabs/PopupParent");
            Host.Stop();
        }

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

        /// <summary>
        /// Fish10's gun sets, one a gun of its controller's list (1 the normal gun, 4 the drill, 13 the machine gun): the normal
        /// gun a look a range of bets, the weapons the bullets a weapon fish's death counts out; each look its gun object, its
        /// launcher, and its pools of bullets (of the gun's id) and nets.
        /// </summary>
        void GunSets(MonoBehaviour gun)
        {
            object handler = Get<object>(gun, "gunTypeHandler");
            Type setType = handler.GetType().GetNestedType("GunSetProperties"), lookType = setType.GetNestedType("GunProperties");
            int[] ids = { 1, 4, 13 };
            Array sets = Array.CreateInstance(setType, ids.Length);
            for (int i = 0; i < ids.Length; i++)
            {
                object set = Activator.CreateInstance(setType);
                Set(set, "gunId", ids[i]);
                Set(set, "bulletMechanism", Enum.Parse(setType.GetNestedType("BulletMechanism", BindingFlags.NonPublic), ids[i] == 1 ? "Infinite" : "Limited"));
                GameObject bullet = Prefab("Bullet" + ids[i]);
                bullet.AddComponent<SpriteRenderer>();
                Component behavior = bullet.AddComponent(Script("Fish_BulletBehavior"));
                Set(behavior, "speed", BulletSpeed);
                Set(behavior, "_bulletType", ids[i]);
                GameObject net = Prefab("Net" + ids[i]);
                Set(Fill((MonoBehaviour)net.AddComponent(Script("NetBehavior"))), "aliveTime", 0.5f);
                Array looks = Array.CreateInstance(lookType, ids[i] == 1 ? 3 : 1);
                for (int n = 0; n < looks.Length; n++)
                {
                    object look = Activator.CreateInstance(lookType);
                    var gunObject = (GameObject)Blank(typeof(GameObject), gun.transform, "Gun" + ids[i] + "_" + n, 0);
                    Set(look, "gunObject", gunObject);
                    Set(look, "launcher", gunObject.transform);
                    Set(look, "bulletPooling", ObjectPool(gunObject.transform, bullet));
                    Set(look, "explosionPooling", ObjectPool(gunObject.transform, net));
                    Fill(look, gunObject.transform, 1);
                    looks.SetValue(look, n);
                }
                Set(set, "gunProperties", looks);
                Fill(set, gun.transform, 1);
                sets.SetValue(set, i);
            }
            Set(handler, "gunSetProperties", sets);
        }

        /// <summary>A pool of clones of the prefab (Fish10's), a few made ahead, kept under it.</summary>
        MonoBehaviour ObjectPool(Transform parent, GameObject prefab)
        {
            var go = new GameObject(prefab.name + "Pool");
            go.transform.SetParent(parent, false);
            var pool = (MonoBehaviour)go.AddComponent(Script("ObjectPool"));
            Set(pool, "prefab", prefab);
            Set(pool, "initialCount", 2);
            Set(pool, "holder", go.transform);
            return pool;
        }

        /// <summary>The gun's type: its thisGunType, or Fish10's selected gun set's id.</summary>
        public static int GunType(MonoBehaviour gun) => Has(gun, "thisGunType") ? Get<int>(gun, "thisGunType") : Get<int>(Selected(gun), "gunId");

        public static object Selected(MonoBehaviour gun) => Get<object>(Get<object>(gun, "gunTypeHandler"), "currentSelectedGunSetProp");

        /// <summary>The gun's object that shows: that of its type, or of Fish10's selected gun set and look.</summary>
        public static GameObject GunObject(MonoBehaviour gun) => Has(gun, "gunType") ? Get<GameObject[]>(gun, "gunType")[GunType(gun) - 1]
            : Get<GameObject>(Get<object>(Selected(gun), "selectedGunProperties"), "gunObject");

        /// <summary>
        /// The bomb crab's explosion: its animator plays the pattern (a state a pattern, "1" to "3"; BranoNex's plays its
        /// default, the first), each a blank clip whose events explode the crab as many times (Boom, its blast a net of the
        /// bomb's gun) and end it (Destroy).
        /// </summary>
        GameObject BoomPrefab(GameObject net)
        {
            GameObject boom = Prefab("Boom");
            var clips = Enumerable.Range(1, 3).Select(pattern =>
            {
                var clip = new AnimationClip { name = pattern.ToString(), length = pattern * 1.2f };
                for (int i = 0; i < pattern; i++) clip.AddEvent(new AnimationEvent { functionName = "Boom", time = 0.5f + i * 1.2f });
                clip.AddEvent(new AnimationEvent { functionName = "Destroy", time = clip.length });
                return clip;
            }).ToArray();
            boom.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = clips, defaultState = "1" };
            var area = new GameObject("Area");
            area.transform.SetParent(boom.transform, false);
            area.AddComponent<SpriteRenderer>();
            Type crab = typeof(PoolView).Assembly.GetType(game + ".BombCrabBehavior");
            if (crab == null) return boom;
            Component behavior = boom.AddComponent(crab);
            GameObject blast = Prefab("Blast");
            blast.GetComponent<BoxCollider2D>().size = new Vector2(10f, 10f);
            Fill((MonoBehaviour)blast.AddComponent(net.GetComponent<MonoBehaviour>().GetType()));
            if (Has(behavior, "boomExpEffect")) Set(behavior, "boomExpEffect", blast);
            Fill((MonoBehaviour)behavior);
            return boom;
        }

        /// <summary>The laser's net: the beam, a long trigger from the bullet along its way (its up), collecting the fish it crosses.</summary>
        GameObject LaserNet(GameObject net)
        {
            GameObject beam = Prefab("LaserNet");
            var box = beam.GetComponent<BoxCollider2D>();
            box.size = new Vector2(2f, 20f);
            box.offset = new Vector2(0f, 10f);
            Fill((MonoBehaviour)beam.AddComponent(net.GetComponent<MonoBehaviour>().GetType()));
            return beam;
        }

        /// <summary>
        /// The chain's show (a fish whose death takes others along): each fish taken flies to the gun as a unit of its
        /// type, one after another, and the win is counted up.
        /// </summary>
        GameObject ChainPrefab()
        {
            Type show = typeof(PoolView).Assembly.GetType(game + ".SpecialFishBehavior");
            GameObject chain = Prefab("Chain");
            if (show == null) return chain;
            Component behavior = chain.AddComponent(show);
            Type unitType = typeof(PoolView).Assembly.GetType(game + ".SpecialFishUnitBehavior");
            GameObject unit = Prefab("ChainUnit");
            if (unitType != null)
            {
                Component unitBehavior = unit.AddComponent(unitType);
                // MinoDex.Fish's: its number on a badge of its own, which it shows while it flies
                if (Has(unitBehavior, "numberTxt"))
                {
                    var badge = new GameObject("Badge");
                    badge.transform.SetParent(unit.transform, false);
                    var number = new GameObject("Number");
                    number.transform.SetParent(badge.transform, false);
                    Set(unitBehavior, "numberTxt", number.AddComponent<Text>());
                }
                Fill((MonoBehaviour)unitBehavior);
            }
            Type entry = show.GetNestedType("FishType");
            if (entry != null)
            {
                Array entries = Array.CreateInstance(entry, FishTypes.Length);
                for (int i = 0; i < FishTypes.Length; i++)
                {
                    object e = Activator.CreateInstance(entry);
                    Set(e, "prefab", unit);
                    Set(e, "fishType", FishTypes[i]);
                    entries.SetValue(e, i);
                }
                Set(behavior, "fishType", entries);
            }
            Fill((MonoBehaviour)behavior);
            Set(behavior, "currentFish", null);   // no fish has flown yet
            return chain;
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
            fish.AddComponent<BoxCollider2D>().size = fishType > 100 ? new Vector2(1.5f, 1.5f) : new Vector2(1f, 1f);   // the special ones larger
            Component fishBehavior = fish.AddComponent(Script("FishBehavior"));
            Set(fishBehavior, "fishType", fishType);
            // its serialized arrays (special effects...) the prefab holds empty
            for (Type t = fishBehavior.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.FieldType.IsArray && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && f.GetValue(fishBehavior) == null)
                        f.SetValue(fishBehavior, Array.CreateInstance(f.FieldType.GetElementType(), 0));
            Fill((MonoBehaviour)fishBehavior);   // its lock icon, its animators...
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

        /// <summary>
        /// Stands for the scene's data of one script: each engine or plug-in object that its serialized fields
        /// name and that the scene left empty gets a blank object (arrays four of them), a child of the script's object.
        /// </summary>
        public T Fill<T>(T script, int depth = 0) where T : MonoBehaviour
        {
            Fill(script, script.transform, depth);
            return script;
        }

        /// <summary>
        /// The same for the data of a script or of a serializable class it holds, its blank objects under the transform;
        /// the serializable classes and events it holds are there, as Unity gives them (their arrays empty).
        /// </summary>
        void Fill(object script, Transform at, int depth)
        {
            for (Type t = script.GetType(); t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.GetValue(script) != null) continue;
                    Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                    if (!f.FieldType.IsArray && type.IsClass && !type.IsAbstract && !typeof(UnityEngine.Object).IsAssignableFrom(type) && type != typeof(string)
                        && (type.IsSerializable || typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(type)) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    {
                        object data = Activator.CreateInstance(type, true);
                        if (depth < 4) Fill(data, at, depth + 1);
                        f.SetValue(script, data);
                        continue;
                    }
                    if (type == typeof(AudioClip) && !f.FieldType.IsArray) { f.SetValue(script, AudioClip.Create(f.Name, 4410, 1, 44100, false)); continue; }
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
                        for (int i = 0; i < 4; i++) items.SetValue(Blank(type, at, f.Name + i, depth), i);
                        f.SetValue(script, items);
                    }
                    else
                    {
                        f.SetValue(script, Blank(type, at, f.Name, depth));
                    }
                }
            }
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
                && !new[] { "PoolView", "GunView", "UserInfoView", "FishGameController", "FishDataManager", "Fish_GameAreaBehavior", "GameImpl", "SideBarController", "BottomBarController" }.Contains(type.Name);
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
            if (type == typeof(Text)) go.AddComponent<Animator>();   // a count that plays as it changes
            Component c = go.GetComponent(type) ?? go.AddComponent(type);
            if (c is MonoBehaviour script && IsPart(type)) Fill(script, depth + 1);
            return c;
        }
    }
}
