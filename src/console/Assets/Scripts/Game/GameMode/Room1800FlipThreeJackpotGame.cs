/*
 * Runs a flip-to-reveal jackpot pick game with a progression bar. Clicked tiles fade and animate,
 * and each revealed collectable is queued a second later in clickedCollectable. When the base game
 * asks to show a collectable at the bar, the oldest queued one is cloned and flown there with a
 * matching particle trail. The win handler then plays the jackpot animation and returns the
 * machine to normal mode when it exits.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;
using System.Collections.Generic;

namespace ValbeTia.SlotMachine.Game
{
    public class Room1800FlipThreeJackpotGame : FlipThreeJackpotGame
    {
        [Header("Customization")]
        public float fadeDelayTime;
        public float fadeDuration;
        
        public GameObject revealAdditionParticle;

        [Space(10f)]
        public GameObject moveGrandParticle;
        public GameObject moveMajorParticle;
        public GameObject moveMinorParticle;
        public GameObject moveMiniParticle;

        /// <summary>
        /// FIFO queue of revealed collectables: filled by CollectableRespond after its one-second
        /// delay and consumed from index 0 by ShowCollectableAtProgressionBar, so a reveal must be
        /// queued before the bar asks for it.
        /// </summary>
        private List<GameObject> clickedCollectable;
        
        protected override void ResetSelectionObject()
        {
            base.ResetSelectionObject();

            // A fresh list drops any collectables still queued from the previous round; the
            // Animators are switched off so tiles stay still until ClickableRespond turns them on.
            clickedCollectable = new List<GameObject>();
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i].clickable.GetComponent<Animator>().enabled = false;
            }
        }

        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(1, 0, 2);
        }

        protected override void ClickableRespond(GameObject clickable)
        {
            CommonFunction.TweenAlpha(clickable.GetComponent<Image>(), 1f, 0f, 1f, 0.5f);
            clickable.GetComponent<Animator>().enabled = true;
        }

        protected override void CollectableRespond(GameObject collectable)
        {
            // The collectable only appears and joins the queue after one second.
            LeanTween.delayedCall(gameObject, 1f, () =>
            {
                collectable.SetActive(true);
                clickedCollectable.Add(collectable);
            });
        }
        
        protected override void EffectRespond(GameObject effect)
        {
            LeanTween.delayedCall(gameObject, 0.5f, () =>
            {
                effect.SetActive(true);
            });
        }
        
        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            // The clone is parented under the original and zeroed there, so it sits exactly on the
            // original's spot. Reparenting to the bar slot with world position kept leaves its
            // localPosition equal to the offset from the slot, which the tween below brings down
            // to zero.
            GameObject cloneObject = Instantiate(clickedCollectable[0]);
            cloneObject.transform.SetParent(clickedCollectable[0].transform, true);
            cloneObject.transform.localScale = Vector3.one;
            cloneObject.transform.localPosition = Vector3.zero;
            cloneObject.transform.SetParent(collectable.transform, true);
            clickedCollectable[0].SetActive(false);
            clickedCollectable.RemoveAt(0);

            GameObject particleToGenerate = null;
            // The particle trail is chosen by the sprite name of the flying clone.
            switch (cloneObject.GetComponent<Image>().sprite.name)
            {
                case "resultbar_grand":
                    particleToGenerate = moveGrandParticle;
                    break;
                case "resultbar_major":
                    particleToGenerate = moveMajorParticle;
                    break;
                case "resultbar_minor":
                    particleToGenerate = moveMinorParticle;
                    break;
                case "resultbar_mini":
                    particleToGenerate = moveMiniParticle;
                    break;
            }
            GameObject particle = Instantiate(particleToGenerate);
            particle.transform.parent = cloneObject.transform;
            particle.transform.localPosition = Vector3.zero;
            particle.transform.localScale = Vector3.one;
            particle.GetComponentInChildren<ParticleSystem>().Play();
            // The particle is a child of the clone, so it follows the flight and is removed after
            // five seconds.
            Destroy(particle, 5f);

            // Zero tangents at both ends give an ease-in-out from 0 to 1.
            AnimationCurve curve = new AnimationCurve();
            curve.AddKey(new Keyframe(0f, 0f, 0f, 0f));
            curve.AddKey(new Keyframe(1f, 1f, 0f, 0f));

            Vector3 startPos = cloneObject.transform.localPosition;
            Vector3 startScale = cloneObject.transform.localScale;
            Vector3 startRot = cloneObject.transform.localRotation.eulerAngles;
            
            LeanTween.value(cloneObject, 0f, 1f, 1f).setOnUpdate((float t) =>
            {
                float progress = curve.Evaluate(t);
                // Each value shrinks linearly with progress: a start offset of (200, -50, 0) is
                // (100, -25, 0) at progress 0.5 and zero at 1. Scale ends at half and rotation at
                // zero.
                cloneObject.transform.localPosition = startPos - startPos * progress;
                
                cloneObject.transform.localScale = startScale - startScale * progress * 0.5f;
                
                cloneObject.transform.localRotation = Quaternion.Euler(startRot - startRot * progress);
            }).setOnComplete(() =>
            {
                // The clone is made invisible at once, since the bar slot is already fading in
                // beneath it, and is destroyed five seconds later.
                cloneObject.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
                Destroy(cloneObject, 5f);
            });
            
            collectable.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            collectable.SetActive(true);
            CommonFunction.TweenAlpha(collectable.GetComponent<Image>(), 0f, 1f, 0.4f, 1f);
        }

        protected override GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position)
        {
            var effect = base.ShowEffectAtProgressionBar(effectPrefab, position);
            effect.transform.localScale = Vector3.one;
            return effect;
        }

        protected override void DoJackpotWinHandler()
        {
            // The exit callback is registered before the animation starts so that it is in place
            // when the animation ends. It hides the game, restores default audio, adds the win to
            // the total and switches the mode from JACKPOT to NORMAL.
            jackpotAnimation.GetComponent<Room1800JackpotWinAnimation>().SetCallBackOnExit(() =>
            {
                jackpotGame.SetActive(false);
                jackpotBackground.SetActive(false);
                audioManager.EnterDefault();
                SM_PlayControllerManager.Instance.UpdateTotalWinTxt(jackpotWinAmount);
                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.JACKPOT, SlotMachineCore.GameMode.NORMAL);
            });

            jackpotAnimation.GetComponent<Room1800JackpotWinAnimation>().ActivateJackpotAnimation(jackpotType, jackpotWinAmount, onCompleteAction);
        }
    }
}
