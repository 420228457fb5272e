/*
 * Fetches the lobby's game asset catalogue with a GET request and turns the JSON reply into a list
 * of GameData entries. GetUrl joins the server URL, the asset API path and a slash-separated path
 * built by QueryString. ProcessCommonRespond walks the "Assets" array and fills one GameData per
 * element. Its private helpers build bundle file names from the scene string, copy the locale
 * titles, map the web handling code for the current platform and test the online flag against it.
 * Only entries that pass the online test are returned, in the order the reply lists them.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DrataVik.StarterPack.Net;
using SimpleJSON;
using Shell.Data;
using ValbeTia.DB;
using ValbeTia.Log;
using ValbeTia.Lobby.Model;
using ValbeTia.SlotMachine;

namespace ValbeTia.Net.MobileService
{
    public class GameAssetConnector : BaseConnector
    {
        /// <summary>
        /// The parameters are path segments appended straight after the API path, not a "?" query
        /// string.
        /// </summary>
        public override string GetUrl()
        {
            return Configuration.Instance.GetServerUrl(Shell.Data.Environment.UNASSIGNED) + DataManager.Instance.serviceManager.assetAPI + QueryString();
        }

        private string QueryString()
        {
            // Example: app key "abc", platform value 2, operator 7 and player 42 give
            // "abc/2/1065/7/42"; the platform enum is written as its number.
            return String.Format("{0}/{1}/{2}/{3}/{4}", Configuration.Instance.CurrentAppKeyString, (int)Configuration.Instance.ClientPlatform, 1065, DataManager.Instance.operatorId, DataManager.Instance.playerId);
        }

        public override string InitParameters()
        {
            // All request data travels in the URL path, so the GET carries no body.
            return "";
        }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.GET;
        }

        /// <summary>
        /// node is the raw JSON text of the whole reply. The returned list can be shorter than
        /// "Assets", because an entry whose online test fails is dropped after it has been fully
        /// built.
        /// </summary>
        public List<GameData> ProcessCommonRespond(String node)
        {
            List<GameData> readList = new List<GameData>();
            var readNode = JSON.Parse(node);

            var readCount = readNode["Assets"].Count;
            string versionKey = "version";
            for (int index = 0; index < readCount; index++)
            {
                var gameData = new GameData();
                var assetNode = readNode["Assets"][index];
                gameData.version = assetNode[versionKey].AsInt;
                gameData.id = assetNode["id"];
                gameData.title = ReadTitleLocaleArray(assetNode["titleLocale"].AsArray);
                gameData.originalTitle = assetNode["title"];

                var line = assetNode["lines"].AsInt;
                var ways = assetNode["ways"].AsInt;

                // Slot line/ways data is attached only when at least one count is positive;
                // otherwise slotGameData keeps whatever GameData gives it by default.
                if (line > 0 || ways > 0)
                {
                    gameData.slotGameData = new GameData.SlotGameData(line, ways);
                }

                gameData.Scene = assetNode["scene"];
                // The same "scene" value is kept raw in Scene and also expanded into per-platform
                // bundle file names.
                gameData.platformBundles = ProcessDelimiterString(assetNode["scene"], Configuration.Instance.PlatformPrefix);
                gameData.isNew = assetNode["isNew"].AsBool;
                gameData.isHot = assetNode["isHot"].AsBool;
                gameData.isDevMode = assetNode["isDevMode"].AsBool;
                gameData.isSpecial = assetNode["isSpecial"].AsBool;
                gameData.thumbnailVersion = assetNode["thumbVersion"].AsInt;
                gameData.webContentHandle = ProcessWebContentHandlingSetting(assetNode["webHnd"], Configuration.Instance.ClientPlatform);
                // The game type depends only on isWeb; any other value of the field leaves the
                // type at DEFAULT.
                gameData.type = DetectTypeHTML5(assetNode["isWeb"].AsBool);
                // For non-HTML5 games isDownloadable is left as GameData sets it; only HTML5
                // forces it here.
                if (gameData.type == GameData.Type.HTML5)
                {
                    gameData.isDownloadable = false;    //HTML5 games are never downloadable
                }
                gameData.SetCategory(assetNode["c"].AsInt);
                gameData.isComingSoon = assetNode["isComingSoon"].AsBool;
                gameData.ComingSoonText = assetNode["comingSoonText"];

                // isOnline is read as a string rather than a bool, so it can hold either "true" or
                // a '|'-separated list of platform names; the platform is passed as its enum name.
                gameData.isOnline = AdvancedOnlineCheck(assetNode["isOnline"], Configuration.Instance.ClientPlatform.ToString());
                if (gameData.isOnline) readList.Add(gameData);
            }

            return readList;
        }

        private GameData.Type DetectTypeHTML5(bool isWeb)
        {
            if (isWeb) return GameData.Type.HTML5;
            else return GameData.Type.DEFAULT;
        }

        /// <summary>
        /// Copies each element of the locale array into a new string array of the same length and
        /// order; an empty array gives an empty result.
        /// </summary>
        private String[] ReadTitleLocaleArray(JSONArray localeArray)
        {
            var presentLocaleList = new string[localeArray.Count];
            for (int index = 0; index < localeArray.Count; index++)
            {
                presentLocaleList[index] = localeArray[index];
            }
            return presentLocaleList;
        }

        /// <summary>
        /// Returns true when the string is "true" in any letter case, or when one of its
        /// '|'-separated items equals the target platform ignoring case. Example: "Android|IOS"
        /// with target "IOS" gives true; "false" or "PC" with target "IOS" gives false.
        /// </summary>
        bool AdvancedOnlineCheck(string isOnlineString, string targetPlatform)
        {
            bool finalResult = false;

            if (isOnlineString.ToLower().Equals("true"))
            {
                finalResult = true;
            }
            else
            {
                var checkStringArray = isOnlineString.Split('|');
                foreach (string item in checkStringArray)
                {
                    if (targetPlatform.ToLower().Equals(item.ToLower()))
                    {
                        finalResult = true;
                        break;
                    }
                }
            }

            return finalResult;
        }

        /// <summary>
        /// Returns null for null input. Otherwise splits on commas, dropping whitespace around
        /// them, and wraps each name as prefix, underscore, name, ".unity3d". Example: "lobby,
        /// slotA" with prefix "android" gives "android_lobby.unity3d" and "android_slotA.unity3d";
        /// a prefix already ending in "_" is not given a second one.
        /// </summary>
        private string[] ProcessDelimiterString(String data, String platformPrefix)
        {
            if (data == null) return null;

            if (!platformPrefix.EndsWith("_", StringComparison.Ordinal))
            {
                platformPrefix += "_";
            }
            const string DotFileFormat = ".unity3d";
            string[] dataPaths = Regex.Split(data, @"\s*,\s*");

            for (int i = 0; i < dataPaths.Length; i++)
            {
                dataPaths[i] = String.Format("{0}{1}{2}", platformPrefix, dataPaths[i], DotFileFormat);
            }

            return dataPaths;
        }

        /// <summary>
        /// The value is read by character position: the first character for Android and iOS, the
        /// second for PC and Mac, and that one character is parsed as an enum member name or
        /// number. Example: "12" gives "1" on Android and "2" on PC. Empty input or any other
        /// platform gives NotApplicable; a one-character value on PC or Mac makes Substring throw.
        /// </summary>
        private GameData.WebContentHandling ProcessWebContentHandlingSetting(String data, GameClientPlatform platform)
        {
            if (String.IsNullOrEmpty(data)) return GameData.WebContentHandling.NotApplicable;

            if (platform == GameClientPlatform.PC || platform == GameClientPlatform.Mac)
            {
                return (GameData.WebContentHandling)Enum.Parse(typeof(GameData.WebContentHandling), data.Substring(1, 1));
            }
            else if (platform == GameClientPlatform.Android || platform == GameClientPlatform.IOS)
            {
                return (GameData.WebContentHandling)Enum.Parse(typeof(GameData.WebContentHandling), data.Substring(0, 1));
            }

            return GameData.WebContentHandling.NotApplicable;
        }

    }
}
