/*
 * Customizes the base jackpot pick game for this room: an instruction popup that is turned on at
 * wake-up and closed through the continue buttons, animations for each picked clickable,
 * collectable and effect, and the flight of each revealed collectable onto the progression bar.
 * CollectableRespond queues every revealed collectable in clickedCollectable, and
 * ShowCollectableAtProgressionBar takes them from the front, so reveals and bar moves pair up
 * first-in, first-out. ResetSelectionObject creates the empty queue, so it has to run before the
 * first reveal. On a jackpot win, DoJackpotWinHandler registers the exit cleanup on the win
 * animation before starting it.
 */
using UnityEngine;
using System.Collections.Generic;
using ValbeTia.Utils;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine.Game
{
    public class Room1700FlipThreeJackpotGame : FlipThreeJackpotGame
    {

        [Header("Customization")]
        public GameObject popUpObject;
        public GameObject[] continueButton;
        [Space(10)]
        public float fadeDelayTime;
        public float fadeDuration;
        /// <summary>
        /// Particle prefab that EffectRespond spawns at each revealed effect.
        /// </summary>
        public GameObject revealAdditionParticle;
        
        [Space(10)]
        public GameObject moveGrandParticle;
        public GameObject moveMajorParticle;
        public GameObject moveMinorParticle;
        public GameObject moveMiniParticle;

        /// <summary>
        /// Revealed collectables waiting to be moved to the progression bar, oldest first; created
        /// empty by ResetSelectionObject and appended to by CollectableRespond.
        /// </summary>
        private List<GameObject> clickedCollectable;

        protected override void Awake()
        {
            base.Awake();
            // Each continue button closes the instruction popup, so the popup stays up from
            // wake-up until one of them is clicked.
            foreach (GameObject cbutton in continueButton)
            {
                cbutton.GetComponent<tk2dUIItem>().OnClick += CloseInstructionPopup;
            }
            popUpObject.SetActive(true);
        }

        private void CloseInstructionPopup()
        {
            // The popup object is not deactivated here; closing only plays the Animator state
            // named Room1700_JackpotPopup.
            popUpObject.GetComponent<Animator>().Play("Room1700_JackpotPopup");
        }

        protected override void ResetSelectionObject()
        {
            base.ResetSelectionObject();
            // A new list drops any collectables still queued from an earlier round.
            clickedCollectable = new List<GameObject>();
            // Clickable animators stay off until ClickableRespond turns one on, so only picked
            // items animate.
            for (int i = 0; i < selection.Length; ++i)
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
            // Starts an alpha tween from 1 to 0 on the clickable's UI Image through the TweenAlpha
            // extension, then turns on the Animator that ResetSelectionObject turned off.
            clickable.GetComponent<UnityEngine.UI.Image>().TweenAlpha(1, 0, 1, 0.5f);
            clickable.GetComponent<Animator>().enabled = true;
        }

        protected override void CollectableRespond(GameObject collectable)
        {
            // The collectable is shown at once and queued, and ShowCollectableAtProgressionBar
            // later takes it from the front of the queue.
            collectable.SetActive(true);
            clickedCollectable.Add(collectable);
        }

        protected override void EffectRespond(GameObject effect)
        {
            // Everything waits 0.5 s on a delayed call tied to this game object; the reveal
            // particle is then placed at the effect's world position under this object and
            // destroyed after 5 s.
            LeanTween.delayedCall(gameObject, 0.5f, () =>
            {
                effect.SetActive(true);
                var par = Instantiate(revealAdditionParticle);
                par.transform.parent = gameObject.transform;
                par.transform.position = effect.transform.position;
                par.transform.localScale = Vector3.one;
                par.GetComponentInChildren<ParticleSystem>().Play();
                Destroy(par, 5);
            });
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            // Requires at least one queued collectable and takes the oldest. The clone is first
            // parented to it with zero offset and unit scale so it sits exactly on it, then
            // re-parented under the bar slot while keeping its world position, so its local
            // position becomes its offset from the slot.
            var cloneObject = Instantiate(clickedCollectable[0]);
            cloneObject.transform.SetParent(clickedCollectable[0].transform, true);
            cloneObject.transform.localScale = Vector3.one;
            cloneObject.transform.localPosition = Vector3.zero;
            cloneObject.transform.SetParent(collectable.transform, true);
            // The original is hidden and dequeued, so only the clone makes the flight.
            clickedCollectable[0].SetActive(false);
            clickedCollectable.RemoveAt(0);
            GameObject particle = null;
            // The clone's sprite name picks the tier particle; for example, resultbar_major picks
            // moveMajorParticle.
            switch (cloneObject.GetComponent<UnityEngine.UI.Image>().sprite.name)
            {
                case "resultbar_grand":
                    particle = moveGrandParticle;
                    break;
                case "resultbar_major":
                    particle = moveMajorParticle;
                    break;
                case "resultbar_minor":
                    particle = moveMinorParticle;
                    break;
                case "resultbar_mini":
                    particle = moveMiniParticle;
                    break;
            }

            var par = Instantiate(particle);
            par.transform.parent = cloneObject.transform;
            par.transform.localPosition = Vector3.zero;
            par.transform.localScale = Vector3.one;
            par.GetComponentInChildren<ParticleSystem>().Play();
            Destroy(par, 5);
            
            // Keys at (0,0) and (1,1) with flat tangents give an ease-in-out from 0 to 1, and at t
            // = 0.5 the curve returns 0.5.
            AnimationCurve curve = new AnimationCurve();
            curve.AddKey(new Keyframe(0, 0, 0, 0));
            curve.AddKey(new Keyframe(1, 1, 0, 0));

            Vector3 startPos = cloneObject.transform.localPosition;
            Vector3 startScale = cloneObject.transform.localScale;
            Vector3 startRot = cloneObject.transform.localRotation.eulerAngles;
            // Over 1 s, position and rotation are scaled by (1 - amp) toward the slot origin and
            // zero rotation, while scale only drops to half. For example, startPos (2, 0, 0) and
            // scale 1 give position (1, 0, 0) and scale 0.75 at t = 0.5.
            LeanTween.value(cloneObject, 0, 1, 1)
                     .setOnUpdate((float t) =>
                     {

                         float amp = curve.Evaluate(t);

                         cloneObject.transform.localPosition = startPos - (startPos * amp);
                         cloneObject.transform.localScale = startScale - (startScale * amp * 0.5f);
                         cloneObject.transform.localRotation = Quaternion.Euler(startRot - (startRot * amp));


                     }).setOnComplete(() =>
                     {
                         // At the end the clone becomes fully transparent and is destroyed 5 s
                         // later.
                         cloneObject.GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0);
                         Destroy(cloneObject, 5);
                     });
            // The slot's own image is made transparent, activated, and then tweened back up to
            // alpha 1, so it takes the clone's place.
            collectable.GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0);
            collectable.SetActive(true);
            collectable.GetComponent<UnityEngine.UI.Image>().TweenAlpha(0, 1, 0.4f, 1.6f);
        }

        protected override GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position)
        {
            var evt = base.ShowEffectAtProgressionBar(effectPrefab, position);
            // Forces unit scale on the effect returned by the base version before handing it back.
            evt.transform.localScale = Vector3.one;
            return evt;
        }

        protected override void DoJackpotWinHandler()
        {
            // The exit callback is set before the animation starts. It hides the jackpot game and
            // background, returns the audio to its default state, passes jackpotWinAmount to
            // UpdateTotalWinTxt, and raises the mode change from JACKPOT to NORMAL.
            jackpotAnimation.GetComponent<Room1700JackpotWinAnimation>().SetCallBackOnExit(() =>
            {
                jackpotGame.SetActive(false);
                jackpotBackground.SetActive(false);
                audioManager.EnterDefault();
                SM_PlayControllerManager.Instance.UpdateTotalWinTxt(jackpotWinAmount);

                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.JACKPOT, SlotMachineCore.GameMode.NORMAL);
            });
            // onCompleteAction is given to the animation separately from the exit callback above.
            jackpotAnimation.GetComponent<Room1700JackpotWinAnimation>().ActivateJackpotAnimation(
                jackpotType,
                jackpotWinAmount,
                onCompleteAction);
        }

    }
}
