/*
 * Customizes the flip-three jackpot pick game for this room. Each pick takes a jackpot tier from
 * the jackpot handler, sets the hidden prize sprite and tints the glow behind it. A coroutine then
 * runs a rhino across the screen; when it reaches the hut it hides the clicked object, reveals the
 * prize and effect, and advances the progression bar. Awake wires the instruction popup, ResetGame
 * switches off the pick animators, and DoJackpotWinHandler passes the win to an animation
 * component whose exit callback returns the machine to normal mode. ChangeLanguage swaps the
 * sprite set and remaps prizes that are already revealed.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;
using static ValbeTia.SlotMachine.SlotMachineCore;

/// <summary>
/// Customization for FliThreeJackpotGame
/// </summary>
namespace ValbeTia.SlotMachine.Game
{
    public class Room1900FlipThreeJackpotGame : FlipThreeJackpotGame
    {
        /// <summary>
        /// Played once per pick, at the moment the rhino crosses the hut threshold in the
        /// coroutine.
        /// </summary>
        [Header("Customization")]
        public AudioClip hutExplosionSound;

        /// <summary>
        /// Recentred and activated in Awake. Any continue button click closes it through its own
        /// animator rather than by deactivation.
        /// </summary>
        public GameObject popUpObject;
        /// <summary>
        /// Every entry must carry a tk2dUIItem, or Awake throws while subscribing.
        /// </summary>
        public GameObject[] continueButton;

        /// <summary>
        /// ChangeLanguage chooses between these two sets and stores the choice in
        /// collectableSprite, which new picks read when setting the prize image.
        /// </summary>
        public CollectableSprite chineseCollectableSprite;
        public CollectableSprite englishCollectableSprite;

        [Space(10)]
        public float fadeDelayTime;
        public float fadeDuration;

        /// <summary>
        /// Applied to every child image of a pick's effect, one colour per tier. If the tier
        /// matches none of the four cases, the colour stays white.
        /// </summary>
        public Color blinkColorGrand;
        public Color blinkColorMajor;
        public Color blinkColorMinor;
        public Color blinkColorMini;


        /// <summary>
        /// Instantiated once per pick and destroyed once its world x passes endPoint.
        /// </summary>
        [Space(10)]
        public GameObject rhinoPrefab;
        /// <summary>
        /// Applied to local x and y only; z scale is fixed at 1.
        /// </summary>
        public float rhinoScale;
        /// <summary>
        /// Local y inside the clicked object's parent. It replaces the height taken from
        /// spawnPoint.
        /// </summary>
        public float rhinoPositionY;
        /// <summary>
        /// Speed gain per second in the parent's local units. Example: with max 400 and
        /// acceleration 200, the rhino starts at 200 and reaches the cap after one second.
        /// </summary>
        public float rhinoAcceleration;
        public float rhinoMaxSpeed ;
        /// <summary>
        /// Only their world positions are read. spawnPoint gives the start; endPoint's x ends the
        /// run.
        /// </summary>
        public GameObject spawnPoint, endPoint;

        /// <summary>
        /// Runs the base setup first, then subscribes the popup close to each continue button and
        /// shows the popup at its parent's origin.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            //Close instruction's popup when player press "continue button"
            foreach (GameObject o in continueButton)
            {
                o.GetComponent<tk2dUIItem>().OnClick += CloseInstructionPopup;
            }

            //Reset the popup's position
            popUpObject.transform.localPosition = Vector3.zero;

            //At the first time, make the popup show up at the instruction
            popUpObject.SetActive(true);
        }
        /// <summary>
        /// After the base reset, every pick's animator is disabled. The pick coroutine re-enables
        /// it only for the pick that was clicked.
        /// </summary>
        protected override void ResetGame()
        {
            base.ResetGame();


            //Prevent the entering game animation will play
            //during the second time player play this game

            foreach (GameSpaceObject item in selection)
            {
                item.clickable.GetComponent<Animator>().enabled = false;
            }
        }
        
        //Close instruction's popup
        private void CloseInstructionPopup()
        {
            //Trigger "close" animation from the popup itself
            //We cannot disable popup manually cause it will make "exit animation" for related object skip
            popUpObject.GetComponent<Animator>().Play("Room1700_JackpotPopup");
        }

        /// <summary>
        /// Hands this room's child index order to the inherited SetupSelection.
        /// </summary>
        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(0, 2, 1);
        }

        /// <summary>
        /// The pick runs as a coroutine so the rhino can move over many frames. Repeat clicks are
        /// filtered inside it.
        /// </summary>
        protected override void OnClickSelectionRespond(int index)
        {
            StartCoroutine(OnClickSelectionRespondEnumerator(index));
        }
        IEnumerator OnClickSelectionRespondEnumerator(int index)
        {
            // A pick that is already opened, or any click after the final allowed pick, does
            // nothing.
            if (selection[index].hasClicked || disableClick)
            {
                yield break;
            }

            // The pick is marked and its listeners are dropped before the first yield. This stops
            // a second click on the same object from starting another run while the rhino is still
            // moving.
            selection[index].hasClicked = true;
            selection[index].buttonComponent.onClick.RemoveAllListeners();

            // Counts this click and locks further clicks once the count reaches totalClickNeeded.
            // With 3 needed, the third click sets disableClick, but that third pick still plays
            // out in full.
            disableClick = ++clickCounter >= jackpotHandler.totalClickNeeded;

            // The handler's result is cast to the tier enum. The sprite is set here but stays
            // hidden until CollectableRespond reveals it.
            JackpotGameManagerV2.CollectableType collectableType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
            Color color = Color.white;

            switch (collectableType)
            {
                case JackpotGameManagerV2.CollectableType.Grand:
                    {
                        selection[index].collectable.GetComponent<UnityEngine.UI.Image>().sprite = collectableSprite.grandSprite;
                        color = blinkColorGrand;
                        break;
                    }
                case JackpotGameManagerV2.CollectableType.Major:
                    {
                        selection[index].collectable.GetComponent<UnityEngine.UI.Image>().sprite = collectableSprite.majorSprite;
                        color = blinkColorMajor;
                        break;
                    }
                case JackpotGameManagerV2.CollectableType.Minor:
                    {
                        selection[index].collectable.GetComponent<UnityEngine.UI.Image>().sprite = collectableSprite.minorSprite;
                        color = blinkColorMinor;                       
                        break;
                    }
                case JackpotGameManagerV2.CollectableType.Mini:
                    {
                        selection[index].collectable.GetComponent<UnityEngine.UI.Image>().sprite = collectableSprite.miniSprite;
                        color = blinkColorMini;
                        break;
                    }
            }

            //Set color to the effect that behind the collectable
            for (int i = 0; i < selection[index].effect.transform.childCount; i++)    
            {
                selection[index].effect.transform.GetChild(i).GetComponent<UnityEngine.UI.Image>().color = color;
            }


            //Play the entering(choose) animation of the rhino and friend1, friend2
            selection[index].clickable.GetComponent<Animator>().enabled = true;

            // The rhino is parented to the clicked object's parent, so its scale, y and x movement
            // all use that parent's local space.
            GameObject rhino = Instantiate(rhinoPrefab);
            bool hadCrash = false;

            // Starts at half of max speed, then accelerates.
            float speed = rhinoMaxSpeed / 2;
            rhino.transform.SetParent(selection[index].clickable.transform.parent);
            rhino.transform.position = spawnPoint.transform.position;
            // World position comes from spawnPoint first; only local y is then replaced, so x and
            // z still come from the spawn point.
            rhino.transform.localPosition = new Vector3(rhino.transform.localPosition.x, rhinoPositionY, rhino.transform.localPosition.z);
            rhino.transform.localScale = new Vector3(rhinoScale, rhinoScale, 1);

            //Play rhino walk sound
            if (onClickClickableSfx)
            {
                audioManager.PlaySfx(onClickClickableSfx);
            }

            // Loops once per fixed update. It compares world x against endPoint while the rhino
            // moves in local x.
            while (rhino.transform.position.x < endPoint.transform.position.x)
            {
                
                if (speed < rhinoMaxSpeed)
                {
                    // Adds acceleration and clamps the result to max. Once speed is at max, this
                    // branch is skipped.
                    speed += rhinoAcceleration * Time.deltaTime;
                    if (speed > rhinoMaxSpeed)
                    {
                        speed = rhinoMaxSpeed;
                    }
                }
               
                // Advances local x by the current speed times the frame's delta time.
                rhino.transform.localPosition += new Vector3(speed * Time.deltaTime, 0, 0);

                // Fires once, when local x reaches -20. Speed drops to 0, so the rhino stops and
                // then speeds up from rest again. With acceleration 200, it is back to 100 after
                // half a second.
                if (rhino.transform.localPosition.x >= -20 && !hadCrash) //Hut effect after rhino crash with it
                {
                    hadCrash = true;
                    speed = 0;
                    // The clickable is used without a null check; the collectable and effect are
                    // checked before use.
                    ClickableRespond(selection[index].clickable);

                    if (selection[index].collectable)
                    {
                        CollectableRespond(selection[index].collectable);
                    }

                    if (selection[index].effect)
                    {
                        EffectRespond(selection[index].effect);
                    }

                    audioManager.PlaySfx(hutExplosionSound); // Play hut explosion sound effect

                    // Bar progress is recorded at the crash, not at the click.
                    UpdateProgressionBar(collectableType);
                }
                yield return new WaitForFixedUpdate();
            }
            // Removed once it passes endPoint.
            Destroy(rhino);
        }

        /// <summary>
        /// The hut vanishes immediately at the crash.
        /// </summary>
        protected override void ClickableRespond(GameObject clickable)
        {
            clickable.SetActive(false);
        }

        protected override void CollectableRespond(GameObject collectable)
        {
            // The prize appears half a second after the crash. The delayed call is bound to this
            // game object, and SetNativeSize sizes the image to the sprite chosen at pick time.
            LeanTween.delayedCall(gameObject, 0.5f, () => 
            {
                collectable.GetComponent<UnityEngine.UI.Image>().SetNativeSize();
                collectable.SetActive(true);
            });          
        }
        


        /// <summary>
        /// The effect was already tinted at pick time; here it is only shown.
        /// </summary>
        protected override void EffectRespond(GameObject effect)
        {
            effect.SetActive(true);
        }

        //Display collectable item at progression bar, with tween alpha opacity from 0 to 1
        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            // Set to transparent white before activation, so the image never shows at full opacity
            // or with an earlier tint before the fade starts.
            collectable.GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0);
            collectable.SetActive(true);
            CommonFunction.TweenAlpha(collectable.GetComponent<UnityEngine.UI.Image>(), 0f, 1f, 0.5f);
        }

        //Display effect at progression bar, at the middle location between the last collected item and current collected item
        protected override GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position)
        {
            // Keeps the base placement and only forces the scale to one.
            GameObject effect = base.ShowEffectAtProgressionBar(effectPrefab, position);
            effect.transform.localScale = Vector3.one;
            return effect;
        }

        //Custom script that handle the jackpot win and display jackpot animation
        protected override void DoJackpotWinHandler()
        {
            // The exit callback is registered before activation so it is in place when the
            // animation ends. It hides the game and background, restores default audio, shows the
            // win total and switches from JACKPOT to NORMAL mode.
            jackpotAnimation.GetComponent<Room1700JackpotWinAnimation>().SetCallBackOnExit(() =>
            {
                jackpotGame.SetActive(false);
                jackpotBackground.SetActive(false);
                audioManager.EnterDefault();
                SM_PlayControllerManager.Instance.UpdateTotalWinTxt(jackpotWinAmount);
                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.JACKPOT, SlotMachineCore.GameMode.NORMAL);
            });
            // jackpotType, jackpotWinAmount and onCompleteAction are inherited and passed straight
            // through.
            jackpotAnimation.GetComponent<Room1700JackpotWinAnimation>().ActivateJackpotAnimation(jackpotType, jackpotWinAmount, onCompleteAction);
        }



        /// <summary>
        /// After the base language handling, finds the tier of each revealed prize by comparing its
        /// sprite name with the current set. It then swaps in the same tier from the new set; a
        /// prize showing any other sprite is left unchanged.
        /// </summary>
        public override void ChangeLanguage(LanguageData data)
        {
            base.ChangeLanguage(data);

            //Prevent the display language is upside down
            CollectableSprite _collectableSprite = null;

            // Only EN and CN choose a set. Any other locale leaves _collectableSprite null, and
            // that null is stored at the end.
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    {
                        _collectableSprite = englishCollectableSprite;
                        break;
                    }
                case LocaleCode.CN:
                    {
                        _collectableSprite = chineseCollectableSprite;
                        break;
                    }
            }

            // Every pick's collectable needs an Image with a sprite assigned, because the sprite
            // name is read here.
            for (int i = 0; i < selection.Length; i++)
            {
                UnityEngine.UI.Image collectableImage = selection[i].collectable.GetComponent<UnityEngine.UI.Image>();

                if (collectableImage.sprite.name == collectableSprite.grandSprite.name)
                {
                    collectableImage.sprite = _collectableSprite.grandSprite;
                }
                else if (collectableImage.sprite.name == collectableSprite.majorSprite.name)
                {
                    collectableImage.sprite = _collectableSprite.majorSprite;
                }
                else if (collectableImage.sprite.name == collectableSprite.minorSprite.name)
                {
                    collectableImage.sprite = _collectableSprite.minorSprite;
                }
                else if (collectableImage.sprite.name == collectableSprite.miniSprite.name)
                {
                    collectableImage.sprite = _collectableSprite.miniSprite;
                }
            }

            // Stored last, because the loop above needs the old set's names to recognise each
            // tier.
            collectableSprite = _collectableSprite;
        }
    }
}
