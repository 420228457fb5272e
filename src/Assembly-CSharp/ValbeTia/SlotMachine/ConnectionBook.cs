/*
 * Holds the connection tables for the slot machine client and resolves a game server from a
 * protocol version string. The constructor fills three dictionaries keyed by
 * OneSGameServer.GameServer: protocolVersion holds an "N.0.0" string per server, devServerURL
 * holds a pipe-joined number and base address per server, and simulatorUrl holds the same shape
 * for a subset of servers on the simulator host. GetGameServer reads protocolVersion in reverse,
 * scanning values to recover the key, so it needs the constructor to have run and every version
 * string to be distinct. A separate extension class maps a GameServer to a string through
 * OneSGameServer.jackpotDictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia;
using ValbeTia.SlotMachine;


namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Plain instance class with public, mutable fields. Each new ConnectionBook builds its own
    /// copies of all three tables, so changes made to one instance's dictionaries are not seen by
    /// another instance.
    /// </summary>
    public class ConnectionBook
    {
        /// <summary>
        /// Maps each GameServer to a version string in the form "N.0.0". GetGameServer searches the
        /// values of this table, so values must stay unique. If two servers shared a string,
        /// whichever key the dictionary enumerates first would win.
        /// </summary>
        public Dictionary<OneSGameServer.GameServer, string> protocolVersion;
        
        /// <summary>
        /// Mapping between game name and the server address
        /// </summary>
        public Dictionary<OneSGameServer.GameServer, string> devServerURL;
    
        #region master u domain definitions
        
        /// <summary>
        /// As a const, this value is copied into every assembly that references it at compile time,
        /// so changing it only affects callers once they are rebuilt.
        /// </summary>
        public const string LOCAL_HOST = "http://localhost:16888";
        /// <summary>
        /// The simulatorUrl entries start with this same host and port but write it out literally
        /// rather than building it from this constant. Editing the constant therefore leaves those
        /// table entries unchanged.
        /// </summary>
        public const string SIMULATOR_HOST = "http://172.18.9.76:16888";
        
        /// <summary>
        /// Mapping between game name and the server address
        /// </summary>
        public Dictionary<OneSGameServer.GameServer, string> simulatorUrl;
        


        
        #endregion 

        /// <summary>
        /// Reverse lookup from a version string to its GameServer. It does a linear scan over all
        /// keys, which is cheap at 99 entries and runs once per key. Example: passing "3.0.0"
        /// visits keys until Dragon, whose value matches, and returns Dragon. Passing "100.0.0"
        /// matches nothing, logs an error and returns Banana.
        /// </summary>
        public OneSGameServer.GameServer GetGameServer(string pvString)
        {
            // Iterates the key collection and indexes back into the same dictionary for each key.
            // Nothing inside the loop adds or removes entries, so the enumeration is not
            // invalidated.
            foreach (var key in protocolVersion.Keys) 
            {
                // The string == operator compares contents ordinally, so the match is exact and
                // case-sensitive. "3.0" or "3.0.0 " with a trailing space will not match "3.0.0".
                // A null pvString compares unequal to every non-null value and falls through to
                // the fallback below.
                if (protocolVersion[key] == pvString)
                {
                    // Returns on the first hit. Because the constructor gives every server a
                    // distinct version string, at most one key can match.
                    return key;
                }
            }
            // A miss is reported only through Unity's error log. No exception is thrown, so the
            // caller carries on with the fallback value.
            Debug.LogError("Couldn't Find the matching game server for protocolVersion:" + pvString);
            // The fallback is also the key stored for "1.0.0". From the return value alone, a
            // caller cannot tell a real "1.0.0" match from a failed lookup; only the logged error
            // separates the two.
            return OneSGameServer.GameServer.Banana;
        }
        
        /// <summary>
        /// Fills all three tables with collection initializers, which call Dictionary.Add for each
        /// entry. Adding a key twice in any table throws ArgumentException here, so the whole
        /// ConnectionBook fails to construct. Every field is assigned before the constructor
        /// returns, so GetGameServer is usable on any instance built through this constructor.
        /// </summary>
        public ConnectionBook() {

            #region All protocol versions
        // 99 entries: the named servers Banana through Ocean, then P015 through P099. Each value
        // is a distinct "N.0.0" string, and that distinctness is what GetGameServer's reverse
        // search relies on. A new GameServer member needs an entry here, with a version string not
        // already in use, before GetGameServer can return it.
        protocolVersion = new Dictionary<OneSGameServer.GameServer, string>() {
            {OneSGameServer.GameServer.Banana, "1.0.0"}, //p001
            {OneSGameServer.GameServer.Coconut, "2.0.0"}, //p002
            {OneSGameServer.GameServer.Dragon, "3.0.0"}, //p003
            {OneSGameServer.GameServer.Egghead, "4.0.0"}, //p004
            {OneSGameServer.GameServer.Frozen, "5.0.0"}, //p005
            {OneSGameServer.GameServer.Godzilla, "6.0.0"}, //p006
            {OneSGameServer.GameServer.Huat, "7.0.0"}, //p007
            {OneSGameServer.GameServer.Intrepid, "8.0.0"}, //p008
            {OneSGameServer.GameServer.Jaunty, "9.0.0"}, //p009
            {OneSGameServer.GameServer.Kiwi, "10.0.0"}, //p010
            {OneSGameServer.GameServer.Lemon, "11.0.0"}, //p011
            {OneSGameServer.GameServer.Macho, "12.0.0"}, //p012
            {OneSGameServer.GameServer.Nami, "14.0.0"}, //p013
            {OneSGameServer.GameServer.Ocean, "13.0.0"}, //p014
            {OneSGameServer.GameServer.P015, "15.0.0"}, //p015
            {OneSGameServer.GameServer.P016, "16.0.0"}, //p016
            {OneSGameServer.GameServer.P017, "17.0.0"}, //p017
            {OneSGameServer.GameServer.P018, "18.0.0"}, //p018
            {OneSGameServer.GameServer.P019, "19.0.0"}, //p019
            {OneSGameServer.GameServer.P020, "20.0.0"}, //p020
            {OneSGameServer.GameServer.P021, "21.0.0"}, //p021
            {OneSGameServer.GameServer.P022, "22.0.0"}, //p022
            {OneSGameServer.GameServer.P023, "23.0.0"}, //p023
            {OneSGameServer.GameServer.P024, "24.0.0"}, //p024
            {OneSGameServer.GameServer.P025, "25.0.0"}, //p025
            {OneSGameServer.GameServer.P026, "26.0.0"}, //p026
            {OneSGameServer.GameServer.P027, "27.0.0"}, //p027
            {OneSGameServer.GameServer.P028, "28.0.0"}, //p028
            {OneSGameServer.GameServer.P029, "29.0.0"}, //p029
            {OneSGameServer.GameServer.P030, "30.0.0"}, //p030
            {OneSGameServer.GameServer.P031, "31.0.0"}, //p031
            {OneSGameServer.GameServer.P032, "32.0.0"}, //p032
            {OneSGameServer.GameServer.P033, "33.0.0"}, //p033
            {OneSGameServer.GameServer.P034, "34.0.0"}, //p034
            {OneSGameServer.GameServer.P035, "35.0.0"}, //p035
            {OneSGameServer.GameServer.P036, "36.0.0"}, //p036
            {OneSGameServer.GameServer.P037, "37.0.0"}, //p037
            {OneSGameServer.GameServer.P038, "38.0.0"}, //p038
            {OneSGameServer.GameServer.P039, "39.0.0"}, //p039
            {OneSGameServer.GameServer.P040, "40.0.0"}, //p040
            {OneSGameServer.GameServer.P041, "41.0.0"}, //p041
            {OneSGameServer.GameServer.P042, "42.0.0"}, //p042
            {OneSGameServer.GameServer.P043, "43.0.0"}, //p043
            {OneSGameServer.GameServer.P044, "44.0.0"}, //p044
            {OneSGameServer.GameServer.P045, "45.0.0"}, //p045
            {OneSGameServer.GameServer.P046, "46.0.0"}, //p046
            {OneSGameServer.GameServer.P047, "47.0.0"}, //p047
            {OneSGameServer.GameServer.P048, "48.0.0"}, //p048
            {OneSGameServer.GameServer.P049, "49.0.0"}, //p049
            {OneSGameServer.GameServer.P050, "50.0.0"}, //p050
            {OneSGameServer.GameServer.P051, "51.0.0"}, //p051
            {OneSGameServer.GameServer.P052, "52.0.0"}, //p052
            {OneSGameServer.GameServer.P053, "53.0.0"}, //p053
            {OneSGameServer.GameServer.P054, "54.0.0"}, //p054
            {OneSGameServer.GameServer.P055, "55.0.0"}, //p055
            {OneSGameServer.GameServer.P056, "56.0.0"}, //p056
            {OneSGameServer.GameServer.P057, "57.0.0"}, //p057
            {OneSGameServer.GameServer.P058, "58.0.0"}, //p058
            {OneSGameServer.GameServer.P059, "59.0.0"}, //p059
            {OneSGameServer.GameServer.P060, "60.0.0"}, //p060
            {OneSGameServer.GameServer.P061, "61.0.0"}, //p061
            {OneSGameServer.GameServer.P062, "62.0.0"}, //p62
            {OneSGameServer.GameServer.P063, "63.0.0"}, //p63
            {OneSGameServer.GameServer.P064, "64.0.0"}, //p64
            {OneSGameServer.GameServer.P065, "65.0.0"}, //p65
            {OneSGameServer.GameServer.P066, "66.0.0"}, //p66
            {OneSGameServer.GameServer.P067, "67.0.0"}, //p67
            {OneSGameServer.GameServer.P068, "68.0.0"}, //p68
            {OneSGameServer.GameServer.P069, "69.0.0"}, //p69
            {OneSGameServer.GameServer.P070, "70.0.0"}, //p70
            {OneSGameServer.GameServer.P071, "71.0.0"}, //p71
            {OneSGameServer.GameServer.P072, "72.0.0"}, //p72
            {OneSGameServer.GameServer.P073, "73.0.0"}, //p73
            {OneSGameServer.GameServer.P074, "74.0.0"}, //p74
            {OneSGameServer.GameServer.P075, "75.0.0"}, //p75
            {OneSGameServer.GameServer.P076, "76.0.0"}, //p76
            {OneSGameServer.GameServer.P077, "77.0.0"}, //p77
            {OneSGameServer.GameServer.P078, "78.0.0"}, //p78
            {OneSGameServer.GameServer.P079, "79.0.0"}, //p79
            {OneSGameServer.GameServer.P080, "80.0.0"}, //p80
            {OneSGameServer.GameServer.P081, "81.0.0"}, //p81
            {OneSGameServer.GameServer.P082, "82.0.0"}, //p82
            {OneSGameServer.GameServer.P083, "83.0.0"}, //p83
            {OneSGameServer.GameServer.P084, "84.0.0"}, //p84
            {OneSGameServer.GameServer.P085, "85.0.0"}, //p85
            {OneSGameServer.GameServer.P086, "86.0.0"}, //p86
            {OneSGameServer.GameServer.P087, "87.0.0"}, //p87
            {OneSGameServer.GameServer.P088, "88.0.0"}, //p88
            {OneSGameServer.GameServer.P089, "89.0.0"}, //p89
            {OneSGameServer.GameServer.P090, "90.0.0"}, //p90
            {OneSGameServer.GameServer.P091, "91.0.0"}, //p91
            {OneSGameServer.GameServer.P092, "92.0.0"}, //p92
            {OneSGameServer.GameServer.P093, "93.0.0"}, //p93
            {OneSGameServer.GameServer.P094, "94.0.0"}, //p94
            {OneSGameServer.GameServer.P095, "95.0.0"}, //p95
            {OneSGameServer.GameServer.P096, "96.0.0"}, //p96
            {OneSGameServer.GameServer.P097, "97.0.0"}, //p97
            {OneSGameServer.GameServer.P098, "98.0.0"}, //p98
            {OneSGameServer.GameServer.P099, "99.0.0"}, //p99
        };
        #endregion
            #region SERVER URL 02082024

        // 99 entries covering the same keys as protocolVersion. Each value is one string made of a
        // number, a pipe, then a base address ending in a slash. The address path ends in either
        // SlotService.svc/ or api/, depending on the server. The whole string, pipe included, is
        // what is stored, so anything reading it receives both parts together. The port rises by
        // 10 for each step in the path's version number, so a new row follows that pattern from
        // its neighbours. Entries may appear in any order in the initializer, because insertion
        // order does not affect key lookup.
        devServerURL = new Dictionary<OneSGameServer.GameServer, string>() {
            {OneSGameServer.GameServer.Banana, "29|http://172.18.5.89:12998/SlotServerV1/SlotService.svc/"},
            {OneSGameServer.GameServer.Coconut, "29|http://172.18.5.89:13008/SlotServerV2/SlotService.svc/"},
            {OneSGameServer.GameServer.Dragon, "29|http://172.18.5.89:13018/SlotServerV3/SlotService.svc/"},
            {OneSGameServer.GameServer.Egghead, "29|http://172.18.5.89:13028/SlotServerV4/SlotService.svc/"},
            {OneSGameServer.GameServer.Frozen, "29|http://172.18.5.89:13038/SlotServerV5/SlotService.svc/"},
            {OneSGameServer.GameServer.Godzilla, "29|http://172.18.5.89:13048/SlotServerV6/SlotService.svc/"},
            {OneSGameServer.GameServer.Huat, "30|http://172.18.5.89:13058/SlotServerV7/SlotService.svc/"},
            {OneSGameServer.GameServer.Intrepid, "1|http://172.18.5.89:13068/SlotServerV8/api/"},
            {OneSGameServer.GameServer.Jaunty, "1|http://172.18.5.89:13078/SlotServerV9/api/"},
            {OneSGameServer.GameServer.Kiwi, "1|http://172.18.5.89:13088/SlotServerV10/SlotService.svc/"},
            {OneSGameServer.GameServer.Lemon, "2|http://172.18.5.89:13098/SlotServerV11/api/"},
            {OneSGameServer.GameServer.Macho, "2|http://172.18.5.89:13108/SlotServerV12/SlotService.svc/"},
            {OneSGameServer.GameServer.Nami, "3|http://172.18.5.89:13128/SlotServerV14/api/"},
            {OneSGameServer.GameServer.Ocean, "3|http://172.18.5.89:13118/SlotServerV13/SlotService.svc/"},
            {OneSGameServer.GameServer.P016, "4|http://172.18.5.89:13148/SlotServerV16/api/"},
            {OneSGameServer.GameServer.P015, "4|http://172.18.5.89:13138/SlotServerV15/SlotService.svc/"},
            {OneSGameServer.GameServer.P017, "5|http://172.18.5.89:13158/SlotServerV17/SlotService.svc/"},
            {OneSGameServer.GameServer.P018, "1|http://172.18.5.89:13168/SlotServerV18/SlotService.svc/"},
            {OneSGameServer.GameServer.P019, "6|http://172.18.5.89:13178/SlotServerV19/SlotService.svc/"},
            {OneSGameServer.GameServer.P020, "2|http://172.18.5.89:13188/SlotServerV20/SlotService.svc/"},
            {OneSGameServer.GameServer.P021, "7|http://172.18.5.89:13198/SlotServerV21/SlotService.svc/"},
            {OneSGameServer.GameServer.P022, "8|http://172.18.5.89:13208/SlotServerV22/SlotService.svc/"},
            {OneSGameServer.GameServer.P023, "34|http://172.18.5.89:13218/SlotServerV23/SlotService.svc/"},
            {OneSGameServer.GameServer.P024, "1|http://172.18.5.89:13228/SlotServerV24/SlotService.svc/"},
            {OneSGameServer.GameServer.P025, "2|http://172.18.5.89:13238/SlotServerV25/SlotService.svc/"},
            {OneSGameServer.GameServer.P026, "1|http://172.18.5.89:13248/SlotServerV26/SlotService.svc/"},
            {OneSGameServer.GameServer.P027, "3|http://172.18.5.89:13258/SlotServerV27/SlotService.svc/"},
            {OneSGameServer.GameServer.P028, "4|http://172.18.5.89:13268/SlotServerV28/SlotService.svc/"},
            {OneSGameServer.GameServer.P029, "3|http://172.18.5.89:13278/SlotServerV29/SlotService.svc/"},
            {OneSGameServer.GameServer.P030, "35|http://172.18.5.89:13288/SlotServerV30/SlotService.svc/"},
            {OneSGameServer.GameServer.P031, "5|http://172.18.5.89:13298/SlotServerV31/SlotService.svc/"},
            {OneSGameServer.GameServer.P032, "5|http://172.18.5.89:13308/SlotServerV32/SlotService.svc/"},
            {OneSGameServer.GameServer.P033, "36|http://172.18.5.89:13318/SlotServerV33/SlotService.svc/"},
            {OneSGameServer.GameServer.P034, "7|http://172.18.5.89:13328/SlotServerV34/SlotService.svc/"},
            {OneSGameServer.GameServer.P035, "37|http://172.18.5.89:13338/SlotServerV35/SlotService.svc/"},
            {OneSGameServer.GameServer.P036, "8|http://172.18.5.89:13348/SlotServerV36/SlotService.svc/"},
            {OneSGameServer.GameServer.P037, "9|http://172.18.5.89:13358/SlotServerV37/SlotService.svc/"},
            {OneSGameServer.GameServer.P038, "1|http://172.18.5.89:13368/SlotServerV38/SlotService.svc/"},
            {OneSGameServer.GameServer.P039, "1|http://172.18.5.89:13378/SlotServerV39/SlotService.svc/"},
            {OneSGameServer.GameServer.P040, "1|http://172.18.5.89:13388/SlotServerV40/SlotService.svc/"},
            {OneSGameServer.GameServer.P041, "1|http://172.18.5.89:13398/SlotServerV41/SlotService.svc/"},
            {OneSGameServer.GameServer.P042, "1|http://172.18.5.89:13408/SlotServerV42/SlotService.svc/"},
            {OneSGameServer.GameServer.P043, "1|http://172.18.5.89:13418/SlotServerV43/SlotService.svc/"},
            {OneSGameServer.GameServer.P044, "1|http://172.18.5.89:13428/SlotServerV44/SlotService.svc/"},
            {OneSGameServer.GameServer.P045, "1|http://172.18.5.89:13438/SlotServerV45/SlotService.svc/"},
            {OneSGameServer.GameServer.P046, "1|http://172.18.5.89:13448/SlotServerV46/SlotService.svc/"},
            {OneSGameServer.GameServer.P047, "1|http://172.18.5.89:13458/SlotServerV47/SlotService.svc/"},
            {OneSGameServer.GameServer.P048, "1|http://172.18.5.89:13468/SlotServerV48/SlotService.svc/"},
            {OneSGameServer.GameServer.P049, "1|http://172.18.5.89:13478/SlotServerV49/SlotService.svc/"},
            {OneSGameServer.GameServer.P050, "1|http://172.18.5.89:13488/SlotServerV50/SlotService.svc/"},
            {OneSGameServer.GameServer.P051, "1|http://172.18.5.89:13498/SlotServerV51/SlotService.svc/"},
            {OneSGameServer.GameServer.P052, "1|http://172.18.5.89:13508/SlotServerV52/SlotService.svc/"},
            {OneSGameServer.GameServer.P053, "1|http://172.18.5.89:13518/SlotServerV53/SlotService.svc/"},
            {OneSGameServer.GameServer.P054, "1|http://172.18.5.89:13528/SlotServerV54/SlotService.svc/"},
            {OneSGameServer.GameServer.P055, "1|http://172.18.5.89:13538/SlotServerV55/SlotService.svc/"},
            {OneSGameServer.GameServer.P056, "1|http://172.18.5.89:13548/SlotServerV56/SlotService.svc/"},
            {OneSGameServer.GameServer.P057, "1|http://172.18.5.89:13558/SlotServerV57/SlotService.svc/"},
            {OneSGameServer.GameServer.P058, "1|http://172.18.5.89:13568/SlotServerV58/SlotService.svc/"},
            {OneSGameServer.GameServer.P059, "1|http://172.18.5.89:13578/SlotServerV59/SlotService.svc/"},
            {OneSGameServer.GameServer.P060, "1|http://172.18.5.89:13588/SlotServerV60/SlotService.svc/"},
            {OneSGameServer.GameServer.P061, "1|http://172.18.5.89:13598/SlotServerV61/SlotService.svc/"},
            {OneSGameServer.GameServer.P062, "1|http://172.18.5.89:13608/SlotServerV62/SlotService.svc/"},
            {OneSGameServer.GameServer.P063, "1|http://172.18.5.89:13618/SlotServerV63/SlotService.svc/"},
            {OneSGameServer.GameServer.P064, "1|http://172.18.5.89:13628/SlotServerV64/SlotService.svc/"},
            {OneSGameServer.GameServer.P065, "1|http://172.18.5.89:13638/SlotServerV65/SlotService.svc/"},
            {OneSGameServer.GameServer.P066, "1|http://172.18.5.89:13648/SlotServerV66/SlotService.svc/"},
            {OneSGameServer.GameServer.P067, "1|http://172.18.5.89:13658/SlotServerV67/SlotService.svc/"},
            {OneSGameServer.GameServer.P068, "1|http://172.18.5.89:13668/SlotServerV68/SlotService.svc/"},
            {OneSGameServer.GameServer.P069, "1|http://172.18.5.89:13678/SlotServerV69/SlotService.svc/"},
            {OneSGameServer.GameServer.P070, "1|http://172.18.5.89:13688/SlotServerV70/SlotService.svc/"},
            {OneSGameServer.GameServer.P071, "1|http://172.18.5.89:13698/SlotServerV71/SlotService.svc/"},
            {OneSGameServer.GameServer.P072, "1|http://172.18.5.89:13708/SlotServerV72/SlotService.svc/"},
            {OneSGameServer.GameServer.P073, "1|http://172.18.5.89:13718/SlotServerV73/SlotService.svc/"},
            {OneSGameServer.GameServer.P074, "1|http://172.18.5.89:13728/SlotServerV74/SlotService.svc/"},
            {OneSGameServer.GameServer.P075, "1|http://172.18.5.89:13738/SlotServerV75/SlotService.svc/"},
            {OneSGameServer.GameServer.P076, "1|http://172.18.5.89:13748/SlotServerV76/SlotService.svc/"},
            {OneSGameServer.GameServer.P077, "1|http://172.18.5.89:13758/SlotServerV77/SlotService.svc/"},
            {OneSGameServer.GameServer.P078, "1|http://172.18.5.89:13768/SlotServerV78/SlotService.svc/"},
            {OneSGameServer.GameServer.P079, "1|http://172.18.5.89:13778/SlotServerV79/SlotService.svc/"},
            {OneSGameServer.GameServer.P080, "1|http://172.18.5.89:13788/SlotServerV80/SlotService.svc/"},
            {OneSGameServer.GameServer.P081, "1|http://172.18.5.89:13798/SlotServerV81/SlotService.svc/"},
            {OneSGameServer.GameServer.P082, "1|http://172.18.5.89:13808/SlotServerV82/SlotService.svc/"},
            {OneSGameServer.GameServer.P083, "1|http://172.18.5.89:13818/SlotServerV83/SlotService.svc/"},
            {OneSGameServer.GameServer.P084, "1|http://172.18.5.89:13828/SlotServerV84/SlotService.svc/"},
            {OneSGameServer.GameServer.P085, "1|http://172.18.5.89:13838/SlotServerV85/SlotService.svc/"},
            {OneSGameServer.GameServer.P086, "1|http://172.18.5.89:13848/SlotServerV86/SlotService.svc/"},
            {OneSGameServer.GameServer.P087, "1|http://172.18.5.89:13858/SlotServerV87/SlotService.svc/"},
            {OneSGameServer.GameServer.P088, "1|http://172.18.5.89:13868/SlotServerV88/SlotService.svc/"},
            {OneSGameServer.GameServer.P089, "1|http://172.18.5.89:13878/SlotServerV89/SlotService.svc/"},
            {OneSGameServer.GameServer.P090, "1|http://172.18.5.89:13888/SlotServerV90/SlotService.svc/"},
            {OneSGameServer.GameServer.P091, "1|http://172.18.5.89:13898/SlotServerV91/SlotService.svc/"},
            {OneSGameServer.GameServer.P092, "1|http://172.18.5.89:13908/SlotServerV92/SlotService.svc/"},
            {OneSGameServer.GameServer.P093, "1|http://172.18.5.89:13918/SlotServerV93/SlotService.svc/"},
            {OneSGameServer.GameServer.P094, "1|http://172.18.5.89:13928/SlotServerV94/SlotService.svc/"},
            {OneSGameServer.GameServer.P095, "1|http://172.18.5.89:13938/SlotServerV95/SlotService.svc/"},
            {OneSGameServer.GameServer.P096, "1|http://172.18.5.89:13948/SlotServerV96/SlotService.svc/"},
            {OneSGameServer.GameServer.P097, "1|http://172.18.5.89:13958/SlotServerV97/SlotService.svc/"},
            {OneSGameServer.GameServer.P098, "1|http://172.18.5.89:13968/SlotServerV98/SlotService.svc/"},
            {OneSGameServer.GameServer.P099, "1|http://172.18.5.89:13978/SlotServerV99/SlotService.svc/"},            
        };
        #endregion

        #region Simulator SERVER URL 20231109c

        // 36 entries, fewer than the other two tables: Godzilla through Ocean, P015 through P031,
        // then P035, P038, P040, P054, P055, P057, P059, P060, P061 and P062. Each value starts
        // with "0|" followed by the simulator host and a lowercase three-digit path segment.
        // Indexing this dictionary with a server that is not listed, such as Banana, throws
        // KeyNotFoundException, because Dictionary's indexer does not return a default for missing
        // keys.
        simulatorUrl = new Dictionary<OneSGameServer.GameServer, string>() {
            {OneSGameServer.GameServer.Godzilla, "0|http://172.18.9.76:16888/p006/"},
            {OneSGameServer.GameServer.Huat, "0|http://172.18.9.76:16888/p007/"},
            {OneSGameServer.GameServer.Intrepid, "0|http://172.18.9.76:16888/p008/"},
            {OneSGameServer.GameServer.Jaunty, "0|http://172.18.9.76:16888/p009/"},
            {OneSGameServer.GameServer.Kiwi, "0|http://172.18.9.76:16888/p010/"},
            {OneSGameServer.GameServer.Lemon, "0|http://172.18.9.76:16888/p011/"},
            {OneSGameServer.GameServer.Macho, "0|http://172.18.9.76:16888/p012/"},
            {OneSGameServer.GameServer.Nami, "0|http://172.18.9.76:16888/p013/"},
            {OneSGameServer.GameServer.Ocean, "0|http://172.18.9.76:16888/p014/"},
            {OneSGameServer.GameServer.P015, "0|http://172.18.9.76:16888/p015/"},
            {OneSGameServer.GameServer.P016, "0|http://172.18.9.76:16888/p016/"},
            {OneSGameServer.GameServer.P017, "0|http://172.18.9.76:16888/p017/"},
            {OneSGameServer.GameServer.P018, "0|http://172.18.9.76:16888/p018/"},
            {OneSGameServer.GameServer.P019, "0|http://172.18.9.76:16888/p019/"},
            {OneSGameServer.GameServer.P020, "0|http://172.18.9.76:16888/p020/"},
            {OneSGameServer.GameServer.P021, "0|http://172.18.9.76:16888/p021/"},
            {OneSGameServer.GameServer.P022, "0|http://172.18.9.76:16888/p022/"},
            {OneSGameServer.GameServer.P023, "0|http://172.18.9.76:16888/p023/"},
            {OneSGameServer.GameServer.P024, "0|http://172.18.9.76:16888/p024/"},
            {OneSGameServer.GameServer.P025, "0|http://172.18.9.76:16888/p025/"},
            {OneSGameServer.GameServer.P026, "0|http://172.18.9.76:16888/p026/"},
            {OneSGameServer.GameServer.P027, "0|http://172.18.9.76:16888/p027/"},
            {OneSGameServer.GameServer.P028, "0|http://172.18.9.76:16888/p028/"},
            {OneSGameServer.GameServer.P029, "0|http://172.18.9.76:16888/p029/"},
            {OneSGameServer.GameServer.P030, "0|http://172.18.9.76:16888/p030/"},
            {OneSGameServer.GameServer.P031, "0|http://172.18.9.76:16888/p031/"},
            {OneSGameServer.GameServer.P035, "0|http://172.18.9.76:16888/p035/"},
            {OneSGameServer.GameServer.P038, "0|http://172.18.9.76:16888/p038/"},
            {OneSGameServer.GameServer.P040, "0|http://172.18.9.76:16888/p040/"},
            {OneSGameServer.GameServer.P054, "0|http://172.18.9.76:16888/p054/"},
            {OneSGameServer.GameServer.P055, "0|http://172.18.9.76:16888/p055/"},
            {OneSGameServer.GameServer.P057, "0|http://172.18.9.76:16888/p057/"},
            {OneSGameServer.GameServer.P059, "0|http://172.18.9.76:16888/p059/"},
            {OneSGameServer.GameServer.P060, "0|http://172.18.9.76:16888/p060/"},
            {OneSGameServer.GameServer.P061, "0|http://172.18.9.76:16888/p061/"},
            {OneSGameServer.GameServer.P062, "0|http://172.18.9.76:16888/p062/"},
        };
        #endregion
        }
    }
    /// <summary>
    /// Internal, so these extension methods are available only to code in the same assembly.
    /// </summary>
    internal static class GameServerExtension
    {
        /// <summary>
        /// Extension method, so callers can write gs.JackpotName() on any GameServer value. It
        /// keeps no state and does no work of its own beyond the lookup below.
        /// </summary>
        public static string JackpotName(this OneSGameServer.GameServer gs)
        {
            // Forwards directly to OneSGameServer.jackpotDictionary with gs as the key, so the
            // result, and what happens for a server with no entry, depend entirely on that
            // collection.
            return OneSGameServer.jackpotDictionary[gs];
        }
    }
}
