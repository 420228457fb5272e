/*
 * Drives a lobby game tile built from Unity UI components, on top of SlotGameRoom's state and game
 * data. FlexibleThumbnailAdjustment runs on enable and from SetupRoom. It picks the big or small
 * thumbnail, points the thumbnail grabber at it and selects the matching dim overlay. The
 * download-state methods later show and fill that overlay. Most Show methods set the room state
 * and toggle the download icon, cancel icon, dim and thumbnail tint to match. After Start
 * registers with LanguageManager, language changes relabel the icons, title and coming-soon text,
 * and can reload the localized thumbnail.
 */
using Integrate;
using DrataVik.StarterPack.Analytics;
using DrataVik.StarterPack.Service;
using Shell.Stucture;
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

namespace ValbeTia.Lobby.Model
{
    public class OneSGameRoom : SlotGameRoom, ILanguageManager
    {
        public enum ThumbnailSize
        {
            /// <summary>
            /// Auto picks Big or Small from the parent object's name in
            /// FlexibleThumbnailAdjustment; Big and Small force that layout.
            /// </summary>
            Auto = 0, // switch only use constant value, override outside
            Big,
            Small
        }

        [Header("UI Item")]
        public ThumbnailSize thumbnailSize;
        public GameObject downloadIcon;
        /// <summary>
        /// Assigned only by FlexibleSetBig or FlexibleSetSmall, so the download-state methods need
        /// one of them to have run first.
        /// </summary>
        GameObject blackDim;
        [SerializeField]
        GameObject bigThumbnailDim;
        [SerializeField]
        GameObject smallThumbnailDim;
        public GameObject cancelIcon;
        public Text titleObject;
        public Toggle favouriteToggle;
        [Header("Colours")]
        [SerializeField]
        Color updateSignalColor;
        [SerializeField]
        Color downloadSignalColor;
        [SerializeField]
        Color colorAvailable;
        [SerializeField]
        Color colorUnavailable;

        [Header("Marker")]
        [SerializeField]
        Text textComingSoon;
        Image downloadProgressBar;

        [SerializeField]
        Sprite[] localizedThumbnails;

        [Header("Thumbnail object, Image/RawImage")]
        public GameObject bigThumbnail;
        public GameObject smallThumbnail;
        public Font[] fontType;
        public GrabThumbnailUtility grabThumbUtil;
        /// <summary>
        /// Starts at -1 so the first thumbnail request never matches the current locale and always
        /// loads.
        /// </summary>
        private int lastUsedLocaleId = -1;
        private bool isLastABigThumbnail;
        private bool hasAFlexibleAdjustment;

        private bool isWithinVisibility = false;
        /// <summary>
        /// ChangeLanguage reloads the thumbnail only while this is true.
        /// </summary>
        public bool IsWithinVisibility
        {
            get { return isWithinVisibility; }
            set { isWithinVisibility = value; }
        }

        #region UNITY
        void Start()
        {
            // Clicks on the whole tile go to RoomClicked.
            this.GetComponent<Button>().onClick.AddListener(this.RoomClicked);

            LanguageManager.Register(this);

            if (favouriteToggle != null)
            {
                // default off
                favouriteToggle.transform.gameObject.SetActive(false);
            }
        }

        void SetThumbnailColor(Color color)
        {
            bigThumbnail.GetComponent<Image>().color = color;
            smallThumbnail.GetComponent<Image>().color = color;
        }

        #endregion

        public override void SetDownloadProgress(int percentage)
        {
            state = GameRoomState.Downloading;

            cancelIcon.SetActive(false);
            downloadIcon.SetActive(false);
            progressText.GetComponent<Text>().text = percentage.ToString() + "%";

            // Progress is measured in percent across all bundles, so each bundle counts for 100.
            var totalBundleCount = gameData.platformBundles.Length * 100f;
            var downloadedCount = totalBundleDownloaded * 100f;

            blackDim.SetActive(true);
            // The dim shrinks as overall progress grows: with 4 bundles, 1 finished and 50% of the
            // next, fill = 1 - (50 + 100) / 400 = 0.625.
            blackDim.GetComponent<Image>().fillAmount = 1f - (percentage + downloadedCount) / totalBundleCount;

            SetThumbnailColor(colorAvailable);
        }

