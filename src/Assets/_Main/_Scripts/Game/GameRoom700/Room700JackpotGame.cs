/*
 * Runs the wheel-based jackpot bonus. InitializeJackpot stores the jackpot type and amount and
 * fades in the background, then the progress panel, girl and wheel. Each spin-button press asks
 * jackpotHandler for a tier and spins the wheel to one of that tier's angles. When the wheel
 * stops, RevealAProgressMedal lights the next medal of that tier, advancing jackpotHandler's
 * per-tier counter, and re-enables the button unless jackpotHandler reports a win.
 * DoJackpotWinHandler plays the win animation and, when it exits, hides the game and passes the
 * amount to the total-win text.
 */
using System;
using ValbeTia.Utils;
using UnityEngine;


namespace ValbeTia.SlotMachine.Game
{
    public class Room700JackpotGame : JackpotGameManager, ILanguageManager 
    {
        public GameObject progressItem;
        public GameObject girlPos;
        public GameObject wheelContainer;
        public GameObject[] wheelObjects;
        public GameObject spinBtn;
        public GameObject wheel;

        /// <summary>
        /// Medal slots per tier, lit in order. The reveal uses jackpotHandler's matching counter as
        /// the index, so each array needs an entry for every value that counter reaches.
        /// ResetGemStatus walks all four arrays using gemGrand's length.
        /// </summary>
        public GameObject[] gemGrand;
        public GameObject[] gemMajor;
        public GameObject[] gemMinor;
        public GameObject[] gemMini;

        /// <summary>
        /// Per-tier prefabs that are cloned under the central gem as a reveal starts.
        /// </summary>
        public GameObject grandFlareEffect;
        public GameObject majorFlareEffect;
        public GameObject minorFlareEffect;
        public GameObject miniFlareEffect;

        /// <summary>
        /// Per-tier prefabs that are cloned under the lit medal two seconds into a reveal.
        /// </summary>
        public GameObject grandImbueEffect;
        public GameObject majorImbueEffect;
        public GameObject minorImbueEffect;
        public GameObject miniImbueEffect;

        public GameObject highlightObject;

        /// <summary>
        /// Holds only the most recent clone made by PlayParticleEffect, which is the one
        /// ResetGemStatus destroys.
        /// </summary>
        private GameObject psObject;
        /// <summary>
        /// Central gem that takes the picked tier's sprite and glow color during each reveal. Awake
        /// leaves it fully transparent.
        /// </summary>
        public GameObject gem;

        // Language
        public GameObject grandTxt;
        public GameObject majorTxt;
        public GameObject minorTxt;
        public GameObject miniTxt;

        public AudioClip wheelSpinSfx;
        public AudioClip gemCollectedSfxAudioClip;
        public AudioClip wheelResult;
        public AudioClip spinPressSfx;
        public AudioClip spinEnableSfx;


        /// <summary>
        /// Wheel stop angles in degrees, three per tier spaced 120 apart. Together the four sets
        /// form twelve positions 30 degrees apart (360 in angleMinor stands where 0 would be), so
        /// no two tiers share an angle.
        /// </summary>
        private int[] angleMini = { 60, 180, 300 };
        private int[] angleMinor = { 360, 120, 240 };
        private int[] angleMajor = { 90, 210, 330 };
        private int[] angleGrand = { 30, 150, 270 };

        SpriteUtility setSpriteUtility = new SpriteUtility();


        /// <summary>
        /// Repositions the assets for the screen first, then hides every jackpot visual so the
        /// object starts idle; base.Awake runs between the two hiding passes. The girl and wheel
        /// pieces keep their RGB but get alpha 0, so InitializeJackpot's fades can bring them back.
        /// The spin glow starts a ping-pong pulse between alpha 0.2 and 1 lasting 1 s each way.
        /// </summary>
        protected override void Awake()
        {
            RepositionAssetByScreenSize();
            transform.localPosition = Vector3.zero;
            if (GetComponent<RectTransform>() != null)
            {
                GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            }
            jackpotAnimation.SetActive(false);
            jackpotGame.SetActive(false);
            TweenHighlightObjectColor(false);
            ResetGemStatus();

            base.Awake();

            gem.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
            jackpotBackground.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);

