/*
 * Keeps up to four recently played game ids, newest first, in PlayerPrefs as one comma-joined
 * string, and shows them in a fixed set of thumbnail slots. InitializeRecentlyPlayedData must run
 * after the kiosk lobby has built its thumbnails, because ids not found in
 * KioskLobbyManager.gameThumbObjectList are dropped. Each slot gets placeholder GameData that
 * holds only the id; a click looks the full room up by that id and launches it through the lobby
 * manager. AddRecentlyPlayedGame updates only the stored list; the slots change at the next
 * initialization.
 */
using System.Collections.Generic;
using UnityEngine;

using ValbeTia.Lobby.Model;

namespace ValbeTia.Lobby
{
    public class LobbyRecentlyPlayedManager : MonoBehaviour
    {
        [Header("Read Only")]
        [SerializeField]
        private List<string> listOfGameId = new List<string>();

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private GameObject container;

        [SerializeField]
        private GameObject prefabThumbnail;

        [SerializeField]
        private string openAnimation;

        [SerializeField]
        private string closeAnimation;

        [SerializeField]
        private List<GameObject> recentlyPlayedThumbnails;

        private const string KEY_RECENTLYPLAYED = "key_recently_played_games";
        /// <summary>
        /// Caps both the stored list and the number of slots filled.
        /// </summary>
        private const int MAX_SUPPORTED_RECENTLY_PLAYED_COUNT = 4;

        private bool isOpened;
        private LobbyManager lobbyManager;

        #region general
        public void Awake()
        {
            lobbyManager = FindObjectOfType<LobbyManager>();
        }

        public void Start()
        {
            // The tab starts closed, matching isOpened.
            animator.Play(closeAnimation);
            isOpened = false;
        }
        #endregion general

        #region some logic

        public void InitializeRecentlyPlayedData()
        {
            ReadRecentlyPlayedGame();
        }

        private void ReadRecentlyPlayedGame()
        {
            string consolidatedData = PlayerPrefs.GetString(KEY_RECENTLYPLAYED, "");
            List<string> storedIdData = new List<string>();

            if (!string.IsNullOrEmpty(consolidatedData))
            {
                storedIdData = new List<string>(consolidatedData.Split(','));
            }

            // Populate queryRecentlyPlayedId here
            listOfGameId = new List<string>();
            // The lobby manager is cast to KioskLobbyManager here, so this works only in a scene
            // whose LobbyManager is that subclass.
            foreach (var tempGameId in storedIdData)
            {
                // check if id still registered in allGameAvaliable
                if (((KioskLobbyManager)lobbyManager).gameThumbObjectList.Find(x => x.gameData.id == tempGameId) != null)
                {
                    listOfGameId.Add(tempGameId);
                }
                else
                {
                    Debug.LogWarning("we found a recent game that's no longer in available game list:" + tempGameId);
                }
            }


            // all going well, we populate it now...
            int listOfGameIdCounter = 0;
            foreach (var thumbnail in recentlyPlayedThumbnails)
            {
                // With 2 ids and 6 slots, slots 1 and 2 are filled and slots 3 to 6 are
                // deactivated.
                if (listOfGameId.Count > listOfGameIdCounter)
                {
                    thumbnail.SetActive(true); // solid rendering

                    string gameId = listOfGameId[listOfGameIdCounter];
                    GameData gameDataDummy = new GameData();
                    gameDataDummy.id = gameId;

                    thumbnail.GetComponent<OneSGameRoom>().SetGameData(gameDataDummy);
                    thumbnail.GetComponent<OneSGameRoom>().GetThumbnailImage();
                    thumbnail.GetComponent<OneSGameRoom>().IsWithinVisibility = true;
                    // Removing the handler before adding it keeps repeated initializations from
                    // subscribing LaunchGame twice to the same slot.
                    thumbnail.GetComponent<OneSGameRoom>().onClickGameRoom -= LaunchGame;
                    thumbnail.GetComponent<OneSGameRoom>().onClickGameRoom += LaunchGame;

                    listOfGameIdCounter++;
                }
                else
                {
                    // clean up other previously set
                    thumbnail.GetComponent<OneSGameRoom>().onClickGameRoom -= LaunchGame;
                    thumbnail.SetActive(false);
                }

                // Once four slots are filled the loop stops, and any later slots are left
                // untouched.
                if (listOfGameIdCounter >= MAX_SUPPORTED_RECENTLY_PLAYED_COUNT)
                {
                    break;
                }
            }
        }

        private void LaunchGame(GameRoom gameRoom)
        {
            // find the specific gameRoom as it has more info than the temp data we created earlier...
            OneSGameRoom onesGameRoom = ((KioskLobbyManager)lobbyManager).gameThumbObjectList.Find(x => x.gameData.id == gameRoom.gameData.id);

            if (onesGameRoom == null)
            {
                Debug.LogError("Recently Played Game, unable to launch! GameNotFound :O");
                // A slot whose game is no longer in the lobby hides itself instead of launching.
                gameRoom.gameObject.SetActive(false);
                return;
            }

            lobbyManager.LaunchGame(onesGameRoom);
        }

        /// <summary>
        /// With [A,B,C,D], playing C removes it and inserts it first, giving [C,A,B,D]. Playing a
        /// new E gives [E,A,B,C,D], which is trimmed to [E,A,B,C]. Replaying the game already first
        /// returns without saving.
        /// </summary>
        public void AddRecentlyPlayedGame(GameData gameData)
        {
            // check if has similar id
            int index = listOfGameId.FindIndex(x => x == gameData.id);

            // the lastplayed game is the same as this latest played
            if (index == 0)
            {
                return;
            }

            // if there's a similar id, just replace
            if (index != -1 && index < MAX_SUPPORTED_RECENTLY_PLAYED_COUNT)
            {
                listOfGameId.RemoveAt(index);
            }

            // just insert
            listOfGameId.Insert(0, gameData.id);
            // remove extra (greater than the supported count)

            if (listOfGameId.Count > MAX_SUPPORTED_RECENTLY_PLAYED_COUNT)
            {
                int rangeToRemove = listOfGameId.Count - MAX_SUPPORTED_RECENTLY_PLAYED_COUNT;
                listOfGameId.RemoveRange(MAX_SUPPORTED_RECENTLY_PLAYED_COUNT, rangeToRemove);
            }

            // ReadRecentlyPlayedGame splits this joined string on commas.
            PlayerPrefs.SetString(KEY_RECENTLYPLAYED, string.Join(",", listOfGameId.ToArray()));
            PlayerPrefs.Save();
        }

        public static void ClearAll()
        {
            // Removes only the stored string; listOfGameId in memory stays as it is.
            PlayerPrefs.DeleteKey(KEY_RECENTLYPLAYED);
        }

        #endregion some logic

        // popup -----------------------------------------------------------------------

        public void OnTriggerTab()
        {
            // Plays the animation opposite to the current state, then flips the flag.
            animator.Play(isOpened ? closeAnimation : openAnimation);
            isOpened = !isOpened;
        }
    }
}
