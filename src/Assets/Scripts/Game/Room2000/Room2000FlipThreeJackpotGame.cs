/*
 * Runs a pick-based jackpot mini-game. Each click on a selection asks jackpotHandler for a result
 * type, creates the matching pearl prefab under collectableHolder, and plays timed animations and
 * sounds before revealing the pearl. disableClick locks input while a pick plays.
 * ShowCollectableAtProgressionBar clones the pearl onto the progression bar and flies it in with a
 * particle. After nextClickWaitTime it reopens clicking, until clickCounter reaches
 * totalClickNeeded. The click handler and the bar step share resultPearl and currentResultType, so
 * each pick's bar step must run before the next click overwrites them. A jackpot win passes the
 * win animation a callback that hides the game and returns to normal mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
  public class Room2000FlipThreeJackpotGame : FlipThreeJackpotGame
  {
    [Header("Customization")]
    public AudioClip urnBurningSound;
    public AudioClip yinYangSound;
    /// <summary>
    /// Number of seconds after the bar update before clicks are unlocked again.
    /// </summary>
    public float nextClickWaitTime;

    public GameObject popUpObject;
    public GameObject[] continueButton;

    [Space(10)]
    public Image dragonMouth;
    public Image dragonTeeth;
    public Transform dragonTeethPosition;
    public GameObject collectableHolder;
    public Animator yingyangAnimator;

    [Space(10)]
    public GameObject grandCollectablePrefab;
    public GameObject majorCollectablePrefab;
    public GameObject minorCollectablePrefab;
    public GameObject miniCollectablePrefab;

    [Space(10)]
    public GameObject moveGrandParticle;
    public GameObject moveMajorParticle;
    public GameObject moveMinorParticle;
    public GameObject moveMiniParticle;

    private Animator mainAnimator;
    /// <summary>
    /// The type and pearl of the pick in progress, set on click and read when the pearl reaches the
    /// progression bar.
    /// </summary>
    private JackpotGameManagerV2.CollectableType currentResultType;
    private GameObject resultPearl;

    protected override void Awake()
    {
      base.Awake();
      foreach (var button in continueButton)
      {
        // Each continue button plays the pop-up's closing animation.
        button.GetComponent<tk2dUIItem>().OnClick += CloseInstructionPopup;
      }
      popUpObject.transform.localPosition = Vector3.zero;
      popUpObject.SetActive(true);
      // This animator on jackpotGame plays the per-selection pearl drop animations and the idle
      // state.
      mainAnimator = jackpotGame.GetComponent<Animator>();
    }

    private void Update()
    {
      // Snaps the teeth image to its anchor every frame so it follows dragonTeethPosition as the
      // animation moves it. The comparison skips the write when the position is unchanged.
      if (dragonTeeth.transform.position != dragonTeethPosition.position)
      {
        dragonTeeth.transform.position = dragonTeethPosition.position;
      }
    }

    private void CloseInstructionPopup()
    {
      popUpObject.GetComponent<Animator>().Play("Room1700_JackpotPopup");
    }

    protected override void SetSelectionChildrenIndex()
    {
      SetupSelection(1, -1, 0);
    }

    protected override void AddClickListener()
    {
      for (int i = 0; i < selection.Length; i++)
      {
        // The index is copied so each lambda captures its own value. Capturing i directly would
        // give every button selection.Length.
        int index = i;
        selection[i].clickable.GetComponent<tk2dUIItem>().OnClick += () =>
        {
          OnClickSelectionRespond(index);
        };
      }
    }

    protected override void OnClickSelectionRespond(int index)
    {
      // Ignores repeat clicks on the same selection, and any click while an earlier pick is still
      // locked.
      if (selection[index].hasClicked || disableClick) { return; }
      clickCounter++;
      disableClick = true;
      resultPearl = null;

      // The integer result is cast to the collectable enum, and that value picks which pearl
      // prefab is created.
      currentResultType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
      switch (currentResultType)
      {
        case JackpotGameManagerV2.CollectableType.Grand:
          resultPearl = Instantiate(grandCollectablePrefab);
          break;
        case JackpotGameManagerV2.CollectableType.Major:
          resultPearl = Instantiate(majorCollectablePrefab);
          break;
        case JackpotGameManagerV2.CollectableType.Minor:
          resultPearl = Instantiate(minorCollectablePrefab);
          break;
        case JackpotGameManagerV2.CollectableType.Mini:
          resultPearl = Instantiate(miniCollectablePrefab);
          break;
      }

      StartCoroutine(PlayClickEffect(index, selection[index].effect));
      StartCoroutine(PlayClickSoundScheme(index));
      if (onClickClickableSfx != null) { audioManager.PlaySfx(onClickClickableSfx); }
      UpdateProgressionBar(currentResultType);
    }

    private IEnumerator PlayClickSoundScheme(int index)
    {
      audioManager.PlaySfx(onClickClickableSfx);
      float waitTime = 0.0f;

      //index is related to the wait time of before playing the urn burning sound
      //these waittime values come from the jackpot game animation clips
      switch (index)
      {
        case 0:
        case 5:
          waitTime = 2.70f;
          break;
        case 1:
        case 4:
          waitTime = 2.5833333f;
          break;
        case 2:
        case 3:
          waitTime = 2.55f;
          break;
      }

      yield return new WaitForSeconds(waitTime);
      audioManager.PlaySfx(urnBurningSound);
      // The second wait tops up to 3.5 seconds, so the yin-yang sound always lands 3.5 seconds
      // after the click. For example, index 1 waits 2.5833 and then 0.9167 seconds.
      yield return new WaitForSeconds(3.5f - waitTime);
      audioManager.PlaySfx(yinYangSound);
    }

    private IEnumerator PlayClickEffect(int index, GameObject effect)
    {
      float fireFadeForwardTime = 0.5f;
      float fireFadingDuration = 1.0f;
      
      // worldPositionStays is false, so the local resets below place the pearl exactly at the
      // holder's origin.
      resultPearl.transform.SetParent(collectableHolder.transform, false);
      resultPearl.transform.localPosition = Vector3.zero;
      resultPearl.transform.localScale = Vector3.one;
      resultPearl.transform.localRotation = Quaternion.identity;
      // The pearl stays hidden until the drop and burn sequence is nearly finished.
      resultPearl.SetActive(false);

      effect.GetComponent<CanvasGroup>().alpha = 1.0f;
      effect.transform.parent.GetComponent<Animator>().Play("Room2000_JackpotGame_DingBumpEffect");
      // The drop animation is numbered from 1, so index 0 plays "..._DropPearl_1".
      mainAnimator.Play("Room2000_JackpotGame_DropPearl_" + (index + 1));

      yield return new WaitForSeconds(4.5f);
      yingyangAnimator.Play("Room2000_JackpotGame_YingYang");

      // Timeline: yin-yang at 4.5 seconds, then the fire fade starts at 7.1 seconds and runs for 1
      // second.
      yield return new WaitForSeconds(3.1f - fireFadeForwardTime);
      LeanTween.value(gameObject, 1.0f, 0.0f, fireFadingDuration)
        .setOnUpdate((float value) =>
        {
          effect.GetComponent<CanvasGroup>().alpha = value;
        });

      // At 7.6 seconds, halfway through the fade, the main animation returns to idle and the pearl
      // appears.
      yield return new WaitForSeconds(fireFadeForwardTime);
      mainAnimator.Play("Room2000_JackpotGame_Idle");

      resultPearl.SetActive(true);

      yield return new WaitForSeconds(fireFadingDuration - fireFadeForwardTime);
      // At 8.1 seconds the fade is done. Alpha is reset to 1 before the effect is deactivated, so
      // it is ready at full opacity next time.
      effect.GetComponent<CanvasGroup>().alpha = 1.0f;
      effect.SetActive(false);
    }

    protected override void ShowCollectableAtProgressionBar(GameObject collectable)
    {
      GameObject currentPearl = resultPearl.transform.Find("ResultPearl").gameObject;
      GameObject cloneObject =  Instantiate(currentPearl);
      
      // The clone is first parented to the pearl with zero local offset and unit scale, so it sits
      // exactly on the pearl. It is then moved under the collectable while keeping its world
      // position.
      cloneObject.transform.SetParent(currentPearl.transform, true);
      cloneObject.transform.localScale = Vector3.one;
      cloneObject.transform.localPosition = Vector3.zero;
      cloneObject.transform.SetParent(collectable.transform, true);
      resultPearl.SetActive(false);
      // The original pearl is hidden at once and destroyed one second later.
      Destroy(resultPearl, 1.0f);

      GameObject collectableParticle = null;
      switch (currentResultType)
      {
        case JackpotGameManagerV2.CollectableType.Grand:
          collectableParticle = moveGrandParticle;
          break;
        case JackpotGameManagerV2.CollectableType.Major:
          collectableParticle = moveMajorParticle;
          break;
        case JackpotGameManagerV2.CollectableType.Minor:
          collectableParticle = moveMinorParticle;
          break;
        case JackpotGameManagerV2.CollectableType.Mini:
          collectableParticle = moveMiniParticle;
          break;
      }
      GameObject particle = Instantiate(collectableParticle);
      particle.transform.parent = cloneObject.transform;
      particle.transform.localPosition = Vector3.zero;
      particle.transform.localScale = Vector3.one;
      particle.GetComponentInChildren<ParticleSystem>().Play();

      AnimationCurve curve = new AnimationCurve();
      // The two keys have zero tangents, so the curve eases in and out from 0 to 1.
      curve.AddKey(new Keyframe(0.0f, 0.0f, 0.0f, 0.0f));
      curve.AddKey(new Keyframe(1.0f, 1.0f, 0.0f, 0.0f));

      Vector3 startPos = cloneObject.transform.localPosition;
      Vector3 startScale = cloneObject.transform.localScale;

      LeanTween.value(cloneObject, 0.0f, 1.0f, 1.0f)
        .setOnUpdate((float t) =>
        {
          float value = curve.Evaluate(t);
          // The position shrinks toward the collectable's origin while the scale drops to half. At
          // a curve value of 0.5, the offset is halved and the scale is 0.75.
          cloneObject.transform.localPosition = startPos - (startPos * value);
          cloneObject.transform.localScale = startScale - (startScale * value * 0.5f);
        })
        .setOnComplete(() => 
        {
          cloneObject.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
          // The clone is made invisible and destroyed 5 seconds later, taking its child particle
          // with it.
          Destroy(cloneObject, 5.0f); 
        });

      // The collectable starts transparent so the alpha tween below can fade it in.
      collectable.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
      collectable.SetActive(true);

      CommonFunction.TweenAlpha(
        collectable.GetComponent<Image>(),
        0.0f,
        1.0f,
        0.4f,
        1.6f);
      LeanTween.delayedCall(gameObject, nextClickWaitTime, () =>
      {
        // Clicking reopens only while picks remain. For example, with 3 clicks needed, the lock
        // stays on after the third pick.
        disableClick = (clickCounter >= jackpotHandler.totalClickNeeded) ? true : false;
      });
    }

    protected override GameObject ShowEffectAtProgressionBar(GameObject effectPrefab, Vector3 position)
    {
      GameObject clone = base.ShowEffectAtProgressionBar(effectPrefab, position);
      // Resets the scale that the base method left on the clone.
      clone.transform.localScale = Vector3.one;

      return clone;
    }

    protected override void DoJackpotWinHandler()
    {
      // The exit callback is registered before the animation starts, so it is in place when the
      // animation ends. It hides the game, restores default audio, updates the total win text and
      // switches from JACKPOT to NORMAL mode.
      jackpotAnimation.GetComponent<Room2000JackpotWinAnimation>().
        SetCallBackOnExit(() => 
        { 
          jackpotGame.SetActive(false); 
          jackpotBackground.SetActive(false);

          audioManager.EnterDefault();
          SM_PlayControllerManager.Instance.UpdateTotalWinTxt(jackpotWinAmount);
          SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.JACKPOT, SlotMachineCore.GameMode.NORMAL);
        });

      jackpotAnimation.GetComponent<Room2000JackpotWinAnimation>().
        ActivateJackpotAnimation(jackpotType, jackpotWinAmount, onCompleteAction);
    }
  }
}
