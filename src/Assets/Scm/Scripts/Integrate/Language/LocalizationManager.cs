using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex
{
	namespace Language
	{
		#region Localization Manager
		public class LocalizationManager
		{
			#region Singleton
			public static LocalizationManager Instance = new LocalizationManager();
			#endregion

			#region Locale attr
			public class FontData
			{
				public string fontResourceDirectory = string.Empty;
				public Font fontResource;
				public float fontSizeModifiers = 1f;

				public FontData(string _directory , Font _resource, float _sizeMod)
				{
					fontResourceDirectory = _directory;
					fontResource = _resource;
					fontSizeModifiers = _sizeMod;
				}
			}

			#region Private members
			private LocaleType currentLocale;
			private const string playerPrefLang = "Lang";
			private const string playerPrefLangVersion = "LangVersion"; 
			private List<ILocaleUpdated> localeUpdatedListenerList;
			private List<ILocaleUpdated> localeNullListenerList;

			/// <summary>
			/// Check current locale version.
			/// </summary>
			private int localeVersion;

			/// <summary>
			/// Record count of the supported locale.
			/// </summary>
			private int supportedLocaleCount;
			private string[] supportedLocaleIds;

			/// <summary>
			/// Record the localization data of a specific locale id.
			/// </summary>
			private LocalizationData[] localizationDatas;

			/// <summary>
			/// Key => locale id, value => (key => localized string, value)
			/// </summary>
			private Dictionary<string,Dictionary<string,string>> localizationStringCollection;

			/// <summary>
			/// Data Adapter to provide data.
			/// </summary>
			private LocaleDataAdapter localeAdapter;

			/// <summary>
			/// The font resources. Key : (Font file location , Instantiated Font Resources)
			/// </summary>
			private Dictionary<string,FontData> fontResourcesDict = new Dictionary<string , FontData>
			{
				{ "en-us" 	, new FontData("Fonts/TCM" , null, 1) },		
				{ "zh-cn" 	, new FontData("Fonts/ARIAL" , null, 0.9f) },
				{ "vi-vn" , new FontData("Fonts/ARIAL" , null , 0.9f ) },
				{ "th-th" 	, new FontData("Fonts/Adobe-Thai-Regular" , null , 1f ) },
				{ "my-mm"	, new FontData("Fonts/ZawgyiOne" , null , 0.9f ) },
				{ "km-kh"	, new FontData("Fonts/Khmer-Regular" , null , 0.9f ) }
			};

			/// <summary>
			/// Record the locale ids.
			/// </summary>
			private Dictionary<LocaleType, string> supportedLocaleIdDict = new Dictionary<LocaleType, string>()
			{
				{ LocaleType.EN , "en-us" },
				{ LocaleType.CN , "zh-cn" },
				{ LocaleType.VN , "vi-vn"},
				{ LocaleType.TH , "th-th"},
				{ LocaleType.MM , "my-mm"},
				{ LocaleType.KH , "km-kh"}
			};
			#endregion

			#region Public members
			/// <summary>
			/// Get supported locale id list.
			/// </summary>
			/// <value>The supported locale identifiers.</value>
			public string[] SupportedLocaleIds
			{
				get
				{
					return supportedLocaleIds;
				}
			}

			/// <summary>
			/// Current locale id in string.
			/// </summary>
			/// <value>The current locale identifier string.</value>
			public string CurrentLocaleIdString
			{
				get
				{
					return supportedLocaleIdDict[CurrentLocale];
				}
			}

			/// <summary>
			/// Current locale id in int.
			/// </summary>
			/// <value>The current locale identifier.</value>
			public int CurrentLocaleId
			{
				get 
				{
					int currId = 0;
					LocaleType _localeType = this.CurrentLocale;
					for(int i = 0 ; i < supportedLocaleIds.Length; i++)
					{
						if(GetLocaleTypeWithLocaleId(supportedLocaleIds[i]) == _localeType)
						{
							currId = i;
							break;
						}
					}
					return currId;
				}
			}

			/// <summary>
			/// Current locale string.
			/// </summary>
			/// <value>The current locale.</value>
			public LocaleType CurrentLocale
			{
				get
				{
					this.currentLocale = GetLocaleType( PlayerPrefs.GetString(playerPrefLang , GetLocaleTypeWithLocaleId(Shell.Data.Configuration.Instance.CurrentDefaultLanguage).ToString()));
					return currentLocale;
				}
			}
			#endregion
			#endregion

			public LocalizationManager()
			{
				localeVersion = -1;
				localeAdapter = new LocaleDataAdapter(this);
				this.supportedLocaleIds = Shell.Data.Configuration.Instance.CurrentSupportedLanguage;
				this.supportedLocaleCount = supportedLocaleIds.Length;
			}

			#region Externals
			/// <summary>
			/// Should be call only once at boot (Splash) phase.
			/// </summary>
			/// <param name="_version">Locale data version.</param>
			public void InitLanguage( int _version = 0 )
			{
				// Re-init with locale version ( to update exisiting locale).
				localeVersion = _version;

				//Init locale id data records.
				supportedLocaleIds = Shell.Data.Configuration.Instance.CurrentSupportedLanguage;
				this.supportedLocaleCount = supportedLocaleIds.Length;
				localizationDatas = new LocalizationData[supportedLocaleCount];
				localizationStringCollection = new Dictionary<string, Dictionary<string, string>>();

				//Init supported locale,
				for(int i = 0 ; i < supportedLocaleIds.Length ; i ++)
				{
					var fontData = fontResourcesDict[supportedLocaleIds[i]];
					fontData.fontResource = Resources.Load(fontData.fontResourceDirectory , typeof(Font)) as Font;
				}

				var currentSavedVersion = PlayerPrefs.GetInt(playerPrefLangVersion, -1);
				if(currentSavedVersion != this.localeVersion)
				{
					for(int i = 0 ; i < supportedLocaleCount; i++)
					{
						if(PlayerPrefs.HasKey(supportedLocaleIds[i]))
						{
							PlayerPrefs.DeleteKey(supportedLocaleIds[i]);
						}
					}
				}

				var hasAllDownloadedData = true;
				//Init localeization data.
				for(var i = 0 ; i < supportedLocaleCount; i++)
				{
					localizationStringCollection.Add(supportedLocaleIds[i] , new Dictionary<string, string>());
					string _currentLocaleJson = PlayerPrefs.GetString(supportedLocaleIds[i] , string.Empty);
					if(string.IsNullOrEmpty(_currentLocaleJson))
					{
						hasAllDownloadedData = false;
						Debug.LogFormat("<color=yellow>Missing locale data, waiting downloads.</color>",supportedLocaleIds[i]);
						continue;
					}
					localizationDatas[i] = JsonUtility.FromJson<LocalizationData>(_currentLocaleJson);

					for(int j = 0 ; j < localizationDatas[i].items.Length ; j++)
					{
						localizationStringCollection[supportedLocaleIds[i]].Add(localizationDatas[i].items[j].key , localizationDatas[i].items[j].value.Replace("\\n","\n"));
					}
				}
				if(hasAllDownloadedData)
				{
					ValbeTia.Utils.LanguageManager.Instance.ApplyChanges();
					this.DispatchLanguageChangedEvent();
				}
			}

			/// <summary>
			/// Adds the event listener. The registed object is called when there is a locale changed event.
			/// </summary>
			/// <param name="_event">Object holding the 'OnLocaleChanged' method</param>
			public void RegisterListener(ILocaleUpdated _event)
			{
				_event.OnLocaleUpdated(localeAdapter);
				if(localeUpdatedListenerList == null)
				{
					localeUpdatedListenerList = new List<ILocaleUpdated>();
				}
				if(!localeUpdatedListenerList.Contains(_event))
				{
					localeUpdatedListenerList.Add(_event);
				}
			}

			/// <summary>
			/// Event dispatcher for registered event condition.
			/// </summary>
			public void DispatchLanguageChangedEvent()
			{
				Cleanup();
				for(int i = 0 ; i < localeUpdatedListenerList.Count; i ++)
				{
					if(!localeUpdatedListenerList[i].Equals(null))
					{
						localeUpdatedListenerList[i].OnLocaleUpdated(localeAdapter);
					}
				}
			}

			/// <summary>
			/// Cleanup the destroyed object of registed listeners.
			/// </summary>
			public void Cleanup()
			{
				if(localeUpdatedListenerList == null)
				{
					localeUpdatedListenerList = new List<ILocaleUpdated>();
				}
				localeNullListenerList = new List<ILocaleUpdated>();
				for(int i = 0 ; i < localeUpdatedListenerList.Count; i++)
				{
					if(localeUpdatedListenerList[i].Equals(null))
					{
						localeNullListenerList.Add(localeUpdatedListenerList[i]);
					}	
				}
				if(localeNullListenerList.Count > 0)
				{
					for(int i = 0 ; i < localeNullListenerList.Count; i++)
					{					
						localeUpdatedListenerList.Remove(localeNullListenerList[i]);
					}
				}
				localeNullListenerList.Clear();
			}
			
			/// <summary>
			/// Gets the localization text.   
			/// </summary>
			/// <returns>The localization text.</returns>
			/// <param name="_key">Key.</param>
			public string GetCurrentLocaleStrings(string _key)
			{
				return GetLocaleStrings(_key)[CurrentLocaleId];
			}

			/// <summary>
			/// Gets all language string of a specific key.
			/// </summary>
			/// <returns>The localization text.</returns>
			/// <param name="_key">Key.</param>
			public string[] GetLocaleStrings(string _key)
			{
				var _data = new string[supportedLocaleCount];
				for(var i = 0 ; i < supportedLocaleCount ; i++)
				{
					if(localizationStringCollection != null && localizationStringCollection[supportedLocaleIds[i]].ContainsKey(_key))
					{
						_data[i] = localizationStringCollection[supportedLocaleIds[i]][_key].Replace("\\",string.Empty);
						continue;
					}
					_data[i] = string.Empty;
				}
				return _data;
			}

			public string GetCurrentErrorString(string _key)
			{
				var _resultStr = string.Empty;
				if(string.IsNullOrEmpty(GetLocaleStrings(_key)[CurrentLocaleId]))
				{
					var _defaultKey = _key.Split('_')[0] + "_default";
					_resultStr = GetLocaleStrings(_defaultKey)[CurrentLocaleId];
				}
				else
				_resultStr = GetLocaleStrings(_key)[CurrentLocaleId];

				_resultStr = string.IsNullOrEmpty(_resultStr) ? "Connection Error" : _resultStr;
				return _resultStr;
			}

			public bool CheckValidKey(string _key)
			{
				if(localizationStringCollection != null && localizationStringCollection[supportedLocaleIds[CurrentLocaleId]].ContainsKey(_key))
				{
					return true;
				}
				return false;
			}

			public FontData GetSuitableFont()
			{
				return fontResourcesDict[CurrentLocaleIdString];
			}
			
			public void UpdateLocaleWithLocaleCount(int _localeCount)
			{
				UpdateLocaleWithLocaleType (GetLocaleTypeWithLocaleId(SupportedLocaleIds[_localeCount]));
			}

			public void UpdateLocaleWithLocaleId(string _localeId)
			{
				UpdateLocaleWithLocaleType (GetLocaleTypeWithLocaleId(_localeId));
			}

			public void UpdateLocaleWithLocaleType(LocaleType _localeType)
			{
				this.currentLocale = _localeType;
				ValbeTia.Utils.LanguageManager.Locale = (ValbeTia.Utils.LocaleCode)this.currentLocale;
				ValbeTia.Utils.LanguageManager.Instance.ApplyChanges();

				PlayerPrefs.SetString (playerPrefLang , this.currentLocale.ToString());
				PlayerPrefs.Save ();
			}
			#endregion

			#region Internals
			/// <summary>
			/// Gets the locale type.
			/// </summary>
			/// <returns>The locale type.</returns>
			/// <param name="index">Index.</param>
			private LocaleType GetLocaleType(string index)
			{
				return (LocaleType)Enum.Parse(typeof(LocaleType),index , ignoreCase: true);
			}

			/// <summary>
			/// Gets the type of the locale with our locale identifier.
			/// </summary>
			/// <returns>The locale type with locale identifier.</returns>
			/// <param name="_localeId">Locale identifier.</param>
			private LocaleType GetLocaleTypeWithLocaleId(string _localeId)
			{
				switch(_localeId)
				{
				case "zh-cn":
					return LocaleType.CN;
				case "vi-vn":
					return LocaleType.VN;
				case "th-th":
					return LocaleType.TH;
				case "my-mm":
					return LocaleType.MM;
				case "km-kh":
					return LocaleType.KH;
				case "en-us":
				default:
					return LocaleType.EN;
				}
			}
			#endregion
		}
		#endregion
	}
}
