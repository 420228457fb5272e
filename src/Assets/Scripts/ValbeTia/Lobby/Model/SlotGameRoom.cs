/*
 * Drives a lobby game tile drawn with tk2d sprites. SetGameData chooses the tile sprite by scene
 * name and resets it to a dimmed, clickable state. The Show methods then set the room state and
 * adjust the sprite alpha and collider. Start caches the progress bar's full width and wires press
 * and release. A popup opens only when the scrolling parent has not moved between the two.
 * SetDownloadProgress scales the sliced progress bar from that cached width, and language changes
 * relabel the update and progress texts.
 */
using DrataVik.StarterPack.Service;
using UnityEngine;

namespace ValbeTia.Lobby.Model
{
    public class SlotGameRoom : GameRoom
    {
        /// <summary>
        /// Fallback sprite used when the collection has no sprite named after the game's scene.
        /// </summary>
        const string BLANK_NEW_GAME_THUMBNAIL = "new_game";

        enum StatusSprite
        {
            gameroom_download = 0,
            gameroom_cancel,
            gameroom_update
        }
        [Header("Items")]
        public GameObject progressText;
        public GameObject progressBar;
        tk2dUIItem thisRoom;
        tk2dSlicedSprite progressBarSlicedSprite;
        float progressBarFullLength;

        /// <summary>
        /// Alpha used for rooms that need a download or are coming soon; playable and update-ready
        /// rooms use full alpha.
        /// </summary>
        float dimValue = 0.75f;
        /// <summary>
        /// Minimum progress bar width, so the bar stays visible at low percentages.
        /// </summary>
        float downloadStartValue = 20f;

        Vector3 clickedPosition;

        public override void SetGameData(GameData data)
        {
            gameData = data;

            // search sprite and set by name in collection.
            int id = GetComponent<tk2dSprite>().Collection.GetSpriteIdByName(gameData.Scene);
            // GetSpriteIdByName returns -1 when no sprite has that name.
            if (id == -1)
            { //Not Found
                GetComponent<tk2dSprite>().SetSprite(BLANK_NEW_GAME_THUMBNAIL);
            }
            else
            {
                GetComponent<tk2dSprite>().SetSprite(id);
            }

            // label
            devLabel.SetActive(gameData.isDevMode);

            // change room status
            GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.5f);

            // make sure it is clickable
            GetComponent<BoxCollider>().enabled = true;
            enabled = true;
        }

        void Start()
        {
            thisRoom = GetComponent<tk2dUIItem>();
            progressBarSlicedSprite = progressBar.GetComponent<tk2dSlicedSprite>();
            // The bar's starting width is taken as its full length; SetDownloadProgress scales
            // from it.
            progressBarFullLength = progressBarSlicedSprite.dimensions.x;
            if (thisRoom)
            {
                thisRoom.OnDown += SaveParentPosition;
                thisRoom.OnRelease += DoPopUpForTheClickedGame;

                if (gameData.isSpecial)
                    MarkAsSpecial(gameData.isSpecial);
                else if (gameData.isHot)
                    MarkAsHot(gameData.isHot);
                else
                    MarkAsNew(gameData.isNew);
            }

            ValbeTia.Utils.LanguageManager.Register(this);
        }

        void SaveParentPosition()
        {
            // Records where the scrolling parent was when pressed, so release can tell a tap from
            // a drag.
            clickedPosition = gameObject.transform.parent.localPosition;
        }

        void DoPopUpForTheClickedGame()
        {
            // Opens the popup only if the parent moved less than 0.005 horizontally: a press at x
            // 1.200 released at 1.203 opens it, while a release at 1.300 is treated as a scroll.
            if (Mathf.Abs(gameObject.transform.parent.localPosition.x - clickedPosition.x) < .005f)
            {
                SM_GamePopUpManager.Instance.OnSlotRoomButtonClick(this);
            }
        }

