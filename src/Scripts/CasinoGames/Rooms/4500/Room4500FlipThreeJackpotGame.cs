/*
 * A jackpot pick game in which each selection holder slides across the screen in an endless loop
 * until the player clicks it. InitializeJackpot exits at once when there is no jackpot; otherwise
 * it resets the holders, starts their movement, fades the canvas in and prepares the game. Each
 * accepted click picks a collectable type from jackpotHandler, reveals that holder's collectable
 * and effect, hides its clickable, respawns the holder after 1.5 seconds and updates the
 * progression bar. ShowCollectableAtProgressionBar consumes revealed collectables oldest-first and
 * flies a particle from each one into its bar slot. clickedCollectable is created only in
 * ResetCollectable, so a reset must run before any collectable is revealed.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using ValbeTia.Utils;
using UnityEngine;
using UnityEngine.UI;
using Random= UnityEngine.Random;

namespace ValbeTia.SlotMachine.Game
{
    public class Room4500FlipThreeJackpotGame : FlipThreeJackpotGame
    {
        /// <summary>
        /// The English and Chinese sprite sets are the candidates ChangeLanguage picks between for
        /// collectableSprite.
        /// </summary>
        [Header("Customization")] public CollectableSprite chineseCollectableSprite;
        public CollectableSprite englishCollectableSprite;
        [Space(10)] public CollectableSprite effectSprite;
        public GameObject[] continueButton;
        /// <summary>
        /// Queue of revealed collectables: CollectableRespond appends to it and
        /// ShowCollectableAtProgressionBar takes and removes element 0.
        /// </summary>
        List<GameObject> clickedCollectable;
        /// <summary>
        /// Index of the most recent click; its parity sets the clone's move direction, -900 for
        /// even and 900 for odd.
        /// </summary>
        public int selectedIndex = 0;
        public GameObject bubblePrefab;

        /// <summary>
        /// Only the x of destinationPos is used, as a local x tween target; originalPos is filled
        /// in Awake, so both arrays need at least selectionHolder.Length entries.
        /// </summary>
        public Vector3[] destinationPos;
        public Vector3[] originalPos;

        public float delayMovingProgress = 1.5f;
        public float clickDelayTime = 0.5f;
        /// <summary>
        /// Debounce flag, set on an accepted click and cleared clickDelayTime seconds later.
        /// </summary>
        bool counterClick;

        public AudioClip revealCollectableSfx;
        public GameObject revealAdditionParticle;
        [Space(10)] public GameObject moveGrandParticle;
        public GameObject moveMajorParticle;
        public GameObject moveMinorParticle;
        public GameObject moveMiniParticle;

        private Vector3 startPos;
        private Vector3 startScale;
        private Vector3 startRot;

        private int localIndex = 0;
        private int actionIndex = 0;
        /// <summary>
        /// Type picked by the latest click, read later to choose the particle prefab.
        /// </summary>
        private JackpotGameManagerV2.CollectableType currentType;


        [SerializeField] private GameObject collectableTextParentObject;

        [SerializeField] private GameObject[] collectableText;

        protected override void Awake()
        {
            base.Awake();

            // The canvas starts invisible and is faded in by InitializeJackpot.
            base.GetComponent<CanvasGroup>().alpha = 0;
            for (int i = 0; i < selectionHolder.Length; i++)
            {
                // World positions are captured once here and used as the snap-back point for every
                // loop and respawn.
                originalPos[i] = selectionHolder[i].transform.position;
            }
        }

        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction)
        {
            // With no jackpot or no win, the callback runs immediately so the caller is not left
            // waiting.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            HelpManagerV3.GetInstance().Show(6);

            for (int i = 0; i < selectionHolder.Length; i++)
            {
                // Cancelling first stops an older loop's completion handler from snapping the
                // holder back again.
                LeanTween.cancel(selectionHolder[i]);
                selectionHolder[i].transform.position = originalPos[i];
                
                // The int overload of Random.Range gives 10 to 19 seconds, so holders loop at
                // different speeds.
                EnableFishMove(selectionHolder[i], i, UnityEngine.Random.Range(10, 20), true);
            }

            if (jackpotIntroSfx != null)
            {
                audioManager.PlaySfx(jackpotIntroSfx);
            }

            jackpotBackground.SetActive(true);
            jackpotGame.SetActive(true);
            
            base.gameObject.GetComponent<CanvasGroup>().alpha = 0;
            // The fade runs from 0 to 1 over one second and is bound to jackpotGame, so cancelling
            // that object's tweens also stops it.
            LeanTween.value(jackpotGame, 0, 1, 1).setOnUpdate(alpha =>
            {
                base.gameObject.GetComponent<CanvasGroup>().alpha = alpha;
            });
            
            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;
            this.onCompleteAction = onFinishedAction;

            PrepareJackpotGame(jackpotType);
            PlayJackpotBGM();
        }
        
        /// <summary>
        /// Tweens the local x toward destinationPos[i]. With checker set, completion snaps the
        /// object back to originalPos and recurses with the same duration, so the loop only ends
        /// through LeanTween.cancel on the object.
        /// </summary>
        private void EnableFishMove(GameObject _fish,int i,float _time, bool checker = false)
        {
            LeanTween.moveLocalX(_fish, destinationPos[i].x, _time).setOnComplete(() =>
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
            // The delay is bound to the holder, so a LeanTween.cancel on it within 1.5 seconds
            // drops the respawn.
            LeanTween.delayedCall(selectionHolder[i], 1.5f, () =>
            {
                selectionHolder[i].SetActive(false);
                selectionHolder[i].transform.position = originalPos[i];
                // Restores the clickable, which ClickableRespond hid, then restarts the loop with
                // a new random duration.
                selection[i].clickable.SetActive(true);
                selectionHolder[i].SetActive(true);
                
                EnableFishMove(selectionHolder[i], i, UnityEngine.Random.Range(10,20), true);
                selection[i].hasClicked = false;
                
                // Listeners are re-added here because the click removed them.
                ResetSelectionObject();
            });
        }

        protected override void ResetSelectionObject()
        {
            AddClickListener();
        }

        // Change the selectionHolder children index based on the game planning
        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(0, 2, 1);
        }

        protected override void SetupSelection(int clickableIndex = -1, int collectableIndex = -1, int effectIndex = -1)
        {
            // A fresh array is built on every call. An index that is negative or not below the
            // child count leaves that field null, which is why the click handler null-checks
            // collectable and effect.
            selection = new GameSpaceObject[selectionHolder.Length];
            for (int i = 0; i < selection.Length; i++)
            {
                int childCountHolder = selectionHolder[i].transform.childCount;

                selection[i] = new GameSpaceObject();

                if (clickableIndex >= 0 && clickableIndex < childCountHolder)
                    selection[i].clickable = selectionHolder[i].transform.GetChild(clickableIndex).gameObject;

                if (collectableIndex >= 0 && collectableIndex < childCountHolder)
                    selection[i].collectable = selectionHolder[i].transform.GetChild(collectableIndex).gameObject;

                if (effectIndex >= 0 && effectIndex < childCountHolder)
                    selection[i].effect = selectionHolder[i].transform.GetChild(effectIndex).gameObject;
            }
        }

        protected override void OnClickSelectionRespond(int index)
        {
            // Example with clickDelayTime 0.5: the first click is accepted and any click within
            // the next half second is ignored.
            if (disableClick || counterClick)
                return;

            LeanTween.delayedCall(gameObject, clickDelayTime, () =>
            {
                counterClick = false;
            });
            counterClick = true;
            
            // Stops the looping move so the holder stays where it was clicked until ResetFish
            // restarts it.
            LeanTween.cancel(selectionHolder[index]);
            selectedIndex = index;
            selection[index].hasClicked = true;

            // The counter is pre-incremented: with totalClickNeeded 3, the third click still runs
            // in full and sets disableClick, and later clicks return early.
            disableClick = ++clickCounter >= jackpotHandler.totalClickNeeded;

            selection[index].buttonComponent.onClick.RemoveAllListeners();

            // The int result is cast to CollectableType and kept in currentType for
            // ShowCollectableAtProgressionBar.
            var currentJackpotType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
            currentType = currentJackpotType;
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

            UpdateProgressionBar(currentJackpotType);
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
            # region Animation
            
            // Alpha zero hides the bar icon until TweenAlpha fades it in.
            collectable.GetComponent<Image>().color = new Color(255,255,255,0);

            // Clones the oldest queued collectable, matching the order in which they were
            // revealed.
            GameObject clone = Instantiate(clickedCollectable[0]);
            float XPosition = 900;
            if (selectedIndex % 2 == 0)
            {
                XPosition = -XPosition;
            }
            LeanTween.moveLocalX(clone, XPosition, 15);
            // The clone is parented under the source and zeroed, so it sits exactly on the source
            // with unit scale. Reparenting with worldPositionStays then expresses that spot in the
            // bar icon's local space.
            clone.transform.SetParent(clickedCollectable[0].transform, true);
            Vector3 direction = (clone.transform.position - clickedCollectable[0].transform.position).normalized;
            Debug.LogWarning("Position : " + clone.transform.localPosition + "/" + clickedCollectable[0].transform.localPosition);
            Debug.LogWarning(direction);
            clone.transform.localScale = Vector3.one;
            clone.transform.localPosition = Vector3.zero;
            clone.transform.SetParent(collectable.transform, true);
            
            // Hides the revealed collectable and dequeues it.
            clickedCollectable[0].SetActive(false);
            clickedCollectable.RemoveAt(0);

            // Two keys with flat tangents give a 0-to-1 ease in and ease out.
            AnimationCurve curve = new AnimationCurve();
            curve.AddKey(new Keyframe(0f, 0f, 0f, 0f));
            curve.AddKey(new Keyframe(1f, 1f, 0f, 0f));
            
            GameObject particlePrefab = null;
            // A type outside these four cases leaves particlePrefab null.
            switch (currentType)
            {
                case JackpotGameManagerV2.CollectableType.Grand:
                    particlePrefab = moveGrandParticle;
                    break;
                case JackpotGameManagerV2.CollectableType.Major:
                    particlePrefab = moveMajorParticle;
                    break;
                case JackpotGameManagerV2.CollectableType.Minor:
                    particlePrefab = moveMinorParticle;
                    break;
                case JackpotGameManagerV2.CollectableType.Mini:
                    particlePrefab = moveMiniParticle;
                    break;
            }
            
            GameObject particle = Instantiate(particlePrefab);
            particle.transform.parent = collectable.transform;
            particle.transform.localScale = Vector3.one;
            // The particle starts where the source collectable was, relative to the bar icon.
            particle.transform.localPosition = clone.transform.localPosition;
            Destroy(clone);
            
            Vector3 particleStartPos = startPos = particle.transform.localPosition;
            Vector3 particleStartScale = startScale = particle.transform.localScale;
            Vector3 particleStartRot = startRot = particle.transform.localRotation.eulerAngles;
            
            LeanTween.delayedCall(particle, delayMovingProgress, () =>
            {
                particle.GetComponentInChildren<ParticleSystem>().Play();
                LeanTween.value(particle, 0f, 1f, 1f).setOnUpdate((float t) =>
                    {
                        float currentValue = (curve.Evaluate(t));
                        // Position scales by (1 - c) toward the icon's local origin; a start of
                        // (200,-50,0) is (100,-25,0) at c = 0.5. Scale shrinks to 90% and rotation
                        // unwinds to zero.
                        particle.transform.localPosition = particleStartPos - (particleStartPos * currentValue);
                        particle.transform.localScale = particleStartScale - (particleStartScale * currentValue * 0.1f);
                        particle.transform.localRotation = Quaternion.Euler(particleStartRot-(particleStartRot*currentValue));
                    })
                    .setOnComplete(() =>
                    {
                        Destroy(particle); //This should be created instance then this will be destroyed
                    });
                
                // Fades the icon's Image from 0 to 1; the callback plays revealCollectableSfx when
                // one is assigned.
                CommonFunction.TweenAlpha(collectable.GetComponent<Image>(), 0, 1, 0.4f,1.6f, () =>
                {
                    if (revealCollectableSfx != null)
                    {
                        audioManager.PlaySfx(revealCollectableSfx);
                    }
                });
                
            });
            
            // Activated now but still invisible, because its alpha stays zero until the delayed
            // fade.
            collectable.SetActive(true);
            
            #endregion
        }

        protected override GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position)
        {
            // A null prefab returns null before the base call.
            if (effectPrefab == null) return null;

            GameObject result = base.ShowEffectAtProgressionBar(effectPrefab, position);

            // Shrinks the effect to 0.15 in x and y and keeps z at 1.
            result.transform.localScale = new Vector3(0.15f, 0.15f, 1);

            return result;
        }

        public override void ChangeLanguage(LanguageData data)
        {
            base.ChangeLanguage(data);

            CollectableSprite sprite = null;

            // Any locale other than EN or CN leaves collectableSprite null.
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    sprite = englishCollectableSprite;
                    break;
                case LocaleCode.CN:
                    sprite = chineseCollectableSprite;
                    break;
            }

            collectableSprite = sprite;
        }

        protected override void ResetGame()
        {
            base.ResetGame();
            // Runs after the base reset so the selection objects are restored last.
            ResetCollectable();
        }

        private void ResetCollectable()
        {
            // Every selection needs its clickable, collectable and effect set, so with indices 0,
            // 2 and 1 each holder needs at least three children.
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i].clickable.SetActive(true);
                selection[i].collectable.SetActive(false);
                selection[i].hasClicked = false;
                selection[i].effect.SetActive(false);
            }

            // A new list drops any revealed collectables not yet moved to the bar.
            clickedCollectable = new List<GameObject>();
        }
    }
}