        public override void ShowAsPlayable()
        {
            state = GameRoomState.Playable;

            downloadIcon.SetActive(false);
            SetThumbnailColor(colorAvailable);
        }

        public override void SetGameData(GameData data)
        {
            gameData = data;

            // label
            if (data.isDevMode)
            {
                devLabel.SetActive(true);
            }

            SetupComingSoonStatus();

            // Only one label is applied: special wins over hot, and the new label is used only
            // when neither is set.
            if (gameData.isSpecial)
                MarkAsSpecial(gameData.isSpecial);
            else if (gameData.isHot)
                MarkAsHot(gameData.isHot);
            else
                MarkAsNew(gameData.isNew);
        }

        public override void ShowDownloadRequired()
        {
            state = GameRoomState.NeedDownload;

            // Expects a child named "BG" under the download icon; its tint distinguishes download
            // from update.
            var bgImg = downloadIcon.transform.Find("BG").GetComponent<Image>();
            bgImg.color = downloadSignalColor;
            downloadIcon.SetActive(true);

            blackDim.SetActive(false);
            cancelIcon.SetActive(false);

            SetThumbnailColor(colorUnavailable);
        }

        public override void ShowUpdateAvailable()
        {
            state = GameRoomState.NeedUpdate;

            var bgImg = downloadIcon.transform.Find("BG").GetComponent<Image>();
            bgImg.color = updateSignalColor;
            downloadIcon.SetActive(true);

            blackDim.SetActive(false);
            cancelIcon.SetActive(false);

            SetThumbnailColor(colorUnavailable);
        }

        public override void ShowComingSoon()
        {
            // prevent clicking
            gameData.id = "999";
        }

        public override void ShowPendingDownload()
        {
            // SetDownloadProgress sets the Downloading state and hides the cancel icon, so the
            // lines after it must run afterwards to show the cancel icon and end in
            // PendingDownload.
            SetDownloadProgress(1);
            downloadIcon.SetActive(false);
            blackDim.SetActive(true);
            cancelIcon.SetActive(true);
            state = GameRoomState.PendingDownload;
        }

        private void OnEnable()
        {
            FlexibleThumbnailAdjustment();
        }

        private void OnDisable()
        {
            // Remembers the locale and thumbnail size in use when the tile is hidden, so
            // HasChanged can compare them later.
            lastUsedLocaleId = LanguageManager.CurrentLocaleId;
            isLastABigThumbnail = gameData.isBigThumbnail;
        }

        bool HasChanged()
        {
            // True when the thumbnail size or the current locale differs from what was recorded on
            // disable.
            return (isLastABigThumbnail != gameData.isBigThumbnail || lastUsedLocaleId != LanguageManager.CurrentLocaleId);
        }

        public void GetThumbnailImage(bool forceReload = false)
        {
            // The load is skipped only when the locale is unchanged, no reload is forced, the size
            // matches and the previous grab completed; a locale change or forceReload always loads
            // again.
            if ((LanguageManager.CurrentLocaleId == lastUsedLocaleId ? !forceReload : false)
                && grabThumbUtil.IsBigThumbnail == gameData.isBigThumbnail && grabThumbUtil.IsCompleted())
            {
                return;
            }
            grabThumbUtil
                .GrabImageFor(gameData.id, gameData.thumbnailVersion, gameData.isBigThumbnail, LanguageManager.CurrentLocaleId, titleObject);
            lastUsedLocaleId = LanguageManager.CurrentLocaleId;
        }

        public void EnableThumbnailImage(bool _value)
        {
            if (gameData.isBigThumbnail)
            {
                bigThumbnail.SetActive(_value);
            }
            else
            {
                smallThumbnail.SetActive(_value);
            }
        }

        public void FlexibleThumbnailAdjustment()
        {
            // A tile with no parent keeps its current layout.
            if (transform.parent == null)
                return;

            if (thumbnailSize == ThumbnailSize.Auto)
            {
                if (transform.parent.name.Contains("Big"))
                {
                    FlexibleSetBig();
                }
                else if (transform.parent.name.Contains("Small"))
                {
                    FlexibleSetSmall();
                }
                else
                {

                    // In Auto mode, a parent whose name holds neither "Big" nor "Small" hides both
                    // thumbnails.
                    if (smallThumbnail) smallThumbnail.gameObject.SetActive(false);
                    if (bigThumbnail) bigThumbnail.gameObject.SetActive(false);
                }
            }
            else
            {
                if (thumbnailSize == ThumbnailSize.Big)
                {
                    FlexibleSetBig();
                }
                else if (thumbnailSize == ThumbnailSize.Small)
                {
                    FlexibleSetSmall();
                }
            }
        }

