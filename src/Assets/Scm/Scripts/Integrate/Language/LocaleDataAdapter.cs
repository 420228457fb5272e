using UnityEngine;
using BriveMex;

namespace BriveMex
{
	namespace Language
	{        
		/// <summary>
		/// Provide outsite code the option to get the data they need without directly getting the access to the Singleton.
		/// </summary>
		public class LocaleDataAdapter
		{
			private LocalizationManager localeManager;

			public LocaleDataAdapter(LocalizationManager _manager)
			{
				localeManager = _manager;
			}

			public string GetStringByKey(string _key)
			{
				return localeManager.GetLocaleStrings(_key)[localeManager.CurrentLocaleId];
			}

			public int GetLocaleId()
			{
				return localeManager.CurrentLocaleId;
			}

			public string GetLocaleString()
			{
				return localeManager.CurrentLocaleIdString;
			}

			public LocaleType GetLocaleType()
			{
				return localeManager.CurrentLocale;
			}

			public LocalizationManager.FontData GetSuitableFont()
			{
				return localeManager.GetSuitableFont();
			}
		}
	}
}
