/*
 * Runs a flip-three jackpot pick game on top of FlipThreeJackpotGame, changing how it opens, how a
 * picked tile reveals its prize sprite and how prizes pop onto the progression bar.
 * InitializeJackpot either finishes at once or stores the type, amount and finish callback, fades
 * the canvas in and prepares the board. Each click in OnClickSelectionRespond then draws a
 * collectable type from jackpotHandler, shows that type's sprite from collectableSprite and feeds
 * the progression bar. ChangeLanguage switches collectableSprite between the English and Chinese
 * sets and re-skins tiles already revealed, so later picks use the new art.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room3900FlipThreeJackpotGame : FlipThreeJackpotGame
    {
        [Header("Customization")]
        public CollectableSprite chineseCollectableSprite;
        public CollectableSprite englishCollectableSprite;

        public float delayProgressSprite = 2f;

        [Space(10)]
        public string[] effectAnimation;
        public GameObject[] continueButton;

        protected override void Awake()
        {
            base.Awake();

            // Starts invisible and pushed back on z, so nothing shows until InitializeJackpot
            // fades the canvas in.
            this.GetComponent<CanvasGroup>().alpha = 0f;
            this.transform.localPosition = new Vector3(0,0,-2000);
        }

        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction)
        {
            // With no jackpot type or a non-positive amount there is nothing to play: the caller's
            // callback runs at once and no round state is stored.
            if(jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            HelpManagerV3.GetInstance().Show(7);

            if(jackpotIntroSfx != null){
                audioManager.PlaySfx(jackpotIntroSfx, null);
            }

            jackpotBackground.SetActive(true);
            jackpotGame.SetActive(true);
            this.gameObject.GetComponent<CanvasGroup>().alpha = 0;
            // Fades the canvas alpha from 0 to 1 over one second; the tween is attached to
            // jackpotGame, which has just been activated.
            LeanTween.value(jackpotGame, 0f, 1f, 1f ).setOnUpdate((float alpha)=>{
                this.gameObject.GetComponent<CanvasGroup>().alpha = alpha;
            });


            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;

            // The finish callback is kept in onCompleteAction rather than run here, so the round
            // can finish later.
            onCompleteAction = onFinishedAction;

            PrepareJackpotGame(jackpotType);

            PlayJackpotBGM();
        }

        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(0,2,1);
        }

        protected override void CollectableRespond(GameObject collectable)
        {
            collectable.SetActive(true);

            // Starts fully transparent and 6 units below its resting spot, then fades in while
            // sliding up; for example, at tween value 0.5 the alpha is 0.5 and the offset is
            // (0,-3,0).
            collectable.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            Vector3 defaultPosition = collectable.transform.localPosition;
            Vector3 effectStartingPost = new Vector3(0, -6, 0);
            collectable.transform.localPosition = defaultPosition + effectStartingPost;

            LeanTween.value(this.gameObject, 0f, 1f, 1f).setOnUpdate((float value)=>{
                collectable.GetComponent<Image>().SetAlpha(value);
                collectable.transform.localPosition = defaultPosition + effectStartingPost * (1 - value);
            }).setOnComplete(()=>{
                // Snaps to the exact resting position after the tween, so the last update cannot
                // leave it a fraction off.
                collectable.transform.localPosition = defaultPosition;
            }).setEase(CommonFunction.CreateAnimationCurve(0, 0));
        }

        protected override void OnClickSelectionRespond(int index)
        {
            // Each tile counts once: already-clicked tiles and any clicks after the limit are
            // ignored.
            if(selection[index].hasClicked || disableClick)
                return;
            

            selection[index].hasClicked = true;

            // Removing the listeners stops this tile's button from raising further clicks.
            selection[index].buttonComponent.onClick.RemoveAllListeners();

            // Locks the board when the count reaches totalClickNeeded; for example, with 3 needed,
            // the third pick sets disableClick but still runs to the end of this method.
            disableClick = (++clickCounter) >= jackpotHandler.totalClickNeeded ;

            JackpotGameManagerV2.CollectableType collectableType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();

            // The sprite comes from the current language set, so an earlier ChangeLanguage decides
            // which art is shown.
            if(selection[index].collectable != null)
                selection[index].collectable.GetComponent<Image>().sprite = collectableSprite.GetSprite(collectableType);

            ClickableRespond(selection[index].clickable);

            if (selection[index].collectable != null)
                CollectableRespond(selection[index].collectable);

            if (selection[index].effect != null)
                EffectRespond(selection[index].effect);

            if(onClickClickableSfx != null){
                audioManager.PlaySfx(onClickClickableSfx, null);
            }

            UpdateProgressionBar(collectableType);
        }

        protected override GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position)
        {
            GameObject instance = base.ShowEffectAtProgressionBar(effectPrefab, position);
            // Halves the spawned effect's x and y scale and keeps z at 1.
            instance.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            return instance;
        }

        protected override void ShowCollectableAtProgressionBar(GameObject collectable)
        {
            // Remembers the authored scale and collapses the collectable to zero before the base
            // places it, then tweens it back over 0.5 s so the prize pops onto the bar.
            Vector3 scale = collectable.transform.localScale;
            collectable.transform.localScale = new Vector3(0, 0, 0);
            base.ShowCollectableAtProgressionBar(collectable);
            LeanTween.scale(collectable, scale, 0.5f);
        }


        public override void ChangeLanguage(LanguageData data)
        {
            base.ChangeLanguage(data);

            CollectableSprite cs = null;
            switch(data.localeCode)
            {
                case LocaleCode.EN:
                    cs = englishCollectableSprite;
                    break;
                case LocaleCode.CN:
                    cs = chineseCollectableSprite;
                    break;
            }

            // Each revealed tile is matched by sprite name against the old set, so it keeps its
            // tier while taking the new language's art; a sprite matching none of the four names
            // is left as is.
            for (int i = 0; i < selection.Length; i++) 
            {
                if (selection[i].collectable == null)
                    continue;
                Image image = selection[i].collectable.GetComponent<Image>();
                if(image.sprite.name == collectableSprite.grandSprite.name)
                {
                    image.sprite = cs.grandSprite;
                }
                else if(image.sprite.name == collectableSprite.majorSprite.name)
                {
                    image.sprite  = cs.majorSprite ;
                }
                else if(image.sprite.name == collectableSprite.minorSprite.name)
                {
                    image.sprite = cs.minorSprite;
                }
                else if(image.sprite.name == collectableSprite.miniSprite.name)
                {
                    image.sprite = cs.miniSprite;
                }
            }
            // The set is replaced only after the loop, because the comparisons above need the
            // previous set's sprite names.
            collectableSprite = cs;
        }


        protected override void ResetGame()
        {
            base.ResetGame();
        }


    }
}