        private void FlexibleSetBig()
        {
            if (bigThumbnail) bigThumbnail.gameObject.SetActive(true);
            if (smallThumbnail) smallThumbnail.gameObject.SetActive(false);
            grabThumbUtil.SetThumbnailObject(bigThumbnail);
            blackDim = bigThumbnailDim;

            // Keeps the game data in line with the chosen layout, which GetThumbnailImage and
            // EnableThumbnailImage read.
            gameData.isBigThumbnail = true;
        }

        private void FlexibleSetSmall()
        {
            if (bigThumbnail) bigThumbnail.gameObject.SetActive(false);
            if (smallThumbnail) smallThumbnail.gameObject.SetActive(true);
            grabThumbUtil.SetThumbnailObject(smallThumbnail);
            blackDim = smallThumbnailDim;

            gameData.isBigThumbnail = false;
        }

        public override void ChangeLanguage(LanguageData data)
        {
            // Update rooms show the update prompt and all other states show the download prompt.
            Text downText = downloadIcon.transform.GetComponentInChildren<Text>();
            if (downText)
            {
                if (state == GameRoomState.NeedUpdate)
                    downText.text = data.titleTapUpdate;
                else
                    downText.text = data.titleTapDownload;
                // fontType needs one entry for each locale code, since the code is used directly
                // as the index.
                downText.font = fontType[(int)data.localeCode];
            }

            Text cancelText = cancelIcon.transform.GetComponentInChildren<Text>();
            if (cancelText)
            {
                cancelText.text = data.titleTapCancel;
                cancelText.font = fontType[(int)data.localeCode];
            }

            titleObject.text = gameData.TitleLocalized;
            SetupComingSoonStatus();

            // Reloads only a visible tile whose previous grab has finished, and forces the reload
            // so the new locale's image is fetched.
            if (grabThumbUtil.isActiveAndEnabled && grabThumbUtil.IsCompleted() && IsWithinVisibility)
                GetThumbnailImage(true);
        }

        private void SetupComingSoonStatus()
        {
            if (!textComingSoon)
                return;

            // Hides the whole coming-soon marker, its parent object, for games that are not coming
            // soon.
            textComingSoon.transform.parent.gameObject.SetActive(gameData.isComingSoon);
            if (gameData.isComingSoon)
                textComingSoon.text = gameData.ComingSoonText;
        }

        public void SetupRoom(GameData data)
        {
            // Chooses the thumbnail and dim overlay before the data is applied.
            FlexibleThumbnailAdjustment();
            SetGameData(data);

            if (!data.isDownloadable)
            {
                downloadIcon.SetActive(false);
            }

            if (data.isForcedDisplayTitle)
            {
                DisplayGameTitle(true);
                titleObject.text = gameData.TitleLocalized;
            }
        }

        private void DisplayGameTitle(bool isShown)
        {
            titleObject.gameObject.SetActive(isShown);
            titleObject.transform.parent.gameObject.SetActive(isShown);
        }

        public override void MarkAsFavourite(bool isFavourite)
        {
            if (favouriteToggle != null)
            {
                // clear onchange event
                favouriteToggle.onValueChanged.RemoveAllListeners();

                favouriteToggle.isOn = isFavourite;
                // Re-attached after isOn is set, so only later user taps reach
                // FavouriteToggleListener.
                favouriteToggle.onValueChanged.AddListener(FavouriteToggleListener);
                gameData.isFavourite = isFavourite;
            }
        }

        void FavouriteToggleListener(bool isTick)
        {
            if (onMarkFavourite != null)
            {
                onMarkFavourite(this, isTick);
            }
        }

        public override void UpdateToDownloading()
        {
            downloadIcon.SetActive(false);
            state = GameRoomState.Downloading;
        }
    }
}
