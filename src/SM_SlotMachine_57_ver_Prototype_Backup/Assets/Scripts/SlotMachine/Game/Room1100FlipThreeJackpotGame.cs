/*
 * Runs a pick-a-box jackpot round. InitializeJackpot resets all state through PrepareJackpotGame,
 * which builds a fresh JackpotHandler. It then binds each box's button to RevealASelection with
 * that box's index and fades the game in. Each click takes the next result from the handler, then
 * chains timed LeanTween calls: effect and gem at 1 s, box fade-out and progress medal at 2 s,
 * then the VerifyIfWinJackpotGame coroutine. On a win, clicks are blocked and a bell loop plays.
 * DoJackpotWinHandler then hands off to JackpotWinAnimationRoom1100, whose exit callback hides the
 * game. selectionObjects, SelectionEffectObj, SelectionShadowObj and gemObj are read with the same
 * index, so each must be at least as long as selectionObjects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room1100FlipThreeJackpotGame : MonoBehaviour, ILanguageManager
    {
        [Serializable]
        public class Localization
        {
            [Header("Sprites")]
            public Sprite[] imageRecordBar;
            public Sprite[] imageGameTitle;

            [Header("Objects")]
            public GameObject recordBar;
            public GameObject gameTitle;
        }

        public AudioClip iceBreaksfx;
        public AudioClip revealIceBlockSfx;
        public AudioClip jackpotBgm;
        public GameObject jackpotBackground;
        public GameObject jackpotAnimation;

        [SerializeField]
        public GameObject jackpotGame;
        [SerializeField]
        protected GameObject disableIceBlockObject;

        [Header("JackpotGame")]
        [SerializeField]
        protected GameObject[] selectionObjects;

        [SerializeField]
        protected GameObject[] statusProgressObjects;

        [Header("Effect")]
        [SerializeField]
        protected ParticleSystem particle;

        /// <summary>
        /// One flag per box, sized in PrepareJackpotGame. A true entry makes RevealASelection
        /// ignore further clicks on that box.
        /// </summary>
        protected bool[] selectionClickedArray;
        /// <summary>
        /// Set once the click count reaches the handler's totalClickNeeded, or when a win is found.
        /// While true, every click is ignored.
        /// </summary>
        protected bool disableAllBlockClick = false;
        /// <summary>
        /// Latches the win path so it runs once, even when several verify coroutines from quick
        /// clicks all see isWin() as true.
        /// </summary>
        protected bool isTriggerJackpotAnimation = false;
        protected Action onCompleteAction;
        protected int jackpotType;
        protected long jackpotWinAmount;
        protected JackpotHandler jackpotHandler;
        protected SpriteUtility spriteUtil = new SpriteUtility();
        public AudioClip jackpotIntroSfx;
        [Header("Localization Parts")]
        public Localization locale;
        public GameObject[] SelectionEffectObj;
        public GameObject[] SelectionShadowObj;
        int my_clickCount = 0;
        public Sprite defaultBoxSprite;
        public Sprite[] gemTypeSprite;
        public Sprite[] highlightGemType;
        public GameObject[] gemObj;
        public GameObject[] imbueParticle;
        public GameObject ThisJackpotGameObject;
        protected GameAudioManager audioManager;

        public AudioClip winJackpot;

        /// <summary>
        /// Runs once on load. It hides the game and win animation, registers for language changes
        /// and resets the visuals, so nothing shows until InitializeJackpot is called.
        /// </summary>
        protected virtual void Awake()
        {
            audioManager = FindObjectOfType<GameAudioManager>();
            ThisJackpotGameObject.transform.localPosition = Vector3.zero;
            jackpotAnimation.SetActive(false);
            jackpotGame.SetActive(false);
            LanguageManager.Register(this);
            ResetProgress();
        }

        /// <summary>
        /// Must run before any click. RevealASelection reads selectionClickedArray and
        /// jackpotHandler, which are created here. A new handler also restarts the
        /// grand/major/minor/mini counters that pick the medal slots.
        /// </summary>
        protected virtual void PrepareJackpotGame(int jackpotType)
        {
            selectionClickedArray = new bool[selectionObjects.Length];
            disableAllBlockClick = false;
            isTriggerJackpotAnimation = false;
            my_clickCount = 0;
            disableIceBlockObject.SetActive(false);
            //Create Jackpot Game
            jackpotHandler = new JackpotHandler();
            jackpotHandler.Reset();
            jackpotHandler.GenerateGame(jackpotType, 12);

            ResetProgress();
        }

        /// <summary>
        /// Returns every box to the default sprite and every shadow to full opacity, and hides all
        /// medals, effects and gems. Hiding the gems also ends their FadeEffect loops, since that
        /// loop stops once its object is inactive.
        /// </summary>
        public void ResetProgress()
        {
            foreach (GameObject obj in selectionObjects)
            {
                obj.GetComponent<Image>().sprite = defaultBoxSprite;
                spriteUtil.SetTransparency(obj.GetComponent<Image>(), 1, 0);
            }

            foreach (GameObject obj in SelectionShadowObj)
            {
                spriteUtil.SetTransparency(obj.GetComponent<Image>(), 1, 0);
            }

            foreach (GameObject obj in statusProgressObjects)
            {
                ResetStatusSprite(obj);
            }

            foreach (GameObject obj in SelectionEffectObj)
            {
                obj.SetActive(false);
            }

            foreach (GameObject obj in gemObj)
            {
                obj.SetActive(false);
            }
        }

        /// <summary>
        /// PrepareJackpotGame runs before the fields are stored. onFinishedAction is kept and later
        /// passed to the win animation rather than invoked here.
        /// </summary>
        public virtual void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            audioManager.PlaySfx(jackpotIntroSfx);
            this.PrepareJackpotGame(jackpotType);
            this.audioManager.EnterJackpot();
            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;
            this.onCompleteAction = onFinishedAction;

            for (int i = 0; i < selectionObjects.Length; i++)
            {
                // Copies the loop variable so each listener captures its own index. Capturing i
                // directly would give every lambda the shared, final value of i.
                int index = i;
                // Clears listeners left from an earlier round, so a box never calls
                // RevealASelection twice per click.
                selectionObjects[index].GetComponent<Button>().onClick.RemoveAllListeners();
                selectionObjects[index].GetComponent<Button>().onClick.AddListener(() => RevealASelection(index));
            }

            FakeShrinkInJackpotBackground();
            jackpotBackground.SetActive(true);
            jackpotGame.SetActive(true);
        }

        /// <summary>
        /// Hides all gems first, which also stops their FadeEffect loops. The exit callback is
        /// registered before the animation is activated. On exit it hides the game and background,
        /// restores default audio and adds jackpotWinAmount to the total-win text.
        /// </summary>
        protected virtual void DoJackpotWinHandler()
        {
            foreach (GameObject obj in gemObj)
            {
                obj.SetActive(false);
            }

            JackpotWinAnimationRoom1100 winJackpotAnimation = jackpotAnimation.GetComponent<JackpotWinAnimationRoom1100>();
            winJackpotAnimation.SetCallBackOnExit(() =>
            {
                Debug.Log("Run the call back on exit");
                jackpotGame.SetActive(false);
                jackpotBackground.SetActive(false);
                audioManager.EnterDefault();
                SM_PlayControllerManager.Instance.UpdateTotalWinTxt(jackpotWinAmount);
            });
            winJackpotAnimation.ActivateJackpotAnimation(jackpotType, jackpotWinAmount, onCompleteAction);
        }

        /// <summary>
        /// Example timeline after a click at t=0: the sound and Openbox animation start at once,
        /// the effect, particle and gem appear at t=1, and the box, shadow and effect fade out at
        /// t=2. The medal reveal and the win check also start at t=2.
        /// </summary>
        protected virtual void RevealASelection(int index)
        {
            if (selectionClickedArray[index] || disableAllBlockClick)
                return;

            // Removing the listener and marking the box both stop repeat clicks. The array check
            // also covers clicks already queued.
            selectionObjects[index].GetComponent<Button>().onClick.RemoveAllListeners();
            selectionClickedArray[index] = true;
            my_clickCount++;
            
            // For example, if totalClickNeeded is 3, the third click sets this flag and all other
            // boxes stop responding.
            disableAllBlockClick = (my_clickCount >= jackpotHandler.totalClickNeeded);

            //Sound
            audioManager.PlaySfx(iceBreaksfx);
            
            selectionObjects[index].GetComponent<Animator>().enabled = true;
            selectionObjects[index].GetComponent<Animator>().Play("Openbox");
            //Jackpot Result

            int type = jackpotHandler.PickOneFromTheGame();

            LeanTween.delayedCall(this.gameObject , 1, () =>
            {
                SelectionEffectObj[index].SetActive(true);
                LeanTween.cancel(SelectionEffectObj[index]);
                spriteUtil.SetTransparency(SelectionEffectObj[index].GetComponent<Image>(), 1 , 1);

                //Particle Effect
                ParticleSystem pSObject = GameObject.Instantiate(particle);
                pSObject.transform.position = selectionObjects[index].transform.position;
                pSObject.Play();
                Debug.Log("particle burst duration"+pSObject.main.duration);
                // The particle clone is destroyed after its main duration, so each click leaves no
                // clone behind.
                LeanTween.delayedCall(this.gameObject, pSObject.main.duration, () =>
                {
                    GameObject.Destroy(pSObject.gameObject);
                });

                gemObj[index].SetActive(true);
                gemObj[index].GetComponent<Image>().sprite = gemTypeSprite[type]; 
                // Starts an endless fade/highlight loop on the gem. It ends when the gem becomes
                // inactive.
                FadeEffect(gemObj[index].GetComponent<Image>(), gemTypeSprite[type], highlightGemType[type], false);
            });

            LeanTween.delayedCall(this.gameObject,2F, () =>
            {
                spriteUtil.SetTransparency(SelectionEffectObj[index].GetComponent<Image>(), 0 , 0.5F, () =>
                {
                    LeanTween.cancel(SelectionEffectObj[index]);
                });
                spriteUtil.SetTransparency(selectionObjects[index].GetComponent<Image>(), 0, 1, () =>
                {
                });
                spriteUtil.SetTransparency(SelectionShadowObj[index].GetComponent<Image>(), 0, 1, () =>
                {
                });

                //Revealed
                float delayTimeToVerifyIfJackpotWin = 0.5F;
                // The delay passed is 0.5 - 0.5 = 0, so the medal appears at once. The call
                // returns 0 + 1.5 = 1.5.
                float timeDelayToShowProgressionMedal = RevealAProgressMedal(type, delayTimeToVerifyIfJackpotWin - 0.5F);
                // With the numbers above, the coroutine gets 0.5 + 1.5 + 3 = 5. The win is checked
                // as soon as the coroutine starts; the 5 s only sets how long the bell rings.
                StartCoroutine(VerifyIfWinJackpotGame(delayTimeToVerifyIfJackpotWin + timeDelayToShowProgressionMedal + 3F));
            });
           
        }

        /// <summary>
        /// Plays one jackpot clip on the multi-source set with looping enabled. It keeps ringing
        /// until StopBellRingSFX clears the loop flags.
        /// </summary>
        protected virtual void PlayBellRingSFX()
        {
            //Dong dong dong Dong dong dong.
            audioManager.PlayMultiSfx(audioManager.clip.customJackpotSound[3], audioManager.asMultiSource, true);
        }

        /// <summary>
        /// Clears looping on each multi-source. Each clip then ends when its current pass finishes,
        /// rather than being cut off.
        /// </summary>
        protected virtual void StopBellRingSFX()
        {
            foreach (AudioSource audioSource in audioManager.asMultiSource)
            {
                audioSource.loop = false;
            }
        }

        /// <summary>
        /// Each pass sets the alpha and fades toward the other end over 0.5 s. It then shows the
        /// highlight sprite for 0.3 s, restores the normal sprite and recurses with the flag
        /// flipped. Passes therefore alternate fade-in and fade-out until the activeInHierarchy
        /// guard stops the loop.
        /// </summary>
        private void FadeEffect(Image obj, Sprite normalsprite, Sprite hightlight, bool ishightlight)
        {
            if (!obj.gameObject.activeInHierarchy) return;

            Color tempcolor = default(Color);

            float transparensy = 0;

            if (!ishightlight)
            {
                tempcolor = new Color(255, 255, 255, 0);
                ishightlight = true;
                transparensy = 1;
            }
            else
            {
                tempcolor = new Color(255, 255, 255, 1);
                ishightlight = false;
                transparensy = 0;
            }
            obj.color = tempcolor;

            spriteUtil.SetTransparency(obj, transparensy, 0.5F, () =>
            {
                LeanTween.delayedCall(this.gameObject, 0.3f, () =>
                {
                    obj.sprite = hightlight;
                    LeanTween.delayedCall(this.gameObject, 0.3f, () =>
                    {
                        obj.sprite = normalsprite;
                        FadeEffect(obj, normalsprite, hightlight, ishightlight);
                    });
                });
            });
        }

        /// <summary>
        /// Swaps sprites every 0.5 s, counting each swap, until count reaches maxcount. With count
        /// 0 and maxcount 2, it shows the highlight at 0.5 s and the normal sprite at 1.0 s, then
        /// stops. The final fade-out runs only when isTranspancy is true.
        /// </summary>
        private void GlowingEffect(Image obj, Sprite normalsprite, Sprite hightlight, bool isHightlight, int count, int maxcount, bool isTranspancy)
        {
            LeanTween.delayedCall(this.gameObject, 0.5f, () =>
            {
                if (!isHightlight)
                {
                    count++;
                    obj.sprite = hightlight;
                    isHightlight = true;
                }
                else
                {
                    obj.sprite = normalsprite;
                    count++;
                    isHightlight = false;
                }

                if (count < maxcount)
                {
                    GlowingEffect(obj, normalsprite, hightlight, isHightlight, count, maxcount, isTranspancy);
                }
                else
                {
                    if (isTranspancy)
                    {
                        spriteUtil.SetTransparency(obj, 0, 0.5F);
                    }
                }

            });
        }

        /// <summary>
        /// statusProgressObjects holds four groups of three slots: grand at 0-2, major at 3-5,
        /// minor at 6-8 and mini at 9-11. The handler's counter is read and then incremented. For
        /// example, the second Major pick reads major=1, uses slot 4 and leaves major at 2. A
        /// fourth pick of one type would read past its group.
        /// </summary>
        protected virtual float RevealAProgressMedal(int jackpotType, float timeDelayToShowAMedal = 0)
        {
            
            audioManager.PlaySfx(revealIceBlockSfx);
            GameObject targetMedal = null;
            switch (jackpotType)
            {
                case JackpotType.Grand:
                    targetMedal = statusProgressObjects[jackpotHandler.grand++];
                    break;
                case JackpotType.Major:
                    targetMedal = statusProgressObjects[3 + jackpotHandler.major++];
                    break;
                case JackpotType.Minor:
                    targetMedal = statusProgressObjects[6 + jackpotHandler.minor++];
                    break;
                case JackpotType.Mini:
                    targetMedal = statusProgressObjects[9 + jackpotHandler.mini++];
                    break;
            }

            // imbueParticle, gemTypeSprite and highlightGemType are indexed by the type value
            // itself, so their order must match the type values.
            PlayParticleEffect(imbueParticle[jackpotType],targetMedal);
            targetMedal.transform.GetChild(0).gameObject.SetActive(true);
            targetMedal.transform.GetChild(0).gameObject.GetComponent<Image>().color = new Color(255,255,255,1);
            LeanTween.delayedCall(this.gameObject, timeDelayToShowAMedal, () => {
                targetMedal.SetActive(true);
                targetMedal.GetComponent<Image>().color = new Color(255, 255, 255, 0);

                bool checkRightParentMedal = false;
                // A negative x scale marks a mirrored medal. Both target scales keep that sign so
                // the pop-up does not flip it.
                if (targetMedal.transform.localScale.x < 0)
                {
                    checkRightParentMedal = true;
                }
                Vector3 targetScale;
                Vector3 normalScale;

                if (checkRightParentMedal)
                {
                    normalScale = new Vector3(-0.8f, 0.8f, 0.8f);
                    targetScale = new Vector3(-1.2f, 1.2f, 1.2f);
                }
                else
                {
                    normalScale = new Vector3(0.8f, 0.8f, 0.8f);
                    targetScale = new Vector3(1.2f, 1.2f, 1.2f);
                }

                //Tween
                LeanTween.scale(targetMedal, targetScale, 0.5F).setOnComplete (()=>
                {
                    spriteUtil.SetTransparency(targetMedal.GetComponent<Image>(), 1, 0.5F);
                    GlowingEffect(targetMedal.GetComponent<Image>(), gemTypeSprite[jackpotType], highlightGemType[jackpotType], false, 0, 2, false);
                    spriteUtil.SetTransparency(targetMedal.transform.GetChild(0).gameObject.GetComponent<Image>(), 0, 0.5F);
                    LeanTween.scale(targetMedal, normalScale, 0.5F);
                });
            });
            // The returned value is the delay plus a fixed 1.5 s. RevealASelection adds it to its
            // wait before the bell stops.
            return (timeDelayToShowAMedal + 1.5F);
        }

        /// <summary>
        /// Clones the prefab at the parent's world position without parenting it. It then plays the
        /// first ParticleSystem found in the clone and destroys the clone after that system's main
        /// duration.
        /// </summary>
        void PlayParticleEffect(GameObject particleObjInstantiate,GameObject parentGameObject)
        {
            GameObject particle = Instantiate(particleObjInstantiate);
            particle.transform.position = parentGameObject.transform.position;
            particle.GetComponentInChildren<ParticleSystem>().Play();

            LeanTween.delayedCall(this.gameObject, particle.GetComponentInChildren<ParticleSystem>().main.duration, () =>
            {
                Destroy(particle);
            });
        }

        /// <summary>
        /// EN maps to its own enum value and CN to 1. Any other locale falls back to 0. Only the
        /// record bar sprite changes here.
        /// </summary>
        public virtual void ChangeLanguage(LanguageData data)
        {
            int index = 0;

            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    index = (int)LocaleCode.EN;
                    break;
                case LocaleCode.CN:
                    index = 1;
                    break;
            }

            //Change Images
            locale.recordBar.GetComponent<Image>().sprite = locale.imageRecordBar[index];
        }

        /// <summary>
        /// Virtual so a room can reset a medal differently. Here the medal is only hidden until
        /// RevealAProgressMedal shows it again.
        /// </summary>
        protected virtual void ResetStatusSprite(GameObject medalObj)
        {
            medalObj.SetActive(false);
        }

        /// <summary>
        /// Fades this object's CanvasGroup from 0 to 1 over one second. The tween is attached to
        /// jackpotGame, so canceling tweens on jackpotGame also stops this fade.
        /// </summary>
        protected virtual void FakeShrinkInJackpotBackground()
        {
            gameObject.GetComponent<CanvasGroup>().alpha = 0;
            LeanTween.value(jackpotGame, 0, 1, 1).setOnUpdate(
            (float alpha) =>
            {
                gameObject.GetComponent<CanvasGroup>().alpha = alpha;
            }
            );
        }

        /// <summary>
        /// With no win, or with the win path already taken, the coroutine ends at once. Otherwise
        /// it blocks clicks, shows disableIceBlockObject, waits 1 s, rings the bell for the given
        /// time, stops it, then shows the win animation.
        /// </summary>
        protected IEnumerator VerifyIfWinJackpotGame(float time)
        {
            if (jackpotHandler.isWin() && !isTriggerJackpotAnimation)
            {
                isTriggerJackpotAnimation = true;
                disableAllBlockClick = true;
                disableIceBlockObject.SetActive(true);

                yield return new WaitForSeconds(1);
                PlayBellRingSFX();
                yield return new WaitForSeconds(time);
                StopBellRingSFX();
                jackpotAnimation.SetActive(true);
                Debug.Log("<color=cyan>Yay! Show JACKPOT Animation.</color>");
                DoJackpotWinHandler();
            }
        }
    }
    
}
