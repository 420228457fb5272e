/*
 * Runs a bonus mini-game in which a strip of number images scrolls and then stops on a sprite
 * chosen from the bonus payout divided by the total bet. EnterBonusMode fades the panel in, shows
 * the start panel, swaps to the game panel and calls Reset, then sets multiply. StartScroll, run
 * from the spin button, loops the strip, then cancels the loop, places the result sprite and plays
 * a final eased pass that ends in GameOver. ExitBonusMode slides the panels away and clears the
 * bonus amount. ChangeLanguage picks the message sprite set that Reset and StartScroll index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

public class Room2500BonusGame : SM_BaseBonusManager, ILanguageManager
{
    /// <summary>
    /// Seconds for one pass of the strip; the final pass in StartScroll takes twice this.
    /// </summary>
    public float tweenAnimationTime = 1;
    /// <summary>
    /// The looping scroll is cancelled after tweenAnimationTime times this value, e.g. 1 × 3 = 3
    /// seconds with the defaults.
    /// </summary>
    public float delayCancelLoopTimeMultiply = 3f;

    public LeanTweenType tweenType;

    public RectTransform scrollObj;
    public Sprite[] numberSprite;

    public Image[] numberObj;

    public Button spinBtn;

    public float startingPos, endingPos;

    public GameObject mainBG, startBG, gameBG;

    public GameObject[] payLineNormal;

    public GameObject bottomBar;

    public GameObject backdropObj;
    public Sprite[] backdropSprite;
    public GameObject particle;

    [Header("ChangeLanguage")]
    public Sprite[] messageSpriteEN;
    public Sprite[] messageSpriteCN;
    public Image messageObj;

    public GameObject[] bonusInitTxtObj;

    /// <summary>
    /// Assigned only in ChangeLanguage, for EN or CN; Reset shows index 0 and StartScroll shows
    /// index 1.
    /// </summary>
    private Sprite[] messageSprite;

    /// <summary>
    /// Bonus amount divided by total bet, set at the end of EnterBonusMode; SetResultSprite maps it
    /// to a number sprite.
    /// </summary>
    public float multiply;
    private int randomNum;


    public AnimationCurve animationCurve;

    public AudioClip spinSfx;

    Room2500AudioManager audioManager;

    public void Awake()
    {
        LanguageManager.Register(this);
        // Both ratios are rounded to two decimals before comparing, so a 4:3 screen (1.3333 to
        // 1.33) equals the limit and still gets the scaled-down layout.
        if (RoundUpRatio(Camera.main.aspect) <= RoundUpRatio(4.0F / 3.0F))
        {
            foreach (var i in payLineNormal)
            {
                i.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
            }

            mainBG.transform.localScale = new Vector3(0.137f, 0.152f, 1f);
            startBG.transform.GetChild(0).transform.localScale = new Vector3(0.14f, 0.155f, 1f);
            gameBG.transform.GetChild(0).transform.localPosition = new Vector3(-0.8f, 0f, 0f);
            gameBG.transform.GetChild(0).transform.localScale = new Vector3(0.9f, 1f, 1f);

        }
        audioManager = FindObjectOfType<Room2500AudioManager>();

    }

    private float RoundUpRatio(float ratio)
    {
        // Example: 1.7777 × 100 = 177.77, which rounds to 178 and gives 1.78.
        return Mathf.Round((ratio * 100)) / 100;
    }

    public void StartScroll()
    {
        audioManager.PlaySfx(spinSfx);
        messageObj.sprite = messageSprite[1];
        spinBtn.interactable = false;

        // Repeats the same pass from startingPos; the completion handler snaps the strip back to 0
        // and refills it through RandomNumber.
        LeanTween.value(scrollObj.gameObject, startingPos, endingPos, tweenAnimationTime)
            .setOnUpdate((float x) =>
            {
                scrollObj.localPosition = new Vector3(x, 0f, 0f);
            })
            .setEase(LeanTweenType.linear)
            .setLoopClamp()
            .setOnComplete(() => {
                scrollObj.localPosition = new Vector3(0f, 0f, 0f);
                RandomNumber();

             })
            ;

        // Cancels every tween on the strip, reshuffles, writes the result into the second-to-last
        // image, then plays one pass over double time on animationCurve before GameOver.
        LeanTween.delayedCall(scrollObj.gameObject, tweenAnimationTime * delayCancelLoopTimeMultiply, () =>
        {
            // Without this cancel, the looping tween would keep overwriting localPosition during
            // the final pass.
            LeanTween.cancel(scrollObj.gameObject);

            // SetResultSprite must run after RandomNumber, or the reshuffle would overwrite the
            // result image.
            RandomNumber();
            SetResultSprite();

            LeanTween.value(scrollObj.gameObject, startingPos, endingPos, tweenAnimationTime*2)
            .setOnUpdate((float x) =>
            {
                scrollObj.localPosition = new Vector3(x, 0f, 0f);
            })
            .setEase(animationCurve)
            .setOnComplete(() => {
                GameOver();
            }); ;
        });
    }

    public void GameOver()
    {
        particle.SetActive(true);

        audioManager.ExitBonus();

        // Shows the particle effect and leaves the bonus audio before handing over to the base
        // class.
        EndBonusGame(3F);
    }

    public void RandomNumber(bool isFirst = false)
    {
        // With isFirst, every image gets a random sprite.
        int begin = 0, end = numberObj.Length;
        if (!isFirst)
        {

            // Copies the last three images into the first three. With 8 images, indices 5, 6 and 7
            // go to 0, 1 and 2, and 3 to 7 are randomized. Fewer than three images gives a
            // negative index.
            int j = 3;
                begin = 3;
            for (int i =0; i < begin;i++)
            {
                numberObj[i].sprite = numberObj[numberObj.Length - j].sprite;
                j--;
            }

        }
        
        for (int i = begin; i < end; i++)
        {
            // The upper bound is exclusive, so any numberSprite index can be picked.
            randomNum = UnityEngine.Random.Range(0, numberSprite.Length);
            numberObj[i].sprite = numberSprite[randomNum];
        }
    }//Random Number

    public void SetResultSprite()
    {
        int resultNum = 0;
        // Bands of 5 start at 20. For example, 37.5 gives 4, anything below 20 gives 0 and 50 or
        // more gives 7, so numberSprite needs at least 8 entries.
        switch(multiply)
        {
            case float n when (n >= 50):
                resultNum = 7;
                break;
            case float n when (n >= 45 && n < 50):
                resultNum = 6;
                break;
            case float n when (n >= 40 && n < 45):
                resultNum = 5;
                break;
            case float n when (n >= 35 && n < 40):
                resultNum = 4;
                break;
            case float n when (n >= 30 && n < 35):
                resultNum = 3;
                break;
            case float n when (n >= 25 && n < 30):
                resultNum = 2;
                break;
            case float n when (n >= 20 && n < 25):
                resultNum = 1;
                break;
            default:
                resultNum = 0;
                break;
        }

        numberObj[numberObj.Length - 2].sprite = numberSprite[resultNum];


    }//Set the ending sprite to the result

    #region ILanguageManager implementation

    public void ChangeLanguage(LanguageData data)
    {
        // Any other locale leaves the message sprites and the intro text as they were.
        switch (data.localeCode)
        {
            case LocaleCode.EN:
                messageSprite = messageSpriteEN;
                bonusInitTxtObj[0].SetActive(true);
                bonusInitTxtObj[1].SetActive(false);
                break;
            case LocaleCode.CN:
                messageSprite = messageSpriteCN;
                bonusInitTxtObj[1].SetActive(true);
                bonusInitTxtObj[0].SetActive(false);
                break;
        }
    }


    #endregion

    /// <summary>
    /// Refills the whole strip, re-enables spinning and shows the idle message.
    /// </summary>
    public void Reset()
    {
        RandomNumber(true);
        spinBtn.interactable = true;
        messageObj.sprite = messageSprite[0];
    }

    #region Implement SM_BaseBonusManager


    public override IEnumerator EnterBonusMode()
    {
        // Hides the whole panel and the game panel, and drops the main background 54 units so the
        // fade and the slide start from a known state.
        gameObject.GetComponent<CanvasGroup>().alpha = 0f;
        gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
        mainBG.transform.parent.transform.localPosition = new Vector3(0f, -54f, 0f);

        gameBG.GetComponent<CanvasGroup>().alpha = 0f;
        ShowBottomBar(false);

        yield return new WaitForSeconds(1f);

        // The fade and the slide run together; the 2.5 second wait covers the start panel before
        // the swap.
        LeanTween.value(gameObject, 0f, 1f, 1)
            .setOnUpdate((float a) =>
            {
                gameObject.GetComponent<CanvasGroup>().alpha = a;
            });

        startBG.SetActive(true);
        LeanTween.value(gameObject, -54f, 0f, .5f).setOnUpdate((float y)=>
        {
            mainBG.transform.parent.transform.localPosition = new Vector3(0f, y, 0f);
        });

        yield return new WaitForSeconds(2.5f);

        audioManager.PlaySfx(audioManager.clip.bonusBgm, null, true);
        audioManager.EnterBonus();
        backdropObj.GetComponent<SpriteRenderer>().sprite = backdropSprite[0];
        startBG.SetActive(false);
        gameBG.SetActive(true);

        LeanTween.value(gameBG, 0f, 1f, 1)
            .setOnUpdate((float a) =>
            {
                gameBG.GetComponent<CanvasGroup>().alpha = a;
            });

        Reset();

        yield return new WaitForSeconds(1);
        // Example: a bonus amount of 300 with a total bet of 10 gives 30, which becomes result
        // sprite 3.
        multiply = spinManager.slotdata.bonusAmount / spinManager.slotdata.totalBet;

    }

    /// <summary>
    /// Uses the second backdrop sprite, clears the bonus amount and re-enables input before the
    /// slide-out.
    /// </summary>
    public override void ExitBonusMode()
    {
        backdropObj.GetComponent<SpriteRenderer>().sprite = backdropSprite[1];
        particle.SetActive(false);
        spinManager.inChecking = false;
        spinManager.slotdata.bonusAmount = 0;
        SlotMachineEvent.DoInputDisabled(false);

        LeanTween.value(gameObject, 0f, -54f, .5f).setOnUpdate((float y) =>
        {
            mainBG.transform.parent.transform.localPosition = new Vector3(0f, y, 0f);
            gameBG.transform.localPosition = new Vector3(0f, y, 0f);
        }).setOnComplete(()=> 
        {
            // Resetting the position after hiding lets the next EnterBonusMode start the game
            // panel at 0.
            gameBG.SetActive(false);
            gameBG.transform.localPosition = new Vector3(0f, 0f, 0f);
        });

    }

    public void ShowBottomBar(bool isShow = true)
    {
        if(isShow)
        {
            // -1.509 is the shown position and -2.45 the hidden one; both moves take 1 second.
            LeanTween.moveLocalY(bottomBar, -1.509f, 1f);
        }
        else
        {
            LeanTween.moveLocalY(bottomBar, -2.45f, 1f);
        }
    }

    #endregion
}
