/*
 * Holds the per-slot game settings used when a slot runs on its own, outside the lobby's
 * DataManager. Awake sets gameId from slotId. For the DEV environment it also parses the
 * ConnectionBook entry for the chosen server into an operator id and a service URL;
 * InitSettingWith redoes this after picking the server from a protocol version. Audio values and
 * language code are kept only in memory on this component, while fullscreen and vibration are read
 * from and written to DataManager.Setting, which persists them in PlayerPrefs.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using DrataVik.StarterPack;

namespace ValbeTia.SlotMachine
{
    public class GameProperties : AGameHelper
    {
        #region Development Only -- KEEP CHANGING VALUE LATTER--
        [Header("DEV GameProperties Info")]
        [Tooltip("Optional Field, kinda nostalgic for these info below")]
        public string gameName = "optional";
        public string slotId = "0";
        #endregion

        #region SIMULATOR_OPTIONS
        [Header("Simulator Options")]
        [Tooltip("Override server url to localhost simulator")]
        public bool connectLocalhost;
        #endregion

        public OneSGameServer.GameServer server;
        private ConnectionBook connectionBook = new ConnectionBook();


        private int opId;
        private int languageCode;
        private float systemMusicValue;
        private float systemSfxVolume;

        /// <summary>
        /// Runs the environment processing before base.Awake, so gameId (and, in DEV, opId and
        /// gameServiceURL) already hold values when the base setup runs.
        /// </summary>
        protected override void Awake()
        {
            ProcessGameEnvironmentData();

            base.Awake();
        }

        public string getProtocolVersion()
        {
            return connectionBook.protocolVersion[server];
        }

        /// <summary>
        /// Example for DEV: an entry "12|svc" splits into opId 12 and gameServiceURL "svc". Other
        /// environments leave both as they were. Only a missing server key is caught; it blanks the
        /// service URL.
        /// </summary>
        private void ProcessGameEnvironmentData()
        {
            //Make sure the slot id is assign whenever this script was used. 
            //We need this to ensure that no matter what happened we will always
            //get the correct url and mapping to the right game
            gameId = slotId;

            try
            {
                switch (environment)
                {
                    case Shell.Data.Environment.DEV:
                        {
                            string[] parts = connectionBook.devServerURL[server].Split('|');
                            opId = int.Parse(parts[0]);
                            gameServiceURL = parts[1];
                            break;
                        }
                    default:
                        break;
                }
            }
            catch (System.Collections.Generic.KeyNotFoundException e)
            {
                Debug.LogError("We couldn't find the url entry for key:<color=red>[ " + server + " ]</color>, probably was forgotten to add here in DEV/UAT/Simulator URL section.." + e.StackTrace);
                gameServiceURL = "";
            }
        }

        public int OpId()
        {
            return opId;
        }

        public string SlotId()
        {
            return slotId;
        }

        /// <summary>
        /// Returns the first GameProperties found in the loaded scenes, or builds a bare GameObject
        /// with a new one. Unity runs Awake inside AddComponent, so a created instance has already
        /// processed the environment for the default server value.
        /// </summary>
        public static GameProperties FindOrCreateIt()
        {
            GameProperties gameProperties = FindObjectOfType<GameProperties>();
            if (gameProperties == null)
            {
                GameObject propertiesObject = new GameObject();
                gameProperties = propertiesObject.AddComponent<GameProperties>();
                propertiesObject.name = " >> GameProperties (clone)";
            }
            return gameProperties;
        }

        /// <summary>
        /// DestroyImmediate removes the object at once, so a FindOrCreateIt call right after will
        /// not find the old instance in the same frame.
        /// </summary>
        public static void FindAndDestroyIt()
        {
            GameProperties gameProperties = FindObjectOfType<GameProperties>();
            if(gameProperties != null)
            {
                DestroyImmediate(gameProperties.gameObject);
            }
        }

        /// <summary>
        /// The server must be chosen before the reprocessing so opId and gameServiceURL follow the
        /// new server rather than the one used at Awake.
        /// </summary>
        public void InitSettingWith(string protocolVersion)
        {
            server = connectionBook.GetGameServer( protocolVersion );
            ProcessGameEnvironmentData();
        }

        #region OVERRIDE_METHODS

        /**This method is called by GameHelper.FindGameHelper().ChangeLanguage(languageCode);*/
        public override void ChangeLanguage(int languageCode)
        {
            // Stored only on this component and returned by GetLanguageCode; unlike DataManager,
            // nothing here changes LanguageManager.
            this.languageCode = languageCode;
            Debug.Log(messageHeader + "language change updated to " + languageCode);
        }

        /**This methods return default volume from game defined by @CasinoImp*/
        public override float GetMusicVolume()
        {
            // Stays 0 until SetMusicVolume is called, and is never saved to PlayerPrefs.
            return systemMusicValue;
        }

        /**This methods return default volume from game defined by @CasinoImp*/
        public override float GetSfxVolume()
        {
            return systemSfxVolume;
        }

        public override bool GetFullScreen()
        {
            return DataManager.Setting.IsFullScreen;
        }

        public override void SetFullScreen(bool isFull)
        {
            AGameHelper.instance.SetFullScreen(isFull);
        }

        /**This methods return default vibration from game defined by @CasinoImp*/
        public override bool GetVibrationOn()
        {
            return DataManager.Setting.Vibration;
        }

        public override void SetVibrationOn(bool isOn)
        {
            DataManager.Setting.Vibration = isOn;
        }

        public override int GetLanguageCode()
        {
            return this.languageCode;
        }

        public override void SetMusicVolume(float musicValue)
        {
            systemMusicValue = musicValue;
        }

        public override void SetSfxVolume(float sfxValue)
        {
            systemSfxVolume = sfxValue;
        }

        /** This methods returns value of slot id */
        public override string GetGameIdFromLobby()
        {
            return gameId;
        }

        #endregion
    }
}
