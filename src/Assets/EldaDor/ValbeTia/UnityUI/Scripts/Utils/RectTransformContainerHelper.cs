/*
 * Answers geometry questions about the children of a holder transform relative to a container
 * RectTransform: whether they vertically overlap the container, and how far the holder must move
 * to bring a given child onto the container's position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class RectTransformContainerHelper : MonoBehaviour
    {
        [SerializeField]
        private RectTransform containerRT;
        [SerializeField]
        private Transform holderTransform;

        private Vector2 containerExtend;

        private void Awake()
        {
            // The half-size is captured once, so later changes to the container's rect are not
            // seen.
            this.containerExtend = new Vector2(this.containerRT.rect.width / 2f, containerRT.rect.height / 2f);
        }

        public bool HasChild()
        {
            return holderTransform.childCount > 0;
        }

        public void OffsetYToContentPos(int contentIndex)
        {
            // Moves the whole holder by the difference between the child's and the container's
            // world positions, on all axes: a child at y 300 and a container at y 100 shift the
            // holder down by 200.
            Vector3 workOffset = holderTransform.GetChild(contentIndex).position - this.containerRT.transform.position;

            this.holderTransform.position -= workOffset;
        }

        public Vector3 GetContentOffsetDestinatedWorldPos(int contentIndex)
        {
            // An index past the last child yields Vector3.negativeInfinity as a not-found marker;
            // otherwise it returns the holder position OffsetYToContentPos would produce, without
            // moving anything.
            if(contentIndex >= holderTransform.childCount)
            {
                return Vector3.negativeInfinity;
            }

            Vector3 workOffset = holderTransform.GetChild(contentIndex).position - this.containerRT.transform.position;

            return this.holderTransform.position - workOffset;

        }

        public List<RectTransform> GetChildsInsideContainerByY()
        {
            List<RectTransform> result = new List<RectTransform>();

            for(int i = 0; i < holderTransform.childCount; i++)
            {
                RectTransform workTransform = this.holderTransform.GetChild(i).GetComponent<RectTransform>();

                if (this.IsContainedByY(workTransform))
                {
                    result.Add(workTransform);
                }
            }

            return result;
        }

        public bool IsContainedByY(RectTransform itemRT)
        {
            Vector3 localPos = containerRT.transform.InverseTransformPoint(itemRT.transform.position);
            Vector2 itemExtend = new Vector2(itemRT.rect.width / 2f, itemRT.rect.height / 2f);

            // Overlap test on y: a container 400 high has a half-height of 200, so a 100-high item
            // at local y 240 reaches down to 190 and counts as contained even though it is partly
            // outside.
            if((localPos.y + itemExtend.y >= -containerExtend.y && localPos.y - itemExtend.y <= containerExtend.y))
            {
                return true;
            }

            return false;
        }

    }
}
