using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text.RegularExpressions;
using Integrate;
using Newtonsoft.Json.Linq;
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

        /// <summary>The room's scene on the stand-in started with the seed (by default the first whose next spins are plain ones).</summary>
        public RoomScene(Type room, int? seed = null, int plainSpins = 3)
        {
            GameId = IdOf(room);
            own = global::GameServer.RoomShape.Own(int.Parse(GameId));
            Server = GameServer.Loopback.Start(seed: seed ?? PlainSeed(int.Parse(GameId), plainSpins));
            Application.logMessageReceived += (text, trace, type) =>
            {
                if (type == LogType.Exception) Exceptions.Add(text + "\n" + trace);
                // Log lines are cut to 300 characters.
                Log.Add(text.Length > 300 ? text.Substring(0, 300) : text);
                // Substring(id.Length - 1) keeps the brace. "[SlotSpinConnector] {" is 21
                // characters, so the text from index 20 on is the JSON object.
                foreach (string id in new[] { "[SlotSpinConnector] {", "[SlotFreeSpinConnector] {" })
                    if (text.StartsWith(id)) Replies.Add(JSON.Parse(text.Substring(id.Length - 1)));
            };
            var game = new GameObject("AdaptiveGameManager").AddComponent<AdaptiveGameManager>();
            game.LoginGameUrl = GameServiceUrl;
            game.LoginGameToken = Server.IssueTicket(Player, "slot");
            game.CurrentRunningGameData = new GameData { gameId = GameId };

            scene = new GameObject("Scene").transform;
            // Inactive until Open, so no Awake or Start runs before every field is wired.
            scene.gameObject.SetActive(false);
            Child(scene, "Main Camera").AddComponent<Camera>().tag = "MainCamera";
            Child(scene, "FadeBackground").AddComponent<tk2dSprite>(); // found by name
            Root = Child(scene, room.Name);
            Room = (SlotMachineCore)Root.AddComponent(room);
            // The types the root names, for Own to pick the spin manager, reel and icon types
            // from.
            named.UnionWith(Named(room));
            Spin = (SpinManager)Root.AddComponent(Own(typeof(SpinManager), typeof(ReelSpinManager)));
            // The spin manager's named types join in, so reel and icon types it names count too.
            named.UnionWith(Named(Spin.GetType()));
            Type reelType = Own(typeof(ReelManager), typeof(ReelManager)), iconType = Own(typeof(SlotIconManager), typeof(SlotIconManager));
            Type lines = typeof(ReelManagerV3).IsAssignableFrom(reelType) ? typeof(LineManagerV3) : typeof(ReelsLineManager); // on V3 reels, one that reads their rows as they place them
            Lines = (ReelsLineManager)Root.AddComponent(Own(lines, lines));
            Spin.slotdata = new ValbeTia.SlotMachine.Model.SlotData();
            symbols = Child(scene, "SymbolCollection").AddComponent<tk2dSpriteCollectionData>();
            // A single definition, so sprite index 0, used throughout, exists.
            symbols.spriteDefinitions = new[] { new tk2dSpriteDefinition { name = "101" } };
            int cols = Room.Cols(), rows = Room.Rows();
            Reels = new ReelManager[cols];
            var reels = new GameObject[cols];
            for (int c = 0; c < cols; c++)
            {
                reels[c] = Child(scene, "reel" + (c + 1));
                Reels[c] = (ReelManager)reels[c].AddComponent(reelType);
                // With 3 rows and Above giving 2, each reel holds 8 icons.
                Reels[c].slotReels = new GameObject[2 * rows + Above(reelType)]; // the rows shown, the spacing and the rows spun in above them, and those its code takes above (ReelManagerV3 takes the result from row 2 × rows + spacing)
                for (int r = 0; r < Reels[c].slotReels.Length; r++)
                {
                    GameObject icon = Reels[c].slotReels[r] = Child(reels[c].transform, "icon" + r);
                    icon.AddComponent<tk2dSprite>().SetSprite(symbols, 0);
                    icon.AddComponent<tk2dSpriteAnimator>();
                    icon.AddComponent(iconType);
                }
            }
            if (Spin is ReelSpinManager reelSpin) reelSpin.slotReelsObject = reels;
            if (Spin is ReelSpinManagerV3 ways) ways.isWaySlot = global::GameServer.RoomShape.Of(int.Parse(GameId)).Ways; // set in the scene of a room that pays ways
            // TotalLines() + 1 objects, so each line number from 0 to TotalLines has one: 20 lines
            // give line0 to line20.
            Lines.reelsLine = Enumerable.Range(0, Room.TotalLines() + 1).Select(l => Child(Root.transform, "line" + l)).ToArray();
            Lines.reelsSymbols = Enumerable.Range(0, Lines.reelsLine.Length).Select(l => Kit(Child(Root.transform, "lineNumber" + l))).ToArray();

            Audio = (GameAudioManager)Child(scene, "GameAudioManager").AddComponent(Own(typeof(GameAudioManager), typeof(GameAudioManager)));
            // One reel audio source per reel.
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
            // The bet manager is picked by Finds, because the play bar may reach a derived one.
            foreach (Type part in new[] { typeof(SM_ControlPanel), typeof(SM_FreeSpinManager), typeof(SM_SettingManager), Finds(typeof(SM_BetManager), typeof(SM_BetManager)), typeof(ErrorMessageManager), typeof(LoadingIndicatorManager) })
                Add(part);
            Add(Own(typeof(SM_FreeSpinControllerManager), typeof(SM_FreeSpinControllerManager)));
            Add(Finds(typeof(HelpManager), typeof(HelpManagerV1)));
            Add(Finds(typeof(PopUpManager), typeof(PopUpManagerV1)));
            Add(typeof(SM_TopUIBarManager));
            GameObject prefabs = new GameObject("Prefabs"); // assets, not in the scene
            // Inactive, so the mask's components never run.
            prefabs.SetActive(false);
            GameObject mask = Child(prefabs.transform, "TransparentMask"); // the Resources prefab the top bar loads
            mask.AddComponent<tk2dUIItem>();
            Resources.Register("TransparentMask", mask);
            // Only MonoBehaviours not yet in the scene, leaving out the root, spin, reel and icon
            // roles placed above.
            foreach (Type part in own) // the rest of the room's own objects, on the object of a part that gets it from itself
                if (typeof(MonoBehaviour).IsAssignableFrom(part) && !part.IsAbstract && !part.ContainsGenericParameters && scene.GetComponentInChildren(part, true) == null
                    && !typeof(SlotMachineCore).IsAssignableFrom(part) && !typeof(SpinManager).IsAssignableFrom(part) && !typeof(BaseReelManager).IsAssignableFrom(part) && !typeof(SlotIconManager).IsAssignableFrom(part))
                {
                    // Put on an object whose class gets it with GetComponent on itself, so that
                    // call finds it.
                    MonoBehaviour getter = scene.GetComponentsInChildren<MonoBehaviour>(true).FirstOrDefault(c => c.GetType().Assembly == room.Assembly && GetsFromItself(c.GetType(), part));
                    if (getter != null) getter.gameObject.AddComponent(part);
                    else if (Code(Spin.GetType()).Any(i => i.Operand is MethodInfo show && show.Name == nameof(PopUpManagerV2.PlayFreeSpinSelection)) && scene.GetComponentInChildren<PopUpManagerV2>(true) is PopUpManagerV2 popUps
                        && Code(Spin.GetType()).Any(i => i.Operand is MethodInfo add && add.Name.StartsWith("add_") && add.DeclaringType == part))
                        popUps.fs_selectionPopup = Child(popUps.transform, part.Name).AddComponent(part).gameObject; // the part whose choice the spin manager takes as it shows the pop-up's free-spin selection: that selection, under the pop-up, whose buttons move it on
                    else if (GetsFromItself(room, part, "GetComponentInChildren")) Child(Root.transform, part.Name).AddComponent(part); // under the root that looks for it in its children (its ICustomBigWin)
                    else Add(part);
                }
            // Each manager added is queued in turn. One already in the scene is skipped, which
            // ends the walk.
            for (var reaching = new Queue<Type>(own); reaching.Count > 0;) // the managers the room's own code, and theirs, reach through their instance (SM_JackpotManager.Instance)
                foreach (Type manager in Bases(reaching.Dequeue()).SelectMany(Instances).Distinct().ToArray())
                    if (manager.BaseType == typeof(MonoBehaviour) && manager.Assembly == room.Assembly && !manager.IsAbstract && scene.GetComponentInChildren(manager, true) == null)
                        reaching.Enqueue(Add(manager).GetType());

            var wired = new HashSet<MonoBehaviour>();
            // Wire adds components and objects whose own fields need wiring in turn. Each pass
            // learns the gets of every new part before wiring any, so an object made for a field
            // already carries what the code gets from it. The loop ends when a pass finds nothing
            // new.
            for (bool more = true; more;)
            {
                more = false;
                MonoBehaviour[] parts = scene.GetComponentsInChildren<MonoBehaviour>(true).Where(c => c.GetType().Assembly == room.Assembly && !wired.Contains(c)).ToArray();
                foreach (MonoBehaviour component in parts) LearnGets(component.GetType());
                foreach (MonoBehaviour component in parts)
                    if (wired.Add(component)) { Wire(component, component.transform); more = true; }
            }
            GameObject[] icons = Reels.SelectMany(r => r.slotReels).ToArray();
            foreach (MonoBehaviour component in wired) // the objects each one finds by name or index and the components it gets from them
            {
                // The component and the serializable objects it holds, whose code runs on its
                // objects too.
                object[] data = Data(component).ToArray();
                // Per field, every object it holds across all items accumulates, so
                // payoutReel[i].textPayout collects each item's text.
                var held = new Dictionary<FieldInfo, GameObject[]>();
                foreach (object d in data)
                    for (Type t = d.GetType(); t != null && t.Assembly == room.Assembly; t = t.BaseType)
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            held[f] = (held.TryGetValue(f, out GameObject[] others) ? others : new GameObject[0]) // each item's own (payoutReel[i].textPayout)
                                .Concat((f.GetValue(d) is Array items ? items.Cast<object>() : new[] { f.GetValue(d) }).Select(v => v as GameObject ?? (v as Component)?.gameObject).Where(o => o != null)).ToArray();
                // a method that hands on one of its fields' objects (FreeSpinBackground() ...), as the component's own override has it
                FieldInfo Returned(MethodInfo m) => global::GameServer.RoomShape.Code(component.GetType().GetMethod(m.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) ?? m)
                    .Select(i => i.Operand).OfType<FieldInfo>().FirstOrDefault(f => held.ContainsKey(f) && held[f].Length > 0);
                // where a method of its own finds the object it hands on under the component's object (animateSymbol => transform.Find(animatePrefabName))
                GameObject[] FoundBy(MethodInfo m)
                {
                    var ins = global::GameServer.RoomShape.Code(component.GetType().GetMethod(m.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) ?? m).ToArray();
                    string[] names = Enumerable.Range(1, Math.Max(0, ins.Length - 1)).Where(i => ins[i].Operand is MethodInfo find && find.Name == "Find" && find.DeclaringType == typeof(Transform))
                        .SelectMany(i => ins[i - 1].Operand is string name ? new[] { name } : ins[i - 1].Operand is FieldInfo f && f.FieldType == typeof(string) ? Set(component, f) : new string[0]).Where(name => name != "").ToArray();
                    return names.Length > 0 ? names.Select(name => Path(component.transform, name)).ToArray() : null;
                }
                bool reelPart = component is SlotMachineCore || component is SpinManager || component is ReelsLineManager || component is BaseReelManager || component is SlotIconManager;
                // Reel parts look among the icons as well.
                GameObject[] own = { component.gameObject }, all = held.Values.SelectMany(o => o).Append(component.gameObject).Concat(reelPart ? icons : new GameObject[0]).Distinct().ToArray();
                GameObject[] unknown = reelPart ? icons.Append(component.gameObject).ToArray() : all; // where it finds by name what it holds elsewhere: the reels' managers, under the icons
                var found = new List<GameObject>();
                var last = new List<GameObject>(); // what the code's last Find or GetChild gave
                var gotten = new List<(Type, IEnumerable<GameObject>)>();
                // where the code looks: the objects of the field it names (all it looks at and found while the field is one the code fills itself; none where it is
                // another component's, whose objects hold what the code gets from them already), what a method of its own hands on, its own object, what it just found, else all it looks at
                // (what it may have found counts for the components it gets, not for the objects it looks under, which would grow with each lookup)
                var assigned = new Dictionary<FieldInfo, List<GameObject>>(); // the fields of objects its code makes, set to what a lookup gave (selection[i].result = holder.GetChild(k))
                IEnumerable<GameObject> On(object on, IEnumerable<GameObject> elsewhere) => on is FieldInfo a && assigned.TryGetValue(a, out List<GameObject> made) ? made.Distinct() : on is FieldInfo f ? (held.TryGetValue(f, out GameObject[] objects) && objects.Length > 0 ? objects : held.ContainsKey(f) || !typeof(Component).IsAssignableFrom(f.DeclaringType) ? elsewhere : new GameObject[0])
                    : on is MethodInfo m ? (Returned(m) is FieldInfo r ? held[r] : FoundBy(m) ?? elsewhere) : on == Self ? own : on == Found ? last : elsewhere;
                Lookup[] lookups = data.SelectMany(LookedUp).ToArray();
                // The second pass runs only when a lookup stored its result in a field of an
                // object the code makes.
                for (int pass = 0; pass == 0 || pass == 1 && assigned.Count > 0; pass++) // again where the code looks under what it set such a field to
                    foreach (Lookup lookup in lookups)
                    {
                        // The scene's tagged object is used where one exists, else one is made
                        // under the component. It is tagged either way.
                        if (lookup.Tagged) // the object of the tag, on the component's object where the scene holds none
                        {
                            GameObject tagged = scene.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.CompareTag(lookup.Name))?.gameObject ?? Kit(Child(component.transform, lookup.Name));
                            tagged.tag = lookup.Name;
                            found.Add(tagged);
                        }
                        else if (lookup.Anywhere) { if (GameObject.Find(lookup.Name) == null) Path(scene, lookup.Name); }
                        else if (lookup.Name != null)
                        {
                            // An existing child is reused, else the path is made, so the code's
                            // Find always returns an object.
                            var now = On(lookup.On, unknown).Select(holder => holder.transform.Find(lookup.Name) ? holder.transform.Find(lookup.Name).gameObject : Path(holder.transform, lookup.Name)).ToList();
                            found.AddRange(now);
                            // The alternative names of one computation accumulate, so the
                            // following GetComponent covers each.
                            last = lookup.Also ? last.Concat(now).ToList() : now;
                        }
                        else if (lookup.Children > 0)
                        {
                            last = new List<GameObject>();
                            // At least max(Cols, Rows) children, so a loop over reels or rows
                            // finds one at each index: GetChild(0) in a 5 × 3 room gives 5.
                            foreach (GameObject holder in On(lookup.On, unknown))
                                for (int c = 0; c < Math.Max(lookup.Children, Math.Max(Room.Cols(), Room.Rows())); c++) last.Add(c < holder.transform.childCount ? holder.transform.GetChild(c).gameObject : Kit(Child(holder.transform, "child" + c)));
                            found.AddRange(last);
                        }
                        else if (lookup.Component.Assembly != typeof(SlotMachineCore).Assembly && !lookup.Component.IsAbstract) // the engine's and plug-ins' components, once all is found
                            gotten.Add((lookup.Component, On(lookup.On, null)?.ToArray()));
                        // What the lookup gave is kept for the field it was stored into, for the
                        // second pass.
                        if (lookup.Into != null) (assigned.TryGetValue(lookup.Into, out List<GameObject> into) ? into : assigned[lookup.Into] = new List<GameObject>()).AddRange(last);
                    }
                // Engine and plug-in components are added last, on objects found in either pass. A
                // null On means everything held or found.
                foreach ((Type got, IEnumerable<GameObject> on) in gotten)
                    foreach (GameObject holder in on ?? all.Concat(found).Distinct()) // elsewhere: on whatever it holds or found
                        if (holder.GetComponent(got) == null) holder.AddComponent(got);
            }
            // A stored int[] loaded from another int[] field is a copy. Where the room's data
            // holds that list shorter than the objects the part loops over beside the copy, it
            // becomes 1 to n. A null list stays null, since the null length compares false.
            foreach (MonoBehaviour component in wired) // the room's number lists that a part copies (multiplyAmount = customOption.multiplyAmount) and takes beside its objects, a number each (1, 2, 3 ...)
                for (Type t = component.GetType(); t != null && t.Assembly == room.Assembly; t = t.BaseType)
                {
                    var ins = Code(t);
                    for (int j = 1; j < ins.Length; j++)
                        if (ins[j].Op == OpCodes.Stfld && ins[j].Operand is FieldInfo copy && copy.FieldType == typeof(int[]) && ins[j - 1].Operand is FieldInfo list && list.FieldType == typeof(int[])
                            && Data(Room).FirstOrDefault(d => list.DeclaringType.IsInstanceOfType(d)) is object options && Beside(component, copy) is int objects && ((int[])list.GetValue(options))?.Length < objects)
                            list.SetValue(options, Enumerable.Range(1, objects).ToArray());
                }
            // Tries counts from 8 down to 1. The first whose index count - 1 the code takes is the
            // count, so materials[2] gives 3; one material needs nothing.
            foreach (MonoBehaviour component in wired) // the materials its code takes of its renderers (materials[k])
                if (Enumerable.Range(0, 8).Select(k => 8 - k).FirstOrDefault(count => TakesMaterial(component.GetType(), count - 1)) is int materials && materials > 1)
                    foreach (Renderer renderer in component.GetComponentsInChildren<Renderer>(true))
                        renderer.materials = Enumerable.Range(0, materials).Select(k => new Material((Shader)null)).ToArray();
            // After wiring, each button without an image gets one, and each image or sprite
            // renderer without a sprite gets a blank one.
            foreach (UnityEngine.UI.Button button in scene.GetComponentsInChildren<UnityEngine.UI.Button>(true)) // a button with its image
                button.image = button.image ?? (UnityEngine.UI.Image)Part(button.gameObject, typeof(UnityEngine.UI.Image));
            foreach (UnityEngine.UI.Image image in scene.GetComponentsInChildren<UnityEngine.UI.Image>(true)) image.sprite = image.sprite ?? Blank(image.name);
            foreach (SpriteRenderer renderer in scene.GetComponentsInChildren<SpriteRenderer>(true)) renderer.sprite = renderer.sprite ?? Blank(renderer.name);
        }

        /// <summary>A component and the serializable objects its fields hold (their code runs on its objects too).</summary>
        static IEnumerable<object> Data(object target, int depth = 0)
        {
            yield return target;
            // Nesting stops at depth 4. Unity objects, collections, delegates and structs are not
            // followed.
            if (depth < 4)
                foreach (FieldInfo f in Fields(target))
                    foreach (object value in f.GetValue(target) is Array array ? array.Cast<object>() : new[] { f.GetValue(target) })
                        if (value != null && !(value is UnityEngine.Object) && !(value is IEnumerable) && !(value is Delegate) && !value.GetType().IsValueType && value.GetType().IsSerializable)
                            foreach (object inner in Data(value, depth + 1)) yield return inner;
        }

        /// <summary>A lookup in a class's code: a name (anywhere, or under the object), children by index or a component, and on which object.</summary>
        sealed class Lookup
        {
            /// <summary>
            /// A literal name or one a string field holds.
            /// </summary>
            public string Name;
            public bool Anywhere;
            /// <summary>True for a tag (Name) the code finds its object by and gets a component of straight away, with no check that one is there.</summary>
            public bool Tagged;
            /// <summary>
            /// How many children to make: one past the constant GetChild index.
            /// </summary>
            public int Children;
            public Type Component;
            /// <summary>The field holding the object, a method of the class handing it on, Self (the component's own), Found (what a Find or GetChild just gave), or null (elsewhere).</summary>
            public object On;
            /// <summary>True for a name computed beside the one before (what the Find gave is either).</summary>
            public bool Also;
            /// <summary>The field of an object of the code's own that the object found is set to, else null.</summary>
            public FieldInfo Into;
        }

        /// <summary>
        /// Markers compared by reference only.
        /// </summary>
        static readonly object Self = new object(), Found = new object();

        /// <summary>What a class's code (its bases' too) looks up: GameObject.Find, Transform.Find, FindGameObjectWithTag, GetChild and GetComponent (InChildren).</summary>
        IEnumerable<Lookup> LookedUp(object target)
        {
            for (Type t = target.GetType(); t != null && t.Assembly == typeof(SlotMachineCore).Assembly; t = t.BaseType)
            {
                var ins = Code(t);
                // The branches are tried in order: a Find with a literal or string-field name, a
                // tagged find, a computed name, GetChild, then GetComponent. A tagged find counts
                // only when it is stored to a field that is loaded and has a component got of it
                // within the next four instructions.
                for (int i = 1; i < ins.Length; i++)
                    if (ins[i].Operand is MethodInfo m && m.Name == "Find" && (m.DeclaringType == typeof(GameObject) || m.DeclaringType == typeof(Transform))
                        && (ins[i - 1].Operand is string ? new[] { (string)ins[i - 1].Operand } : ins[i - 1].Operand is FieldInfo f && f.FieldType == typeof(string) && f.DeclaringType.IsInstanceOfType(target) ? Set(target, f) : null) is string[] names)
                        foreach (string name in names) yield return new Lookup { Name = name, Anywhere = m.DeclaringType == typeof(GameObject), On = Receiver(ins, i), Into = Into(ins, i) };
                    else if (ins[i].Operand is MethodInfo tagged && tagged.Name == "FindGameObjectWithTag" && ins[i - 1].Operand is string tag && ins[i + 1].Op == OpCodes.Stfld
                        && Enumerable.Range(i + 2, 4).Any(j => j + 1 < ins.Length && ins[j].Operand == ins[i + 1].Operand && Got(ins[j + 1].Operand) != null)) // stored, then a component got of it
                        yield return new Lookup { Name = tag, Tagged = true };
                    else if (ins[i].Operand is MethodInfo find && find.Name == "Find" && find.DeclaringType == typeof(Transform) && Computed(t, ins, i, out int start) is string[] computed)
                        foreach (string name in computed) yield return new Lookup { Name = name, On = Receiver(ins, start), Into = Into(ins, i), Also = name != computed[0] };
                    else if (ins[i].Operand is MethodInfo child && child.Name == "GetChild" && child.DeclaringType == typeof(Transform))
                        yield return new Lookup { Children = ins[i - 1].Operand is int index ? index + 1 : 1, On = Receiver(ins, i - 1), Into = Into(ins, i) }; // past its index
                    else if (Got(ins[i].Operand) is Type got)
                        yield return new Lookup { Component = got, On = Receiver(ins, i) };
            }
        }

        /// <summary>
        /// The names a name computed for the Find at i in the class's code can take, and where its computation starts: a symbol's number (Icon.ToString(),
        /// a symbol each), a prefix and a string argument ("Line" + code: where the class hands it a winning line's number (winningLine.Line.ToString()),
        /// a line each as the scene's lines (0 to TotalLines), in the format the method sets its argument to before ("00"); else the rows of a run of
        /// 3 reels or more, a digit a reel), else null.
        /// </summary>
        string[] Computed(Type type, (OpCode Op, object Operand)[] ins, int i, out int start)
        {
            start = i - 3;
            // The name is a prefix plus an argument ("Line" + code), so the names it can take
            // depend on what callers pass.
            if (i >= 3 && ins[i - 1].Operand is MethodInfo concat && concat.Name == "Concat" && ins[i - 3].Operand is string prefix && ins[i - 2].Op.Name.StartsWith("ldarg"))
            {
                MethodInfo[] finding = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => global::GameServer.RoomShape.Code(m).Any(x => x.Operand as string == prefix)).ToArray();
                // A caller of a method using the prefix passes int.ToString() of a Line getter
                // read four instructions earlier, so the argument is a winning line's number.
                if (Enumerable.Range(4, Math.Max(0, ins.Length - 4)).Any(j => finding.Contains(ins[j].Operand) && ins[j - 1].Operand is MethodInfo text && text.Name == "ToString" && text.DeclaringType == typeof(int) && ins[j - 4].Operand is MethodInfo number && number.Name == "get_Line"))
                {
                    // A starg within the eight instructions before the Concat means the method
                    // reformats its argument first. The format string loaded before that ToString
                    // is kept.
                    int set = Array.FindLastIndex(ins, i - 3, Math.Min(8, i - 2), x => x.Op.Name.StartsWith("starg"));
                    string format = set > 1 && ins[set - 1].Operand is MethodInfo formatted && formatted.Name == "ToString" && ins[set - 2].Operand is string f ? f : "";
                    // One name per line, 0 to TotalLines: with 20 lines and format "00", "Line00"
                    // to "Line20".
                    return Enumerable.Range(0, Room.TotalLines() + 1).Select(line => prefix + line.ToString(format)).ToArray();
                }
                IEnumerable<string> codes = new[] { "" }, runs = new string[0];
                for (int reel = 0; reel < Room.Cols(); reel++)
                {
                    // Each reel appends one row digit to every code so far, so 3 rows give 3, 9,
                    // 27 ... codes.
                    codes = codes.SelectMany(code => Enumerable.Range(0, Room.Rows()).Select(row => code + row)).ToArray();
                    // Only runs of 3 reels or more are kept: on 5 reels of 3 rows, 27 + 81 + 243 =
                    // 351 names.
                    if (reel >= 2) runs = runs.Concat(codes);
                }
                return runs.Select(code => prefix + code).ToArray();
            }
            // Steps back over local stores and address loads between the value and its ToString.
            for (start = i - 2; start > 0 && (ins[start].Op.Name.StartsWith("ldloca") || ins[start].Op.Name.StartsWith("stloc")); start--) { }
            if (ins[i - 1].Operand is MethodInfo text && text.Name == "ToString" && text.DeclaringType == typeof(int) && ins[start].Operand is MethodInfo getter && getter.GetParameters().Length == 0 && ins[start - 1].Op == OpCodes.Ldarg_0)
            {
                // Moves start onto the ldarg.0, so the receiver search begins before the name's
                // own getter.
                start--;
                // A symbol's number, "0" to "11", one per symbol.
                return Enumerable.Range(0, 12).Select(symbol => symbol.ToString()).ToArray();
            }
            return null;
        }

        /// <summary>The names a string field holds: its value, and those the code of the object's class sets (SYMBOL_FRAME = "WinFrame" in an Awake).</summary>
        static string[] Set(object target, FieldInfo field)
        {
            var names = new List<string> { (string)field.GetValue(target) };
            for (Type t = target.GetType(); t != null && t.Assembly == typeof(SlotMachineCore).Assembly; t = t.BaseType)
            {
                var ins = Code(t);
                for (int j = 1; j < ins.Length; j++)
                    if (ins[j].Op == OpCodes.Stfld && ins[j].Operand == (object)field && ins[j - 1].Operand is string name) names.Add(name);
            }
            // The field's current value and every literal the class stores into it, with nulls
            // dropped and duplicates merged.
            return names.Where(n => n != null).Distinct().ToArray();
        }

        /// <summary>The field of a class of the code's own (not a component's) that the lookup at i is stored into (F = ....Find(n).gameObject), else null.</summary>
        static FieldInfo Into((OpCode Op, object Operand)[] ins, int i)
        {
            // Skips a .gameObject after the lookup.
            int j = i + 1 < ins.Length && ins[i + 1].Operand is MethodInfo get && get.Name == "get_gameObject" ? i + 2 : i + 1;
            // Only GameObject fields of classes that are not components; a component's own fields
            // are wired elsewhere.
            return j < ins.Length && ins[j].Op == OpCodes.Stfld && ins[j].Operand is FieldInfo f && f.FieldType == typeof(GameObject) && !typeof(Component).IsAssignableFrom(f.DeclaringType) ? f : null;
        }

        /// <summary>How many objects a loop of the component's code goes over (O.Length) while it takes the array by the same index (O[i], F[i]), else null.</summary>
        static int? Beside(MonoBehaviour component, FieldInfo field)
        {
            for (Type t = component.GetType(); t != null && t.Assembly == typeof(SlotMachineCore).Assembly; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var ins = global::GameServer.RoomShape.Code(m).ToArray();
                    // Pairs of an array field followed by a local: F[i] with i held in that local.
                    var indexes = Enumerable.Range(0, Math.Max(0, ins.Length - 1)).Where(j => ins[j].Operand is FieldInfo && ins[j + 1].Op.Name.StartsWith("ldloc")).Select(j => ((FieldInfo)ins[j].Operand, ins[j + 1])).ToArray();
                    foreach ((FieldInfo objects, var local) in indexes)
                        if (objects != field && !objects.FieldType.GetElementType()?.IsValueType == true && objects.DeclaringType.IsInstanceOfType(component) && indexes.Contains((field, local))
                            && ins.Where((x, j) => x.Operand == (object)objects && j + 1 < ins.Length && ins[j + 1].Op == OpCodes.Ldlen).Any() && objects.GetValue(component) is Array held)
                            return held.Length;
                }
            return null;
        }

        /// <summary>True when the class's code takes a renderer's material k (renderer.materials[k]).</summary>
        static bool TakesMaterial(Type type, int k)
        {
            var ins = Code(type);
            // renderer.materials[k]: get_materials, the constant k, then the element access.
            return type.Assembly == typeof(SlotMachineCore).Assembly && Enumerable.Range(0, Math.Max(0, ins.Length - 2)).Any(j => ins[j].Operand is MethodInfo get && get.Name == "get_materials" && ins[j + 1].Operand is int index && index == k && IsElement(ins[j + 2].Op));
        }

        /// <summary>The component a GetComponent (InChildren, InParent) gets.</summary>
        static Type Got(object operand) =>
            operand is MethodInfo get && get.IsGenericMethod && get.Name.StartsWith("GetComponent") && get.GetGenericArguments()[0] is Type got && (typeof(Component).IsAssignableFrom(got) || got.IsInterface) && !typeof(Transform).IsAssignableFrom(got) ? got : null;

        /// <summary>The object a call at i is made on, read back over its arguments: the field holding it (F, F[i]), Self, Found (a Find or GetChild), else null.</summary>
        static object Receiver((OpCode Op, object Operand)[] ins, int i)
        {
            // Looks back at most 8 instructions from the call.
            for (int j = i - 1; j >= Math.Max(0, i - 8); j--)
            {
                (OpCode op, object operand) = ins[j];
                // Loads that feed the call's arguments or an index are passed over. So are
                // .transform and .gameObject, which leave the object the same.
                if (operand is string || operand is int || op.Name.StartsWith("ldelem") || operand is FieldInfo s && (s.FieldType == typeof(string) || s.FieldType.IsPrimitive)
                    || (op.Name.StartsWith("ldloc") || op.Name.StartsWith("ldarg") && op != OpCodes.Ldarg_0) && Index(ins[j + 1].Op) || Index(op)
                    || operand is MethodInfo property && (property.Name == "get_transform" || property.Name == "get_gameObject"))
                    continue; // an argument, an index, the object's transform
                // The call is made on what an earlier Find or GetChild returned.
                if (operand is MethodInfo lookup && (lookup.Name == "Find" || lookup.Name == "GetChild")) return Found;
                // A field holding no object, component or array gives no place to look.
                if (operand is FieldInfo f) return f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType) || f.FieldType.IsArray ? f : null;
                // A parameterless getter of the program that returns an object or component: the
                // method hands the object on.
                if (operand is MethodInfo getter && !getter.IsStatic && getter.GetParameters().Length == 0 && getter.DeclaringType.Assembly == typeof(SlotMachineCore).Assembly
                    && (getter.ReturnType == typeof(GameObject) || typeof(Component).IsAssignableFrom(getter.ReturnType))) return getter;
                // this directly followed by a call (this.transform.Find ...) means the component's
                // own object. this followed by anything else is passed over.
                if (op == OpCodes.Ldarg_0) { if (ins[j + 1].Operand is MethodInfo) return Self; continue; }
                // Any other instruction ends the search with no known receiver.
                return null;
            }
            return null;
        }

        /// <summary>The components that the scene's code gets from the objects each field holds.</summary>
        readonly Dictionary<FieldInfo, HashSet<Type>> gets = new Dictionary<FieldInfo, HashSet<Type>>();

        void LearnGets(Type type)
        {
            // learnt means each class is read once, which also ends recursion through field types
            // that refer back.
            for (Type t = type; t != null && t.Assembly == typeof(SlotMachineCore).Assembly && learnt.Add(t); t = t.BaseType)
            {
                var ins = Code(t);
                // Records, per field, the components the code gets from what that field holds.
                for (int i = 1; i < ins.Length; i++)
                    if (Got(ins[i].Operand) is Type got && Receiver(ins, i) is FieldInfo holder)
                        (gets.TryGetValue(holder, out var types) ? types : gets[holder] = new HashSet<Type>()).Add(got);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type data = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                    // Serializable program classes held in fields are read too, since their code
                    // runs on the same objects.
                    if (data.IsClass && data.IsSerializable && data.Assembly == typeof(SlotMachineCore).Assembly && !typeof(UnityEngine.Object).IsAssignableFrom(data)) LearnGets(data);
                }
            }
        }

        readonly HashSet<Type> learnt = new HashSet<Type>();

        /// <summary>The components the code gets from the objects of the field, on the object: the scene's own parts are not made twice.</summary>
        GameObject Holding(GameObject go, FieldInfo field)
        {
            // An interface resolves to its single implementation. The program's own parts are
            // added only where the scene holds none; engine ones are added wherever they are
            // missing.
            if (gets.TryGetValue(field, out var types))
                foreach (Type t in types)
                    if ((t.IsInterface ? Implementation(t) : t) is Type part && !part.IsAbstract && go.GetComponent(t) == null && (t.Assembly != typeof(SlotMachineCore).Assembly || scene.GetComponentInChildren(t, true) == null)) go.AddComponent(part);
            return go;
        }

        /// <summary>The program's one MonoBehaviour that implements the interface and names no room (CustomBigWinV2 for ICustomBigWin), else null.</summary>
        static Type Implementation(Type contract)
        {
            // A name with a digit belongs to a room. With none or several left, the interface
            // stays unresolved.
            Type[] framework = typeof(SlotMachineCore).Assembly.GetTypes().Where(t => contract.IsAssignableFrom(t) && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.Name.Any(char.IsDigit)).ToArray();
            return framework.Length == 1 ? framework[0] : null;
        }

        /// <summary>
        /// Cached for the whole test run, across scenes.
        /// </summary>
        static readonly Dictionary<Type, (OpCode Op, object Operand)[]> code = new Dictionary<Type, (OpCode, object)[]>();

        static (OpCode Op, object Operand)[] Code(Type type)
        {
            if (!code.TryGetValue(type, out var instructions)) code[type] = instructions = global::GameServer.RoomShape.Code(type).ToArray();
            return instructions;
        }

        /// <summary>
        /// How many items the scene gives an array field: past the highest index the code takes of it (F[k]; F[i + k], i under the
        /// shortest of its class's own fixed arrays; F[reel × Rows() + row], a cell each), at least a reel each; else as many as the
        /// shortest of those arrays that reaches past the highest index the class takes of any array; else past that index, else
        /// twelve (a symbol each), at least a reel each; where a loop over its length takes one of those arrays along, as many as that one holds (past its own indexes).
        /// </summary>
        int Count(object holder, FieldInfo field)
        {
            var fixedLengths = new List<int>(); // the field initializers' arrays and the new T[k] of the class's code
            // Only arrays the scene does not fill count as fixed lengths.
            foreach (FieldInfo f in field.DeclaringType.GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)) && f.GetValue(f.IsStatic ? null : holder) is Array own && own.Length > 0) fixedLengths.Add(own.Length);
            var declared = Code(field.DeclaringType);
            for (int j = 0; j + 1 < declared.Length; j++)
                if (declared[j].Operand is int made && made > 0 && declared[j + 1].Op == OpCodes.Newarr) fixedLengths.Add(made);
            // shortest is 1 when the class has no fixed array, so F[i + k] then asks for k + 1
            // items.
            int shortest = fixedLengths.DefaultIfEmpty(1).Min(), indexed = 0, anyIndexed = 0;
            for (Type t = holder.GetType(); t != null && t.Assembly == typeof(SlotMachineCore).Assembly; t = t.BaseType)
            {
                var ins = Code(t);
                for (int j = 0; j + 2 < ins.Length; j++)
                {
                    if (!(ins[j].Operand is FieldInfo array && array.FieldType.IsArray)) continue;
                    // F[k] gives k + 1. F[i + k] gives k + shortest, since i runs under the
                    // shortest fixed array. A Rows() call before the element access gives one item
                    // per cell: 15 on 5 reels of 3 rows.
                    int past = ins[j + 1].Operand is int k && IsElement(ins[j + 2].Op) ? k + 1
                        : j + 4 < ins.Length && ins[j + 1].Op.Name.StartsWith("ldloc") && ins[j + 2].Operand is int offset && ins[j + 3].Op == OpCodes.Add && IsElement(ins[j + 4].Op) ? offset + shortest
                        : ins.Skip(j + 1).Take(8).TakeWhile(x => !IsElement(x.Op)).Any(x => x.Operand is MethodInfo rows && rows.Name == "Rows") ? Room.Cols() * Room.Rows() : 0; // F[reel × Rows() + row]: a cell each
                    // indexed covers this field only. anyIndexed covers every array of its
                    // declaring class and is used for fitting below.
                    if (array == field) indexed = Math.Max(indexed, past);
                    if (t == field.DeclaringType) anyIndexed = Math.Max(anyIndexed, past);
                }
            }
            indexed = Math.Max(indexed, Switched(holder, field));
            // The shortest fixed array long enough for every index the class takes. A class taking
            // X[4] (past 5) with fixed arrays of 3 and 7 gets 7.
            int fitting = fixedLengths.Where(l => l >= anyIndexed).DefaultIfEmpty(0).Min();
            // With no index of its own, an array taken by the same argument as another gets one
            // item per cell of that one.
            if (indexed == 0 && Alongside(field) is Transform[] cells) return cells.Length;
            // An array looped over beside a fixed one takes that one's length, raised to its own
            // highest index.
            if (Bound(holder, field) is int bound) return Math.Max(bound, indexed);
            // Otherwise at least one per reel, and past any constant passed in. The 12 applies
            // only where no index is known at all.
            return Math.Max(Math.Max(Room.Cols(), Passed(holder, field)), indexed > 0 ? indexed : fitting > 0 ? fitting : anyIndexed > 0 ? anyIndexed : 12);
        }

        /// <summary>Past the highest index a method of the holder's classes takes of the array through a local that it sets to constants only (F[index], index = 0 ... 6 by a switch).</summary>
        static int Switched(object holder, FieldInfo field)
        {
            int past = 0;
            for (Type type = holder.GetType(); type != null && type.Assembly == typeof(SlotMachineCore).Assembly; type = type.BaseType)
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                var ins = global::GameServer.RoomShape.Code(method).ToArray();
                // ldloc.s carries its slot as a byte; ldloc.0 to ldloc.3 name it in their last
                // character.
                int Local(int j) => ins[j].Operand is byte slot ? slot : ins[j].Op.Name[ins[j].Op.Name.Length - 1] - '0';
                for (int j = 0; j + 2 < ins.Length; j++)
                    if (ins[j].Operand is FieldInfo array && array.MetadataToken == field.MetadataToken && array.Module == field.Module && ins[j + 1].Op.Name.StartsWith("ldloc") && IsElement(ins[j + 2].Op))
                    {
                        var stores = Enumerable.Range(1, ins.Length - 1).Where(s => ins[s].Op.Name.StartsWith("stloc") && Local(s) == Local(j + 1)).ToArray();
                        // Counts only when every store to the local is a constant: index = 0 ... 6
                        // gives 7. A loop counter or computed index adds nothing.
                        if (stores.All(s => ins[s - 1].Operand is int)) past = Math.Max(past, stores.Select(s => (int)ins[s - 1].Operand + 1).DefaultIfEmpty(0).Max());
                    }
            }
            return past;
        }

        /// <summary>
        /// The icons a reel holds above twice its rows: its result spacing (the constant its code sets, else ReelManagerV3's one) and one
        /// more, and the most its code takes past them (Rows() × 2 + slotResultSpacing + k).
        /// </summary>
        static int Above(Type reel)
        {
            int spacing = 0, past = 0;
            for (Type t = reel; t != null && t.Assembly == typeof(SlotMachineCore).Assembly; t = t.BaseType)
            {
                var ins = Code(t);
                for (int j = 1; j + 3 < ins.Length; j++)
                    if (ins[j].Operand is FieldInfo f && f.Name == "slotResultSpacing")
                    {
                        // The first constant stored to slotResultSpacing counts; later ones are
                        // ignored.
                        if (ins[j].Op == OpCodes.Stfld && ins[j - 1].Operand is int set && spacing == 0) spacing = set;
                        else if (ins[j + 1].Op == OpCodes.Add && ins[j + 2].Operand is int k && ins[j + 3].Op == OpCodes.Add) past = Math.Max(past, k);
                    }
            }
            // No constant counts as a spacing of 1. Spacing 2, with the code taking Rows() × 2 +
            // slotResultSpacing + 1, gives 2 + 1 + 1 = 4 icons above twice the rows.
            return Math.Max(spacing, 1) + 1 + past;
        }

        /// <summary>
        /// The length of the shortest of the class's own fixed arrays (set where declared, or a new T[k] of its code) that a method
        /// of the class takes by the same index in a loop over the field's length (the items copied into it, a name each), else null.
        /// </summary>
        static int? Bound(object holder, FieldInfo field)
        {
            var lengths = new List<int?>();
            for (Type t = holder.GetType(); t != null && t.Assembly == typeof(SlotMachineCore).Assembly; t = t.BaseType)
            {
                var declared = Code(t);
                // A partner's length is its value where it holds items, else the k of a new T[k]
                // its class stores, else, for a field the scene fills, past its highest constant
                // index. An instance field the holder lacks gives null.
                int? Length(FieldInfo f) => !f.IsStatic && !f.DeclaringType.IsInstanceOfType(holder) ? null : f.GetValue(f.IsStatic ? null : holder) is Array set && set.Length > 0 ? set.Length // a fixed array, else a list the scene fills past its indexes (names a language)
                    : declared.Select((x, j) => j >= 2 && x.Op == OpCodes.Stfld && x.Operand == (object)f && declared[j - 1].Op == OpCodes.Newarr && declared[j - 2].Operand is int k ? k : 0).Where(k => k > 0).Cast<int?>().FirstOrDefault()
                    ?? (f.IsPublic || f.IsDefined(typeof(SerializeField)) ? Indexed(holder, f) : null);
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var ins = global::GameServer.RoomShape.Code(m).ToArray();
                    // Only methods that read the field's length, so loops over it.
                    if (!ins.Where((x, j) => x.Operand == (object)field && j + 1 < ins.Length && ins[j + 1].Op == OpCodes.Ldlen).Any()) continue;
                    var indexes = Enumerable.Range(0, ins.Length - 1).Where(j => ins[j].Operand is FieldInfo && ins[j + 1].Op.Name.StartsWith("ldloc")).Select(j => ((FieldInfo)ins[j].Operand, ins[j + 1])).ToArray();
                    // Another array indexed by the same local as the field.
                    foreach ((FieldInfo f, var local) in indexes) // F[i] beside field[i], over field.Length
                        if (f != field && f.FieldType.IsArray && indexes.Contains((field, local))) lengths.Add(Length(f));
                }
            }
            // The shortest partner wins; null when none has a known length.
            return lengths.Where(l => l != null).DefaultIfEmpty(null).Min();
        }

        /// <summary>
        /// Past the highest constant that the room's own classes pass to a method of the holder's classes taking the array by that
        /// argument (F[clipIndex], PlaySymbolSfx(11); a local or coroutine field set to constants, then passed), else 0.
        /// </summary>
        int Passed(object holder, FieldInfo field)
        {
            var takers = new List<MethodInfo>();
            for (Type t = holder.GetType(); t != null && t.Assembly == typeof(SlotMachineCore).Assembly; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var ins = global::GameServer.RoomShape.Code(m).ToArray();
                    // Only instance methods are searched, and ldarg.0 is this, so N parameters put
                    // the last one at ldarg.N.
                    string last = "ldarg." + m.GetParameters().Length; // the method's last argument
                    if (m.GetParameters().Length > 0 && Enumerable.Range(0, Math.Max(0, ins.Length - 2)).Any(j => ins[j].Operand == (object)field && ins[j + 1].Op.Name == last && IsElement(ins[j + 2].Op))) takers.Add(m);
                }
            int past = 0;
            // The callers are the room's own classes and their nested classes, which hold the
            // coroutine and lambda bodies.
            foreach (Type caller in own)
                foreach (MethodBase method in caller.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Cast<MethodBase>()
                    .Concat(caller.GetNestedTypes(BindingFlags.NonPublic).SelectMany(n => n.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))))
                {
                    var ins = global::GameServer.RoomShape.Code(method).ToArray();
                    for (int i = 1; i < ins.Length; i++)
                        if (ins[i].Operand is MethodInfo called && takers.Any(m => m.MetadataToken == called.MetadataToken && m.Module == called.Module))
                        {
                            (OpCode op, object operand) = ins[i - 1];
                            // Locals match only by their numbered short forms (ldloc.2 with
                            // stloc.2).
                            bool Stores((OpCode Op, object Operand) x) => operand is FieldInfo ? x.Op == OpCodes.Stfld && x.Operand == operand : op.Name.StartsWith("ldloc.") && char.IsDigit(op.Name.Last()) && x.Op.Name == "st" + op.Name.Substring(2); // a local by its number
                            // The argument is a constant, or a local or field whose every store is
                            // a constant. One set from anything else, such as a loop index, passes
                            // nothing.
                            IEnumerable<object> values = op.Name.StartsWith("ldc.i4") ? new[] { operand } // the constant passed, or those the local or field passed is set to
                                : ins.Where((x, j) => j > 0 && Stores(x)).All(x => ins[Array.IndexOf(ins, x) - 1].Op.Name.StartsWith("ldc.i4")) // set only to constants (not a loop's index)
                                    ? ins.Where((x, j) => j + 1 < ins.Length && x.Op.Name.StartsWith("ldc.i4") && Stores(ins[j + 1])).Select(x => x.Operand) : new object[0];
                            // PlaySymbolSfx(11) gives 12.
                            foreach (int passed in values.OfType<int>()) past = Math.Max(past, passed + 1);
                        }
                }
            return past;
        }

        /// <summary>Past the highest constant index the code of the holder's classes takes of the array (F[k]), else null.</summary>
        static int? Indexed(object holder, FieldInfo field)
        {
            int past = 0;
            for (Type t = holder.GetType(); t != null && t.Assembly == typeof(SlotMachineCore).Assembly; t = t.BaseType)
            {
                var ins = Code(t);
                for (int j = 0; j + 2 < ins.Length; j++)
                    if (ins[j].Operand == (object)field && ins[j + 1].Operand is int k && IsElement(ins[j + 2].Op)) past = Math.Max(past, k + 1);
            }
            // Null rather than 0 when no constant index is taken.
            return past > 0 ? past : (int?)null;
        }

        /// <summary>The cells of an array that a method of the field's class indexes by the same argument as the field (blurSymbols[index], room5500Symbols[index]), else null.</summary>
        Transform[] Alongside(FieldInfo field)
        {
            foreach (MethodInfo m in field.DeclaringType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                var ins = global::GameServer.RoomShape.Code(m).ToArray();
                // A field, an ldarg, then an element access: F[argument].
                var byArgument = Enumerable.Range(0, Math.Max(0, ins.Length - 2)).Where(j => ins[j].Operand is FieldInfo && ins[j + 1].Op.Name.StartsWith("ldarg") && IsElement(ins[j + 2].Op))
                    .Select(j => ((FieldInfo)ins[j].Operand, ins[j + 1].Op)).ToArray();
                foreach ((FieldInfo other, OpCode argument) in byArgument)
                    if (other != field && byArgument.Contains((field, argument)) && Parents(other) is Transform[] cells && cells.Length > 0) return cells;
            }
            return null;
        }

        /// <summary>An element load or the arithmetic of an index.</summary>
        static bool Index(OpCode op) => op.Name.StartsWith("ldelem") || op.Name.StartsWith("add") || op.Name.StartsWith("sub") || op.Name.StartsWith("mul") || op.Name.StartsWith("conv");

        static bool IsElement(OpCode op) => op.Name.StartsWith("ldelem") || op.Name.StartsWith("stelem");

        /// <summary>The objects of a path (a/b/c) under the parent, made where missing; the last.</summary>
        GameObject Path(Transform parent, string path)
        {
            // Existing children are reused, so the same path looked up twice yields one object.
            foreach (string name in path.Split('/'))
                parent = parent.Find(name) ?? Kit(Child(parent, name)).transform;
            return parent.gameObject;
        }

        /// <summary>
        /// The first seed on which the slot service, after a login, answers the room's next spins with no feature (free spins,
        /// bonus, jackpot, re-spin) and no big win (8 × the bet, the framework's ratio), one of them at least winning, found by playing
        /// them on a service of its own beforehand: the features and the big win have their own tests.
        /// </summary>
        static int PlainSeed(int slotId, int spins)
        {
            // Seeds are tried from 1 upward. Each gets a fresh host and service, so no state
            // carries over between seeds.
            for (int seed = 1; ; seed++)
            {
                var host = new global::GameServer.GameHost();
                var service = new global::GameServer.SlotService(host, seed);
                JToken Call(string name, JObject body) => service.Answer(new global::GameServer.HttpCall { Path = global::GameServer.SlotService.ServicePath + name, Name = name, Body = body });
                // Logs in through a session opened for a throwaway account.
                JToken reply = Call("Login", new JObject { ["SessionId"] = host.Accounts.OpenSession(host.Accounts.Login("dry run")), ["SlotId"] = slotId.ToString() });
                int plain = 0, won = 0;
                // Stops at the first spin in a mode other than 0, with a re-spin, a jackpot, a win
                // of 8 × the bet or more, or no reply.
                while (plain < spins && (reply = Call("Spin", new JObject { ["SessionId"] = reply["SessionId"], ["SlotId"] = slotId })) != null && (int)reply["CurrentMode"] == 0 && (int)reply["ReSpin"] == 0 && reply["Jackpot"] == null
                    && (double)reply["TotalCoinsWin"] < 8 * (double)reply["TotalBet"])
                {
                    plain++;
                    if ((double)reply["TotalCoinsWin"] > 0) won++;
                }
                // Every spin must be plain and at least one must win; otherwise the next seed is
                // tried.
                if (plain == spins && won > 0) return seed;
            }
        }

        /// <summary>The room's id, as the lobby names the game: the number in the root's name, else the room whose own classes use the machine.</summary>
        public static string IdOf(Type room)
        {
            // A root named "Room" plus digits gives those digits: Room6300Core gives "6300".
            Match named = Regex.Match(room.Name, "Room([0-9]+)");
            if (named.Success) return named.Groups[1].Value;
            // Otherwise each Room number in any class name is tried until RoomShape.Room maps it
            // back to this root. First throws when none does.
            return typeof(SlotMachineCore).Assembly.GetTypes().SelectMany(t => Regex.Matches(t.Name, "Room([0-9]+)").Select(m => int.Parse(m.Groups[1].Value)))
                .Distinct().First(id => global::GameServer.RoomShape.Room(id) == room).ToString();
        }

        /// <summary>The room's own class in the role (the most derived), else the most derived one that the code of its root, spin manager and play bar names, else the framework's.</summary>
        Type Own(Type role, Type framework)
        {
            // The room's own classes win over those its code names.
            foreach (IEnumerable<Type> source in new IEnumerable<Type>[] { own, named })
            {
                Type[] candidates = source.Where(t => role.IsAssignableFrom(t) && !t.IsAbstract).ToArray();
                // The most derived: one that no other candidate derives from. Of several, the
                // first in order.
                Type part = candidates.FirstOrDefault(t => !candidates.Any(u => u != t && t.IsAssignableFrom(u)));
                if (part != null) return part;
            }
            return framework;
        }

        readonly HashSet<Type> named = new HashSet<Type>();

        /// <summary>
        /// The class in a framework part's role that the code finds, not a sibling: the room's own one, else the most derived that the
        /// room's own classes or its play bar (its bases too) name or reach through its instance (PopUpManagerV2.GetInstance(),
        /// FindObjectOfType&lt;SM_BetManagerV2&gt;()), else as Own.
        /// </summary>
        Type Finds(Type role, Type framework)
        {
            Type[] candidates = own.SelectMany(Direct).Concat(Named(Play.GetType())).Concat(Instances(Play.GetType())).Where(t => role.IsAssignableFrom(t) && !t.IsAbstract).Distinct().ToArray();
            // With a class of the room's own in the role, that one; else the most derived named or
            // reached.
            return own.Any(t => role.IsAssignableFrom(t) && !t.IsAbstract) ? Own(role, framework)
                : candidates.FirstOrDefault(t => !candidates.Any(u => u != t && t.IsAssignableFrom(u))) ?? Own(role, framework);
        }

        /// <summary>The classes a class's own code (not its bases') names or reaches through their instance.</summary>
        static IEnumerable<Type> Direct(Type type) => Code(type).Select(i => i.Operand).SelectMany(o => o is Type t ? new[] { t } : o is MethodInfo m && m.IsGenericMethod ? m.GetGenericArguments() : new Type[0]).Concat(Instances(type));

        /// <summary>A class and its bases in the program.</summary>
        static IEnumerable<Type> Bases(Type type)
        {
            for (Type t = type; t != null && t.Assembly == typeof(SlotMachineCore).Assembly; t = t.BaseType) yield return t;
        }

        /// <summary>The classes whose static instance (Instance, GetInstance()) a class's code reaches.</summary>
        static IEnumerable<Type> Instances(Type type) => Code(type).Select(i => i.Operand).OfType<MethodInfo>().Where(m => m.IsStatic && (m.Name == "get_Instance" || m.Name == "GetInstance")).Select(m => m.DeclaringType);

        /// <summary>The classes that a class's code (its bases' too) names: its fields' types, the types it casts to and finds.</summary>
        static IEnumerable<Type> Named(Type type)
        {
            for (Type t = type; t != null && t.Assembly == typeof(SlotMachineCore).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                foreach ((OpCode _, object operand) in Code(t))
                    if (operand is Type used) yield return used;
                    else if (operand is MethodInfo m && m.IsGenericMethod) foreach (Type argument in m.GetGenericArguments()) yield return argument;
            }
        }

        /// <summary>True when the class's code gets the component from its own object (GetComponent&lt;T&gt;() on itself), or one it is from its children (get: GetComponentInChildren).</summary>
        static bool GetsFromItself(Type type, Type component, string get = "GetComponent")
        {
            for (Type t = type; t != null && t.Assembly == typeof(SlotMachineCore).Assembly; t = t.BaseType)
            {
                var ins = Code(t);
                // this directly followed by the generic call. GetComponent must match the type
                // exactly; GetComponentInChildren also takes a base or an interface.
                for (int j = 0; j + 1 < ins.Length; j++)
                    if (ins[j].Op == OpCodes.Ldarg_0 && ins[j + 1].Operand is MethodInfo m && m.IsGenericMethod && m.Name == get && (get == "GetComponent" ? m.GetGenericArguments()[0] == component : m.GetGenericArguments()[0].IsAssignableFrom(component))) return true;
            }
            return false;
        }

        /// <summary>Opens the room: Awake, OnEnable and Start run, the room logs in; waits until it tells it is ready to play.</summary>
        public void Open()
        {
            bool ready = false; // the room tells it is ready (room 6300 after its opening), its bet panel then set up
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnSlotMachineReady Ready = core => ready = true;
            // Subscribed before activation, so an event raised while Awake and Start run is not
            // missed. It is removed in the finally either way.
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnSlotMachineReadyEvent += Ready;
            scene.gameObject.SetActive(true);
            // Ready also needs the line count set and no check running.
            try { TestKit.Pump(() => NoFault() && ready && Spin.slotdata.totalLines > 0 && !Spin.inChecking, 20000); }
            catch (Xunit.Sdk.XunitException) { NoFault(); Xunit.Assert.Fail($"open: ready {ready} lines {Spin.slotdata.totalLines} checking {Spin.inChecking} mode {Spin.currentMode}"); }
            finally { ValbeTia.SlotMachine.Controller.SlotMachineEvent.OnSlotMachineReadyEvent -= Ready; }
        }

        /// <summary>True while no script has thrown; the first fault fails the test with its trace.</summary>
        public bool NoFault()
        {
            // Throws rather than returning false, so a Pump condition stops at the first
            // exception.
            Xunit.Assert.True(Exceptions.Count == 0, string.Join("\n", Exceptions));
            return true;
        }

        public void Dispose()
        {
            // Unregistered so the next scene can register its own mask.
            Resources.Unregister("TransparentMask");
            Server.Stop();
        }

        Component Add(Type type) => Child(scene, type.Name).AddComponent(type);

        internal static GameObject Child(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            return go;
        }

        static IEnumerable<FieldInfo> Fields(object target)
        {
            // Walks up to MonoBehaviour. Readonly and [NonSerialized] fields are left out, and so
            // are private fields without [SerializeField].
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))) yield return f;
        }

        /// <summary>Fills the serialized fields a scene fills: components (the scene's own where it holds one), objects (texts, buttons, sprites), clips and mixer groups, serializable classes.</summary>
        void Wire(object target, Transform holder, int depth = 0)
        {
            // Unset fields get objects under a parent named after the field plus "Parent", blank
            // sprites, 0.1 s mono clips (4410 samples at 44100 Hz), the shared mixer and its group
            // named as the field, "" for strings, and an empty List.
            foreach (FieldInfo f in Fields(target))
            {
                Type ft = f.FieldType;
                object value = f.GetValue(target);
                if (value is Array array && ft.GetArrayRank() == 1 && (array.Length == 0 || !ft.GetElementType().IsValueType && array.Cast<object>().All(v => v == null)))
                    value = null; // an empty list in the scene's data is one the scene fills
                // Unity's implicit bool counts a destroyed object as unset. Serializable classes
                // already set are still wired inside.
                if (value is UnityEngine.Object o ? o : value != null)
                {
                    if (depth < 4 && !ft.IsValueType && ft.IsSerializable && !(value is UnityEngine.Object) && !(value is IEnumerable) && !(value is Delegate)) Wire(value, holder, depth + 1);
                    continue;
                }
                if (ft == typeof(GameObject)) // the scene's object of the component the code gets from it, else one of its own
                    f.SetValue(target, (gets.TryGetValue(f, out var held) ? held.Where(h => h.Assembly == typeof(SlotMachineCore).Assembly).Select(h => scene.GetComponentInChildren(h, true)).FirstOrDefault(c => c != null)?.gameObject : null)
                        ?? Holding(Kit(Child(Child(holder, f.Name + "Parent").transform, f.Name)), f)); // the scene's part the code gets from it, else an object on a parent of its own, which the code may hide
                else if (ft == typeof(Transform)) f.SetValue(target, Kit(Child(Child(holder, f.Name + "Parent").transform, f.Name)).transform); // a place (a position to take)
                else if (ft == typeof(Sprite)) f.SetValue(target, Blank(f.Name));
                else if (ft == typeof(AudioClip)) f.SetValue(target, AudioClip.Create(f.Name, 4410, 1, 44100, false));
                else if (ft == typeof(AudioMixer)) f.SetValue(target, Mixer);
                else if (ft == typeof(AudioMixerGroup)) f.SetValue(target, Mixer.FindMatchingGroups(f.Name)[0]);
                else if (ft == typeof(string)) f.SetValue(target, "");
                else if (ft.IsArray && ft.GetArrayRank() == 1 && typeof(MonoBehaviour).IsAssignableFrom(ft.GetElementType()) && ft.GetElementType().Assembly == typeof(SlotMachineCore).Assembly && scene.GetComponentsInChildren(ft.GetElementType(), true) is Component[] held && held.Length > 0
                    && (held.Length >= Room.Cols() || !own.Contains(ft.GetElementType())) && held.Length >= Switched(target, f)) // else the room's own part a reel each, or as many as it indexes
                {
                    // Reached only when the scene holds at least one per reel, or the type is not
                    // the room's own, and at least as many as a switch indexes.
                    var items = Array.CreateInstance(ft.GetElementType(), held.Length); // the scene's own (its reels' managers ...)
                    Array.Copy(held, items, held.Length);
                    f.SetValue(target, items);
                }
                else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(target, Items(ft.GetElementType(), Count(target, f), f, holder, depth));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                else if (typeof(Component).IsAssignableFrom(ft) && ft != typeof(Transform) && ft != typeof(RectTransform))
                    f.SetValue(target, (ft.Assembly == typeof(SlotMachineCore).Assembly || ft.Assembly == typeof(Component).Assembly ? scene.GetComponentInChildren(ft, true) : null) // a plug-in's part (a button, a text) its own
                        ?? (ft.IsAbstract ? null : Part(Holding(Kit(Child(Child(holder, f.Name + "Parent").transform, f.Name)), f), ft)));
                else if (depth < 4 && ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && !typeof(IEnumerable).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    // Classes with a parameterless constructor are made and wired, down to depth
                    // 4.
                    object inner = Activator.CreateInstance(ft);
                    f.SetValue(target, inner);
                    Wire(inner, holder, depth + 1);
                }
            }
        }

        /// <summary>An array's items, as many as the room has reels (the objects, texts, clips and sounds that the rooms hold a reel, a card, a line of text each): objects and components on children, places, clips, strings, serializable classes filled.</summary>
        Array Items(Type item, int count, FieldInfo field, Transform holder, int depth)
        {
            string name = field.Name;
            Transform[] parents = Parents(field);
            // Without GetComponentInParent parents, an item type the room's code gets with
            // GetComponentInChildren gets one item per reel, under the reels.
            if (parents.Length == 0 && own.Any(t => Code(t).Any(x => x.Operand is MethodInfo get && get.IsGenericMethod && get.Name == "GetComponentInChildren" && get.GetGenericArguments()[0] == item)))
                parents = Reels.Select(r => r.transform).ToArray(); // a reel each of a part that the code gets from a reel's children
            // Known parents set the length, overriding count.
            var items = Array.CreateInstance(item, parents.Length > 0 ? parents.Length : count);
            // Each item is named after the field plus its index: name0, name1 ...
            holder = Child(holder, name).transform; // the items under a parent of their own, or under those whose component the code gets from the items' parents
            for (int i = 0; i < items.Length; i++)
                if (item == typeof(GameObject)) items.SetValue(Holding(Kit(Child(parents.Length > 0 ? parents[i] : holder, name + i)), field), i);
                else if (typeof(Component).IsAssignableFrom(item) && !item.IsAbstract && item != typeof(Transform) && item != typeof(RectTransform)) items.SetValue(Part(Holding(Kit(Child(parents.Length > 0 ? parents[i] : holder, name + i)), field), item), i);
                else if (item == typeof(Transform)) items.SetValue(Kit(Child(parents.Length > 0 ? parents[i] : holder, name + i)).transform, i); // places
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

        /// <summary>The objects holding the component that the code gets from the field's items' parents (GetComponentInParent&lt;T&gt;()), the reels' cells first, reel by reel.</summary>
        Transform[] Parents(FieldInfo field)
        {
            var ins = Code(field.DeclaringType);
            for (int i = 1; i < ins.Length; i++)
                if (ins[i].Operand is MethodInfo get && get.IsGenericMethod && get.Name == "GetComponentInParent" && Receiver(ins, i) == (object)field)
                {
                    Type got = get.GetGenericArguments()[0];
                    // Only each reel's visible rows (its first Rows() icons), reel by reel.
                    // Failing those, every object in the scene carrying the component.
                    var cells = Reels.SelectMany(r => r.slotReels.Take(Room.Rows())).Where(icon => icon.GetComponent(got) != null).Select(icon => icon.transform).ToArray();
                    return cells.Length > 0 ? cells : scene.GetComponentsInChildren(got, true).Select(c => c.transform).ToArray();
                }
            return new Transform[0];
        }

        static Component Part(GameObject go, Type component) => go.GetComponent(component) ?? go.AddComponent(component);

        /// <summary>Blank placeholder art.</summary>
        static Sprite Blank(string name)
        {
            // A 4 × 4 texture with its pivot at the corner.
            Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        /// <summary>An object as the scene's objects are: a 2D Toolkit sprite and button, its text meshes, an animator.</summary>
        GameObject Kit(GameObject go)
        {
            go.AddComponent<tk2dSprite>().SetSprite(symbols, 0);
            return go;
        }
    }
}
