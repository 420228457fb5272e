/*
 * Maps GameServer values to jackpot identifier strings taken from the private JackpotName
 * constants. The map is a public static dictionary, filled once when the class is first used, and
 * it has no wrapper methods, so callers read it directly. Several servers share one identifier,
 * for example Godzilla and Huat both map to MIRACLE_POT. Some enum values have no entry at all
 * (P031, P063 and P065 through P099), so using the indexer on them throws KeyNotFoundException and
 * TryGetValue is needed. A missing key is different from an entry holding NONE.
 */
using System.Collections.Generic;
namespace ValbeTia.SlotMachine
{
    public class OneSGameServer
    {
        /// <summary>
        /// Identifier strings for jackpots; the class is private, so outside code sees only these
        /// string values, through jackpotDictionary.
        /// </summary>
        private class JackpotName
        {
            /// <summary>
            /// Marks a server that has an entry but no jackpot, as with P026 and P029.
            /// </summary>
            public const string NONE = "-1";
            /// <summary>
            /// The values are strings, so comparisons are ordinal text comparisons, not numeric
            /// ones.
            /// </summary>
            public const string FANTASY_RUSH = "10001";
            public const string DELUXE_REELZ = "10002";
            public const string ROYALE_SPINZ = "10003";
            public const string MIGHTY_CASH = "10004";
            public const string LUXURY_MILLS = "10005";
            public const string MIRACLE_POT = "10006";
            public const string TREASURES_AND_GEMS = "10007";
            public const string SHANGHAI = "10008";
            public const string TOKYO = "10009";
            public const string MACAU = "10010";
            public const string BEIJING = "10011";
            public const string HONGKONG = "10012";
            public const string GUANGZHOU = "10013";
            public const string OSAKA = "10014";
            public const string KYOTO = "10015";
            public const string NANJING = "10016";
            public const string CHIANGMAI = "10017";
        }

        /// <summary>
        /// Members take integer values from 0 in declaration order, so the number in a P name is
        /// one above its value: Banana is 0, Ocean is 13, P015 is 14 and P099 is 98. Inserting or
        /// reordering members shifts the value of every later member.
        /// </summary>
        public enum GameServer
        {
            Banana, Coconut, Dragon, Egghead,
            Frozen, Godzilla, Huat, Intrepid,
            Jaunty, Kiwi, Lemon, Macho,
            Nami, Ocean, P015, P016,
            P017, P018, P019, P020,
            P021, P022, P023, P024,
            P025, P026, P027, P028,
            P029, P030, P031, P032,
            P033, P034, P035, P036,
            P037, P038, P039, P040,
            P041, P042, P043, P044,
            P045, P046, P047, P048,
            P049, P050, P051, P052,
            P053, P054, P055, P056,
            P057, P058, P059, P060,
            P061, P062, P063, P064,
            P065, P066, P067, P068,
            P069, P070, P071, P072,
            P073, P074, P075, P076,
            P077, P078, P079, P080,
            P081, P082, P083, P084,
            P085, P086, P087, P088,
            P089, P090, P091, P092,
            P093, P094, P095, P096,
            P097, P098, P099
        }

        /// <summary>
        /// The order of entries in the initializer does not affect lookups; Ocean is listed before
        /// Nami, for example. A duplicate key makes Add throw during static initialization, which
        /// surfaces as a TypeInitializationException on first use of the class.
        /// </summary>
        public static Dictionary<GameServer, string> jackpotDictionary = new Dictionary<GameServer, string>()
        {
            {GameServer.Banana, JackpotName.FANTASY_RUSH},
            {GameServer.Coconut, JackpotName.DELUXE_REELZ },
            {GameServer.Dragon, JackpotName.ROYALE_SPINZ },
            {GameServer.Egghead, JackpotName.MIGHTY_CASH },
            {GameServer.Frozen, JackpotName.LUXURY_MILLS },
            {GameServer.Godzilla, JackpotName.MIRACLE_POT },
            {GameServer.Huat, JackpotName.MIRACLE_POT },
            {GameServer.Intrepid, JackpotName.TREASURES_AND_GEMS },
            {GameServer.Jaunty, JackpotName.SHANGHAI },
            {GameServer.Kiwi, JackpotName.TOKYO },
            {GameServer.Lemon, JackpotName.SHANGHAI },
            {GameServer.Macho, JackpotName.TOKYO },
            {GameServer.Ocean, JackpotName.TOKYO },
            {GameServer.Nami, JackpotName.SHANGHAI },
            {GameServer.P015, JackpotName.TOKYO },
            {GameServer.P016, JackpotName.SHANGHAI },
            {GameServer.P017, JackpotName.TOKYO },
            {GameServer.P018, JackpotName.MACAU },
            {GameServer.P019, JackpotName.TOKYO },
            {GameServer.P020, JackpotName.MACAU },
            {GameServer.P021, JackpotName.TOKYO },
            {GameServer.P022, JackpotName.TOKYO },
            {GameServer.P023, JackpotName.LUXURY_MILLS },
            {GameServer.P024, JackpotName.BEIJING },
            {GameServer.P025, JackpotName.BEIJING },
            {GameServer.P026, JackpotName.NONE },
            {GameServer.P027, JackpotName.BEIJING },
            {GameServer.P028, JackpotName.BEIJING },
            {GameServer.P029, JackpotName.NONE },
            {GameServer.P030, JackpotName.LUXURY_MILLS },
            {GameServer.P032, JackpotName.MACAU },
            {GameServer.P033, JackpotName.LUXURY_MILLS },
            {GameServer.P034, JackpotName.BEIJING },
            {GameServer.P035, JackpotName.LUXURY_MILLS },
            {GameServer.P036, JackpotName.BEIJING },
            {GameServer.P037, JackpotName.BEIJING },
            {GameServer.P038, JackpotName.HONGKONG },
            {GameServer.P039, JackpotName.GUANGZHOU },
            {GameServer.P040, JackpotName.GUANGZHOU },
            {GameServer.P041, JackpotName.HONGKONG },
            {GameServer.P042, JackpotName.OSAKA },
            {GameServer.P043, JackpotName.OSAKA },
            {GameServer.P044, JackpotName.HONGKONG },
            {GameServer.P045, JackpotName.HONGKONG },
            {GameServer.P046, JackpotName.HONGKONG },
            {GameServer.P047, JackpotName.HONGKONG },
            {GameServer.P048, JackpotName.HONGKONG },
            {GameServer.P049, JackpotName.KYOTO },
            {GameServer.P050, JackpotName.HONGKONG },
            {GameServer.P051, JackpotName.HONGKONG },
            {GameServer.P052, JackpotName.HONGKONG },
            {GameServer.P053, JackpotName.KYOTO },
            {GameServer.P054, JackpotName.KYOTO },
            {GameServer.P055, JackpotName.NANJING },
            {GameServer.P056, JackpotName.NANJING },
            {GameServer.P057, JackpotName.KYOTO },
            {GameServer.P058, JackpotName.KYOTO },
            {GameServer.P059, JackpotName.NANJING },
            {GameServer.P060, JackpotName.NANJING },
            {GameServer.P061, JackpotName.KYOTO },
            {GameServer.P062, JackpotName.KYOTO },
            {GameServer.P064, JackpotName.CHIANGMAI }
        };
    }
}
