/*
 * Holds one lobby game entry: identity, localized titles, scene, asset bundle names and display
 * flags, plus helpers that derive what the lobby needs. Titles and coming-soon text are chosen by
 * LanguageManager.CurrentLocaleId and have fallbacks. Bundle URLs are built from the download and
 * room URLs on DataManager's service manager. Category is set from a numeric id through
 * SetCategory, and Clone returns a shallow copy.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;
using ValbeTia.Utils;
using ValbeTia.SlotMachine;

namespace ValbeTia.Lobby.Model
{
    [System.Serializable]
    public class GameData : ICloneable
    {
        /// <summary>
        /// The constructor runs after field initializers, so a new instance ends up with id "-1",
        /// not NO_ID.
        /// </summary>
        public string id = NO_ID;
        public string[] title;
        public string originalTitle;
        public string[] platformBundles;
        [SerializeField]
        private string scene;
        public int version;
        public int thumbnailVersion = -1;
        public Hash128 hash;

        public bool isOnline = false;
        public bool isHot;
        public bool isNew;
        public bool isDevMode = false;
        public bool isSpecial;
        public bool isForcedDisplayTitle; //when TRUE, game's title will be displayed in the lobby OR the game. 
        public bool isFavourite;
        public bool isGamePortrait;
        public bool isBigThumbnail;
        public bool isDownloadable = true;
        public bool isComingSoon;
        [SerializeField]
        private string[] textComingSoon;

        public enum Category
        {
            SLOT,
            ARCADE,
            TABLE,
            CASINO_SELECTOR,
            LIVE_CASINO,
            NONE = -99
        }
        public Category category = Category.NONE; //starting from 0 to 4 (slot, arcade, table, casino selector and live casino)

        public string Scene
        {
            get
            {
                // For example, a scene value of "Main,Extra" reads back as "Main".
                return scene.Split(',')[0];
            }
            set
            {
                this.scene = value;
            }
        }
        [Serializable]
        public class SlotGameData
        {
            public int lines;
            public int ways;
            public SlotGameData(int lines, int ways)
            {
                this.lines = lines;
                this.ways = ways;
            }
        }
        public SlotGameData slotGameData;

        public string TitleLocalized
        {
            get
            {
                string title = "";
                // If title is null or has no entry for the current locale, the catch sends the
                // lookup to the fallback below.
                try
                {
                    title = this.title[LanguageManager.CurrentLocaleId];
                }
                catch
                {
                    title = null;
                }

                if (string.IsNullOrEmpty(title))
                {
                    // For example, locale 1 with no translated title and originalTitle "Dragon"
                    // gives "{Dragon.CN}"; if originalTitle is also empty the result is "NO
                    // DATA?".
                    if (LanguageManager.CurrentLocaleId == 0)
                        title = originalTitle;
                    else if (LanguageManager.CurrentLocaleId == 1)
                        title = "{" + originalTitle + ".CN}";
                    else
                        title = originalTitle;
                    if (string.IsNullOrEmpty(title))
                        title = "NO DATA?";
                    
                }
                return title;
            }
        }

        [Header("Meta Data")]
        public Type type = Type.DEFAULT;
        public enum Type
        {
            DEFAULT,
            HTML5 = 3,
            /// <summary>
            /// SLOTGAME has the same value as DEFAULT (0), so the two compare equal; HTML5 is 3.
            /// </summary>
            SLOTGAME = DEFAULT
        }

        public const string NO_ID = "999";
        
        public GameData()
        {
            id = "-1";
            version = -1;
            isOnline = false;
            scene = "";
            isNew = true;
            isDevMode = false;
            slotGameData = null;
        }

        public object Clone()
        {
            // MemberwiseClone is shallow, so arrays such as title and platformBundles are shared
            // with the original.
            GameData clonedObject = (GameData)MemberwiseClone();
            clonedObject.id = id;
            clonedObject.title = title;
            clonedObject.version = version;
            clonedObject.isOnline = isOnline;
            clonedObject.Scene = scene;
            clonedObject.isNew = isNew;
            clonedObject.isDevMode = isDevMode;

            return clonedObject;
        }

        public void SetCategory(int id)
        {
            // Ids outside 0 to 4 leave category unchanged, so a new entry given one stays NONE.
            switch (id)
            {
                case 0: category = Category.SLOT; break;
                case 1: category = Category.ARCADE; break;
                case 2: category = Category.TABLE; break;
                case 3: category = Category.CASINO_SELECTOR; break;
                case 4: category = Category.LIVE_CASINO; break;
            }
        }

        public string GetBundleUrl(int index = 0)
        {
            // With service URLs joined as "cdn/rooms" and bundle "game_a", the result is
            // "cdn/rooms/game_a"; a trailing slash is not doubled.
            string url = DataManager.Instance.serviceManager.downloadUrl + DataManager.Instance.serviceManager.roomUrl;
            string bundleName = platformBundles[index];

            return CheckAppendSeparatorToServerPath(url) + bundleName;
        }
        public string[] GetBundleUrls()
        {
            string url = DataManager.Instance.serviceManager.downloadUrl + DataManager.Instance.serviceManager.roomUrl;
            string[] urls = new string[platformBundles.Length];
            for (int i = 0; i < platformBundles.Length; i++)
            {
                urls[i] = CheckAppendSeparatorToServerPath(url) + platformBundles[i];
            }
            return urls;
        }
        private string CheckAppendSeparatorToServerPath(string url)
        {
            if (string.IsNullOrEmpty(url))
                return url;
            if (url.EndsWith("/", StringComparison.Ordinal))
                return url;
            return url + "/";
        }

        public string ComingSoonText
        {
            get
            {
                    string text = string.Empty;
                    // The per-game text is used only when the array has an entry for the current
                    // locale; otherwise the locale's lobbyComingSoon string is shown.
                    if (textComingSoon != null && textComingSoon.Length>LanguageManager.CurrentLocaleId)
                    {
                        text = textComingSoon[LanguageManager.CurrentLocaleId];
                    }
                    else
                    {
                        text = LanguageManager.CurrentLocaleData().lobbyComingSoon;
                    }
                return text;
            }
            set
            {
                
                // Splits the value into per-locale entries, for example "Soon , Bientot" becomes
                // ["Soon","Bientot"]; a null value stores null, so the getter falls back to the
                // locale default.
                textComingSoon = ProcessDelimiterString(value);
            }
        }

        string[] ProcessDelimiterString(string data)
        {
            if (data == null)
            {
                return null;
            }
            return Regex.Split(data, @"\s*,\s*");
        }

        public int GetCasinoProviderCode()
        {
            int provider = -999;
            // Parses the text after the first '=', so "provider=12" gives 12; with no '=' IndexOf
            // returns -1 and the whole string is parsed.
            int.TryParse(customValue.Substring(customValue.IndexOf("=") + 1), out provider);
            return provider;
        }

        public WebContentHandling webContentHandle;
        public string customValue;
        public enum WebContentHandling
        {
            NotApplicable  , OpenInApp , OpenExternal
        }
    }
}
