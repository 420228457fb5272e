using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text.RegularExpressions;
using Integrate;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Audio;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;

namespace Program.Tests.SlotCore
{
    /// <summary>
    /// A classic slot room's scene, as Unity would load it, built in code from the room's own classes: the room root
    /// with its spin and line managers, a reel manager on each of its reels (Cols) holding an icon manager for each row
    /// and one above, its play and free-spin bars, audio, pop-ups, help and every other component of the room's own files
    /// (the classes named with its number, or with its machine's name), beside the framework's bars, settings and
    /// managers and the lobby's AdaptiveGameManager with the game login's URL and ticket. Serialized fields are filled as
    /// the scene's objects fill them. The game server stand-in runs on loopback; its replies to the room are kept.
    /// </summary>
    internal sealed class RoomScene : IDisposable
    {
        /// <summary>The game login's address as the lobby hands it on: a far host, which the setting points at the stand-in.</summary>
        const string GameServiceUrl = "http://203.0.113.20/SlotService/";

        public readonly List<string> Exceptions = new List<string>();
        public readonly List<JSONNode> Replies = new List<JSONNode>();
        public readonly List<string> Log = new List<string>();
        public readonly global::GameServer.GameHost Server;
        public readonly string Player = "P401", GameId;
        public readonly GameObject Root;
        public readonly SlotMachineCore Room;
        public readonly SpinManager Spin;
        public readonly ReelsLineManager Lines;
        public readonly ReelManager[] Reels;
        public readonly GameAudioManager Audio;
        public readonly SM_PlayControllerManager Play;
        public readonly AudioMixer Mixer = new AudioMixer();
        readonly Transform scene;
        readonly Type[] own;
        readonly tk2dSpriteCollectionData symbols;

