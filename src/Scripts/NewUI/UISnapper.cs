/*
 * Linearly interpolates a RectTransform's anchored position toward a target over snapDuration
 * seconds of scaled time, then invokes an optional callback once. Calling StartSnaping again
 * restarts the move from wherever the rect currently is.
 */
using System;
using UnityEngine;

namespace ValbeTia.Utils.UI
{
    public class UISnapper : MonoBehaviour
    {
        [SerializeField]
        float snapDuration;

        [SerializeField]
        AnimationCurve snapCurve;

        Vector2 startPos;

        Vector2 targetedPos;

        bool snapping = false;

        float snapCounter = 0;

        RectTransform rectTransform;

        Action snappedCallback;

        void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
        }

        public void StartSnaping(Vector2 targetedPos)
        {
            startPos = rectTransform.anchoredPosition;
            this.targetedPos = targetedPos;
            snapCounter = 0;
            snapping = true;
        }

        public void SetupCallback(Action snappedCallback)
        {
            this.snappedCallback = snappedCallback;
        }

        void Update()
        {
            if (snapping)
            {

                // The check runs before the position update, so the callback fires on the same
                // frame that places the rect. Vector2.Lerp clamps t to 1, so the rect lands
                // exactly on the target.
                if (snapCounter >= snapDuration)
                {
                    snapping = false;
                    if (snappedCallback != null)
                    {
                        snappedCallback.Invoke();
                    }
                }
                rectTransform.anchoredPosition = Vector2.Lerp(startPos, targetedPos, (snapCounter / snapDuration));
                snapCounter += Time.deltaTime;
            }
        }
    }
}
