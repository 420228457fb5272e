/*
 * Turns a horizontal ScrollRect into a pager whose grid cells each fill the viewport, and snaps
 * the content to a whole page after every drag. When a drag ends it finds the page nearest the
 * content's position. If that is still the current page but the swipe was fast enough, it moves
 * one page in the swipe direction. The UISnapper on the grid animates the move, and the registered
 * callback gets the target index as soon as it is chosen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ValbeTia.Utils.UI
{
    public class SnappableScrollRect : ScrollRect
    {
        [SerializeField]
        UnityEngine.UI.GridLayoutGroup contentHolder;

        float contentWidth;
        float contentHeight;

        /// <summary>
        /// Measured in screen pixels per second, because it is compared with pointer travel divided
        /// by real-time seconds.
        /// </summary>
        float swipeSwitchIndexThresholdSpeed = 50;

        UISnapper contentHolderSnapper;

        RectTransform contentHolderRectTransform;

        public SnappableScrollRect()
        {

        }

        Action<int> onSnapTargetAssigned;

        /// <summary>
        /// The page last snapped to; a drag that ends on this page can still move one page with a
        /// fast swipe.
        /// </summary>
        int currentIndex = 0;

        Vector2 dragStartPos;
        float dragStartTime;


        protected override void Awake()
        {
            base.Awake();
            contentHolderSnapper = contentHolder.GetComponent<UISnapper>();
            contentHolderRectTransform = contentHolder.GetComponent<RectTransform>();
        }

        protected override void Start()
        {
            base.Start();

            CaptureContentSize();
        }

        public void CaptureContentSize()
        {
            contentWidth = base.GetComponent<RectTransform>().rect.width;
            contentHeight = base.GetComponent<RectTransform>().rect.height;
            // Sizing each cell to the viewport lets the index math below treat contentWidth as the
            // width of one page.
            contentHolder.cellSize = new Vector2(contentWidth, contentHeight);
        }

        public void SetupCallBacks(Action<int> onSnapTargetAssigned)
        {
            this.onSnapTargetAssigned = onSnapTargetAssigned;
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);
            dragStartPos = eventData.position;
            dragStartTime = Time.realtimeSinceStartup;
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);

            int selectedIndex = CalculateBelongedPosIndex(contentHolder.GetComponent<RectTransform>().anchoredPosition);
            bool isToRight;
            // For example, 120 px of travel in 0.2 s is 600 px/s, above the default of 50, so even
            // a short drag turns the page.
            if (selectedIndex == currentIndex && IsSwipeSpeedExceedMinThreshold(eventData.position, Time.realtimeSinceStartup, out isToRight))
            {
                if (isToRight)
                {
                    selectedIndex++;
                }
                else
                {
                    selectedIndex--;
                }
                selectedIndex = Mathf.Clamp(selectedIndex, 0, contentHolder.transform.childCount - 1);

                SnapContentHolderByPosIndex(selectedIndex);
            }
            else
            {
                SnapContentHolderByPosIndex(selectedIndex);
            }
        }

        public void SnapContentHolderByPosIndex(int posIndex)
        {
            currentIndex = posIndex;
            float targetX = GetPosIndexXPosition(posIndex);

            contentHolderSnapper.StartSnaping(new Vector2(targetX, contentHolderRectTransform.anchoredPosition.y));

            if (onSnapTargetAssigned != null)
            {
                onSnapTargetAssigned.Invoke(posIndex);
            }
        }

        /// <summary>
        /// Adds half a page before truncating, which rounds to the nearest page: with contentWidth
        /// 400, an x of -650 gives (650 + 200) / 400 = 2.125, so page 2.
        /// </summary>
        private int CalculateBelongedPosIndex(Vector3 anchoredPos)
        {
            return Mathf.Clamp((int)((-anchoredPos.x + contentWidth / 2) / contentWidth), 0, contentHolder.transform.childCount - 1);
        }

        private float GetPosIndexXPosition(int posIndex)
        {
            // Reduces to -posIndex * contentWidth, so with 400-wide pages, page 2 sits at x =
            // -800.
            return -((posIndex + 1) * contentWidth - contentWidth);
        }

        private void DirectSetContentHolderPosByIndex(int posIndex)
        {
            float targetX = GetPosIndexXPosition(posIndex);
            contentHolderRectTransform.anchoredPosition = new Vector2(targetX, contentHolderRectTransform.anchoredPosition.y);
        }

        private bool IsSwipeSpeedExceedMinThreshold(Vector2 currentPos, float currentTime, out bool isToRight)
        {
            Vector2 posDifference = (currentPos - dragStartPos);
            // A leftward drag brings later pages into view, so it counts as moving toward the next
            // index.
            isToRight = posDifference.x > 0 ? false : true;

            return Mathf.Abs((posDifference.x) / (currentTime - dragStartTime)) >= swipeSwitchIndexThresholdSpeed;
        }
    }
}