        public RoomScene(Type room, int seed = 7)
        {
            GameId = IdOf(room);
            own = OwnTypes(room, GameId);
            Server = GameServer.Loopback.Start(seed: seed);
            Application.logMessageReceived += (text, trace, type) =>
            {
                if (type == LogType.Exception) Exceptions.Add(text + "\n" + trace);
                Log.Add(text.Length > 300 ? text.Substring(0, 300) : text);
                foreach (string id in new[] { "[SlotSpinConnector] {", "[SlotFreeSpinConnector] {" })
                    if (text.StartsWith(id)) Replies.Add(JSON.Parse(text.Substring(id.Length - 1)));
            };
            var game = new GameObject("AdaptiveGameManager").AddComponent<AdaptiveGameManager>();
            game.LoginGameUrl = GameServiceUrl;
            game.LoginGameToken = Server.IssueTicket(Player, "slot");
            game.CurrentRunningGameData = new GameData { gameId = GameId };

            scene = new GameObject("Scene").transform;
            scene.gameObject.SetActive(false);
            Child(scene, "Main Camera").AddComponent<Camera>().tag = "MainCamera";
            Child(scene, "FadeBackground").AddComponent<tk2dSprite>(); // found by name
            Root = Child(scene, room.Name);
            Room = (SlotMachineCore)Root.AddComponent(room);
            Spin = (SpinManager)Root.AddComponent(Own(typeof(SpinManager), typeof(ReelSpinManager)));
            Lines = (ReelsLineManager)Root.AddComponent(Own(typeof(ReelsLineManager), typeof(ReelsLineManager)));
            Spin.slotdata = new ValbeTia.SlotMachine.Model.SlotData();
            symbols = Child(scene, "SymbolCollection").AddComponent<tk2dSpriteCollectionData>();
            symbols.spriteDefinitions = new[] { new tk2dSpriteDefinition { name = "101" } };
            int cols = Room.Cols(), rows = Room.Rows();
            Reels = new ReelManager[cols];
            var reels = new GameObject[cols];
            Type reelType = Own(typeof(ReelManager), typeof(ReelManager)), iconType = Own(typeof(SlotIconManager), typeof(SlotIconManager));
            for (int c = 0; c < cols; c++)
            {
                reels[c] = Child(scene, "reel" + (c + 1));
                Reels[c] = (ReelManager)reels[c].AddComponent(reelType);
                Reels[c].slotReels = new GameObject[rows + 1];
                for (int r = 0; r <= rows; r++)
                {
                    GameObject icon = Reels[c].slotReels[r] = Child(reels[c].transform, "icon" + r);
                    icon.AddComponent<tk2dSprite>().SetSprite(symbols, 0);
                    icon.AddComponent<tk2dSpriteAnimator>();
                    icon.AddComponent(iconType);
                }
            }
            if (Spin is ReelSpinManager reelSpin) reelSpin.slotReelsObject = reels;
            Lines.reelsLine = Enumerable.Range(0, Room.TotalLines() + 1).Select(l => Child(Root.transform, "line" + l)).ToArray();
            Lines.reelsSymbols = Enumerable.Range(0, Lines.reelsLine.Length).Select(l => Kit(Child(Root.transform, "lineNumber" + l))).ToArray();

            Audio = (GameAudioManager)Child(scene, "GameAudioManager").AddComponent(Own(typeof(GameAudioManager), typeof(GameAudioManager)));
            Audio.asReels = Enumerable.Range(0, cols).Select(c => Child(Audio.transform, "asReel" + c).AddComponent<AudioSource>()).ToArray();
            Add(typeof(SM_AudioManager));
            Play = (SM_PlayControllerManager)Add(Own(typeof(SM_PlayControllerManager), typeof(SM_PlayControllerManager)));
            Play.autoSpinOptions = Play.autoSpinValues.Select(value =>
            {
                GameObject option = Child(Play.transform, "autoSpin" + value);
                option.AddComponent<tk2dUIItem>();
                option.AddComponent<tk2dSprite>().SetSprite(symbols, 0);
                Child(option.transform, "TitleSpin").AddComponent<EasyFontTextMesh>();
                return option;
            }).ToArray();
            foreach (Type part in new[] { typeof(SM_ControlPanel), typeof(SM_FreeSpinManager), typeof(SM_SettingManager), typeof(SM_BetManager), typeof(ErrorMessageManager), typeof(LoadingIndicatorManager) })
                Add(part);
            Add(Own(typeof(SM_FreeSpinControllerManager), typeof(SM_FreeSpinControllerManager)));
            Add(Own(typeof(HelpManager), typeof(HelpManagerV1)));
            Add(Own(typeof(PopUpManager), typeof(PopUpManagerV1)));
            var topBar = (SM_TopUIBarManager)Add(typeof(SM_TopUIBarManager));
            GameObject mask = Child(topBar.transform, "TransparentMask"); // the Resources prefab the top bar loads
            mask.AddComponent<tk2dUIItem>();
            TestKit.Set(topBar, "goTransparentMask", mask);
            foreach (Type part in own) // the rest of the room's own objects
                if (typeof(MonoBehaviour).IsAssignableFrom(part) && !part.IsAbstract && !part.ContainsGenericParameters && scene.GetComponentInChildren(part, true) == null
                    && !typeof(SlotMachineCore).IsAssignableFrom(part) && !typeof(SpinManager).IsAssignableFrom(part) && !typeof(BaseReelManager).IsAssignableFrom(part) && !typeof(SlotIconManager).IsAssignableFrom(part))
                    Add(part);

            var wired = new HashSet<MonoBehaviour>();
            for (bool more = true; more;)
            {
                more = false;
                foreach (MonoBehaviour component in scene.GetComponentsInChildren<MonoBehaviour>(true))
                    if (component.GetType().Assembly == room.Assembly && wired.Add(component)) { Wire(component, component.transform); more = true; }
            }
            GameObject[] icons = Reels.SelectMany(r => r.slotReels).ToArray();
            foreach (MonoBehaviour component in wired) // the objects each one finds by name: anywhere in the scene, or under its own objects (the reels' managers: under each icon)
            {
                object[] data = Data(component).ToArray();
                var holders = data.SelectMany(d => Fields(d).Select(f => f.GetValue(d))).SelectMany(v => v as GameObject[] ?? new[] { v as GameObject }).Where(o => o != null).Append(component.gameObject);
                if (component is SlotMachineCore || component is SpinManager || component is ReelsLineManager || component is BaseReelManager || component is SlotIconManager) holders = holders.Concat(icons);
                object[] lookedUp = data.SelectMany(LookedUp).Distinct().ToArray();
                var found = new List<GameObject>();
                foreach ((bool anywhere, string name) in lookedUp.OfType<(bool, string)>())
                    if (anywhere) { if (GameObject.Find(name) == null) found.Add(Path(scene, name)); }
                    else foreach (GameObject holder in holders.ToArray())
                        found.Add(holder.transform.Find(name) ? holder.transform.Find(name).gameObject : Path(holder.transform, name));
                foreach (Type got in lookedUp.OfType<Type>()) // the engine's and plug-ins' components it gets from them
                    foreach (GameObject holder in holders.Concat(found))
                        if (holder.GetComponent(got) == null) holder.AddComponent(got);
            }
            foreach (UnityEngine.UI.Image image in scene.GetComponentsInChildren<UnityEngine.UI.Image>(true)) image.sprite = image.sprite ?? Blank(image.name);
            foreach (SpriteRenderer renderer in scene.GetComponentsInChildren<SpriteRenderer>(true)) renderer.sprite = renderer.sprite ?? Blank(renderer.name);
        }

