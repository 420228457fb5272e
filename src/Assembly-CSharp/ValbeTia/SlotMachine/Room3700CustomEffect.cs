/*
 * Plays a one-off reel effect: the reels zoom out, shake, show an arrow, shake again and then zoom
 * back. Each step is queued on a SequentialWorker and moves the queue on by calling NextTask from
 * its own LeanTween delayed call or completion callback. A step that never calls NextTask stops
 * the sequence there. Start must run before AnimateArrowReel, because Start captures the default
 * scales and creates the worker.
 */
using DrataVik.StarterPack.Net;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Room3700CustomEffect : MonoBehaviour
    {
        public GameObject topMask;
        public GameObject freeSpinBg;
        public GameObject reelContent;
        public float freeSpinReelObjectsMove = 30f;
        public GameObject[] freeSpinReelObjects;
        public float reelContentMove = 0.2f;
        public float topMaskMove = 0.1f;
        public GameObject arrowParticle;
        public GameObject arrowOnReel;


        /// <summary>
        /// These fields are filled once in Start. The two default fields keep the scales set in the
        /// scene so that ReelZoomRestore can return to them.
        /// </summary>
        private Vector3 defaultScaleBG;
        private Vector3 targetScaleBG;
        private Vector3 miniScale;
        private Vector3 oriScale;
        private Vector3 targetScaleTopMask;
        private Vector3 defaultScaleTopMask;
        private SequentialWorker sequenceWork;

        void Start()
        {
            defaultScaleTopMask = topMask.transform.localScale;
            defaultScaleBG = freeSpinBg.transform.localScale;

            miniScale = new Vector3(0.9f, 0.9f, 1f);
            oriScale = new Vector3(1f, 1f, 1f);
            targetScaleBG = new Vector3(0.5f, 0.42f, 1f);
            targetScaleTopMask = new Vector3(3.78f, 0.36f, 0.4f);
            // The worker is created here, so calling AnimateArrowReel before Start would use a
            // null worker.
            sequenceWork = new SequentialWorker();
        }

        public void AnimateArrowReel()
        {
            // The five steps run in this order: zoom in, shake, arrow, shake and restore.
            // ShakeReel is queued twice, and the worker calls it again for the second shake.
            sequenceWork.AddTask(ReelZoomIn);
            sequenceWork.AddTask(ShakeReel);
            // Wrapped in a lambda so that the optional argument takes its default of true.
            sequenceWork.AddTask(() => ActiveArrow());
            sequenceWork.AddTask(ShakeReel);
            sequenceWork.AddTask(ReelZoomRestore);
            sequenceWork.StartTask();
        }

        public void ReelZoomIn()
        {
            for (int i = 0; i < freeSpinReelObjects.Length; i++)
            {
                LeanTween.scale(freeSpinReelObjects[i], miniScale, .5f);
            }
            LeanTween.scale(reelContent, miniScale, .5f);
            LeanTween.scale(freeSpinBg, targetScaleBG, .5f);
            LeanTween.scale(topMask, targetScaleTopMask, .5f);
            // Advances after 0.5 s, which matches the length of the scale tweens, so the shake
            // starts from the zoomed-out state.
            LeanTween.delayedCall(gameObject, 0.5f, sequenceWork.NextTask);
        }

        public void ShakeReel()
        {
            for (int i = 0; i < freeSpinReelObjects.Length; i++)
            {
                // The objects drop by freeSpinReelObjectsMove over 0.1 s. After 0.1 s, a delayed
                // call lifts them by the same amount from their position at that moment, over 0.2
                // s. With the default of 30 and a y of 0, the objects go to -30 and then back to
                // 0.
                LeanTween.moveLocal(freeSpinReelObjects[i], new Vector3(freeSpinReelObjects[i].transform.localPosition.x, freeSpinReelObjects[i].transform.localPosition.y - freeSpinReelObjectsMove, freeSpinReelObjects[i].transform.localPosition.z), 0.1f);
            }
            LeanTween.delayedCall(gameObject, 0.1f, () =>
            {
                for (int i = 0; i < freeSpinReelObjects.Length; i++)
                {
                    LeanTween.moveLocal(freeSpinReelObjects[i], new Vector3(freeSpinReelObjects[i].transform.localPosition.x, freeSpinReelObjects[i].transform.localPosition.y + freeSpinReelObjectsMove, freeSpinReelObjects[i].transform.localPosition.z), 0.2f);
                }
            });
            // The return move is built in setOnComplete, so its target is read after the drop has
            // finished and the content ends at its starting height.
            LeanTween.moveLocal(reelContent, new Vector3(reelContent.transform.localPosition.x, reelContent.transform.localPosition.y - reelContentMove, reelContent.transform.localPosition.z), 0.1f).setOnComplete(() =>
            {
                LeanTween.moveLocal(reelContent, new Vector3(reelContent.transform.localPosition.x, reelContent.transform.localPosition.y + reelContentMove, reelContent.transform.localPosition.z), 0.2f);
            });
            LeanTween.moveLocal(topMask, new Vector3(topMask.transform.localPosition.x, topMask.transform.localPosition.y - topMaskMove, topMask.transform.localPosition.z), 0.1f).setOnComplete(() =>
            {
                // Only the topMask return tween advances the worker. The whole shake step
                // therefore takes about 0.3 s.
                LeanTween.moveLocal(topMask, new Vector3(topMask.transform.localPosition.x, topMask.transform.localPosition.y + topMaskMove, topMask.transform.localPosition.z), 0.2f).setOnComplete(sequenceWork.NextTask);
            });
        }

        public void ActiveArrow(bool isActive = true)
        {
            arrowParticle.SetActive(isActive);
            // The particle shows at once, and the arrow on the reel appears 1 s later.
            if (isActive)
            {
                LeanTween.delayedCall(gameObject, 1f, () =>
                {
                    ActiveArrowOnReel();
                });
            }
            // The step holds for 5 s before the next task, whether isActive is true or false.
            LeanTween.delayedCall(gameObject, 5f, sequenceWork.NextTask);
        }

        public void ActiveArrowOnReel(bool isActive = true)
        {
            arrowOnReel.SetActive(isActive);
        }

        public void ReelZoomRestore()
        {
            for (int i = 0; i < freeSpinReelObjects.Length; i++)
            {
                LeanTween.scale(freeSpinReelObjects[i], oriScale, .5f);
            }
            LeanTween.scale(reelContent, oriScale, .5f);
            LeanTween.scale(freeSpinBg, defaultScaleBG, .5f);
            // Fades the CanvasGroup on arrowOnReel from 1 to 0 over the same 0.5 s as the scale
            // restore.
            LeanTween.value(gameObject, 1f, 0f, 0.5f).setOnUpdate((float floatValue) => { SetArrowOnReelAlpha(floatValue); });
            // This step does not call NextTask itself. Reset runs once the topMask scale has
            // finished.
            LeanTween.scale(topMask, defaultScaleTopMask, .5f).setOnComplete(Reset);
        }

        private void SetArrowOnReelAlpha(float alphaValue)
        {
            arrowOnReel.GetComponent<CanvasGroup>().alpha = alphaValue;
        }

        private void Reset()
        {
            // Alpha returns to 1 before hiding, so the arrow shows at full opacity the next time
            // it is enabled.
            arrowOnReel.GetComponent<CanvasGroup>().alpha = 1;
            ActiveArrowOnReel(false);
            ActiveArrow(false);
        }
    }
}
