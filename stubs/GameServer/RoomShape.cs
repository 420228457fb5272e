// Stand-in for the game servers: the shape of a classic slot room (its reels, rows, line table, whether it pays ways
// and the free spins of the free types its choice offers, whether it holds a bonus game and whether that holds a jackpot
// pick, how its pick reads the bonus, its own symbols and wild, a blank between its reels' symbols), read from the
// client's own classes for the room that a request names, as the real service holds each room's configuration.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using ValbeTia.SlotMachine;

namespace GameServer
{
    public class RoomShape
    {
        /// <summary>Reels, rows and the rows of each line reel by reel; another client's slot (no classic room) gets the common 5 × 3 on 25 lines.</summary>
        public int Reels = SlotService.Reels, Rows = SlotService.Rows;
        public int[][] Lines = SlotService.Lines;
        /// <summary>A room of one line (TotalLines) whose spin manager reads its wins as winning symbols (WinningSymbols, each way's rows) pays ways.</summary>
        public bool Ways;
        /// <summary>A classic room (its root found among the client's classes), not another client's slot.</summary>
        public bool Classic;
        /// <summary>The free spins of each free type the room's choice offers, as its spin manager counts them (freeSpinType = choice + k, freeSpinTotalCount = counts[choice]: room 3500's types 5, 6, 7 play 12, 8, 5).</summary>
        public Dictionary<int, int> FreeSpinsOfType = new Dictionary<int, int>();
        /// <summary>A room whose own classes hold a bonus game (a class derived from SM_BaseBonusManager): only there do three bonus symbols open one.</summary>
        public bool BonusGame;
        /// <summary>A room whose bonus game holds a jackpot pick: its own bonus manager asks the Jackpot call in mode 3 (SM_JackpotManager.Instance, or VerifyJackpotMode, which does).</summary>
        public bool JackpotPick;
        /// <summary>A bonus game that reads its bonus as the total bet × the multiplier of the reels holding a bonus symbol × one of its picks (room 3500's: 10, 5, 3 for five, four, else, × 1 to 8): that multiplier by the count of those reels, and the picks; none where its bonus game reads no such thing.</summary>
        public int[] BonusOfReels, BonusPicks;
        /// <summary>The symbols a spin draws and the wild among them: 0 to 11, wild 1, but in a room whose line manager names its own (room 2800: 70101, 70102, 70103, 8201, 201, 202, wild 8201), with the scatter and the bonus symbol.</summary>
        public int[] Symbols = Enumerable.Range(0, SlotService.Symbols).ToArray();
        public int Wild = SlotService.Wild;
        /// <summary>A room of its own symbols whose reels hold a blank (0) between each two: its own reel manager sets the rows between them to 0 (room 2800; among 0 to 11, 0 is a symbol).</summary>
        public bool Blanks;

        static readonly Dictionary<int, RoomShape> shapes = new Dictionary<int, RoomShape>();

        public static RoomShape Of(int slotId)
        {
            lock (shapes)
            {
                if (shapes.TryGetValue(slotId, out RoomShape shape)) return shape;
                shape = new RoomShape();
                Type room = slotId > 0 ? Room(slotId) : null;
                if (room != null) // the room's own definition, which needs nothing of the scene
                {
                    shape.Classic = true;
                    var machine = (SlotMachineCore)RuntimeHelpers.GetUninitializedObject(room);
                    shape.Reels = machine.Cols();
                    shape.Rows = machine.Rows();
                    shape.Lines = machine.LineDefinition();
                    shape.Ways = machine.TotalLines() == 1 && Own(slotId).Any(t => typeof(SpinManager).IsAssignableFrom(t) && ReadsWinningSymbols(t));
                    if (shape.Ways) shape.Lines = shape.Lines.Take(1).ToArray(); // played on one line
                    foreach (Type spinManager in Own(slotId).Where(t => typeof(SpinManager).IsAssignableFrom(t))) ReadFreeTypes(spinManager, shape.FreeSpinsOfType);
                    shape.BonusGame = Own(slotId).Any(t => typeof(SM_BaseBonusManager).IsAssignableFrom(t));
                    shape.JackpotPick = Own(slotId).Any(t => typeof(SM_BaseBonusManager).IsAssignableFrom(t)
                        && Code(t).Any(i => i.Operand is MethodInfo m && (m.DeclaringType == typeof(SM_JackpotManager) || m.Name == nameof(SM_BaseBonusManager.VerifyJackpotMode))));
                    foreach (Type bonusGame in Own(slotId).Where(t => typeof(SM_BaseBonusManager).IsAssignableFrom(t))) ReadBonusPicks(bonusGame, shape);
                    foreach (Type lineManager in Own(slotId).Where(t => typeof(ReelsLineManager).IsAssignableFrom(t))) ReadSymbols(lineManager, shape);
                    shape.Blanks = shape.Wild != SlotService.Wild && Own(slotId).Any(t => typeof(ReelManager).IsAssignableFrom(t) && Code(t).Zip(Code(t).Skip(1)).Any(i => i.First.Operand is int blank && blank == 0 && i.Second.Operand is MethodInfo m && m.Name == "set_Icon"));
                }
                return shapes[slotId] = shape;
            }
        }