        /// <summary>A component and the serializable objects its fields hold (their code runs on its objects too).</summary>
        static IEnumerable<object> Data(object target, int depth = 0)
        {
            yield return target;
            if (depth < 4)
                foreach (FieldInfo f in Fields(target))
                    foreach (object value in f.GetValue(target) is Array array ? array.Cast<object>() : new[] { f.GetValue(target) })
                        if (value != null && !(value is UnityEngine.Object) && !(value is IEnumerable) && !(value is Delegate) && !value.GetType().IsValueType && value.GetType().IsSerializable)
                            foreach (object inner in Data(value, depth + 1)) yield return inner;
        }

        /// <summary>What a class's code (its bases' too) looks up: the names of GameObject.Find (anywhere) and Transform.Find (under an object), the engine's and plug-ins' components of GetComponent(InChildren).</summary>
        static IEnumerable<object> LookedUp(object target)
        {
            for (Type t = target.GetType(); t != null && t.Assembly == typeof(SlotMachineCore).Assembly; t = t.BaseType)
            {
                object[] uses = Code(t).Select(i => i.Operand).ToArray();
                for (int i = 1; i < uses.Length; i++)
                    if (uses[i] is MethodInfo m && m.Name == "Find" && (m.DeclaringType == typeof(GameObject) || m.DeclaringType == typeof(Transform))
                        && (uses[i - 1] as string ?? (uses[i - 1] is FieldInfo f && f.FieldType == typeof(string) && f.DeclaringType.IsInstanceOfType(target) ? (string)f.GetValue(target) : null)) is string name)
                        yield return (m.DeclaringType == typeof(GameObject), name);
                    else if (uses[i] is MethodInfo get && get.IsGenericMethod && get.Name.StartsWith("GetComponent") && get.GetGenericArguments()[0] is Type got
                        && typeof(Component).IsAssignableFrom(got) && !got.IsAbstract && got.Assembly != typeof(SlotMachineCore).Assembly && !typeof(Transform).IsAssignableFrom(got))
                        yield return got;
                    else if (uses[i] is MethodInfo held && held.IsGenericMethod && held.Name == "GetComponent" && uses[i - 1] is FieldInfo holder && holder.FieldType == typeof(GameObject))
                        yield return (holder, held.GetGenericArguments()[0]);
            }
        }

        static readonly Dictionary<Type, (OpCode Op, object Operand)[]> code = new Dictionary<Type, (OpCode, object)[]>();

        static (OpCode Op, object Operand)[] Code(Type type)
        {
            if (!code.TryGetValue(type, out var instructions)) code[type] = instructions = global::GameServer.RoomShape.Code(type).ToArray();
            return instructions;
        }

        /// <summary>
        /// How many items the scene gives an array field: past the highest index the code takes of it (F[k]; F[i + k], i under the
        /// length of the class's own fixed arrays), else as many as those arrays hold or past the highest index the class takes of
        /// any array, else ten (and at least a reel each).
        /// </summary>
        int Count(object holder, FieldInfo field)
        {
            int fixedLength = 0;
            for (Type t = holder.GetType(); t != null && t.Assembly == typeof(SlotMachineCore).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(holder) is Array own && !Fields(holder).Contains(f)) fixedLength = Math.Max(fixedLength, own.Length);
            int indexed = 0, anyIndexed = 0;
            for (Type t = holder.GetType(); t != null && t.Assembly == typeof(SlotMachineCore).Assembly; t = t.BaseType)
            {
                var ins = Code(t);
                for (int j = 0; j + 2 < ins.Length; j++)
                {
                    if (!(ins[j].Operand is FieldInfo array && array.FieldType.IsArray)) continue;
                    int past = ins[j + 1].Operand is int k && IsElement(ins[j + 2].Op) ? k + 1
                        : j + 4 < ins.Length && ins[j + 1].Op.Name.StartsWith("ldloc") && ins[j + 2].Operand is int offset && ins[j + 3].Op == OpCodes.Add && IsElement(ins[j + 4].Op) ? offset + Math.Max(fixedLength, 1) : 0;
                    anyIndexed = Math.Max(anyIndexed, past);
                    if (array == field) indexed = Math.Max(indexed, past);
                }
            }
            return Math.Max(Room.Cols(), indexed > 0 ? indexed : Math.Max(fixedLength, anyIndexed) > 0 ? Math.Max(fixedLength, anyIndexed) : 10);
        }