        public override void SetDownloadProgress(int percentage)
        {
            progressText.GetComponent<EasyFontTextMesh>().Text = percentage + "%";

            // The label shows the raw value, but the bar width uses the value clamped to 0..100.
            int limitedPercentage = Mathf.Clamp(percentage, 0, 100);
            float currentValue = progressBarFullLength * limitedPercentage / 100;
            // With a full length of 200, 5% gives 10, which is raised to 20, while 50% gives 100.
            if (currentValue > downloadStartValue)
            {
                progressBarSlicedSprite.dimensions = new Vector2(currentValue, progressBarSlicedSprite.dimensions.y);
            }
            else
            {
                progressBarSlicedSprite.dimensions = new Vector2(downloadStartValue, progressBarSlicedSprite.dimensions.y);
            }
        }

        public override void ChangeLanguage(ValbeTia.Utils.LanguageData data)
        {
            if (this != null && this.transform != null)
            {
                Transform updateBG = this.transform.Find("UpdateBg");
                if (updateBG != null)
                {
                    Transform updateTextMesh = updateBG.Find("Update");
                    if (updateTextMesh != null)
                    {
                        updateTextMesh.GetComponent<EasyFontTextMesh>().Text = data.titleUpdateRequired;
                    }
                }
            }

            if (progressText != null)
            {
                // Replaces any percentage currently shown with the localized pending text.
                progressText.GetComponent<EasyFontTextMesh>().Text = data.titlePending;
            }
        }

        public override void ShowUpdateAvailable()
        {
            state = GameRoomState.NeedUpdate;
            GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1f);
        }

        public override void MarkAsNew(bool isNew = true)
        {
            newLabel.SetActive(isNew);
        }

        public override void MarkAsHot(bool isHot = true)
        {
            hotLabel.SetActive(isHot);
        }

        public override void MarkAsSpecial(bool isSpecial = true)
        {
            specialLabel.SetActive(isSpecial);
        }

        public override void MarkAsFavourite(bool isFavourite)
        {
            gameData.isFavourite = isFavourite;
        }

        public override void ShowComingSoon()
        {
            // prevent clicking
            gameData.id = "999";

            GetComponent<tk2dSprite>().SetSprite("game_comingSoon01");
            GetComponent<tk2dSprite>().color = new Color(1, 1, 1, dimValue);
            // Disables this room's behaviour component and, below, its collider, so the tile no
            // longer responds.
            GetComponent<SlotGameRoom>().enabled = false;
            BoxCollider boxCol2D = GetComponent<BoxCollider>();
            if (boxCol2D)
                boxCol2D.enabled = false;

            MarkAsNew(false);
            MarkAsHot(false);
            MarkAsSpecial(false);
        }

        public override void ShowDownloadRequired()
        {
            state = GameRoomState.NeedDownload;
            GetComponent<tk2dSprite>().color = new Color(1, 1, 1, dimValue);
        }

        public override void ShowAsPlayable()
        {
            state = GameRoomState.Playable;
            GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1f);
            BoxCollider boxCol2D = GetComponent<BoxCollider>();
            if (boxCol2D)
                boxCol2D.enabled = true;
        }

        public override void ShowPendingDownload()
        {
            // Saves the state before the switch, so the earlier state is still known after pending
            // starts.
            previousState = state;
            state = GameRoomState.PendingDownload;
            // The bar restarts at its minimum width before progress is applied.
            progressBarSlicedSprite.dimensions = new Vector2(downloadStartValue, progressBarSlicedSprite.dimensions.y);
            SetDownloadProgress(1);
            // Overwrites the "1%" label that SetDownloadProgress just wrote with the pending title
            // of the current locale.
            progressText.GetComponent<EasyFontTextMesh>().Text = ValbeTia.Utils.LanguageManager.CurrentLocaleData().titlePending;
        }

        public override void UpdateToDownloading()
        {
            base.UpdateToDownloading();

            // prevent clicking
            BoxCollider boxCol2D = GetComponent<BoxCollider>();
            // A downloading room also stops taking clicks.
            if (boxCol2D)
                boxCol2D.enabled = false;
        }
    }
}