            LeanTween.value(spinBtn.transform.Find("GlowSquare").gameObject, TweenSpinGlow, 0.2f, 1f, 1f).setLoopPingPong();

            //==================== Jackpot Game Room 700 ===================
            progressItem.SetActive(false);
            girlPos.GetComponent<tk2dSprite>().color = new Color(girlPos.GetComponent<tk2dSprite>().color.r, girlPos.GetComponent<tk2dSprite>().color.g, girlPos.GetComponent<tk2dSprite>().color.b, 0);
            for(int i = 0; i < wheelObjects.Length; i ++)
            {
                wheelObjects[i].GetComponent<tk2dSprite>().color = new Color(wheelObjects[i].GetComponent<tk2dSprite>().color.r, wheelObjects[i].GetComponent<tk2dSprite>().color.g, wheelObjects[i].GetComponent<tk2dSprite>().color.b, 0);
            }
            wheelContainer.SetActive(false);

            LanguageManager.Register(this);
        }

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps a single WheelSpinAnimation
        /// handler on the button across enable cycles. Without the removal, each earlier enable
        /// would add another spin per click.
        /// </summary>
        protected override void OnEnable()
        {
            spinBtn.GetComponent<tk2dUIItem>().OnClick += WheelSpinAnimation;
            base.OnEnable();
        }
        protected override void OnDisable()
        {
            spinBtn.GetComponent<tk2dUIItem>().OnClick -= WheelSpinAnimation;
            base.OnDisable();
        }