        static bool IsElement(OpCode op) => op.Name.StartsWith("ldelem") || op.Name.StartsWith("stelem");

        /// <summary>The objects of a path (a/b/c) under the parent, made where missing; the last.</summary>
        GameObject Path(Transform parent, string path)
        {
            foreach (string name in path.Split('/'))
                parent = parent.Find(name) ?? Kit(Child(parent, name)).transform;
            return parent.gameObject;
        }

        /// <summary>The room's id, as the lobby names the game: the number in the root's name, else the room whose own classes use the machine.</summary>
        public static string IdOf(Type room)
        {
            Match named = Regex.Match(room.Name, "Room([0-9]+)");
            if (named.Success) return named.Groups[1].Value;
            return typeof(SlotMachineCore).Assembly.GetTypes().SelectMany(t => Regex.Matches(t.Name, "Room([0-9]+)").Select(m => int.Parse(m.Groups[1].Value)))
                .Distinct().First(id => global::GameServer.RoomShape.Room(id) == room).ToString();
        }

        /// <summary>The classes of the room's own files: named with its number (Room1400SpinManager, Slot1400SymbolManager, CustomBigWinRoom1400 ...) or with its machine's name (GodzillaReelSpinManager).</summary>
        static Type[] OwnTypes(Type room, string id)
        {
            var names = new List<string> { "(?<![0-9])" + id + "(?![0-9])" };
            for (Type t = room; t != typeof(SlotMachineCore); t = t.BaseType)
                if (Regex.Match(t.Name, "^SlotMachine([A-Z][a-z]+)$") is Match machine && machine.Success) names.Add("^" + machine.Groups[1].Value + "[A-Z]");
            var own = new Regex(string.Join("|", names));
            return typeof(SlotMachineCore).Assembly.GetTypes()
                .Where(t => own.IsMatch(t.Name) && (t.Namespace == null || t.Namespace.StartsWith("ValbeTia.SlotMachine") && !t.Namespace.StartsWith("ValbeTia.SlotMachine.UnityUI"))).ToArray();
        }

        /// <summary>The room's own class in the role (the most derived), else the framework's.</summary>
        Type Own(Type role, Type framework)
        {
            Type[] candidates = own.Where(t => role.IsAssignableFrom(t) && !t.IsAbstract).ToArray();
            return candidates.FirstOrDefault(t => !candidates.Any(u => u != t && t.IsAssignableFrom(u))) ?? framework;
        }

        /// <summary>Opens the room: Awake, OnEnable and Start run, the room logs in; waits until it is ready to play.</summary>
        public void Open()
        {
            scene.gameObject.SetActive(true);
            try { TestKit.Pump(() => NoFault() && Spin.slotdata.totalLines > 0 && !Spin.inChecking, 20000); }
            catch (Xunit.Sdk.XunitException) { NoFault(); Xunit.Assert.Fail($"open: lines {Spin.slotdata.totalLines} checking {Spin.inChecking} mode {Spin.currentMode}"); }
        }

        /// <summary>True while no script has thrown; the first fault fails the test with its trace.</summary>
        public bool NoFault()
        {
            Xunit.Assert.True(Exceptions.Count == 0, string.Join("\n", Exceptions));
            return true;
        }

        public void Dispose() => Server.Stop();

        Component Add(Type type) => Child(scene, type.Name).AddComponent(type);

        internal static GameObject Child(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            return go;
        }

