/*
 * Runs a pick game in which each selection holder drifts sideways in an endless loop until it is
 * clicked. A click stops that holder, reveals its collectable and effect, hides its clickable,
 * asks the jackpot handler for a collectable type and passes it to the progress bar; the holder
 * respawns at its start point shortly after. Revealed collectables wait in clickedCollectable in
 * click order. ShowCollectableAtProgressionBar always takes the oldest one, floats a clone of it
 * away, then shrinks the clone into the progress slot. In this class clickedCollectable is
 * assigned only in ResetCollectable, so CollectableRespond relies on ResetGame having run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room3400FlipThreeJackpotGame : FlipThreeJackpotGame
    {
        /// <summary>
        /// Per-holder targets, indexed like selectionHolder; only x is used, as a local x target
        /// for the drift tween.
        /// </summary>
        public Vector3[] destinationPos;
        /// <summary>
        /// Filled in Awake with world positions, so it must already be at least as long as
        /// selectionHolder.
        /// </summary>
        public Vector3[] originalPos;
        public GameObject pawObj;
        
        [Header("Customization")]
        public CollectableSprite chineseCollectableSprite;
        public CollectableSprite englishCollectableSprite;
        
        [Space(10)]
        public CollectableSprite effectSprite;

        public GameObject[] continueButton;
        /// <summary>
        /// Used as a first-in, first-out queue: CollectableRespond appends and
        /// ShowCollectableAtProgressionBar consumes index 0.
        /// </summary>
        List<GameObject> clickedCollectable;

        public float delayMovingProgress = 1.5f;
        public float clickDelayTime = 0.5f;
        /// <summary>
        /// The parity of this index picks which side the floating clone drifts toward.
        /// </summary>
        public int selectedIndex;
        public GameObject bubblePrefab;

        /// <summary>
        /// Debounce flag that is true for clickDelayTime after each accepted click.
        /// </summary>
        private bool counterClick;

        public AudioClip revealCollectableSfx;

        protected override void Awake()
        {
            base.Awake();
            // Starts hidden; InitializeJackpot fades the CanvasGroup back in.
            GetComponent<CanvasGroup>().alpha = 0;
            for (int i = 0; i < selectionHolder.Length; i++)
            {
                // Stores world positions, while the drift moves local x; every respawn writes
                // these world positions back.
                originalPos[i] = selectionHolder[i].transform.position;
            }
        }

        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction)
        {
            // With no jackpot the callback runs at once and nothing is shown or stored.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            HelpManagerV1
                .GetInstance()
                .Show(6, true);

            if (jackpotIntroSfx != null)
            {
                audioManager.PlaySfx(jackpotIntroSfx);
            }
            jackpotBackground.SetActive(true);
            jackpotGame.SetActive(true);
            gameObject.GetComponent<CanvasGroup>().alpha = 0f;
            LeanTween.value(jackpotGame, 0.0f, 1f, 1f).setOnUpdate((float alpha) => 
            {
                gameObject.GetComponent<CanvasGroup>().alpha = alpha;
            });
            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;
            onCompleteAction = onFinishedAction;
            PrepareJackpotGame(jackpotType);
            PlayJackpotBGM();

            // Stale tweens are cancelled first so loops from an earlier round don't stack.
            // Random.Range with int arguments returns 10 to 19, so each pass takes a whole number
            // of seconds.
            for (int i = 0; i < selectionHolder.Length; i++)
            {
                LeanTween.cancel(selectionHolder[i]);
                selectionHolder[i].transform.position = originalPos[i];
                EnableFishMove(selectionHolder[i], i, UnityEngine.Random.Range(10, 20), true);
            }
        }

        private void EnableFishMove(GameObject _fish, int i, float _time, bool checker = false)
        {
            // With checker true, each completed pass snaps the holder back to its origin and
            // starts again with the same duration, so it loops until LeanTween.cancel is called on
            // it. With checker false it makes a single pass.
            LeanTween.moveLocalX(_fish, destinationPos[i].x, _time).setOnComplete(delegate ()
            {
                if (checker)
                {
                    _fish.transform.position = originalPos[i];
                    EnableFishMove(_fish, i, _time, true);
                }
            }); 
        }

        private void ResetFish(int i)
        {
            // The timer is bound to the holder, after the click has already cancelled that
            // holder's tweens, so it survives until a later cancel on the same object, such as the
            // one in InitializeJackpot.
            LeanTween.delayedCall(selectionHolder[i], 1.5f, delegate() 
            {
                selectionHolder[i].SetActive(false);
                selectionHolder[i].transform.position = originalPos[i];
                // Brings back the clickable hidden by ClickableRespond so the holder can be picked
                // again.
                selection[i].clickable.SetActive(true);
                selectionHolder[i].SetActive(true);
                EnableFishMove(selectionHolder[i], i, UnityEngine.Random.Range(10, 20), true);
            });
        }

        protected override void ResetSelectionObject()
        {
            AddClickListener();
        }

        protected override void SetSelectionChildrenIndex()
        {
            // Child order per holder is clickable 0, effect 1, collectable 2.
            SetupSelection(0, 2, 1);
        }

        protected override void SetupSelection(int clickableIndex = -1, int collectableIndex = -1, int effectIndex = -1)
        {
            // A child index that is negative or past the child count leaves that field null, which
            // is why the click handler checks collectable and effect for null.
            selection = new GameSpaceObject[selectionHolder.Length];
            for (int i = 0; i < selection.Length; i++)
            {
                int k = selectionHolder[i].transform.childCount;
                selection[i] = new GameSpaceObject();
                if (clickableIndex >= 0 && clickableIndex < k)
                {
                    selection[i].clickable = selectionHolder[i].transform.GetChild(clickableIndex).gameObject;
                }
                if (collectableIndex >= 0 && collectableIndex < k)
                {
                    selection[i].collectable = selectionHolder[i].transform.GetChild(collectableIndex).gameObject;
                }
                if (effectIndex >= 0 && effectIndex < k)
                {
                    selection[i].effect = selectionHolder[i].transform.GetChild(effectIndex).gameObject;
                }
            }
        }

        protected override void OnClickSelectionRespond(int index)
        {
            // Ignores clicks once enough picks are made or while the debounce is active.
            if (disableClick || counterClick)
            {
                return;
            }

            // With clickDelayTime 0.5, a second click within half a second of an accepted one is
            // dropped.
            LeanTween.delayedCall(gameObject, clickDelayTime, delegate ()
            {
                counterClick = false;
            });
            counterClick = true;

            LeanTween.cancel(selectionHolder[index]);

            selectedIndex = index;

            // The paw lines up with the clicked holder's x and keeps its own y, with z fixed at
            // -3.
            pawObj.transform.localPosition = new Vector3(selectionHolder[index].transform.localPosition.x, pawObj.transform.localPosition.y, -3f);
            pawObj.SetActive(true);

            // Pre-increment counts this click. With totalClickNeeded 3, the third click sets
            // disableClick and blocks all later ones.
            disableClick = ++clickCounter >= jackpotHandler.totalClickNeeded;
            int random = jackpotHandler.PickOneFromTheGame();
            // The handler's integer pick is cast directly to the collectable enum.
            JackpotGameManagerV2.CollectableType collectable = (JackpotGameManagerV2.CollectableType)random;
            if (selection[index].collectable != null)
            {
                CollectableRespond(selection[index].collectable);
            }
            if (selection[index].effect != null)
            {
                EffectRespond(selection[index].effect);
            }
            ClickableRespond(selection[index].clickable);
            if (onClickClickableSfx != null)
            {
                audioManager.PlaySfx(onClickClickableSfx);
            }

            ResetFish(index);

            UpdateProgressionBar(collectable);
        }

        protected override void ClickableRespond(GameObject clickable)
        {
            clickable.SetActive(false);
        }

        protected override void EffectRespond(GameObject effect)
        {
            effect.SetActive(true);
        }

        protected override void CollectableRespond(GameObject collectable)
        {
            collectable.SetActive(true);
            clickedCollectable.Add(collectable);
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            // An alpha of 0 hides the slot image until the delayed reveal below fades it back in.
            collectable.GetComponent<Image>().color = new Color(255.0f, 255.0f, 255.0f, 0.0f);

            // Clones the oldest revealed collectable, which need not be the one just clicked if
            // reveals overlap.
            GameObject cloneObject = GameObject.Instantiate(clickedCollectable[0]);

            float endPositionX = 900;

            // Even holder indices send the clone to x -900, odd ones to +900, over 15 seconds. For
            // example, index 2 goes to -900.
            if (selectedIndex % 2 == 0)
            {
                endPositionX = -endPositionX;
            }

            LeanTween.moveLocalX(cloneObject, endPositionX, 15.0f);

            GameObject bubbleObject = GameObject.Instantiate(bubblePrefab);
            bubbleObject.transform.SetParent(cloneObject.transform, true);
            bubbleObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            bubbleObject.transform.localPosition = Vector3.zero;

            // Parenting to the source at zero local position places the clone exactly over it.
            // Reparenting with world position kept then turns its localPosition into an offset
            // from the slot.
            cloneObject.transform.SetParent(clickedCollectable[0].transform, true);
            cloneObject.transform.localScale = Vector3.one;
            cloneObject.transform.localPosition = Vector3.zero;

            cloneObject.transform.SetParent(collectable.transform, true);
            // The paw's x scale follows the sign of that offset.
            if (cloneObject.transform.localPosition.x > 0)
            {
                pawObj.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else
            {
                pawObj.transform.localScale = new Vector3(-1f, 1f, 1f);
            }

            // Hides the source and removes it from the queue so the next call takes the following
            // reveal.
            clickedCollectable[0].SetActive(false);
            clickedCollectable.RemoveAt(0);

            // Both keys have zero tangents, giving an ease-in-out curve from 0 to 1.
            AnimationCurve curve = new AnimationCurve();
            curve.AddKey(new Keyframe(0.0f, 0.0f, 0.0f, 0.0f));
            curve.AddKey(new Keyframe(1.0f, 1.0f, 0.0f, 0.0f));

            Vector3 startPos = cloneObject.transform.localPosition;
            Vector3 startScale = cloneObject.transform.localScale;
            Vector3 startRot = cloneObject.transform.localRotation.eulerAngles;

            // After delayMovingProgress the 15-second drift is cancelled and the clone flies into
            // the slot.
            LeanTween.delayedCall(cloneObject, delayMovingProgress, delegate ()
            {
                bubbleObject.SetActive(true);

                LeanTween.cancel(cloneObject);
                LeanTween.value(cloneObject, 0.0f, 1f, 1.0f)
                .setOnUpdate((float t) =>
                {
                    float value = curve.Evaluate(t);
                    // Position moves to the slot origin, scale to half and rotation to zero. With
                    // startPos (400,0,0) and a curve value of 0.5, the clone sits at (200,0,0).
                    cloneObject.transform.localPosition = startPos - startPos * value;
                    cloneObject.transform.localScale = startScale - (startScale * value * 0.5f);
                    cloneObject.transform.localRotation = Quaternion.Euler(startRot - startRot * value);
                });

                // This 1.6-second fade outlasts the 1-second move. The clone and bubble are
                // destroyed when it ends.
                LeanTween.value(cloneObject, 1.0f, 0.0f, 1.6f)
                .setOnUpdate((float a) =>
                {
                    cloneObject.GetComponent<CanvasGroup>().alpha = a;
                })
                .setOnComplete(delegate ()
                {
                    Destroy(cloneObject);
                    Destroy(bubbleObject);
                });

                // Restores the hidden slot image's alpha and plays the reveal sound in the
                // completion callback.
                CommonFunction.TweenAlpha(collectable.GetComponent<Image>(), 0.0f, 1.0f, 0.4f, 1.6f, delegate
                {
                    if (revealCollectableSfx != null)
                    {
                        audioManager.PlaySfx(revealCollectableSfx);
                    }
                });

                pawObj.SetActive(false);
            });

            // The slot is active at once but stays transparent until the reveal tween runs.
            collectable.SetActive(true);
        }

        protected override GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position)
        {
            // A null prefab returns null without calling the base method.
            if (effectPrefab == null)
            {
                return null;
            }

            GameObject tempEffect = base.ShowEffectAtProgressionBar(effectPrefab, position);
            tempEffect.transform.localScale = new Vector3(0.15f, 0.15f, 1f);


            return tempEffect;
        }

        public override void ChangeLanguage(LanguageData data)
        {
            base.ChangeLanguage(data);
            CollectableSprite collectableSprite = null;
            // Locales other than EN and CN leave collectableSprite null.
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    collectableSprite = englishCollectableSprite;
                    break;
                case LocaleCode.CN:
                    collectableSprite = chineseCollectableSprite;
                    break;
            }
            this.collectableSprite = collectableSprite;
        }

        protected override void ResetGame()
        {
            base.ResetGame();
            ResetCollectable();
        }

        private void ResetCollectable()
        {
            // Returns every selection to its unpicked state: clickable shown, collectable and
            // effect hidden.
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i].clickable.SetActive(true);
                selection[i].collectable.SetActive(false);
                selection[i].hasClicked = false;
                selection[i].effect.SetActive(false);
            }

            // A fresh list drops any collectables still queued from the previous round.
            clickedCollectable = new List<GameObject>();
        }
    }
}