        /// <summary>The room's root: the SlotMachineCore named with the room's number (SlotRoom1400Safari, Room4500ThreeStarGod), else the machine that the room's own classes (Room6000SpinManager ...) cast to.</summary>
        public static Type Room(int slotId)
        {
            var number = new Regex("(?<![0-9])" + slotId + "(?![0-9])");
            Type[] own = typeof(SlotMachineCore).Assembly.GetTypes().Where(t => number.IsMatch(t.Name)).ToArray();
            return own.FirstOrDefault(IsRoot) ?? own.SelectMany(Code).Select(i => i.Operand).OfType<Type>().FirstOrDefault(IsRoot);
        }

        static bool IsRoot(Type t) => typeof(SlotMachineCore).IsAssignableFrom(t) && !t.IsAbstract;

        /// <summary>The room's own classes: named with its number (Room1400SpinManager, Slot1400SymbolManager ...) or with its machine's name (SlotMachineGodzilla: GodzillaReelSpinManager).</summary>
        public static Type[] Own(int slotId)
        {
            var names = new List<string> { "(?<![0-9])" + slotId + "(?![0-9])" };
            for (Type t = Room(slotId); t != null && t != typeof(SlotMachineCore); t = t.BaseType)
                if (Regex.Match(t.Name, "^SlotMachine([A-Z][a-z]+)$") is Match machine && machine.Success) names.Add("^" + machine.Groups[1].Value + "[A-Z]");
            var own = new Regex(string.Join("|", names));
            return typeof(SlotMachineCore).Assembly.GetTypes().Where(t => own.IsMatch(t.Name) && (t.Namespace == null || t.Namespace.StartsWith("ValbeTia.SlotMachine") && !t.Namespace.StartsWith("ValbeTia.SlotMachine.UnityUI"))).ToArray();
        }

        static bool ReadsWinningSymbols(Type spinManager)
        {
            for (Type t = spinManager; t != typeof(SpinManager); t = t.BaseType)
                if (Code(t).Any(i => i.Operand is MethodInfo m && m.Name == "ProcessWinSymbols")) return true;
            return false;
        }

        /// <summary>A choice of free spins, a method taking it: freeSpinType = choice + k, and freeSpinTotalCount = counts[choice] of a fixed list; the count of each type into counts.</summary>
        static void ReadFreeTypes(Type spinManager, Dictionary<int, int> counts)
        {
            foreach (MethodInfo m in spinManager.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                var ins = Code(m).ToArray();
                int type = Array.FindIndex(ins, x => x.Op == OpCodes.Stfld && x.Operand is FieldInfo f && f.Name == "freeSpinType"), list = Array.FindIndex(ins, x => x.Operand is MethodInfo c && c.Name == "InitializeArray");
                if (type < 3 || ins[type - 3].Op != OpCodes.Ldarg_1 || !(ins[type - 2].Operand is int k) || ins[type - 1].Op != OpCodes.Add
                    || list < 4 || !(ins[list - 4].Operand is int length) || !(ins[list - 1].Operand is FieldInfo data) || !ins.Any(x => x.Op == OpCodes.Stfld && x.Operand is FieldInfo f && f.Name == "freeSpinTotalCount")) continue;
                var spins = new int[length];
                RuntimeHelpers.InitializeArray(spins, data.FieldHandle);
                for (int choice = 0; choice < length; choice++) counts[k + choice] = spins[choice];
            }
        }

        /// <summary>A method of the bonus game that reads the bonus (bonusAmount) with a list of picks (new List&lt;int&gt; { 1, 2 ... }) and a multiplier of a count it compares
        /// (count == a ? x : count == b ? y : z): the picks, and the multiplier of each count of reels (the last, z, of any count it does not name).</summary>
        static void ReadBonusPicks(Type bonusGame, RoomShape shape)
        {
            foreach (MethodInfo m in bonusGame.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                var ins = Code(m).ToArray();
                int[] picks = Enumerable.Range(1, Math.Max(0, ins.Length - 1)).Where(i => ins[i].Operand is MethodInfo add && add.Name == "Add" && add.DeclaringType == typeof(List<int>)).Select(i => ins[i - 1].Operand).OfType<int>().ToArray();
                if (picks.Length == 0 || !ins.Any(i => i.Operand is FieldInfo f && f.Name == "bonusAmount")) continue;
                for (int first = 0; first < ins.Length; first++)
                {
                    int compared = 0; // the count compared with each value (ldfld count, ldc value, beq), then the multipliers: the last, then those of the values from the last, each after a br
                    while (first + 4 * compared + 2 < ins.Length && ins[first + 4 * compared].Op == OpCodes.Ldfld && Equals(ins[first + 4 * compared].Operand, ins[first].Operand)
                        && ins[first + 4 * compared + 1].Operand is int count && count >= 0 && count <= shape.Reels && (ins[first + 4 * compared + 2].Op == OpCodes.Beq || ins[first + 4 * compared + 2].Op == OpCodes.Beq_S)) compared++;
                    int last = first + 4 * compared - 1;
                    if (compared == 0 || last + 2 * compared >= ins.Length || Enumerable.Range(0, compared + 1).Any(k => !(ins[last + 2 * k].Operand is int))) continue;
                    shape.BonusOfReels = Enumerable.Repeat((int)ins[last].Operand, shape.Reels + 1).ToArray();
                    for (int c = 0; c < compared; c++) shape.BonusOfReels[(int)ins[first + 4 * c + 1].Operand] = (int)ins[last + 2 * (compared - c)].Operand;
                    shape.BonusPicks = picks;
                    break;
                }
            }
        }

