/*
 * Runs a wheel-of-fortune jackpot round. Each spin first picks a jackpot type from the jackpot
 * handler, then rotates the wheel to land on one of that type's three angles, and then adds one
 * item to that type's progress row. A spin chains timed steps: the button is disabled, the wheel
 * tween completes, and UpdateProgressionBar waits, shows a gem with particles and fills the next
 * progress slot. It finally calls CheckJackpotWin, which re-enables the button unless the handler
 * reports a win. The progressionIndex counters, one per type, are shared by these steps and are
 * only allocated in ResetGame, so it must run before the first spin completes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using ValbeTia.SlotMachine.CustomBigWin;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;


namespace ValbeTia.SlotMachine.Game{
    public abstract class WheelOfFortune : JackpotGameManagerV2
    {
        [Serializable]
        public class WheelAngle
        {
            /// <summary>
            /// Z rotation targets in degrees, three per type, each set spaced 120 apart so the
            /// wheel can stop on any of three matching segments; TargetAngleSpin picks one at
            /// random.
            /// </summary>
            public int[] angleMini = new int[3]{120,240,360};
            public int[] angleMinor = new int[3]{90,210,330};
            public int[] angleMajor = new int[3]{60,180,300};
            public int[] angleGrand = new int[3]{30,150,270};
        }
        [Serializable]
        public class CollectableSprite
        {
            public Sprite grandSprite;
            public Sprite majorSprite;
            public Sprite minorSprite;
            public Sprite miniSprite;
            public Sprite shineGrandSprite;
            public Sprite shineMajorSprite;
            public Sprite shineMinorSprite;
            public Sprite shineMiniSprite;
            public GameObject grandEffect;
            public GameObject majorEffect;
            public GameObject minorEffect;
            public GameObject miniEffect;
        }
        [Serializable]
        public class Progression
        {
            /// <summary>
            /// One slot per collected item of that type, three by default; the type's
            /// progressionIndex picks which slot is shown next.
            /// </summary>
            public GameObject[] grandProgressObject = new GameObject[3];
            public GameObject[] majorProgressObject = new GameObject[3];
            public GameObject[] minorProgressObject = new GameObject[3];
            public GameObject[] miniProgressObject = new GameObject[3];
            [Space(15)]
            public GameObject grandEffect;
            public GameObject majorEffect;
            public GameObject minorEffect;
            public GameObject miniEffect;
        }

        [Space(5)]
		public CollectableSprite collectableSprite;
        [Space(5)]
        public Progression progressionBar;
        [Space(5)]
		public WheelAngle wheelangle;
        /// <summary>
        /// Collection count per CollectableType, indexed by the enum's int value; allocated as four
        /// zeros in ResetGame and advanced after each progress slot is shown.
        /// </summary>
        protected int[] progressionIndex;

        public GameObject SpinButton;
		public GameObject Wheel;
        public GameObject highlightObject;
        public GameObject targetObject;

        //these values are in seconds
        public float progressionUpdateDelayTime = 1.5f;
        public float progressionEffectDestroyTime = 2.0f;

        protected SpriteUtility setSpriteUtility = new SpriteUtility();

        
      
        protected override void Awake()
        {
            base.Awake();

            // Starts with the highlight stopped and the target gem fully transparent, so nothing
            // shows until a spin result arrives.
            TweenHighlightObjectColor(false);
            targetObject.GetComponent<Image>().color = new Color(1,1,1,0);
        }
        //our main concept is to complete a certain number of jackpot at each jackpot level
        //so that player will get a jackpot win

        protected virtual void ResetProgressionBar()
        {
            foreach (GameObject progress in progressionBar.grandProgressObject)
            {
                progress.SetActive(false);
            }
            foreach (GameObject progress in progressionBar.majorProgressObject)
            {
                progress.SetActive(false);
            }
            foreach (GameObject progress in progressionBar.minorProgressObject)
            {
                progress.SetActive(false);
            }
            foreach (GameObject progress in progressionBar.miniProgressObject)
            {
                progress.SetActive(false);
            }
        }
        protected override void OnEnable()
        {
            base.OnEnable();
            // Clearing first keeps repeated enable cycles from stacking several spin handlers on
            // the same button.
            SpinButton.GetComponent<Button>().onClick.RemoveAllListeners();
            SpinButton.GetComponent<Button>().onClick.AddListener(()=>{WheelSpinAnimation();});

        }
        protected override void OnDisable()
        {
            base.OnDisable();
            SpinButton.GetComponent<Button>().onClick.RemoveListener(()=>{WheelSpinAnimation();});
        }

        protected virtual void WheelSpinAnimation()
        {
            // Blocks further spins until CheckJackpotWin re-enables the button after the result
            // has been processed.
            SpinButton.GetComponent<Button>().interactable = false;

            if(audioManager.clip.buttonSfx!=null)
                audioManager.PlaySfx(audioManager.clip.buttonSfx,null,false);

            // The outcome is decided here, before the wheel moves; the animation only lands on a
            // segment that matches it.
            CollectableType entryType = (CollectableType)jackpotHandler.PickOneFromTheGame();
            int targetAngle = TargetAngleSpin(entryType);

            // The end value is the target minus 1800, the same orientation as the target; for
            // Grand with 150 the wheel tweens to -1650 over seven seconds, slowing toward the end,
            // and the progress update starts on completion.
            LeanTween.rotateZ(Wheel,targetAngle+(-360*5),7.0f).setEase(LeanTweenType.easeOutCirc).setOnComplete
            (()=>
	            {
                    UpdateProgressionBar(entryType);
	            }
            );
        }
        protected virtual void UpdateProgressionBar(CollectableType newEntryType)
        {
            TweenHighlightObjectColor(true);

            // The highlight pulses from the moment the wheel stops; after
            // progressionUpdateDelayTime (1.5 s by default) the collected type's sprites and
            // effects are chosen and shown.
            LeanTween.delayedCall(progressionUpdateDelayTime,()=>
                {
                    // The current count for this type is also the index of its next empty slot,
                    // e.g. a second Major collection uses majorProgressObject[1].
                    int updateProgressionIndex = progressionIndex[(int)newEntryType];

                    GameObject progressionGO = null;
                    GameObject effectGO = null;
                    GameObject particleObject = null;
                    Sprite updateSprite = null;

                    // Picks the progress slot, slot effect, particle prefab and shine sprite for
                    // the type, and puts the plain gem sprite on targetObject.
                    switch(newEntryType)
                    {
                        case CollectableType.Grand:
                            progressionGO = progressionBar.grandProgressObject[updateProgressionIndex];
                            effectGO = progressionBar.grandEffect;
                            particleObject = collectableSprite.grandEffect;
                            targetObject.GetComponent<Image>().sprite = collectableSprite.grandSprite;
                            updateSprite = collectableSprite.shineGrandSprite;
                            break;

                        case CollectableType.Major:
                            progressionGO = progressionBar.majorProgressObject[updateProgressionIndex];
                            effectGO = progressionBar.majorEffect;
                            particleObject = collectableSprite.majorEffect;
                            targetObject.GetComponent<Image>().sprite = collectableSprite.majorSprite;
                            updateSprite = collectableSprite.shineMajorSprite;
                            break;
                        
                        case CollectableType.Minor:
                            progressionGO = progressionBar.minorProgressObject[updateProgressionIndex];
                            effectGO = progressionBar.minorEffect;
                            particleObject = collectableSprite.minorEffect;
                            targetObject.GetComponent<Image>().sprite = collectableSprite.minorSprite;
                            updateSprite = collectableSprite.shineMinorSprite;
                            break;
                        
                        case CollectableType.Mini:
                            progressionGO = progressionBar.miniProgressObject[updateProgressionIndex];
                            effectGO = progressionBar.miniEffect;
                            particleObject = collectableSprite.miniEffect;
                            targetObject.GetComponent<Image>().sprite = collectableSprite.miniSprite;
                            updateSprite = collectableSprite.shineMiniSprite;
                            break;
                        
                        default:
                            break;
                    }


                    PlayParticleEffect(particleObject,targetObject);

                    GemAppearAnimation(targetObject,updateSprite);

                    // Two seconds after the gem appears, it fades back out, the highlight stops
                    // and the slot is filled; only then is the counter advanced and the win
                    // checked.
                    LeanTween.delayedCall(2.0f,()=>{
                            setSpriteUtility.SetTransparency(targetObject.GetComponent<Image>(),0.0f,0.5f);
                        	TweenHighlightObjectColor(false);
							ShowCollectableAtProgressionBar(progressionGO);
							if(progressionGO!=null)
								ShowEffectAtProgressionBar(effectGO, progressionGO);
							progressionIndex[(int)newEntryType]++;
							CheckJackpotWin();
						});
						
                }
            );
        }
        protected override void CheckJackpotWin()
        {
            // While no jackpot is won the spin button becomes usable again; on a win it stays
            // disabled, and the base method runs in both cases.
            if(!jackpotHandler.isWin())
            {
                SpinButton.GetComponent<Button>().interactable = true;
            }
            base.CheckJackpotWin();
        }
        /// <summary>
        /// Returns one of the three angles configured for the type, chosen with Random.Range(0,3),
        /// whose upper bound is exclusive; a type outside the four cases yields 0.
        /// </summary>
        protected virtual int TargetAngleSpin(CollectableType jackpotType)
        {
            int targetAngle = 0;
            switch(jackpotType)
            {
                case CollectableType.Grand:
                    targetAngle = wheelangle.angleGrand[UnityEngine.Random.Range(0,3)];
                    break;
                case CollectableType.Major:
                    targetAngle = wheelangle.angleMajor[UnityEngine.Random.Range(0,3)];
                    break;

                case CollectableType.Minor:
                    targetAngle = wheelangle.angleMinor[UnityEngine.Random.Range(0,3)];
                    break;

                case CollectableType.Mini:
                    targetAngle = wheelangle.angleMini[UnityEngine.Random.Range(0,3)];
                    break;
            }
            Debug.Log("Jackpot type: "+jackpotType + "\ntarget Angle: " + targetAngle);
			return targetAngle;
        }
        
        protected virtual void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            collectable.SetActive(true);
        }
        /// <summary>
        /// A null prefab means no slot effect. The instance is parented to the slot and reset to
        /// unit scale and zero local position so it sits centered there. It plays its first child
        /// particle system if it has one and is destroyed after progressionEffectDestroyTime.
        /// </summary>
        protected virtual void ShowEffectAtProgressionBar(GameObject effectPrefab, GameObject parent)
        {
            if(effectPrefab==null)
                return; 

            GameObject effectObj = Instantiate(effectPrefab);
            effectObj.transform.SetParent(parent.transform);
            effectObj.transform.localScale = new Vector3(1,1,1);
            effectObj.transform.localPosition = new Vector3(0,0,0);

            ParticleSystem particle = effectObj.GetComponentInChildren<ParticleSystem>();
            if(particle!=null)
                particle.Play();

            Destroy(effectObj,progressionEffectDestroyTime);
            
        }

        /// <summary>
        /// Starts a fresh round: clears the shown-win flag, zeroes all four counters, re-enables
        /// spinning and hides every progress slot.
        /// </summary>
        protected override void ResetGame()
        {
            winIsShowed = false;

            progressionIndex = new int[4] {0,0,0,0};
            SpinButton.GetComponent<Button>().interactable = true;

            ResetProgressionBar();
        }

         /// <summary>
         /// Spawns the particle prefab under the gem at its local origin and destroys it after a
         /// fixed two seconds, independent of progressionEffectDestroyTime.
         /// </summary>
         protected virtual void PlayParticleEffect(GameObject particleObjInstantiate, GameObject parentGameObject)
        {
            GameObject particle = Instantiate(particleObjInstantiate);
            particle.gameObject.transform.SetParent(parentGameObject.transform);
            particle.transform.localPosition = Vector3.zero;
            particle.GetComponentInChildren<ParticleSystem>().Play();
            Destroy(particle.gameObject,2f);
        
        }

        /// <summary>
        /// true loops the highlight's alpha back and forth between 0 and 0.5 over one second; false
        /// cancels every tween on the highlight and makes it transparent. Without a highlight
        /// object both do nothing.
        /// </summary>
        protected virtual void TweenHighlightObjectColor(bool tween)
        {
            if(highlightObject==null)
                return;
              
            if(tween)
            {
                LeanTween.value(highlightObject,HighlightObjectAlhpa,0.0f,0.5f,1.0f).setLoopPingPong();
            }
            else
            {
                LeanTween.cancel(highlightObject);
                highlightObject.GetComponent<Image>().color = new Color(1,1,1,0f);
            }
        }
        protected virtual void HighlightObjectAlhpa(float value)
        {
            highlightObject.GetComponent<Image>().color = new Color(1,1,1,value);
        }
        /// <summary>
        /// With skipAnimation the gem is made opaque at once and 0 is returned. A gem without
        /// children gets no animation but still reports 1.5. Otherwise the first child receives the
        /// shine sprite, SetTransparency is started on the gem toward 1, and ShineEffect runs from
        /// its completion callback. UpdateProgressionBar ignores the returned time.
        /// </summary>
        protected virtual float GemAppearAnimation(GameObject gem, Sprite shine, bool skipAnimation = false)
        {
            float optionalTime = 0f;
            if(skipAnimation)
            {
                gem.GetComponent<Image>().color = new Color(1,1,1,1);
                return optionalTime;
            }

            if(gem.transform.childCount<=0)
            {
                optionalTime = 1.5f;
                return optionalTime;
            }
                

            gem.transform.GetChild(0).GetComponent<Image>().sprite = shine;

            setSpriteUtility.SetTransparency(gem.GetComponent<Image>().GetComponent<Image>(), 1f,1f,()=>
            {
                ShineEffect(gem);
            });

            optionalTime = 1.5f;
            return optionalTime;
            
        }		
        /// <summary>
        /// Flashes the first child: SetTransparency goes toward 1 over 0.25 and, from its
        /// completion callback, back toward 0 over 0.25.
        /// </summary>
        protected virtual void ShineEffect(GameObject obj)
        {
            setSpriteUtility.SetTransparency(obj.transform.GetChild(0).GetComponent<Image>(),1f,0.25f,()=>
                {
                    setSpriteUtility.SetTransparency(obj.transform.GetChild(0).GetComponent<Image>(),0f,0.25f,()=>{});
                }
            );
        }

    }
}