        static IEnumerable<FieldInfo> Fields(object target)
        {
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))) yield return f;
        }

        /// <summary>Fills the serialized fields a scene fills: components (the scene's own where it holds one), objects (texts, buttons, sprites), clips and mixer groups, serializable classes.</summary>
        void Wire(object target, Transform holder, int depth = 0)
        {
            foreach (FieldInfo f in Fields(target))
            {
                Type ft = f.FieldType;
                object value = f.GetValue(target);
                if (value is Array array && ft.GetArrayRank() == 1 && (array.Length == 0 || !ft.GetElementType().IsValueType && array.Cast<object>().All(v => v == null)))
                    value = null; // an empty list in the scene's data is one the scene fills
                if (value is UnityEngine.Object o ? o : value != null)
                {
                    if (depth < 4 && !ft.IsValueType && ft.IsSerializable && !(value is UnityEngine.Object) && !(value is IEnumerable) && !(value is Delegate)) Wire(value, holder, depth + 1);
                    continue;
                }
                if (ft == typeof(GameObject)) // the scene's object of the component the code gets from it, else one of its own
                    f.SetValue(target, LookedUp(target).OfType<(FieldInfo, Type)>().Where(h => h.Item1 == f).Select(h => scene.GetComponentInChildren(h.Item2, true)).FirstOrDefault(c => c != null)?.gameObject ?? Kit(Child(holder, f.Name)));
                else if (ft == typeof(Sprite)) f.SetValue(target, Blank(f.Name));
                else if (ft == typeof(AudioClip)) f.SetValue(target, AudioClip.Create(f.Name, 4410, 1, 44100, false));
                else if (ft == typeof(AudioMixer)) f.SetValue(target, Mixer);
                else if (ft == typeof(AudioMixerGroup)) f.SetValue(target, Mixer.FindMatchingGroups(f.Name)[0]);
                else if (ft == typeof(string)) f.SetValue(target, "");
                else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(target, Items(ft.GetElementType(), Count(target, f), f.Name, holder, depth));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                else if (typeof(Component).IsAssignableFrom(ft) && ft != typeof(Transform) && ft != typeof(RectTransform))
                    f.SetValue(target, scene.GetComponentInChildren(ft, true) ?? (ft.IsAbstract ? null : Child(holder, f.Name).AddComponent(ft)));
                else if (depth < 4 && ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && !typeof(IEnumerable).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    object inner = Activator.CreateInstance(ft);
                    f.SetValue(target, inner);
                    Wire(inner, holder, depth + 1);
                }
            }
        }

        /// <summary>An array's items, as many as the room has reels (the objects, texts, clips and sounds that the rooms hold a reel, a card, a line of text each): objects and components on children, clips, strings, serializable classes filled.</summary>
        Array Items(Type item, int count, string name, Transform holder, int depth)
        {
            var items = Array.CreateInstance(item, count);
            for (int i = 0; i < items.Length; i++)
                if (item == typeof(GameObject)) items.SetValue(Kit(Child(holder, name + i)), i);
                else if (typeof(Component).IsAssignableFrom(item) && !item.IsAbstract && item != typeof(Transform) && item != typeof(RectTransform)) items.SetValue(Child(holder, name + i).AddComponent(item), i);
                else if (item == typeof(AudioClip)) items.SetValue(AudioClip.Create(name + i, 4410, 1, 44100, false), i);
                else if (item == typeof(Sprite)) items.SetValue(Blank(name + i), i);
                else if (item == typeof(string)) items.SetValue("", i);
                else if (depth < 4 && item.IsClass && !item.IsAbstract && item.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(item) && !typeof(IEnumerable).IsAssignableFrom(item) && item.GetConstructor(Type.EmptyTypes) != null)
                {
                    object inner = Activator.CreateInstance(item);
                    Wire(inner, holder, depth + 1);
                    items.SetValue(inner, i);
                }
                else if (item.IsValueType) break; // numbers, vectors, colours: the defaults of new items
            return items;
        }

        /// <summary>Blank placeholder art.</summary>
        static Sprite Blank(string name)
        {
            Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        /// <summary>An object as the scene's objects are: a 2D Toolkit sprite and button, its text meshes, an animator.</summary>
        GameObject Kit(GameObject go)
        {
            go.AddComponent<tk2dSprite>().SetSprite(symbols, 0);
            go.AddComponent<tk2dSpriteAnimator>();
            go.AddComponent<tk2dUIItem>();
            go.AddComponent<tk2dTextMesh>();
            go.AddComponent<EasyFontTextMesh>();
            return go;
        }
    }
}