        /// <summary>A line manager that reads a line's winning symbol among a fixed list of the room's symbols (DetermineWinningIcon): the list, with the scatter and the bonus symbol, and as the wild the code it compares a cell's Icon with.</summary>
        static void ReadSymbols(Type lineManager, RoomShape shape)
        {
            MethodInfo determine = lineManager.GetMethod("DetermineWinningIcon", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            var ins = determine == null ? new (OpCode Op, object Operand)[0] : Code(determine).ToArray();
            int list = Array.FindIndex(ins, x => x.Operand is MethodInfo c && c.Name == "InitializeArray"), icon = Array.FindIndex(ins, x => x.Operand is MethodInfo c && c.Name == "get_Icon");
            if (list < 4 || !(ins[list - 4].Operand is int length) || !(ins[list - 1].Operand is FieldInfo data) || icon < 0 || !(ins[icon + 1].Operand is int wild)) return;
            var symbols = new int[length];
            RuntimeHelpers.InitializeArray(symbols, data.FieldHandle);
            shape.Symbols = symbols.Union(new[] { SlotService.Scatter, SlotService.BonusSymbol }).ToArray();
            shape.Wild = wild;
        }

        static readonly Dictionary<short, OpCode> opCodes = typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static)
            .Select(f => (OpCode)f.GetValue(null)).ToDictionary(o => o.Value);

        /// <summary>A class's code, instruction by instruction, with what each names: the type, method or field, the string, the whole number (its coroutines and lambdas included).</summary>
        public static IEnumerable<(OpCode Op, object Operand)> Code(Type type)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Type nested in type.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
                foreach (var instruction in Code(nested)) yield return instruction;
            foreach (MethodBase method in type.GetMethods(all).Cast<MethodBase>().Concat(type.GetConstructors(all)))
                foreach (var instruction in Code(method)) yield return instruction;
        }

        /// <summary>A method's code, instruction by instruction, as Code(Type) reads it.</summary>
        public static IEnumerable<(OpCode Op, object Operand)> Code(MethodBase method)
        {
            {
                byte[] il = method.GetMethodBody()?.GetILAsByteArray() ?? new byte[0];
                for (int i = 0; i < il.Length;)
                {
                    OpCode op = opCodes[il[i] == 0xFE ? (short)(0xFE00 | il[i + 1]) : il[i]];
                    i += op.Size;
                    int size = op.OperandType == OperandType.InlineNone ? 0
                        : op.OperandType == OperandType.ShortInlineBrTarget || op.OperandType == OperandType.ShortInlineI || op.OperandType == OperandType.ShortInlineVar ? 1
                        : op.OperandType == OperandType.InlineVar ? 2
                        : op.OperandType == OperandType.InlineI8 || op.OperandType == OperandType.InlineR ? 8
                        : op.OperandType == OperandType.InlineSwitch ? 4 + 4 * BitConverter.ToInt32(il, i) : 4;
                    yield return (op, op.OperandType == OperandType.InlineString ? method.Module.ResolveString(BitConverter.ToInt32(il, i))
                        : op.OperandType == OperandType.InlineType || op.OperandType == OperandType.InlineMethod || op.OperandType == OperandType.InlineField || op.OperandType == OperandType.InlineTok ? Resolve(method, BitConverter.ToInt32(il, i))
                        : op.OperandType == OperandType.ShortInlineI ? (int)(sbyte)il[i]
                        : op.OperandType == OperandType.ShortInlineVar ? il[i]
                        : op.OperandType == OperandType.InlineI ? BitConverter.ToInt32(il, i)
                        : op.Value >= OpCodes.Ldc_I4_M1.Value && op.Value <= OpCodes.Ldc_I4_8.Value ? op.Value - OpCodes.Ldc_I4_0.Value : (object)null);
                    i += size;
                }
            }
        }

        static MemberInfo Resolve(MethodBase method, int token)
        {
            try { return method.Module.ResolveMember(token, method.DeclaringType.GetGenericArguments(), method.IsGenericMethod ? method.GetGenericArguments() : null); }
            catch (ArgumentException) { return null; }
        }
    }
}
