/*
 * Runs the lobby announcement panel. It opens and closes the panel with animations and fills a
 * swipeable scroll area with one content item per announcement. A row of page toggles is kept in
 * step with the page the scroll view has snapped to. Each item's title and description are chosen
 * by the current locale, and its image is read from a cache folder under the persistent data path
 * or downloaded and written there. Once every item has recorded its cache path, files in that
 * folder that no current announcement uses are deleted. Awake registers the scroll and toggle
 * callbacks, so it must run before any content is built.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DrataVik.StarterPack.Net;
using ValbeTia.Lobby.Model;
using ValbeTia.OneGame.Core;
using ValbeTia.Utils;
using ValbeTia.Utils.UI;
using System.IO;
using System;

namespace ValbeTia.Lobby
{
    public class LobbyAnnouncementManager : MonoBehaviour, ILanguageManager, IRequester
    {
        /// <summary>
        /// PlayerPrefs key that holds the hide-panel choice as the bool string written by
        /// IsHideAnnouncement.
        /// </summary>
        public const string KEY_DISPLAY_ANNOUNCEMENT = "display announcement";

        /// <summary>
        /// PlayerPrefs key that holds the last stored announcement ID, which
        /// ValidateNewAnnouncement compares against.
        /// </summary>
        public const string KEY_NEW_ANNOUNCEMENT = "New announcement";

        /// <summary>
        /// True while the panel is shown. ActiveAnnouncement flips it and CloseBtnOnClick clears
        /// it, and those are the only two places that write it.
        /// </summary>
        bool isActiveAnnouncement;

        [SerializeField]
        public AnnouncementData[] announceDataInfo;

        [SerializeField]
        public List<AnnouncementData> announcementDataList;

        [Header("Announcement Button")]
        public GameObject announcementBtn;

        [Header("Button Object")]
        public GameObject closeBtn;
        public GameObject readMoreBtn;
        public GameObject announcementInfo;

        [Header("Toggle Object")]
        public Toggle displayObjectToggle;

        /// <summary>
        /// Page the scroll view is snapped to. Only OnContentSnapped changes it, and
        /// ReadMoreOnClick uses it to pick the entry in announceDataInfo.
        /// </summary>
        int currentDisplayedContentIndex;
        /// <summary>
        /// Lobby-wide swipe detector found in Awake. It is turned off while the panel is open, so
        /// swipes reach the announcement scroll, and turned back on when the panel closes.
        /// </summary>
        SwipeInputDetector lobbyContentSwipeInputDetector;

        public bool IsHideAnnouncement
        {
            // A missing key gives "false", so the panel is shown by default. A stored value that
            // bool.Parse cannot read throws FormatException.
            get
            {
                return bool.Parse(PlayerPrefs.GetString(KEY_DISPLAY_ANNOUNCEMENT, "false"));
            }
            set
            {
                // bool.ToString writes "True" or "False", which bool.Parse reads back regardless
                // of case. Save writes it out at once instead of waiting for Unity's save on quit.
                PlayerPrefs.SetString(KEY_DISPLAY_ANNOUNCEMENT, value.ToString());
                PlayerPrefs.Save();
            }
        }

        public string IsNewAnnouncement
        {
            get
            {
                return PlayerPrefs.GetString(KEY_NEW_ANNOUNCEMENT);
            }
            set
            {
                // The new ID is written and saved immediately, the same way as the hide choice.
                PlayerPrefs.SetString(KEY_NEW_ANNOUNCEMENT, value.ToString());
                PlayerPrefs.Save();
            }
        }

        [SerializeField]
        private bool showLog;

        #region UI components

        [SerializeField]
        UIContentGenerator uiContentGenerator;

        [SerializeField]
        SnappableScrollRect snappableScrollRect;

        /// <summary>
        /// Full cache paths of the images loaded so far, with no duplicates. SetupAnnouncementImage
        /// compares its count with the number of announcements to decide when to prune the cache
        /// folder.
        /// </summary>
        [SerializeField]
        private List<string> announcementPathList;

        [SerializeField]
        private UIContentGenerator pageToggleContentGenerator;

        [SerializeField]
        private ToggleGroup pageToggleGroup;

        [SerializeField]
        private SingleActiveToggleGroup singleActiveToggleGroup;

        /// <summary>
        /// File names chosen for deletion by the last RemoveUnusedSprite run. The field is
        /// serialized, so the list shows in the inspector.
        /// </summary>
        [SerializeField]
        private List<string> targetDeleteList = new List<string>();

        #endregion UI components

        /// <summary>
        /// Listeners are added here and removed in OnDisable, so disabling and re-enabling the
        /// object does not register a handler twice. Each button is wired only if it is assigned.
        /// </summary>
        private void OnEnable()
        {
            if (closeBtn != null)
            {
                closeBtn.GetComponent<Button>().onClick.AddListener(CloseBtnOnClick);
            }
            if (readMoreBtn != null)
            {
                readMoreBtn.GetComponent<Button>().onClick.AddListener(ReadMoreOnClick);
            }
            if (displayObjectToggle != null)
            {
                displayObjectToggle.onValueChanged.AddListener(ToggleBtnOnValueChange);
            }
        }

        private void OnDisable()
        {
            if (closeBtn != null)
            {
                closeBtn.GetComponent<Button>().onClick.RemoveListener(CloseBtnOnClick);
            }
            if (readMoreBtn != null)
            {
                readMoreBtn.GetComponent<Button>().onClick.RemoveListener(ReadMoreOnClick);
            }
            if (displayObjectToggle != null)
            {
                displayObjectToggle.onValueChanged.RemoveListener(ToggleBtnOnValueChange);
            }
        }

        /// <summary>
        /// Resets the arrays and lists, overwriting any inspector values, and registers the snap
        /// and page-selection callbacks before content is generated. snappableScrollRect and
        /// singleActiveToggleGroup must be assigned, or this throws.
        /// </summary>
        void Awake()
        {
            announceDataInfo = new AnnouncementData[0];
            snappableScrollRect.SetupCallBacks(OnContentSnapped);
            singleActiveToggleGroup.RegisterCallback(PageNumberSelected);
            lobbyContentSwipeInputDetector = FindObjectOfType<SwipeInputDetector>();
            announcementPathList = new List<string>();
            targetDeleteList = new List<string>();
        }

        /// <summary>
        /// Starts hidden: the entry button is turned off and the panel goes through the normal
        /// close path, including its animation and re-enabling lobby swipes.
        /// </summary>
        private void Start()
        {
            announcementBtn.SetActive(false);
            CloseBtnOnClick();
        }

        public void OnRequestSuccess(string response, string connectorId)
        {
        }

        /// <summary>
        /// A failed request hides the panel and disables the entry button through CleanUp.
        /// </summary>
        public void OnRequestFailed(int code, string message, string connectorId)
        {
            CleanUp();
        }

        /// <summary>
        /// Clears the open flag first, so the next ActiveAnnouncement call opens the panel again.
        /// </summary>
        void CloseBtnOnClick()
        {
            isActiveAnnouncement = false;

            // The panel stays visible and clickable for 0.15 seconds while the close animation
            // starts. After that its CanvasGroup hides it and stops it catching raycasts.
            ValbeTia.Utils.CommonFunction.DelayCall(this, 0.15f, () =>
            {
                announcementInfo.GetComponent<CanvasGroup>().alpha = 0;
                announcementInfo.GetComponent<CanvasGroup>().blocksRaycasts = false;
            });

            gameObject.GetComponent<Animator>().Play("DeactiveLobbyAnnouncement");
            if (lobbyContentSwipeInputDetector != null)
            {
                lobbyContentSwipeInputDetector.enabled = true;
            }
        }

        /// <summary>
        /// Flips the open state rather than setting it, so calling this while the panel is open
        /// closes it through CloseBtnOnClick.
        /// </summary>
        void ActiveAnnouncement()
        {
            isActiveAnnouncement = !isActiveAnnouncement;
            // Shows the stored hide choice on the toggle each time the panel opens. If the
            // toggle's value changes, its listener writes that same value back to PlayerPrefs.
            displayObjectToggle.isOn = IsHideAnnouncement;

            if (isActiveAnnouncement)
            {
                announcementInfo.GetComponent<CanvasGroup>().alpha = 1;
                announcementInfo.GetComponent<CanvasGroup>().blocksRaycasts = true;
                gameObject.GetComponent<Animator>().Play("ActiveLobbyAnnouncement");

                if (lobbyContentSwipeInputDetector != null)
                {
                    lobbyContentSwipeInputDetector.enabled = false;
                }
            }
            else
            {
                CloseBtnOnClick();
            }
        }

        void ReadMoreOnClick()
        {
            // Button type 1 opens content inside the app through LobbyManager, using the button
            // parameter as the game ID. Any other type opens the description URL outside the app.
            // The array must hold an entry at currentDisplayedContentIndex.
            if (announceDataInfo[currentDisplayedContentIndex].GetBtnType == 1)
            {
                GameData gameData = new GameData();
                gameData.id = announceDataInfo[currentDisplayedContentIndex].GetBtnParam;

                var lobbyManager = FindObjectOfType<LobbyManager>();
                // Nothing happens when there is no LobbyManager in the scene.
                if (lobbyManager != null)
                {
                    lobbyManager.WebContentOpenInApp(gameData);
                }
            }
            else
            {
                Application.OpenURL(announceDataInfo[currentDisplayedContentIndex].GetDescriptionURL);
            }
        }

        void ToggleBtnOnValueChange(bool isOn)
        {
            IsHideAnnouncement = isOn;
        }

        /// <summary>
        /// If hiding is chosen, the panel is closed. Otherwise ActiveAnnouncement toggles it, so it
        /// opens only when it is currently closed.
        /// </summary>
        void DisplayAnnouncement()
        {
            if (IsHideAnnouncement == true)
            {
                CloseBtnOnClick();
            }
            else
            {
                ActiveAnnouncement();
            }
        }

        /// <summary>
        /// Returns true when the stored ID equals announcementID.
        /// </summary>
        bool ValidateNewAnnouncement(string announcementID)
        {
            var previousAnnouncementID = IsNewAnnouncement;

            return previousAnnouncementID.Equals(announcementID);
        }

        /// <summary>
        /// Order matters: the panel is shown or hidden, old items are destroyed, new items are
        /// built from data, and only then are texts refreshed for the locale, since ChangeLanguage
        /// returns early while no items exist.
        /// </summary>
        void InitializeAnnouncement(AnnouncementData[] data)
        {
            announcementBtn.GetComponent<Button>().interactable = true;
            DisplayAnnouncement();

            ClearContents();
            PopulateContents(data);

            ChangeLanguage(LanguageManager.CurrentLocaleData());
        }

        void CleanUp()
        {
            if (gameObject != null)
            {
                announcementInfo.SetActive(false);
                announcementBtn.GetComponent<Button>().interactable = false;
            }
        }

        /// <summary>
        /// Item i gets entry i, so the generator must hold at least as many objects as there are
        /// entries, in the same order. The locale code of langData chooses the text index. Returns
        /// early when either side is empty.
        /// </summary>
        public void ChangeLanguage(LanguageData langData)
        {
            if (announceDataInfo.Length == 0 || uiContentGenerator.GeneratedObjects.Count == 0)
            {
                return;
            }

            for (int i = 0; i < announceDataInfo.Length; ++i)
            {
                SetContentLanguage(uiContentGenerator.GeneratedObjects[i].GetComponent<ContentSectionItem>(), announceDataInfo[i], langData.localeCode);
            }
        }

        #region Content Generator

        /// <summary>
        /// Builds every item with the locale read once at the start, then makes one page toggle per
        /// announcement with page 0 active. For 3 announcements this gives 3 items and toggles 0 to
        /// 2, with page 0 marked.
        /// </summary>
        void PopulateContents(AnnouncementData[] datas)
        {
            LocaleCode localeCode = LanguageManager.Locale;

            for (int i = 0; i < datas.Length; ++i)
            {
                GenerateContent(datas[i], localeCode, datas.Length);
            }

            SetupPageToogle(datas.Length, 0);
        }

        void ClearContents()
        {
            uiContentGenerator.CleanUp();
        }

        void GenerateContent(AnnouncementData data, LocaleCode localeCode, int dataLength)
        {
            ContentSectionItem item = uiContentGenerator.Generate().GetComponent<ContentSectionItem>();
            SetContentProperties(item, data, localeCode, dataLength);
        }

        /// <summary>
        /// The LocaleCode value is cast to int and used as the index into the title, description
        /// and image arrays, so each array needs an entry for every locale. The image loads in its
        /// own coroutine, so the texts appear before the image.
        /// </summary>
        void SetContentProperties(ContentSectionItem item, AnnouncementData data, LocaleCode localeCode, int dataLength)
        {
            Dictionary<string, object> properties = new Dictionary<string, object>();
            properties.Add("Title", data.GetTitle[(int)localeCode]);
            properties.Add("Desc", data.GetDescription[(int)localeCode]);
            item.SetupProperties(properties);
            StartCoroutine(SetupAnnouncementImage(item, data, localeCode, dataLength));
        }

        /// <summary>
        /// Updates the texts the same way as SetContentProperties but does not restart the image
        /// load, so switching language keeps the images already shown.
        /// </summary>
        void SetContentLanguage(ContentSectionItem item, AnnouncementData data, LocaleCode localeCode)
        {
            Dictionary<string, object> properties = new Dictionary<string, object>();
            properties.Add("Title", data.GetTitle[(int)localeCode]);
            properties.Add("Desc", data.GetDescription[(int)localeCode]);
            item.SetupProperties(properties);
        }

        /// <summary>
        /// Waits for this item's image, then checks whether every announcement has recorded its
        /// path. With 3 announcements, the third finished load makes the count 3 and the cache is
        /// pruned. Paths are stored without duplicates, so announcements that share a file name
        /// keep the count below dataLength and skip pruning.
        /// </summary>
        IEnumerator SetupAnnouncementImage(ContentSectionItem item, AnnouncementData data, LocaleCode localeCode, int dataLength)
        {
            Coroutine downloadCoroutine = StartCoroutine(LoadOrDownloadImage(data.GetImageURL[(int)localeCode], item));

            yield return downloadCoroutine;

            if (announcementPathList.Count == dataLength)
            {
                RemoveUnusedSprite(announcementPathList);
            }
        }

        /// <summary>
        /// The item's loading indicator stays on for the whole load. A cached file is read first.
        /// If it cannot be read, or no file exists, the image is downloaded from filename and its
        /// bytes are written to the cache, replacing any old file. The indicator is turned off at
        /// the end in every branch, failures included.
        /// </summary>
        private IEnumerator LoadOrDownloadImage(string filename, ContentSectionItem item)
        {
            (item.GetPropertiesComponent("Loading")).gameObject.SetActive(true);

            int startSubFileName = filename.LastIndexOf("/");
            string fileFolderName = "announcements";

            if (showLog)
            {
                Debug.Log("filename last index: " + startSubFileName);
            }

            // The cache name is the part after the last slash. For "a/b/pic.png" the last slash is
            // at 3, so Substring(4, 11 - 3 - 1) gives "pic.png". A string with no slash gives -1,
            // and the whole string becomes the name.
            string subFileName = filename.Substring(filename.LastIndexOf("/") + 1, ((filename.Length) - startSubFileName - 1));
            string fullPathFileName = Application.persistentDataPath + "/" + fileFolderName + "/" + subFileName;

            if (showLog)
            {
                Debug.Log("fullPathFileName:" + fullPathFileName + "|");
            }

            if (showLog)
            {
                Debug.Log("Exist?" + File.Exists(fullPathFileName).ToString());
            }

            // The cache folder is created on first use so the later File.WriteAllBytes calls have
            // a directory to write into.
            bool isDirectoryExist = System.IO.Directory.Exists(Application.persistentDataPath + "/" + fileFolderName);

            if (showLog)
            {
                Debug.Log("Folder exists?" + isDirectoryExist.ToString());
            }

            if (!isDirectoryExist)
            {
                System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/" + fileFolderName);

                if (showLog)
                {
                    Debug.Log("created necessary directory");
                }
            }

            if (File.Exists(fullPathFileName))
            {
                if (showLog)
                {
                    Debug.Log("load file from cache");
                }
                //to read from a file that is located in your computer.
                WWW tempWww = new WWW("file://" + fullPathFileName);

                //Wait until WWW has finished loading. 
                //This basically pauses the entire routine in that point until loading of the data the WWW instance was created for has finished. 
                //This makes it really easy to control the order in which you load your resources.
                yield return tempWww;

                // A cached file that cannot be read is replaced: the image is downloaded again and
                // its bytes overwrite the cache file.
                if (tempWww.error != null)
                {
                    Debug.LogError(tempWww.error);
                    //load to texture instance with original filename only

                    Texture2D tex = new Texture2D(4, 4, TextureFormat.DXT1, false);
                    WWW www = new WWW(filename);

                    yield return www;

                    if (www.error != null)
                    {
                        // On a failed download only an error is logged. The item gets no image and
                        // nothing is written to the cache.
                        Debug.LogError("logged error:" + www.error + " | was trying for:" + filename);
                    }
                    else
                    {
                        //to compress the file so that the file is smaller
                        www.LoadImageIntoTexture(tex);
                        item.SetProperties("Img", tex);
                        File.WriteAllBytes(fullPathFileName, www.bytes);
                        CommonFunction.TweenAlpha((item.GetPropertiesComponent("Img")).GetComponent<RawImage>(), 0, 1, 1, 0);
                    }
                }
                else
                {
                    // This texture uses the default format, so a cached image is loaded without
                    // the DXT1 compression applied to downloaded images.
                    Texture2D tex = new Texture2D(4, 4);

                    tempWww.LoadImageIntoTexture(tex);

                    if (showLog)
                    {
                        Debug.Log("loaded from speedy local cache.");
                    }

                    item.SetProperties("Img", tex);
                    CommonFunction.TweenAlpha((item.GetPropertiesComponent("Img")).GetComponent<RawImage>(), 0, 1, 1, 0);
                }
            }
            else//to store data in a files
            {
                //www not existing in cache
                Texture2D tex = new Texture2D(4, 4, TextureFormat.DXT1, false);
                WWW tempWww = new WWW(filename);

                //Wait until WWW has finished loading. 
                //This basically pauses the entire routine in that point until loading of the data the WWW instance was created for has finished. 
                //This makes it really easy to control the order in which you load your resources.
                yield return tempWww;

                if (tempWww.error != null)
                {
                    Debug.LogError("logged error:" + tempWww.error + " | was trying for:" + filename);
                }
                else
                {
                    //to compress the file so that the file is smaller
                    tempWww.LoadImageIntoTexture(tex);
                    item.SetProperties("Img", tex);
                    CommonFunction.TweenAlpha((item.GetPropertiesComponent("Img")).GetComponent<RawImage>(), 0, 1, 1, 0);
                    File.WriteAllBytes(fullPathFileName, tempWww.bytes);
                }
            }

            // The path is recorded even after a failed load. That load still counts toward the
            // pruning threshold, and its file name is kept out of deletion.
            if (!announcementPathList.Contains(fullPathFileName))
            {
                announcementPathList.Add(fullPathFileName);
            }

            (item.GetPropertiesComponent("Loading")).gameObject.SetActive(false);
        }

        /// <summary>
        /// Compares file names, not full paths: both lists drop the folder path plus one separator
        /// character. If the folder holds a.png, b.png and c.png and the keep paths point to a.png
        /// and c.png, only b.png stays in targetDeleteList and is deleted.
        /// </summary>
        void RemoveUnusedSprite(List<string> keepPath)
        {
            string fileFolderName = "announcements";
            string objPath = Application.persistentDataPath + "/" + fileFolderName;

            string[] storedPaths = Directory.GetFiles(objPath);

            List<string> objPathList = new List<string>();
            List<string> keepPathList = new List<string>();

            for (int i = 0; i < keepPath.Count; ++i)
            {
                // Each keep path must start with the same folder path built here, which is how
                // LoadOrDownloadImage builds them.
                keepPathList.Add(keepPath[i].Substring(objPath.Length + 1));
            }

            for (int i = 0; i < storedPaths.Length; ++i)
            {
                objPathList.Add(storedPaths[i].Substring(objPath.Length + 1));
            }

            targetDeleteList = new List<string>(objPathList);

            for (int i = 0; i < keepPathList.Count; ++i)
            {
                if (objPathList.Contains(keepPathList[i]))
                {
                    targetDeleteList.Remove(keepPathList[i]);
                }
            }

            if (targetDeleteList.Count > 0)
            {
                for (int i = 0; i < targetDeleteList.Count; ++i)
                {
                    // Each file is checked for existence before it is deleted.
                    if (File.Exists(objPath + "/" + targetDeleteList[i]))
                    {
                        File.Delete(objPath + "/" + targetDeleteList[i]);
                    }
                }
            }
        }

        #endregion Content Generator

        #region ScrollRect Section

        private void ManualSnapContent(int targetedIndex)
        {
            snappableScrollRect.SnapContentHolderByPosIndex(targetedIndex);
        }

        /// <summary>
        /// Acts only when the page changes, so snapping again to the same page leaves the toggles
        /// alone.
        /// </summary>
        private void OnContentSnapped(int index)
        {
            if (currentDisplayedContentIndex != index)
            {
                currentDisplayedContentIndex = index;
                ExternalSetPageIndex(currentDisplayedContentIndex);
            }
        }

        #endregion ScrollRect Section

        #region Page Indicator Section

        /// <summary>
        /// Destroys the old toggles, creates maxPage new ones, hands their Toggle components to the
        /// group and marks initialPage active.
        /// </summary>
        private void SetupPageToogle(int maxPage, int initialPage)
        {
            pageToggleContentGenerator.CleanUp();
            List<GameObject> objectList = pageToggleContentGenerator.MassGenerate(maxPage);

            List<Toggle> toggleList = new List<Toggle>();

            for (int i = 0; i < objectList.Count; ++i)
            {
                toggleList.Add(objectList[i].GetComponent<Toggle>());
            }

            singleActiveToggleGroup.Setup(toggleList);
            ExternalSetPageIndex(initialPage);
        }

        /// <summary>
        /// Tapping a page toggle snaps the scroll view to that page's position.
        /// </summary>
        private void PageNumberSelected(int pageIndex)
        {
            ManualSnapContent(pageIndex);
        }

        private void ExternalSetPageIndex(int pageIndex)
        {
            singleActiveToggleGroup.ManualSetActive(pageIndex);
        }

        #endregion Page Indicator Section
    }
}
