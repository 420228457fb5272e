/*
 * Drives a Unity tournament leaderboard panel. Setup fills a pool, builds one row per display
 * entry and then sets the viewer count, rank, timer, action bar, result panel and the player's own
 * picture. Later SetDisplayData calls grow or shrink the row list through the pool. Rows outside
 * the container are updated at once, while rows inside it are flipped in a staggered coroutine.
 * Every frame, Update checks which rows sit inside the container to switch the scroll indicators.
 * ExecuteToggle switches the show/hide state and holds a short lock that AttemptToggle respects.
 * Setup must run first, because it creates generatedNodes and the container helpers that the other
 * methods use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using BriveMex.Tournament;
using ValbeTia.Utils.UI;

namespace ValbeTia.SlotMachine.UnityUI.Tournament
{
    public class TournamentLeaderboardController : MonoBehaviour
    {
        /// <summary>
        /// Receives "Show" or "Hide" on every toggle. A null reference is skipped.
        /// </summary>
        [SerializeField]
        private GenericUnityEventTriggerHandler stateReporter;
        [SerializeField]
        private Transform itemHolder;
        /// <summary>
        /// Divider row that is shown only when the last entry is a self entry that does not follow
        /// the top entries directly. SetDisplayData positions it.
        /// </summary>
        [SerializeField]
        private Transform localPlayerNodeDevider;
        /// <summary>
        /// Every non-null element gets the same formatted text. If element 0 is null, SetViwerCount
        /// returns before touching any of them.
        /// </summary>
        [SerializeField]
        private Text[] viwerCountText;
        [SerializeField]
        private RawImage playerProfileImage;
        [SerializeField]
        private Text playerCountText;
        [SerializeField]
        private Utils.TextComponentTimerCountdown timerComponent;
        [SerializeField]
        private Text localRankText;
        [SerializeField]
        private Text localRankSuffix;

        [SerializeField]
        private TournamentResultPanelController resultPanelController;
        [SerializeField]
        private TournamentRewardPanelController rewardPanelController;
        [SerializeField]
        private TournamentActionBarController actionBarController;
        [SerializeField]
        private AudioHandler audioHandler = new AudioHandler();
        [SerializeField]
        private ObjectPool objectPool = new ObjectPool();
        [SerializeField]
        private KeyProperties keyProperties = new KeyProperties();
        /// <summary>
        /// Seconds between the starts of two consecutive row flips in FlipNodes.
        /// </summary>
        [SerializeField]
        private float flipInterval = 0.05f;
        /// <summary>
        /// Seconds for which AttemptToggle ignores calls after a toggle starts.
        /// </summary>
        [SerializeField]
        private float panelPopDuration = 0.333333f;

        [SerializeField]
        private Texture defaultProfilePicTexture;

        [SerializeField]
        private ProfilePicDownloadHandler profilePicDownloadHandler = new ProfilePicDownloadHandler();


        private int maxParticipantCount = 0;
        /// <summary>
        /// One-based rank. It is used minus one as an index into generatedNodes, so rank 1 maps to
        /// row 0.
        /// </summary>
        private int selfRankIndex = 0;
        private bool isShow = false;
        private bool panelTransiting = false;

        /// <summary>
        /// Row i shows displayDatas[i]. Rows 0 to 2 are created from the placer variants and all
        /// later rows from Normal.
        /// </summary>
        private List<ContentSectionItem> generatedNodes;
        /// <summary>
        /// Last picture URL applied to each row. Rows are reused, so a finished download is matched
        /// against this map instead of against the data it was started for.
        /// </summary>
        private Dictionary<ContentSectionItem, string> nodeProfilePicUrls = new Dictionary<ContentSectionItem, string>();
        private Utils.RectTransformContainerHelper containerHelper;
        private Utils.LeanTweenMotionHelper containerMovementHelper;

        private SlotMachineController slotMachineController;

        private int maxDisplayDataCount;

        
        /// <summary>
        /// Clamps the stored rank to maxParticipantCount + 1. SetPlayerRank, called below, then
        /// overwrites it with its own clamp to maxDisplayDataCount + 1. The pool must be set up
        /// before GenerateNodes, and containerHelper must be found before SetDisplayData, because
        /// SetDisplayData calls GetInRectNodes.
        /// </summary>
        public void Setup(int currentParticipantCount, int maxParticipantCount, int maxDisplayDataCount, DisplayData[] displayDatas, int selfRankIndex, int viewerCount, float totalDuration, string profilePictureBaseUrl, SlotMachineController smc, Grand.SyncUIElementAgent syncUIElementAgent)
        {
            this.isShow = false;
            this.selfRankIndex = selfRankIndex;
            if (this.selfRankIndex > (maxParticipantCount + 1))
                this.selfRankIndex = (maxParticipantCount + 1);
            this.maxParticipantCount = maxParticipantCount;
            this.maxDisplayDataCount = maxDisplayDataCount;
            generatedNodes = new List<ContentSectionItem>();

            objectPool.Setup();
            profilePicDownloadHandler.Setup(profilePictureBaseUrl, this);
            GenerateNodes(displayDatas);

            SetViwerCount(viewerCount);

            containerHelper = itemHolder.GetComponent<Utils.RectTransformContainerHelper>();
            if (containerHelper == null)
                Debug.LogError("RectTransformContainerHelper is missing on " + itemHolder.name);
            containerMovementHelper = itemHolder.GetComponent<Utils.LeanTweenMotionHelper>();
            if (containerMovementHelper == null)
                Debug.LogError("LeanTweenMotionHelper is missing on " + itemHolder.name);

            // Row count already equals displayDatas.Length here, so no resizing happens. Rows
            // already inside the container rect still get the flip animation.
            SetDisplayData(currentParticipantCount, displayDatas);
            SetPlayerRank(selfRankIndex);

            timerComponent.Setup(totalDuration);

            actionBarController.Setup();
            resultPanelController.Setup();
            InitIndicators();

            // The callback falls back to the default texture when the download yields null. The
            // same texture goes to both the result panel and the profile image.
            profilePicDownloadHandler.DownloadProfilePic("Own", null, (string key, Texture texture) => {
                Texture tex = texture;
                if (tex == null)
                    tex = defaultProfilePicTexture;
                resultPanelController.ApplyProfileImage(tex);
                playerProfileImage.texture = tex;
            }, false);

            this.slotMachineController = smc;
        }

        /// <summary>
        /// Refreshes the indicators every frame. This is safe before Setup because
        /// IndicatorUpdateHandler returns while generatedNodes is null.
        /// </summary>
        private void Update()
        {
            IndicatorUpdateHandler();
        }


        public void OnLoadingCompleted()
        {
            
        }

        /// <summary>
        /// Targets row index 1, the second-place row. FocusOnGeneratedNode also maps index 0 to 1,
        /// so first and second place share this focus position.
        /// </summary>
        public void FocusTop3Content()
        {
            FocusOnGeneratedNode(1);
        }

        /// <summary>
        /// Converts the one-based rank to a row index, for example rank 5 gives index 4. A rank of
        /// 0 yields -1, which FocusOnGeneratedNode ignores.
        /// </summary>
        public void FocusSelfContent()
        {
            FocusOnGeneratedNode((selfRankIndex - 1));
        }

        /// <summary>
        /// Drops the request while panelTransiting is set, so rapid taps within panelPopDuration
        /// cannot toggle twice.
        /// </summary>
        public void AttemptToggle()
        {
            if (panelTransiting == true)
                return;
            ExecuteToggle();
        }

        /// <summary>
        /// Does not check the transit lock, so callers such as AttempHide always get through. When
        /// the panel becomes shown, it scrolls to the player's own row.
        /// </summary>
        public void ExecuteToggle()
        {
            audioHandler.PlaySlide();
            StartTransitHandler();
            isShow = !isShow;
            if (stateReporter != null)
                stateReporter.TriggerEvent(isShow ? "Show" : "Hide");

            if (isShow == true)
                FocusSelfContent();
        }

        /// <summary>
        /// Toggles only when the panel is shown, so this can close the panel but never open it.
        /// </summary>
        public void AttempHide()
        {
            if (isShow == true)
                ExecuteToggle();
        }

        public void PlayTimeCounterSFX()
        {
            audioHandler.PlayTimeCount();
        }

        public void SetResultPanelExitCallback(System.Action exitCallback)
        {
            resultPanelController.SetExitCallback(exitCallback);
        }

        public void ShowResultPanel()
        {
            Debug.Log("TournamentLeaderboardController -> ShowResultPanel");
            resultPanelController.ShowPanel();
        }

        public void ApplyResultPanelData(TournamentResultPanelController.ResultData resultData)
        {
            resultPanelController.ApplyData(resultData);
        }

        public void SetResultPanelToTimeOut()
        {
            resultPanelController.SetTimeOut();
        }

        [System.Serializable]
        public class IndicatorReference
        {
            public IndicatorType indicatorType;
            public GameObject targetObject;
        }
        public enum IndicatorType { Section_Top, Self_Top, Self_Btm }

        [SerializeField]
        private IndicatorReference[] indicatorReferences;
        private RectTransform indicatorCenterPointRef;
        /// <summary>
        /// Uses itemHolder's parent RectTransform as the reference point for deciding whether the
        /// player's row lies above or below the view.
        /// </summary>
        private void InitIndicators()
        {
            indicatorCenterPointRef = itemHolder.transform.parent.GetComponent<RectTransform>();
        }

        /// <summary>
        /// Needs at least three rows. Section_Top is shown whenever row 0 is outside the container.
        /// When row 0 is visible and the player's row is not, the vertical gap decides the arrow.
        /// For example, a self row at world y 500 with a reference at y 300 gives +200, so Self_Top
        /// is shown and Self_Btm hidden.
        /// </summary>
        private void IndicatorUpdateHandler()
        {
            if (generatedNodes == null || generatedNodes.Count < 3)
                return;

            bool showTopSection = (IsNodeContainedInRect(0) == false);
            SetIndicatorActive(IndicatorType.Section_Top, showTopSection);

            if (showTopSection == false)
            {
                List<ContentSectionItem> inRectNodes = GetInRectNodes();
                if (IsNodeContainedInRect((selfRankIndex - 1)) == false)
                {
                    if ((generatedNodes[selfRankIndex - 1].transform.position.y - indicatorCenterPointRef.position.y) > 0)
                    {
                        SetIndicatorActive(IndicatorType.Self_Top, true);
                        SetIndicatorActive(IndicatorType.Self_Btm, false);
                    }
                    else
                    {
                        SetIndicatorActive(IndicatorType.Self_Top, false);
                        SetIndicatorActive(IndicatorType.Self_Btm, true);
                    }
                }
                else
                {
                    SetIndicatorActive(IndicatorType.Self_Top, false);
                    SetIndicatorActive(IndicatorType.Self_Btm, false);
                }
            }
            else
                SetIndicatorActive(IndicatorType.Self_Top, false);//show section top, hide other
        }

        /// <summary>
        /// Changes only the first reference whose type matches. A type with no reference does
        /// nothing.
        /// </summary>
        private void SetIndicatorActive(IndicatorType indicatorType, bool toActive)
        {
            for (int i = 0; i < indicatorReferences.Length; i++)
            {
                if(indicatorReferences[i].indicatorType == indicatorType)
                {
                    indicatorReferences[i].targetObject.SetActive(toActive);
                    break;
                }
            }
        }


        /// <summary>
        /// Resizes the row list to the entry count first. For example, 10 rows and 12 entries
        /// append two placeholder Normal rows at indexes 10 and 11. With 12 rows and 10 entries,
        /// the last two rows go back to the pool. Placeholder content is overwritten in the loop
        /// below.
        /// </summary>
        public void SetDisplayData(int currentPlayerCount, DisplayData[] displayDatas)
        {
            #region Node generation
            if (generatedNodes.Count != displayDatas.Length)
            {
                int displayDataDiff = displayDatas.Length - generatedNodes.Count;
                if (displayDataDiff != 0)
                {
                    if (displayDataDiff > 0)
                    {
                        for (int i = 0; i < displayDataDiff; i++)
                            GenerateNode(new DisplayData(0, 0, "", 0, 0, false, ""), generatedNodes.Count);
                    }
                    else
                    {
                        displayDataDiff = Mathf.Abs(displayDataDiff);
                        for (int i = 0; i < displayDataDiff; i++)
                            RemoveNode(generatedNodes.Count - 1);
                    }
                }
            }
            // Captured before any data is applied. Rows visible now are updated later by the flip
            // coroutine, and all others get their data immediately.
            List<ContentSectionItem> inRectNodes = GetInRectNodes();
            List<int> flipList = new List<int>();
            for (int i = 0; i < displayDatas.Length; i++)
            {
                if (inRectNodes.Contains(generatedNodes[i]) == true)
                    flipList.Add(i);
                else
                    SetNodeData(i, displayDatas[i]);
                generatedNodes[i].gameObject.SetActive(true);
            }

            StartCoroutine(FlipNodes(flipList, displayDatas));

            #region Adjust localPlayerNodeDevider
            // With maxDisplayDataCount 10 and 11 entries whose last rank is 25, the divider is
            // shown at sibling position 10, between the top ten and the self row. A last rank of
            // 11 follows on directly, so the divider is hidden.
            if (displayDatas.Length > maxDisplayDataCount && displayDatas[displayDatas.Length - 1].RankNumber != (maxDisplayDataCount + 1))
            {
                localPlayerNodeDevider.gameObject.SetActive(true);
                localPlayerNodeDevider.SetSiblingIndex(maxDisplayDataCount);
            }
            else
                localPlayerNodeDevider.gameObject.SetActive(false);
            #endregion
            #region Cover unused objects
            for (int i = displayDatas.Length; i < generatedNodes.Count; i++)
            {
                generatedNodes[i].gameObject.SetActive(false);
            }
            #endregion
            #endregion

            // Shown as current/max, for example "37/100".
            playerCountText.text = currentPlayerCount.ToString() + "/" + maxParticipantCount.ToString();

            #region Action Bar init
            // Only cached pictures are used here, and no download is started. Pictures still
            // missing at this point stay as the default in the action bar.
            TournamentActionBarController.RawData[] _actionBarDatas = new TournamentActionBarController.RawData[displayDatas.Length];
            for (int i = 0; i < _actionBarDatas.Length; i++)
            {
                Texture _profileTex = profilePicDownloadHandler.GetProfilePic(displayDatas[i].ProfilePicUrl);
                // perform default texture to prevent the case of download failed
                _actionBarDatas[i] = new TournamentActionBarController.RawData(displayDatas[i].PlayerName, displayDatas[i].ActionType, (_profileTex != null) ? _profileTex : defaultProfilePicTexture);
            }
            actionBarController.ApplyData(_actionBarDatas);
            #endregion
        }

        /// <summary>
        /// Picks a unit by range and shows one decimal only when the remainder within that unit
        /// exceeds a tenth. For example, 1500 has a remainder of 500, so it shows "1.5K". 1100 has
        /// a remainder of exactly 100, so it shows "1K". 2,300,000 shows "2.3M", and 999 or any
        /// negative count is printed as is.
        /// </summary>
        public void SetViwerCount(int count)
        {
            if (viwerCountText[0] == null)
                return;

            string _viewerText = "";
            float fractions = 0;
            if (count >= 1000 && count < 1000000)
            {
                // Thousands
                fractions = count / 1000f;
                if ((count % 1000f) > 100f)
                    _viewerText = fractions.ToString("F1") + "K";
                else
                    _viewerText = Mathf.FloorToInt(fractions).ToString() + "K";
            }
            else if (count >= 1000000 && count < 1000000000)
            {
                // Millions
                fractions = count / 1000000f;
                if ((count % 1000000f) > 100000f)
                    _viewerText = fractions.ToString("F1") + "M";
                else
                    _viewerText = Mathf.FloorToInt(fractions).ToString() + "M";
            }
            else if (count >= 1000000000)
            {
                // Billions
                fractions = count / 1000000000f;
                if ((count % 1000000000f) > 100000000f)
                    _viewerText = fractions.ToString("F1") + "B";
                else
                    _viewerText = Mathf.FloorToInt(fractions).ToString() + "B";
            }
            else
                _viewerText = count.ToString();

            for (int i = 0; i < viwerCountText.Length; i++)
            {
                if (viwerCountText[i] != null)
                    viwerCountText[i].text = _viewerText;
            }
        }

        /// <summary>
        /// Does nothing when no timer component is assigned, otherwise passes the seconds through.
        /// </summary>
        public void SetRemainingTime(float remainingSecs)
        {
            if (timerComponent == null)
                return;

            timerComponent.Execute(remainingSecs);
        }

        /// <summary>
        /// Reads the old selfRankIndex before replacing it, so the top-3 sound plays only when
        /// moving from above 3 to 3 or better. For example, 5 to 2 plays it, 2 to 1 does not. With
        /// maxDisplayDataCount 10 and rank 37, the label shows 37 but the stored index becomes 11,
        /// which is the extra self row.
        /// </summary>
        public void SetPlayerRank(int rankIndex)
        {
            if (selfRankIndex > 3 && rankIndex <= 3)
            {
                audioHandler.PlayEnterTop3();
            }
            if (rankIndex > (maxDisplayDataCount + 1))
                selfRankIndex = (maxDisplayDataCount + 1);
            else
                selfRankIndex = rankIndex;

            localRankText.text = rankIndex.ToString();
            localRankSuffix.text = GetRankSuffix(rankIndex);
        }


        /// <summary>
        /// The teen endings are checked before the single digits. So 11, 112 and 213 get "th",
        /// while 21 gets "st", 2 gets "nd" and 103 gets "rd".
        /// </summary>
        private string GetRankSuffix(int num)
        {
            string _str = num.ToString();
            if (_str.EndsWith("11")) return "th";
            if (_str.EndsWith("12")) return "th";
            if (_str.EndsWith("13")) return "th";
            if (_str.EndsWith("1")) return "st";
            if (_str.EndsWith("2")) return "nd";
            if (_str.EndsWith("3")) return "rd";
            return "th";
        }

        public void CleanUp()
        {
        }

        /// <summary>
        /// Releases the download handler before the empty CleanUp hook runs.
        /// </summary>
        private void OnDestroy()
        {
            profilePicDownloadHandler.CleanUp();
            CleanUp();
        }

        //N O D E     G E N E R A T I O N  -  B E G I N

        #region Node Generation
        private void GenerateNodes(DisplayData[] displayDatas)
        {
            // Returns current rows to the pool before rebuilding. Each entry then gets a row at
            // its matching index.
            ClearGeneratedNodes();

            generatedNodes = new List<ContentSectionItem>();
            for (int i = 0; i < displayDatas.Length; i++)
            {
                GenerateNode(displayDatas[i], i);
            }
        }

        /// <summary>
        /// The variant depends only on position: index 0, 1 and 2 use the placer prefabs, and every
        /// later index uses Normal. The row is appended, so callers pass the current row count as
        /// the index.
        /// </summary>
        private ContentSectionItem GenerateNode(DisplayData displayData, int index)
        {
            NodeVariant targetVariant;
            switch (index)
            {
                case 0:
                    targetVariant = NodeVariant.FirstPlacer;
                    break;
                case 1:
                    targetVariant = NodeVariant.SecondPlacer;
                    break;
                case 2:
                    targetVariant = NodeVariant.ThirdPlacer;
                    break;
                default:
                    targetVariant = NodeVariant.Normal;
                    break;
            }
            ContentSectionItem contentSectionItem = objectPool.AcquireObject(targetVariant);
            contentSectionItem.transform.SetParent(itemHolder);
            SetNodeData(contentSectionItem, displayData);
            generatedNodes.Add(contentSectionItem);
            return contentSectionItem;
        }

        /// <summary>
        /// Ignores indexes beyond the list. The pool deactivates the row and re-parents it to its
        /// holder, which marks it as free.
        /// </summary>
        private void RemoveNode(int index)
        {
            if (index >= generatedNodes.Count)
                return;

            ContentSectionItem _target = generatedNodes[index];
            objectPool.DisposeObject(_target);
            generatedNodes.RemoveAt(index);
        }

        private void ClearGeneratedNodes()
        {
            for (int i = 0; i < generatedNodes.Count; i++)
            {
                objectPool.DisposeObject(generatedNodes[i]);
            }
        }

        /// <summary>
        /// Ignores indexes beyond the current row count.
        /// </summary>
        private void SetNodeData(int targetIndex, DisplayData targetData)
        {
            if (targetIndex >= generatedNodes.Count)
                return;

            SetNodeData(generatedNodes[targetIndex], targetData);
        }

        /// <summary>
        /// Names longer than eight characters are cut, for example "ABCDEFGHIJ" becomes
        /// "ABCDEFGH...".
        /// </summary>
        private void SetNodeData(ContentSectionItem targetItem, DisplayData targetData)
        {
            string _name = targetData.PlayerName;
            if (_name.Length > 8)
                _name = _name.Substring(0, 8) + "...";
            targetItem.SetProperties(keyProperties.nodeNameKey, _name);
            targetItem.SetProperties(keyProperties.nodeCoinsKey, targetData.Coins.ToString());
            targetItem.SetProperties(keyProperties.nodeRankNumberKey, targetData.RankNumber.ToString());

            #region Profile Picture
            // Recorded before the lookup, so a download that finishes later only updates rows
            // still mapped to this URL.
            nodeProfilePicUrls[targetItem] = targetData.ProfilePicUrl;
            Texture profileTex = profilePicDownloadHandler.GetProfilePic(targetData.ProfilePicUrl);
            if (profileTex == null)
            {
                //assigning default if we don't have now
                profileTex = defaultProfilePicTexture;
                //simutaniously start downloading
                profilePicDownloadHandler.DownloadProfilePic(targetData.ProfilePicUrl, targetData.ProfilePicUrl, (string key, Texture texture) =>
                {
                    // The texture is applied through the URL map rather than to targetItem
                    // directly, because the row may show another player by the time the download
                    // finishes.
                    AssignDownloadedProfile(targetData, key, texture);
                }, true);
            }
            targetItem.SetProperties(keyProperties.NodeProfilePicKey, profileTex);
            #endregion

            // Every call reports either IsSelf or NotSelf.
            targetItem.ReportState(targetData.IsSelf ? "IsSelf" : "NotSelf");

            #region Movement
            // Checked in order up, down, unchanged, and the first set flag wins. If none is set,
            // no movement state is reported.
            if (HasFlag(targetData.ActionType, TournamentPlayerActionType.MovedUp))
                targetItem.ReportState("Movement_Up");
            else if (HasFlag(targetData.ActionType, TournamentPlayerActionType.MovedDown))
                targetItem.ReportState("Movement_Down");
            else if (HasFlag(targetData.ActionType, TournamentPlayerActionType.NoChanged))
                targetItem.ReportState("Movement_Remain");
            #endregion

            #region Bet changes
            // Always reports exactly one of the three bet states, defaulting to Bet_Remain.
            if (HasFlag(targetData.ActionType, TournamentPlayerActionType.BetUp))
                targetItem.ReportState("Bet_Up");
            else if (HasFlag(targetData.ActionType, TournamentPlayerActionType.BetDown))
                targetItem.ReportState("Bet_Down");
            else
                targetItem.ReportState("Bet_Remain");
            #endregion

            #region PopOut
            // Only the highest-priority flag in this order is reported. With none set, no pop-out
            // state is sent.
            if(HasFlag(targetData.ActionType, TournamentPlayerActionType.BigWin))
                targetItem.ReportState("PopOut_BigWin");
            else if (HasFlag(targetData.ActionType, TournamentPlayerActionType.MegaWin))
                targetItem.ReportState("PopOut_MegaWin");
            else if (HasFlag(targetData.ActionType, TournamentPlayerActionType.SuperWin))
                targetItem.ReportState("PopOut_SuperWin");
            else if (HasFlag(targetData.ActionType, TournamentPlayerActionType.UltraWin))
                targetItem.ReportState("PopOut_UltraWin");
            else if (HasFlag(targetData.ActionType, TournamentPlayerActionType.Bonus))
                targetItem.ReportState("PopOut_Bonus");
            else if (HasFlag(targetData.ActionType, TournamentPlayerActionType.FreeSpin))
                targetItem.ReportState("PopOut_FreeSpin");
            #endregion
        }

        #region Profile picture download
        /// <summary>
        /// A null texture becomes the default picture. The scan stops at the first row whose
        /// recorded URL equals the download key.
        /// </summary>
        private void AssignDownloadedProfile(DisplayData displayData, string key, Texture texture)
        {
            if (texture == null)
                texture = defaultProfilePicTexture;

            for (int i = 0;i < generatedNodes.Count; i++)
            {
                string nodeUrl;
                if (nodeProfilePicUrls.TryGetValue(generatedNodes[i], out nodeUrl) && nodeUrl == key)
                {
                    generatedNodes[i].SetProperties(keyProperties.NodeProfilePicKey, texture);
                    break;
                }
            }
        }
        #endregion
        #endregion

        //N O D E     G E N E R A T I O N  -  E N D

        private List<ContentSectionItem> GetInRectNodes()
        {
            // A new list is built on every call, and the indicator logic calls this several times
            // per frame. Each child the helper reports inside the container by Y is mapped to its
            // ContentSectionItem.
            List<ContentSectionItem> result = new List<ContentSectionItem>();
            List<RectTransform> childInRectXY = containerHelper.GetChildsInsideContainerByY();
            for (int i = 0; i < childInRectXY.Count; i++)
            {
                result.Add(childInRectXY[i].GetComponent<ContentSectionItem>());
            }
            return result;
        }

        /// <summary>
        /// Returns without playing a sound when the container is empty or the index is negative.
        /// The helper returns Vector3.negativeInfinity when no target position exists. Otherwise
        /// the world point is converted into the local space of the mover's parent and tweened to.
        /// </summary>
        private void FocusOnGeneratedNode(int nodeIndex)
        {
            if (!containerHelper.HasChild() || nodeIndex < 0)
                return;
            audioHandler.PlayFocusNode();

            if (nodeIndex == 0)
                nodeIndex = 1;

            RectTransform parentRect = containerMovementHelper.transform.parent.GetComponent<RectTransform>();

            Vector3 vec = containerHelper.GetContentOffsetDestinatedWorldPos(nodeIndex);
            if (vec != Vector3.negativeInfinity)
            {
                Vector3 src = parentRect.InverseTransformPoint(vec);
                if(float.IsNaN(src.x) == false)
                    containerMovementHelper.TweenMoveLocalPos(src);
            }
        }

        /// <summary>
        /// Out-of-range indexes count as not visible.
        /// </summary>
        private bool IsNodeContainedInRect(int targetNodeIndex)
        {
            if (generatedNodes.Count <= targetNodeIndex || targetNodeIndex < 0)
                return false;
            else
                return GetInRectNodes().Contains(generatedNodes[targetNodeIndex]);
        }

        /// <summary>
        /// Cancelling the pending call makes repeated toggles restart the lock from the latest
        /// call. The method is invoked by its name string, so renaming TransitingCompleted breaks
        /// the unlock.
        /// </summary>
        private void StartTransitHandler()
        {
            panelTransiting = true;
            CancelInvoke("TransitingCompleted");
            Invoke("TransitingCompleted", panelPopDuration);
        }

        private void TransitingCompleted()
        {
            panelTransiting = false;
        }

        /// <summary>
        /// True only when every bit of the target is set. For example, MovedUp|BigWin tested
        /// against BigWin gives true.
        /// </summary>
        private bool HasFlag(TournamentPlayerActionType _playerAction, TournamentPlayerActionType _targetAction)
        {
            return (_playerAction & _targetAction) == _targetAction;
        }

        public enum NodeVariant { Normal, FirstPlacer, SecondPlacer, ThirdPlacer }
        /// <summary>
        /// Keeps one list per variant. A pooled object counts as free only when it is inactive and
        /// parented to holder.
        /// </summary>
        [System.Serializable]
        public class ObjectPool
        {
            [SerializeField]
            private Transform holder = null;
            [System.Serializable]
            public class ObjectReference
            {
                public NodeVariant variant;
                public ContentSectionItem reference;
                /// <summary>
                /// Number of rows created in advance for this variant when Setup runs.
                /// </summary>
                public int baseGenerateCount = 0;
            }

            [SerializeField]
            private ObjectReference[] objectReferences = new ObjectReference[0];

            private Dictionary<NodeVariant, List<ContentSectionItem>> objectPool;

            /// <summary>
            /// Each variant may appear only once in objectReferences, because Dictionary.Add throws
            /// on a repeated key.
            /// </summary>
            public void Setup()
            {
                objectPool = new Dictionary<NodeVariant, List<ContentSectionItem>>();
                for (int i = 0; i < objectReferences.Length; i++)
                {
                    ObjectReference _reference = objectReferences[i];
                    objectPool.Add(_reference.variant, new List<ContentSectionItem>());
                    for (int j = 0; j < _reference.baseGenerateCount; j++)
                    {
                        AppendNewSymbolObj(_reference.variant);
                    }
                }
            }

            /// <summary>
            /// The parent check matters because rows hidden by SetDisplayData are inactive but
            /// still under itemHolder and in use. If no free object exists, a new one is
            /// instantiated. An unknown variant logs an error and returns null.
            /// </summary>
            public ContentSectionItem AcquireObject(NodeVariant targetVariant)
            {
                if (!objectPool.ContainsKey(targetVariant))
                {
                    Debug.LogError("trying to get unexisted object in pool! NodeVariant: " + targetVariant);
                    return null;
                }

                List<ContentSectionItem> _fitGroup = objectPool[targetVariant];
                for (int i = 0; i < _fitGroup.Count; i++)
                {
                    ContentSectionItem _item = _fitGroup[i];
                    if (!_item.gameObject.activeSelf)
                    {
                        //this object in pool
                        Transform _itemTransform = _item.transform;
                        if (_itemTransform.parent == holder)
                        {
                            _item.gameObject.SetActive(true);
                            return _item;
                        }
                    }
                }

                return AppendNewSymbolObj(targetVariant);
            }

            /// <summary>
            /// Deactivating and re-parenting to holder is what lets AcquireObject hand this row out
            /// again.
            /// </summary>
            public void DisposeObject(ContentSectionItem targetObj)
            {
                targetObj.gameObject.SetActive(false);
                var _trans = targetObj.transform;
                _trans.SetParent(holder);
            }

            /// <summary>
            /// Adds the new object to its variant list, so later acquires can reuse it.
            /// </summary>
            private ContentSectionItem AppendNewSymbolObj(NodeVariant targetVariant)
            {
                ContentSectionItem _obj = CreateObject(targetVariant);
                objectPool[targetVariant].Add(_obj);
                return _obj;
            }

            /// <summary>
            /// Scale is reset after SetParent because re-parenting keeps the world scale by
            /// default.
            /// </summary>
            private ContentSectionItem CreateObject(NodeVariant targetVariant)
            {
                GameObject _newObj = GameObject.Instantiate(GetPrefab(targetVariant).gameObject);
                _newObj.transform.SetParent(holder);
                _newObj.transform.localScale = Vector3.one;
                return _newObj.GetComponent<ContentSectionItem>();
            }

            /// <summary>
            /// Returns the first matching prefab, or null when the variant has none.
            /// </summary>
            private ContentSectionItem GetPrefab(NodeVariant targetVariant)
            {
                for (int i = 0; i < objectReferences.Length; i++)
                {
                    if (objectReferences[i].variant == targetVariant)
                        return objectReferences[i].reference;
                }
                return null;
            }

        }

        /// <summary>
        /// Property keys passed to ContentSectionItem.SetProperties for the name, coins, rank and
        /// picture slots.
        /// </summary>
        [System.Serializable]
        public class KeyProperties
        {
            public string nodeNameKey;
            public string nodeCoinsKey;
            public string nodeRankNumberKey;
            public string NodeProfilePicKey;
        }

        #region Audio
        /// <summary>
        /// Every source is optional, and each Play call is skipped when its source is unassigned.
        /// </summary>
        [System.Serializable]
        public class AudioHandler
        {
            [SerializeField]
            private AudioSource slideSource;
            [SerializeField]
            private AudioSource top3Source;
            [SerializeField]
            private AudioSource focusNodeSource;
            [SerializeField]
            private AudioSource timeCountSource;
            public void PlaySlide()
            {
                if(slideSource != null)
                    slideSource.Play();
            }
            public void PlayEnterTop3()
            {
                if (top3Source != null)
                    top3Source.Play();
            }
            public void PlayFocusNode()
            {
                if (focusNodeSource != null)
                    focusNodeSource.Play();
            }

            public void PlayTimeCount()
            {
                if (timeCountSource != null)
                    timeCountSource.Play();
            }
        }
        #endregion

        #region Flip
        /// <summary>
        /// Staggers the starts instead of running the flips in sequence. For example, five rows at
        /// 0.05 s start their last flip at 0.2 s, and each flip then runs on its own coroutine.
        /// </summary>
        private IEnumerator FlipNodes(List<int> indexes, DisplayData[] displayDatas)
        {
            for (int i = 0; i < indexes.Count; i++)
            {
                StartCoroutine(FlipNode(generatedNodes[indexes[i]], displayDatas[indexes[i]]));
                yield return new WaitForSeconds(flipInterval);
            }
        }

        /// <summary>
        /// The new data is applied between Flip_Out and Flip_In, after a wait of about a third of a
        /// second. The content therefore changes while the row is turned away.
        /// </summary>
        private IEnumerator FlipNode(ContentSectionItem targetItem, DisplayData targetData)
        {
            targetItem.ReportState("Flip_Out");
            yield return new WaitForSeconds(0.33333f);
            SetNodeData(targetItem, targetData);
            targetItem.ReportState("Flip_In");
        }
        #endregion
    }

}
