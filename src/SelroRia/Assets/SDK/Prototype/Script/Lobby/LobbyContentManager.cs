/*
 * Builds and drives the lobby's horizontal game list. SetGameData turns each GameData into a
 * thumbnail, putting the first eight into a big grid and the rest into a small grid. It records
 * one snap X position per page, lays both grids side by side in the scroll content and creates one
 * bullet button per page. The filter methods show or hide thumbnails, rebalance which grid holds
 * them and jump back to page 0. Swipes, bullet clicks and filters all end in GoToPage, which the
 * isScrolling flag blocks until the snapper's callback clears it, and which loads thumbnail images
 * near the target page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Lobby.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using ValbeTia.Utils.UI;

namespace ValbeTia.Lobby
{

    public class LobbyContentManager : MonoBehaviour
    {
        [Header("Debug")]
        //only used in Editor to display current selection
        [SerializeField] int categoryNum;
        // used to adjust the distance of the object inside the grid, do not set direct to grid layout group
        [SerializeField] float gridDistance;
        [SerializeField] float numSmallThumbnail;
        [SerializeField] float numBigThumbnail;
        /// <summary>
        /// Width in content units of one visible page; the bullet filter divides the content width
        /// by it, and the thumbnail loader uses three of it as the load window.
        /// </summary>
        [Tooltip("Viewing Range, how much was view/scrolled, very important!")]
        public float viewRange = 1107.5f;
        /// <summary>
        /// Minimum relative swipe length that changes page; swipes between 0.1 and this value only
        /// re-snap to the current page.
        /// </summary>
        [SerializeField] float swipeDistance = 0.15f;

        [Header("Lobby Thumbnail")]
        [SerializeField] int totalBigTumbnail = 8;

        [Header("Prefabs")]
        public GameObject smallGridPref;
        public GameObject bigGridPref;
        public GameObject hybridThumbnail;
 
        [Header("Scroll View")]
        int bulletCount;
        List<GameObject> navigatorButtonList;
        public GameObject scrollViewContent;
        public GameObject scrollView;
        GameObject tempBigGrid;
        GameObject tempSmallGrid;
        [Tooltip("this is a calculated value")]
        [SerializeField] float rightestEndPositionX;
        /// <summary>
        /// Snap target X of the content for each page, appended by CreateRoomButton in page order;
        /// its count sets how many bullets are created. Values are zero or negative because the
        /// content moves left to reveal later pages.
        /// </summary>
        public List<float> positionXforPages;
        public Sprite[] bulletImg;
        public GameObject bulletNavigatorHolder;
        public GameObject bulletNavigator;
        public GameObject nextBullet;
        public GameObject prevBullet;
        [SerializeField] GameObject blankPageDisplay;

        float lastGridPos;
        [SerializeField] List<GameRoom> allGameRooms;
        List<GameObject> contentObjList;
        /// <summary>
        /// Width of each grid recorded at creation, so ArrangeToScrollView can place the next grid
        /// after it.
        /// </summary>
        Dictionary<GameObject, float> eachGirdDistance;

        List<GameData> gameRoomData;
        /// <summary>
        /// Stays true until a downloadable room is found already playable, or until one
        /// downloadable room is queued.
        /// </summary>
        bool needInitialDownload;
        public event Action<GameRoom> onClickGameRoom;

        NewLobbyAudioManager audioManager;

        /// <summary>
        /// Must run before any swipe or page change: it caches the audio manager and snapper that
        /// GoToPage uses and hooks swipes to ProcessData. The snapper callback clears isScrolling
        /// once a snap finishes, which lets GoToPage run again.
        /// </summary>
        private void Start()
        {
            audioManager = FindObjectOfType<NewLobbyAudioManager>();
            swipeInput = FindObjectOfType<SwipeInputDetector>();
            swipeInput.swipe.OnSwipe += ProcessData;
            blankPageDisplay.SetActive(false);
            contentSnapper = scrollViewContent.GetComponent<UISnapper>();
            if (contentSnapper == null)
            {
                Debug.LogError("on " + gameObject.name + " contentSnapper is missing!");
            }
            contentSnapper.SetupCallback(() =>
            {
                isScrolling = false;
            });
        }

        [SerializeField] GameObject[] blurObj;
        /// <summary>
        /// Returns the first created room whose game id matches, or null when SetGameData has not
        /// built the list yet or no room matches.
        /// </summary>
        public GameRoom FindGameRoomWithId(string gameId)
        {
            if (allGameRooms != null)
            {
                return allGameRooms.Find(x => x.gameData.id == gameId);
            }
            return null;
        }

        /// <summary>
        /// Creates one bullet per entry in positionXforPages, each bound to its page index, and
        /// marks the first as selected with bulletImg[1]. The template bullet and the next and
        /// previous buttons are hidden.
        /// </summary>
        void GenerateBulletNavigator()
        {
            bulletCount = positionXforPages.Count;
            navigatorButtonList = new List<GameObject>();
            for (int i = 0; i < bulletCount; i++)
            {
                var navigatorButton = Instantiate(bulletNavigator,
                    bulletNavigatorHolder.transform);
                navigatorButtonList.Add(navigatorButton);
                navigatorButton.name = "Button" + i.ToString() + "lala";
                // Each call to BindButtonWithFunction gets its own copy of the index, so each
                // listener targets its own page.
                int j = i;
                BindButtonWithFunction(navigatorButton.GetComponent<Button>(), j);
            }
            navigatorButtonList[0].GetComponent<Image>().sprite = bulletImg[1];
            bulletNavigator.SetActive(false);
            nextBullet.SetActive(false);
            prevBullet.SetActive(false);
        }

        void BindButtonWithFunction(Button button, int index)
        {
            button.onClick.AddListener(() => GoToPage(index));
        }

        /// <summary>
        /// Steps one page right; it does nothing on the last page and clamps to the last index.
        /// </summary>
        void NextBtnOnClick(GameObject btn)
        {
            if (currPage == positionXforPages.Count - 1)
            { return; }
            currPage++;
            if (currPage >= positionXforPages.Count)
            {
                currPage = positionXforPages.Count - 1;
            }
            GoToPage(currPage);
        }

        /// <summary>
        /// Steps one page left; it does nothing on page 0 and clamps at 0.
        /// </summary>
        void PreviousBtnOnClick(GameObject btn)
        {
            if (currPage == 0)
            { return; }
            currPage--;
            if (currPage < 0)
            {
                currPage = 0;
            }
            GoToPage(currPage);
        }


        UISnapper contentSnapper;
        /// <summary>
        /// Set by GoToPage and cleared only by the snapper's completion callback; while true, every
        /// page request is ignored.
        /// </summary>
        bool isScrolling;
        SwipeInputDetector swipeInput;
        int currPage;
        /// <summary>
        /// Ignored while a snap is running or before bullets exist. It sets currPage, plays the
        /// page sound, updates the bullets, and starts the snap to the stored X at the current Y.
        /// It then forces a layout rebuild so thumbnail positions are current, and loads thumbnails
        /// around the page.
        /// </summary>
        public void GoToPage(int i)
        {
            if (isScrolling || navigatorButtonList == null)
            {
                return;
            }
            isScrolling = true;
            currPage = i;
            audioManager.PlaySfx(audioManager.nextPageSfx);
            if (navigatorButtonList[currPage] && navigatorButtonList[currPage] != null)
            {
                SetActiveBulletImage(currPage);
                // The blur objects take raycasts only from page 2 onward; on pages 0 and 1 clicks
                // pass through them.
                IsBlurObjInteractable(i < 2 ? false : true);
            }

            contentSnapper.StartSnaping(new Vector2(
                positionXforPages[currPage],
                scrollViewContent.GetComponent<RectTransform>().anchoredPosition.y));

            LayoutRebuilder.ForceRebuildLayoutImmediate(scrollViewContent.GetComponent<RectTransform>());
            LoadGameRoomThumbnailsInView();
        }

        /// <summary>
        /// Turns a swipe into a page change, using the number of active bullets as the page count
        /// so hidden pages are never targeted. Example with 3 pages while on page 1: a left swipe
        /// of 0.2 goes to page 2, and a left swipe of 0.12 stays on page 1 and re-snaps. On page 2,
        /// a left swipe is dropped.
        /// </summary>
        public void ProcessData(SwipeEvent swipeEvent)
        {
            int pageCount = CountObjectInGrid(bulletNavigatorHolder);

            if (pageCount <= 0)
            {
                return;
            }
            // do nothing if distance is too short, snap back to the current page
            if (swipeEvent.relativeDistance < 0.1f || 
                swipeEvent.direction == SwipeInputDetector.Direction.Up || 
                swipeEvent.direction == SwipeInputDetector.Direction.Down)
            {
                // The re-snap waits 0.05 s and is skipped on the last page.
                LeanTween.delayedCall(gameObject,0.05f, 
                    ()=> 
                    {
                        if (currPage< pageCount - 1)
                        GoToPage(currPage);
                    });
                return;
            }
            if (currPage == pageCount - 1 && swipeEvent.direction == SwipeInputDetector.Direction.Left)
            {
                return;
            }

            if (swipeEvent.relativeDistance >= swipeDistance)
            {
                // Left moves forward a page and any other horizontal direction moves back; the
                // clamp below keeps the result between 0 and pageCount - 1.
                currPage = swipeEvent.direction == SwipeInputDetector.Direction.Left ? currPage + 1 : currPage - 1; 
            }

            if (currPage < 0)
            {
                currPage = 0;
            }
            else if (currPage >= pageCount)
            {
                currPage = pageCount - 1;
            }
            GoToPage(currPage);
        }


        /// <summary>
        /// Gives the bullet at index the selected sprite bulletImg[1] and every other bullet
        /// bulletImg[0].
        /// </summary>
        void SetActiveBulletImage(int index)
        {
            for (int i = 0; i < navigatorButtonList.Count; i++)
            {
                if (i == index)
                {
                    navigatorButtonList[i].GetComponent<Image>().sprite = bulletImg[1];
                }
                else
                {
                    navigatorButtonList[i].GetComponent<Image>().sprite = bulletImg[0];
                }
            }
        }

        void DoFilterNavigatorButton(float delayNeed = 0f)
        {
            StartCoroutine(FilterAvailableNavigatorButton(delayNeed));
        }

        /// <summary>
        /// Hides bullets for pages the current content cannot fill. It waits the given delay and
        /// then the end of the frame, so the content width reflects the latest layout. Example:
        /// content 3000 wide with viewRange 1107.5 gives 2.71, so 2 bullets when the small grid has
        /// no active items and 3 otherwise. With four or fewer active thumbnails in all, one more
        /// bullet is removed while more than one remains.
        /// </summary>
        IEnumerator FilterAvailableNavigatorButton(float delayNeed = 0f)
        {
            if (delayNeed > 0f)
            {
                yield return new WaitForSeconds(delayNeed);
            }
            yield return new WaitForEndOfFrame();
            float contentWidth = scrollViewContent.GetComponent<RectTransform>().rect.width;

            int dismissablebullet = 0;
            if (CountObjectInGrid(tempSmallGrid) <= 0)
            {
                dismissablebullet = Mathf.FloorToInt(contentWidth / viewRange);
            }
            else
            {
                dismissablebullet = Mathf.CeilToInt(contentWidth / viewRange);
            }
            if (CountObjectInGrid(tempBigGrid) + CountObjectInGrid(tempSmallGrid) <= 4)
            {
                if (dismissablebullet > 1)
                    dismissablebullet--;
            }
            for (int i = 0; i < navigatorButtonList.Count; i++)
            {
                navigatorButtonList[i].gameObject.SetActive(i < dismissablebullet ? true : false);
            }
        }


        /// <summary>
        /// Sets raycastTarget on the Image of every blur object, which decides whether they
        /// intercept clicks.
        /// </summary>
        private void IsBlurObjInteractable(bool check = true)
        {
            foreach (GameObject item in blurObj)
            {
                item.GetComponent<Image>().raycastTarget = check;
            }
        }


        /// <summary>
        /// Thumbnails per big grid; the featured filter shows up to twice this many.
        /// </summary>
        const int GOLDEN_COUNT = 8;


        /// <summary>
        /// Snapshot of the thumbnail map's keys, taken in SetGameData after all thumbnails exist;
        /// both filters loop over it.
        /// </summary>
        GameData[] gameDataKey;
        GameObject prevPageBtn;
        GameObject nextPageBtn;
        /// <summary>
        /// Maps each GameData to its thumbnail object; filters toggle visibility through it.
        /// </summary>
        Dictionary<GameData, GameObject> gameDataToObjDictionary;

        /// <summary>
        /// Hides every thumbnail, then shows casino-selector or hot games in gameDataKey order
        /// until 16 are visible. It then lets the big grid hold up to 16 items, shows the blank
        /// page if nothing matched, returns to page 0 and refilters bullets.
        /// </summary>
        public void FilterGameDataListByFeatured()
        {
            int targetGameAmount = GOLDEN_COUNT * 2;
            Debug.Log("Filtering Game by Featured");
            int amountCount = 0;
            foreach (GameData gameData in gameDataKey)
            {
                gameDataToObjDictionary[gameData].SetActive(false);
                if (amountCount < targetGameAmount)
                {
                    if (gameData.category == GameData.Category.CASINO_SELECTOR)
                    {
                        gameDataToObjDictionary[gameData].SetActive(true);
                        amountCount++;
                    }
                    else if (gameData.isHot)
                    {
                        gameDataToObjDictionary[gameData].SetActive(true);
                        amountCount++;
                    }
                }
            }
            blankPageDisplay.SetActive(amountCount == 0);
            FillupTheBigList(tempBigGrid, tempSmallGrid, amountCount, targetGameAmount);
            GoToPage(0);
            DoFilterNavigatorButton();
        }

        /// <summary>
        /// Shows only games of the given category; NONE shows every game except live casino. The
        /// big grid target here is 8, unlike the featured filter's 16.
        /// </summary>
        public void FilterGameDataList(GameData.Category category)
        {
            Debug.Log("Filtering Game as : " + category);
            int amountCount = 0;
            if (category == GameData.Category.NONE)
            {
                for (int i = 0; i < gameDataKey.Length; i++)
                {
                    GameData gameData = gameDataKey[i];
                    if (gameData.category == GameData.Category.LIVE_CASINO)
                    {
                        gameDataToObjDictionary[gameData].SetActive(false);
                    }
                    else
                    {
                        gameDataToObjDictionary[gameData].SetActive(true);
                        amountCount++;
                    }
                }
            }
            else
            {
                for (int i = 0; i < gameDataKey.Length; i++)
                {
                    GameData gameData = gameDataKey[i];
                    if (gameData.category == category)
                    {
                        gameDataToObjDictionary[gameData].SetActive(true);
                        amountCount++;
                    }
                    else
                    {
                        gameDataToObjDictionary[gameData].SetActive(false);
                    }
                }
            }
            
            blankPageDisplay.SetActive(amountCount == 0);
            FillupTheBigList(tempBigGrid, tempSmallGrid, amountCount, GOLDEN_COUNT);
            GoToPage(0);
            DoFilterNavigatorButton();
        }

        /// <summary>
        /// Moves visible thumbnails between grids so the big grid holds numberOfBigItem active
        /// items when enough exist. Example with target 8: if the big grid has 5, the first 3
        /// active children of the small grid move into it. If it has 10, its last 2 active children
        /// move to the front of the small grid. categoryCount is not read.
        /// </summary>
        void FillupTheBigList(GameObject bigGrid, GameObject smallGrid, int categoryCount,int numberOfBigItem = 8)
        {
            int bigGridCount = CountObjectInGrid(bigGrid);
            int movingPointer = 0;

            
            if (bigGridCount < numberOfBigItem)
            {
                // i advances only past inactive children, because moving a child out shifts the
                // next one into index i.
                for (int i = 0; i < smallGrid.transform.childCount;)
                {
                    var child = smallGrid.transform.GetChild(i).gameObject;
                    if (child.activeSelf)
                    {
                        child.transform.SetParent(bigGrid.transform);
                        // Cycling the active state makes Unity run OnDisable and OnEnable on the
                        // moved child's components.
                        child.SetActive(false);
                        child.SetActive(true);
                        movingPointer++;
                        if (movingPointer >= numberOfBigItem - bigGridCount)
                        {
                            break;
                        }
                    }
                    else
                    {
                        i++;
                        continue;
                    }
                }
            }
            else if (bigGridCount > numberOfBigItem)
            {
                for (int i = bigGrid.transform.childCount - 1; i >= 0;)
                {
                    var child = bigGrid.transform.GetChild(i).gameObject;
                    if (child.activeSelf)
                    {
                        child.transform.SetParent(smallGrid.transform);
                        // Walking backwards and inserting each moved child at index 0 keeps the
                        // moved items in their original order at the start of the small grid.
                        child.transform.SetSiblingIndex(0);
                        child.SetActive(false);
                        child.SetActive(true);
                        movingPointer++;
                        i--;
                    }
                    else
                    {
                        i--;
                        continue;
                    }
                    if (movingPointer >= bigGridCount - numberOfBigItem || i <= 0)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Counts direct children that are active in the hierarchy; inactive children and deeper
        /// descendants are not counted.
        /// </summary>
        int CountObjectInGrid(GameObject gameObj)
        {
            int count = 0;
            for (int i = 0; i < gameObj.transform.childCount; i++)
            {
                if (gameObj.transform.GetChild(i).gameObject.activeInHierarchy)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Builds the whole lobby from a data list and replaces the room, thumbnail and grid-width
        /// collections. After layout it queues at most one downloadable room when none was found
        /// playable. It then applies the featured filter and refilters bullets after a one-second
        /// delay.
        /// </summary>
        public void SetGameData(List<GameData> data)
        {
            gameRoomData = data;
            needInitialDownload = true;
            eachGirdDistance = new Dictionary<GameObject, float>();
            contentObjList = new List<GameObject>();
            allGameRooms = new List<GameRoom>();

            List<GameObject> smallGridList = new List<GameObject>();
            List<GameObject> bigGridList = new List<GameObject>();
            List<GameData> sortedDataSetList = new List<GameData>();

            gameDataToObjDictionary = new Dictionary<GameData, GameObject>();

            foreach (GameData gameRoom in gameRoomData)
            {
                sortedDataSetList.Add(gameRoom);
            }

            float totalWidthNeeded = 0f;
            totalWidthNeeded += CreateRoomButton(sortedDataSetList, out tempBigGrid, out tempSmallGrid);
            bigGridList.Add(tempBigGrid);
            smallGridList.Add(tempSmallGrid);



            gameDataKey = new GameData[gameDataToObjDictionary.Keys.Count];
            gameDataToObjDictionary.Keys.CopyTo(gameDataKey, 0);

            ArrangeToScrollView(totalWidthNeeded, bigGridList, smallGridList);

            // CreateRoomButton clears needInitialDownload when any downloadable room is already
            // playable, so this queues the first downloadable room only when none is.
            if (needInitialDownload && allGameRooms.Count > 0)
            {
                foreach (GameRoom gameRoom in allGameRooms)
                {
                    if (gameRoom.gameData.isDownloadable)
                    {

                        DownloadManager.AddToDownload(gameRoom);
                        needInitialDownload = false;

                        break;
                    }
                }
            }

            FilterGameDataListByFeatured();
            DoFilterNavigatorButton(1f);
        }

        public void AdjustLastPositionX()
        {
            StartCoroutine(AdjustLastPositionXEndofFrame());
        }

        /// <summary>
        /// Waits a second and then the frame end so sizes are laid out, then limits the last page's
        /// X to the content's rightmost scroll position. Example: content 3000 and view 1100 give
        /// -1900, so a last page at -2200 becomes -1900, while one at -1500 stays.
        /// </summary>
        IEnumerator AdjustLastPositionXEndofFrame()
        {
            yield return new WaitForSeconds(1.0f);
            yield return new WaitForEndOfFrame();
            DetectIphoneX();
            float contentWidth = scrollViewContent.GetComponent<RectTransform>().rect.width;
            float scrollViewWidth = scrollView.GetComponent<RectTransform>().rect.width;
            rightestEndPositionX = -1f * (contentWidth - scrollViewWidth);
            positionXforPages[positionXforPages.Count - 1] = Mathf.Max(positionXforPages[positionXforPages.Count - 1], rightestEndPositionX);
        }

        float RoundUpRatio(float ratio)
        {
            // Rounds to two decimals, for example 1.236 to 1.24.
            return Mathf.Round(ratio * 100) / 100;
        }

        void DetectIphoneX()
        {
        }

        // Return total width needed to be populated
        float CreateRoomButton(List<GameData> data, out GameObject bigGridObj, out GameObject smallGridObj)
        {
            // Thumbnail step widths are the cell size plus spacing of each grid prefab. The first
            // GOLDEN_COUNT items go into the big grid and are flagged big, and the rest go into
            // the small grid. Every room is set up, checked for availability, hooked to
            // OnClickedRoom and stored in allGameRooms and the data map.
            float totalWidthNeeded = 0f;
            float bigThumbWidth = bigGridPref.GetComponent<GridLayoutGroup>().cellSize.x + bigGridPref.GetComponent<GridLayoutGroup>().spacing.x;
            float smallThumbWidth = smallGridPref.GetComponent<GridLayoutGroup>().cellSize.x + smallGridPref.GetComponent<GridLayoutGroup>().spacing.x;
            GameObject bigGrid = Instantiate(bigGridPref);
            GameObject smallGrid = Instantiate(smallGridPref);

            float smallGridWidth = 0f;
            float bigGridWidth = 0f;

            int numBigT = GOLDEN_COUNT;
            int bigCount = 0;
            for (int i = 0; i < data.Count; i++)
            {
                GameObject thumbnail;

                if (bigCount < numBigT)
                {
                    thumbnail = Instantiate(hybridThumbnail);
                    thumbnail.transform.SetParent(bigGrid.transform);
                    data[i].isBigThumbnail = true;
                    bigCount++;
                }
                else
                {
                    thumbnail = Instantiate(hybridThumbnail);
                    thumbnail.transform.SetParent(smallGrid.transform);
                }

                // Dictionary.Add throws if the same GameData appears twice in the list.
                gameDataToObjDictionary.Add(data[i], thumbnail);

                thumbnail.GetComponent<OneSGameRoom>().SetupRoom(data[i]);
                GameRoom gameRoom = thumbnail.GetComponent<GameRoom>();
                gameRoom.CheckAvailability();

                gameRoom.onClickGameRoom += OnClickedRoom;
                
                thumbnail.transform.localScale = Vector3.one;
                allGameRooms.Add(gameRoom);

                // One downloadable room that is already playable is enough to skip the initial
                // download.
                if (needInitialDownload && thumbnail.GetComponent<GameRoom>().gameData.isDownloadable &&
                    thumbnail.GetComponent<GameRoom>().state == GameRoomState.Playable)
                {
                    needInitialDownload = false;
                    Debug.Log("<color=cyan>found at least 1 playable game</color>,[ "+
                        thumbnail.GetComponent<GameRoom>().gameData.originalTitle +" ] such that we don't need initial download anymore.");
                }
            }

            // Small pages hold 8 items each, rounded up. Example: 20 games give (20 - 8) / 8 = 1
            // with remainder 4, so 2 small pages.
            int numSmallGrids = (data.Count - totalBigTumbnail) / 8;
            numSmallGrids = ((data.Count - totalBigTumbnail) % 8) != 0 ? numSmallGrids + 1 : numSmallGrids;

            // With 8 big thumbnails this gives 2 big pages of 4.
            int numBigGrids = totalBigTumbnail / 4;

            //calculate total width needed to fit whole grid
            totalWidthNeeded = 60f + bigThumbWidth * 8 + smallThumbWidth * 4 * numSmallGrids + gridDistance * 2;
            smallGridWidth = smallThumbWidth * 4 * numSmallGrids;
            bigGridWidth = bigThumbWidth * 8;
            // Fewer than 8 games use big pages only: 5 to 7 games give 2 pages, and 4 or fewer
            // give 1.
            if (data.Count < GOLDEN_COUNT)
            {
                int bigOnlyGridNum = data.Count > (GOLDEN_COUNT / 2) ? 2 : 1;
                numBigGrids = (data.Count / GOLDEN_COUNT) + bigOnlyGridNum;
                numSmallGrids = 0;
            }

            for (int j = 0; j < numBigGrids; j++)
            {
                // Big pages step left by four big thumbnails: 0, then -4 × bigThumbWidth.
                positionXforPages.Add(-(bigThumbWidth*(j*4)));
            }
            for (int k = 0; k < numSmallGrids; k++)
            {
                // Small pages start after the big pages and step by four small thumbnails, shifted
                // 30 right. Example with 2 big pages: page k sits at -(8 × bigThumbWidth + 4k ×
                // smallThumbWidth) + 30.
                float tempX = -(bigThumbWidth * ((numBigGrids-1)*8) + smallThumbWidth * 4 * k);
                tempX += 30;
                positionXforPages.Add(tempX);
            }
            eachGirdDistance.Add(bigGrid, bigGridWidth);
            eachGirdDistance.Add(smallGrid, smallGridWidth);

            bigGridObj = bigGrid;
            smallGridObj = smallGrid;
            return totalWidthNeeded;
        }

        /// <summary>
        /// Plays the click sound and forwards the room to onClickGameRoom subscribers, if there are
        /// any.
        /// </summary>
        public void OnClickedRoom(GameRoom gameRoom)
        {
            audioManager.PlaySfx(audioManager.generalClick);
            if (onClickGameRoom != null)
            {
                onClickGameRoom(gameRoom);
            }
        }

        /// <summary>
        /// Places grids left to right in content space, each starting gridDistance after the
        /// previous grid's end. Example: gridDistance 20 and a big grid 2000 wide put the big grid
        /// at 20 and the small grid at 2040. Content height is fixed at 465, and bullets are
        /// created before placement.
        /// </summary>
        void ArrangeToScrollView(float totalWidthNeeded, List<GameObject> bigGridList, List<GameObject> smallGridList)
        {
            lastGridPos = 0f;

            for (int i = 0; i < bigGridList.Count; i++)
            {
                contentObjList.Add(bigGridList[i]);
            }
            for (int i = 0; i < smallGridList.Count; i++)
            {
                contentObjList.Add(smallGridList[i]);
            }

            scrollViewContent.GetComponent<RectTransform>().sizeDelta = new Vector2(
                totalWidthNeeded,
                465f);

            GenerateBulletNavigator();

            for (int i = 0; i < contentObjList.Count; i++)
            {
                contentObjList[i].transform.SetParent(scrollViewContent.transform);
                contentObjList[i].transform.localScale = Vector3.one;
                contentObjList[i].GetComponent<RectTransform>().localPosition = new Vector3(
                    gridDistance + lastGridPos, 0, 0);
                lastGridPos = contentObjList[i].transform.localPosition.x + eachGirdDistance[contentObjList[i]];
            }
        }


        /// <summary>
        /// Turns thumbnail images on for active thumbnails inside a window three viewRanges wide
        /// that starts at the previous page, and turns them off for the others. Positions are
        /// converted to content units by subtracting the content position and dividing by its
        /// scale. Example: on page 2 with page 1 at -1000, items between 1000 and 4322.5 load.
        /// </summary>
        void LoadGameRoomThumbnailsInView()
        {
            // On page 0 there is no previous page, so page 0's own position is used.
            float threshold_Start = -(positionXforPages[currPage-1<0?0: currPage - 1]);
            float threshold_End = threshold_Start + viewRange*3;
            for (int i = 0; i < gameRoomData.Count; i++)
            {
                if (gameDataToObjDictionary[gameRoomData[i]].activeInHierarchy)
                {
                    GameObject gridButton = gameDataToObjDictionary[gameRoomData[i]];
                    Vector3 gridPosition = (gridButton.transform.position - scrollViewContent.transform.position) / scrollViewContent.transform.lossyScale.x;
                    if (gridPosition.x > threshold_Start && gridPosition.x < threshold_End)
                    {
                        gridButton.GetComponent<OneSGameRoom>().IsWithinVisibility = true;
                        gridButton.GetComponent<OneSGameRoom>().GetThumbnailImage();
                        gridButton.GetComponent<OneSGameRoom>().EnableThumbnailImage(true);
                    }
                    else
                    {
                        gridButton.GetComponent<OneSGameRoom>().IsWithinVisibility = false;
                        gridButton.GetComponent<OneSGameRoom>().EnableThumbnailImage(false);
                    }
                }
            }
        }
    }
}