        /// <summary>
        /// Handles a spin press: it grays the button, shows disableIceBlockObject and spins the
        /// wheel for 5 s with easeOutCirc. The reveal then runs when the wheel stops.
        /// </summary>
        private void WheelSpinAnimation()
        {
            SoundManager.PlaySFX(spinPressSfx);
            spinBtn.transform.Find("GlowSquare").gameObject.SetActive(false);
            // The looping glow pulse is cancelled only after the 0.5 s fade to alpha 0 completes.
            setSpriteUtility.SetTransparency(spinBtn.transform.Find("GlowSquare").GetComponent<SpriteRenderer>(), 0, 0.5f, () => {
                LeanTween.cancel(spinBtn.transform.Find("GlowSquare").gameObject);
            });
            // The tier is decided before the wheel moves; the wheel's stopping angle only displays
            // that choice.
            int jackpotType = jackpotHandler.PickOneFromTheGame();
            int targetAngle = TargetAngleSpin(jackpotType);

            disableIceBlockObject.SetActive(true);
            SoundManager.PlaySFX(wheelSpinSfx);
            spinBtn.GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f);
            // The tween target is targetAngle - 1800, five extra full turns, so the wheel stops at
            // the same heading as targetAngle. For example, 150 gives -1650, and -1650 + 5 × 360 =
            // 150.
            LeanTween.rotateZ(wheel, targetAngle + (-2*900), 5f).setEase(LeanTweenType.easeOutCirc).setOnComplete(() =>
            {
                float t1 = 1;
                // t2 is the 7 s that RevealAProgressMedal returns, so VerifyIfWinJackpotGame
                // receives 1 + 7 = 8.
                float t2 = RevealAProgressMedal(jackpotType, t1/2) ;

                StartCoroutine(VerifyIfWinJackpotGame(t1+t2));
            });
        }

        /// <summary>
        /// Callback for the glow ping-pong tweens. It keeps the glow's RGB and sets only alpha to
        /// value.
        /// </summary>
        private void TweenSpinGlow(float value)
        {
            spinBtn.transform.Find("GlowSquare").GetComponent<SpriteRenderer>().color = new Color(spinBtn.transform.Find("GlowSquare").GetComponent<SpriteRenderer>().color.r,
                spinBtn.transform.Find("GlowSquare").GetComponent<SpriteRenderer>().color.g,
                spinBtn.transform.Find("GlowSquare").GetComponent<SpriteRenderer>().color.b,
                value);
        }


        /// <summary>
        /// Returns a random one of the tier's three stop angles. Random.Range with int bounds
        /// excludes 3, so the index is 0, 1 or 2. A type matching none of the four cases yields 0.
        /// </summary>
        private int TargetAngleSpin(int jackpotType)
        {
            int targetAngle = 0;
            switch (jackpotType)
            {
                case JackpotType.GRAND:
                    targetAngle = angleGrand[UnityEngine.Random.Range(0, 3)];
                    break;
                case JackpotType.MAJOR:
                    targetAngle = angleMajor[UnityEngine.Random.Range(0, 3)];
                    break;
                case JackpotType.MINOR:
                    targetAngle = angleMinor[UnityEngine.Random.Range(0, 3)];
                    break;
                case JackpotType.MINI:
                    targetAngle = angleMini[UnityEngine.Random.Range(0, 3)];
                    break;
            }
            Debug.Log("Jackpot type: " + jackpotType + "\ntarget Angle: " + targetAngle);
            return targetAngle;
        }

        //=======================================================================
        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount,Action onFinishedAction = null)
        {
            // Runs the bonus only for a type other than NONE with a positive amount. Otherwise the
            // callback fires at once, so the caller continues without the bonus.
            if( jackpotType != (int)SpinManager.JACKPOT_TYPE.NONE && jackpotWinAmount > 0 )
            {
                SoundManager.Play(jackpotBgm, true);
                SoundManager.SetVolumeMusic(100f);

                // Kept for DoJackpotWinHandler, which passes them to the win animation and the
                // total-win text.
                this.jackpotType = jackpotType;
                this.jackpotWinAmount = jackpotWinAmount;
                this.onCompleteAction = onFinishedAction;

                PrepareJackpotGame(jackpotType, 12, 3);

                jackpotBackground.SetActive(true);
                setSpriteUtility.SetTransparency(jackpotBackground.GetComponent<SpriteRenderer>(), 1, 1, null);

                jackpotGame.SetActive(true);

                // After 2.5 s, past the 1 s background fade, the progress panel, girl and wheel
                // pieces are faded in from the zero alpha set in Awake.
                LeanTween.delayedCall(base.gameObject, 2.5f, () => { 
                    progressItem.SetActive(true);
                    if(girlPos)
                        setSpriteUtility.SetTransparency(girlPos.GetComponent<tk2dSprite>(), 1, 1, null);
                    wheelContainer.SetActive(true);
                    for (int i = 0; i < wheelObjects.Length; i++)
                    {
                        setSpriteUtility.SetTransparency(wheelObjects[i].GetComponent<tk2dSprite>(), 1, 1, null);
                    }
                });
            }
            else
            {
                if (onFinishedAction != null)
                    onFinishedAction.Invoke();
            }
        }

        /// <summary>
        /// The exit callback is set before the animation starts, so it is already in place when the
        /// animation ends. On exit it hides the game and background, returns audio to default,
        /// passes jackpotWinAmount to UpdateTotalWinTxt and calls CleanUp. onCompleteAction goes to
        /// the animation itself.
        /// </summary>
        protected override void DoJackpotWinHandler()
        {
            JackpotWinAnimationRoom700 instance1 = jackpotAnimation.GetComponent<JackpotWinAnimationRoom700>();
            instance1.SetCallBackOnExit(() => {
                Debug.Log("Run the call back on exit");
                jackpotGame.SetActive(false);
                jackpotBackground.SetActive(false);

                SM_AudioManager.Instance.EnterDefault();
                SM_PlayControllerManager.Instance.UpdateTotalWinTxt(jackpotWinAmount);
                CleanUp();
            });
            instance1.ActivateJackpotAnimation(jackpotType, jackpotWinAmount, onCompleteAction);
        }

        //============================ Jackpot game room 700 =================================
        private void ResetGemStatus()
        {
            // Makes every medal and its glow invisible, ready for a new round. The loop bound
            // comes from gemGrand, so the other three arrays must be at least as long.
            for (int i = 0; i < gemGrand.Length; i++)
            {
                gemGrand[i].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                gemGrand[i].transform.Find("GlowSquare").GetComponent<SpriteRenderer>().color = new Color(0.8f, 1f, 1f, 0);

                gemMajor[i].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                gemMajor[i].transform.Find("GlowSquare").GetComponent<SpriteRenderer>().color = new Color(0.8f, 1f, 1f, 0);

                gemMinor[i].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                gemMinor[i].transform.Find("GlowSquare").GetComponent<SpriteRenderer>().color = new Color(0.8f, 1f, 1f, 0);

                gemMini[i].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
                gemMini[i].transform.Find("GlowSquare").GetComponent<SpriteRenderer>().color = new Color(0.8f, 1f, 1f, 0);
            }
            gem.transform.Find("GlowSquare").GetComponent<SpriteRenderer>().color = new Color(0.8f, 1f, 1f, 0);
            // Also restores the enabled look of the spin button and destroys the last particle
            // clone.
            disableIceBlockObject.SetActive(false);
            spinBtn.GetComponent<tk2dSprite>().color = new Color(1, 1, 1);
            Destroy(psObject);
        }

        /// <summary>
        /// Restores the button after a reveal. If jackpotHandler reports a win, the button stays
        /// gray and disableIceBlockObject stays shown.
        /// </summary>
        private void EnableSpinButton()
        {
            if (!jackpotHandler.isWin())
            {
                disableIceBlockObject.SetActive(false);
                spinBtn.transform.Find("GlowSquare").gameObject.SetActive(true);
                LeanTween.value(spinBtn.transform.Find("GlowSquare").gameObject, TweenSpinGlow, 0.2f, 1f, 1f).setLoopPingPong();
                spinBtn.GetComponent<tk2dSprite>().color = new Color(1, 1, 1);
            }
        }

        /// <summary>
        /// Shows a sprite. With skipAnimation true it sets full opacity at once and returns 0;
        /// otherwise it starts a 1.5 s fade and returns 1.5.
        /// </summary>
        private float GemAppearAnimation(GameObject gem, bool skipAnimation = false)
        {
            float totalTime = 0;
            if (skipAnimation)
            {
                gem.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
            }
            else
            {
                setSpriteUtility.SetTransparency(gem.GetComponent<tk2dSprite>(), 1, 1.5f);
                totalTime = 1.5f;
            }
            return totalTime;
        }

        /// <summary>
        /// Plays one reveal and returns its length, 7 s. The tier's jackpotHandler counter selects
        /// the medal and is then incremented: with grand at 1, gemGrand[1] lights and grand becomes
        /// 2, so each counter must stay below its array's length. jackpotType must match one of the
        /// four cases, otherwise targetMedal stays null and the Find below throws.
        /// </summary>
        protected virtual float RevealAProgressMedal(int jackpotType,float timeDelayToShowAMedal = 0)
        {
            GameObject targetMedal = null;
            GameObject targetFlareEffect = null;
            GameObject targetImbueEffect = null;
            GameObject targetGlow = null;
            Color glowColor = new Color();
            switch (jackpotType)
            {
                case JackpotType.GRAND:
                    targetMedal = gemGrand[jackpotHandler.grand];
                    targetFlareEffect = grandFlareEffect;
                    targetImbueEffect = grandImbueEffect;
                    gem.GetComponent<tk2dSprite>().SetSprite("grandgem");
                    ColorUtility.TryParseHtmlString("#FF9200FF", out glowColor); // Orange-yellow color
                    jackpotHandler.grand++;
                    break;
                case JackpotType.MAJOR:
                    targetMedal = gemMajor[jackpotHandler.major];
                    targetFlareEffect = majorFlareEffect;
                    targetImbueEffect = majorImbueEffect;
                    gem.GetComponent<tk2dSprite>().SetSprite("majorgem");
                    ColorUtility.TryParseHtmlString("#D900FFFF", out glowColor); // Purple color
                    jackpotHandler.major++;
                    break;
                case JackpotType.MINOR:
                    targetMedal = gemMinor[jackpotHandler.minor];
                    targetFlareEffect = minorFlareEffect;
                    targetImbueEffect = minorImbueEffect;
                    gem.GetComponent<tk2dSprite>().SetSprite("minorgem");
                    ColorUtility.TryParseHtmlString("#00A5FFFF", out glowColor); // Light blue color
                    jackpotHandler.minor++;
                    break;
                case JackpotType.MINI:
                    targetMedal = gemMini[jackpotHandler.mini];
                    targetFlareEffect = miniFlareEffect;
                    targetImbueEffect = miniImbueEffect;
                    gem.GetComponent<tk2dSprite>().SetSprite("minigem");
                    ColorUtility.TryParseHtmlString("#00FF29FF", out glowColor); // Green color
                    jackpotHandler.mini++;
                    break;
            }
            targetGlow = targetMedal.transform.Find("GlowSquare").gameObject;

            // Right away, the central gem takes the tier's glow color and flare effect, and its
            // glow fades in over 0.5 s.
            gem.transform.Find("GlowSquare").GetComponent<SpriteRenderer>().color = glowColor;
            PlayParticleEffect(targetFlareEffect,gem);
            GemAppearAnimation(gem);
            gem.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
            setSpriteUtility.SetTransparency(gem.transform.Find("GlowSquare").GetComponent<SpriteRenderer>(), 1, 0.5f);

            SoundManager.PlaySFX(gemCollectedSfxAudioClip, false);

            // At 2 s the target medal fades in over 1.5 s with its imbue effect and tier-colored
            // glow, the highlight starts pulsing and the gem is faded to full opacity again.
            LeanTween.delayedCall(2, () =>
            {
                SoundManager.PlaySFX(wheelResult, false);

                TweenHighlightObjectColor(true);
                PlayParticleEffect(targetImbueEffect,targetMedal);
                GemAppearAnimation(targetMedal);
                targetGlow.GetComponent<SpriteRenderer>().color = glowColor;
                setSpriteUtility.SetTransparency(targetGlow.GetComponent<SpriteRenderer>(), 1, 0.5f);

                setSpriteUtility.SetTransparency(gem.GetComponent<tk2dSprite>(), 1, 0.5f);
            });
            float totalTime = 7;
            // At totalTime - 2 = 5 s the gem and both glows fade out over 0.5 s, the highlight
            // stops and the button is re-enabled unless the game is won. This leaves 1.5 s before
            // the returned 7 s ends.
            LeanTween.delayedCall(totalTime - 2, () =>
            {
                SoundManager.PlaySFX(spinEnableSfx);

                setSpriteUtility.SetTransparency(gem.GetComponent<tk2dSprite>(), 0, 0.5f);
                setSpriteUtility.SetTransparency(targetGlow.GetComponent<SpriteRenderer>(), 0, 0.5f);
                setSpriteUtility.SetTransparency(gem.transform.Find("GlowSquare").GetComponent<SpriteRenderer>(), 0, 0.5f);
                // Enable the spin button after revealing the progress win
                EnableSpinButton();
                TweenHighlightObjectColor(false);
            });

            return totalTime;
        }


        /// <summary>
        /// Clones the prefab and parents it to the target with zero local offset, so it plays at
        /// the target's center. It then starts the first ParticleSystem found in the clone or its
        /// children. The clone replaces psObject.
        /// </summary>
        private void PlayParticleEffect(GameObject particleObjInstantiate, GameObject parentGameObject)
        {
            psObject = Instantiate(particleObjInstantiate);
            psObject.gameObject.transform.SetParent(parentGameObject.transform);
            psObject.transform.localPosition = Vector3.zero;
            psObject.GetComponentInChildren<ParticleSystem>().Play();
        }

        /// <summary>
        /// Passing true starts a 1 s ping-pong of the highlight's alpha between 0 and 0.5. Passing
        /// false cancels every LeanTween on highlightObject before zeroing alpha, because the
        /// looping tween would otherwise keep overwriting it.
        /// </summary>
        private void TweenHighlightObjectColor(bool tween)
        {
            if (tween)
            {
                LeanTween.value(highlightObject, HighlightObjectAlhpa, 0f, 0.5f, 1f).setLoopPingPong();
            }
            else
            {
                LeanTween.cancel(highlightObject);
                highlightObject.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
            }
        }

        private void HighlightObjectAlhpa(float value)
        {
            highlightObject.GetComponent<tk2dSprite>().color = new Color( 1, 1, 1, value);
        }

        /// <summary>
        /// Rounds to two decimals; for example, 16/9 = 1.7778 becomes 1.78 and 4/3 becomes 1.33.
        /// </summary>
        private float RoundUpRatio(float ratio)
        {
            return Mathf.Round(ratio * 100.0f) / 100.0f;
        }

        /// <summary>
        /// Places the progress panel, girl and wheel for the widest aspect band the screen reaches,
        /// testing from 16:9 down to 4:3; Camera.main must exist. Both sides are rounded first:
        /// 1366x768 (1.7786) and 16/9 (1.7778) both become 1.78 and take the first branch, while
        /// 1280x800 gives 1.60 and takes the second. A ratio under 1.33, such as 5:4, matches no
        /// branch and keeps the scene positions.
        /// </summary>
        private void RepositionAssetByScreenSize()
        {
            float ratio = RoundUpRatio(Camera.main.aspect);
            if (ratio >= RoundUpRatio(16 /(float)9))
            {
                if (progressItem != null)
                {
                    progressItem.transform.localPosition = new Vector3(-1.28f, 0.694f, 0f);
                }
                if (girlPos != null)
                {
                    girlPos.transform.localPosition = new Vector3(1.417f, -0.086f, -0.5f);
                }
                if (wheelContainer != null)
                {
                    wheelContainer.transform.localPosition = new Vector3(-0.378f, -0.027f, 0f);
                }
            }
            else if(ratio >= RoundUpRatio(16 / (float)10))
            {
                if (progressItem != null)
                {
                    progressItem.transform.localPosition = new Vector3(-1.211f, 0.694f, 0f);
                }
                if (girlPos != null)
                {
                    girlPos.transform.localPosition = new Vector3(1.417f, -0.086f, -0.5f);
                }
                if (wheelContainer != null)
                {
                    wheelContainer.transform.localPosition = new Vector3(-0.378f, -0.027f, 0f);
                }
            }
            else if (ratio >= RoundUpRatio(3f/2f))
            {
                if (progressItem != null)
                {
                    progressItem.transform.localPosition = new Vector3(-1.103f, 0.694f, 0f);
                }
                if (girlPos != null)
                {
                    girlPos.transform.localPosition = new Vector3(1.417f, -0.086f, -0.5f);
                }
                if (wheelContainer != null)
                {
                    wheelContainer.transform.localPosition = new Vector3(-0.27f, -0.027f, 0f);
                }
            }
            else if (ratio >= RoundUpRatio(4f / 3f))
            {
                if (progressItem != null)
                {
                    progressItem.transform.localPosition = new Vector3(-0.933f, 0.694f, 0f);
                }
                if (girlPos != null)
                {
                    girlPos.transform.localPosition = new Vector3(1.417f, -0.086f, -0.5f);
                }
                if (wheelContainer != null)
                {
                    wheelContainer.transform.localPosition = new Vector3(0f, -0.027f, 0f);
                }
            }
        }

        /// <summary>
        /// Uses the CN sprites for the spin button and wheel when the locale is CN and the default
        /// sprites otherwise, then sets the four tier labels. None of these objects is
        /// null-checked, so all must be assigned.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            if (data.localeCode == LocaleCode.CN)
            {
                spinBtn.GetComponent<tk2dSprite>().SetSprite("SpinCN");
                wheel.GetComponent<tk2dSprite>().SetSprite("WheelCN");
            }
            else
            {
                spinBtn.GetComponent<tk2dSprite>().SetSprite("Spin");
                wheel.GetComponent<tk2dSprite>().SetSprite("Wheel");
            }

            grandTxt.GetComponent<EasyFontTextMesh>().Text = data.titleGrand;
            majorTxt.GetComponent<EasyFontTextMesh>().Text = data.titleMajor;
            minorTxt.GetComponent<EasyFontTextMesh>().Text = data.titleMinor;
            miniTxt.GetComponent<EasyFontTextMesh>().Text = data.titleMini;
        }
    }
}
