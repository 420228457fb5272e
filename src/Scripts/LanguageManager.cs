using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimpleJSON;
using UnityEngine;

namespace ValbeTia.Utils
{
    /// <summary>
    /// Holds the current locale and the strings of each locale (LanguageData.json, shipped with the code:
    /// a key a LanguageData field, a locale falling back to EN for the keys it lacks), and hands the
    /// current locale's LanguageData to every registered ILanguageManager.
    /// </summary>
    public class LanguageManager
    {
        /// <summary>The locales under the names some rooms compare Locale with.</summary>
        public static class Languages
        {
            public const LocaleCode eng = LocaleCode.EN;
        }

        private const string DataResourceName = "LanguageData.json";
        private const string KEY_LOCALE = "locale";

        private static LanguageManager instance;
        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new LanguageManager();
                return instance;
            }
        }

        private static LocaleCode? locale;
        private static Dictionary<LocaleCode, JObject> strings;
        private static readonly Dictionary<LocaleCode, LanguageData> dataCache = new Dictionary<LocaleCode, LanguageData>();
        private readonly List<ILanguageManager> managers = new List<ILanguageManager>();

        /// <summary>The current locale; kept in PlayerPrefs. Setting it takes effect at ApplyChanges.</summary>
        public static LocaleCode Locale
        {
            get
            {
                if (locale == null)
                    locale = GetLocaleCode(PlayerPrefs.GetString(KEY_LOCALE, LocaleCode.EN.ToString()));
                return locale.Value;
            }
            set
            {
                locale = value;
                PlayerPrefs.SetString(KEY_LOCALE, value.ToString());
                PlayerPrefs.Save();
            }
        }

        public static int CurrentLocaleId
        {
            get { return (int)Locale; }
        }

        public static string LocaleString
        {
            get { return Locale.ToString().ToLower(); }
        }

        /// <summary>Registers a view and shows it the current locale at once.</summary>
        public static void Register(ILanguageManager manager)
        {
            if (!Instance.managers.Contains(manager))
                Instance.managers.Add(manager);
            manager.ChangeLanguage(CurrentLocaleData());
        }

        public static LanguageData CurrentLocaleData()
        {
            return GetLanguageData(Locale);
        }

        /// <summary>The strings of a locale, by key.</summary>
        public static JSONNode GetData(LocaleCode code)
        {
            return JSON.Parse(GetStrings(code).ToString(Formatting.None));
        }

        /// <summary>The locale of a language code such as "en", "EN", "cn", "zh" or "zh-CN"; EN when unknown.</summary>
        public static LocaleCode GetLocaleCode(string languageCode)
        {
            if (string.IsNullOrEmpty(languageCode))
                return LocaleCode.EN;
            string code = languageCode.ToLower();
            if (code.StartsWith("cn") || code.StartsWith("zh"))
                return LocaleCode.CN;
            return LocaleCode.EN;
        }

        /// <summary>Hands the current locale's data to every registered view.</summary>
        public void ApplyChanges()
        {
            CleanUp();
            LanguageData data = CurrentLocaleData();
            foreach (ILanguageManager manager in managers.ToArray())
                manager.ChangeLanguage(data);
        }

        /// <summary>Drops the views that were destroyed.</summary>
        public void CleanUp()
        {
            managers.RemoveAll(manager => manager == null || (manager is UnityEngine.Object && !(UnityEngine.Object)(object)manager));
        }

        private static LanguageData GetLanguageData(LocaleCode code)
        {
            LanguageData data;
            if (!dataCache.TryGetValue(code, out data))
            {
                data = GetStrings(code).ToObject<LanguageData>();
                data.localeCode = code;
                data.localeCodeId = (int)code;
                dataCache[code] = data;
            }
            return data;
        }

        private static JObject GetStrings(LocaleCode code)
        {
            if (strings == null)
                strings = Load();
            JObject merged = (JObject)strings[LocaleCode.EN].DeepClone();
            JObject own;
            if (code != LocaleCode.EN && strings.TryGetValue(code, out own))
                merged.Merge(own);
            return merged;
        }

        private static Dictionary<LocaleCode, JObject> Load()
        {
            var result = new Dictionary<LocaleCode, JObject>();
            using (Stream stream = typeof(LanguageManager).Assembly.GetManifestResourceStream(DataResourceName))
            using (var reader = new StreamReader(stream))
            {
                JObject root = JObject.Parse(reader.ReadToEnd());
                foreach (LocaleCode code in Enum.GetValues(typeof(LocaleCode)))
                {
                    JObject localeStrings = root[code.ToString()] as JObject;
                    result[code] = localeStrings ?? new JObject();
                }
            }
            return result;
        }

        /// <summary>The locale of a locale number (CurrentLocaleId); EN when unknown.</summary>
        public static LocaleCode GetLocaleCode(int languageCode)
        {
            return Enum.IsDefined(typeof(LocaleCode), languageCode) ? (LocaleCode)languageCode : LocaleCode.EN;
        }
    }
}
