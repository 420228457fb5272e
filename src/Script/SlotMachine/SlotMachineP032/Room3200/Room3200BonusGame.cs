/*
 * Runs a pick-one bonus round. The player taps one of the selectableObj buttons, which shows the
 * bonusAmount from slotdata. After a delay, the unpicked buttons reveal random multiples of the
 * total bet, and the round ends. Awake wires each button to PerformClick and collects its text
 * mesh. EnterBonusMode then shows the buttons, fills listRandomAmount, and waits for the intro and
 * any help overlay. PerformClick leads through a timed LeanTween call into RevealOtherObj, which
 * staggers the reveals and finally calls EndBonusGame. ExitBonusMode moves the panel off screen at
 * once, and after fadeInTime it runs ResetGame, so the next round starts from hidden buttons and
 * an empty list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine
{
    public class Room3200BonusGame : SM_BaseBonusManager
    {
        /// <summary>
        /// The bonus win, read from slotdata when the round starts. PerformClick shows it on
        /// whichever button is picked, so the picked index plays no part in the value.
        /// </summary>
        int amount;

        [SerializeField]
        float fadeInTime;

        public GameObject[] selectableObj;
        public List<tk2dTextMesh> selectableText;
        /// <summary>
        /// Holds one random factor per button, each 10 to 20 inclusive because the int Random.Range
        /// excludes its upper bound. RevealOtherObj multiplies them by totalBet for the unpicked
        /// buttons.
        /// </summary>
        public List<int> listRandomAmount;
        int selectedIndex;
        public GameObject[] animateCharacter;
        public int amountDivide;
        public GameObject blocker;
        public float clickEffectAnimationTime = 2.3f;
        private ValbeTia.SlotMachine.Sound.Room3200AudioManager audioManager;
        public AudioClip buttonClickSfx;


        void Awake()
        {
            AssignObject();
            audioManager = FindObjectOfType<ValbeTia.SlotMachine.Sound.Room3200AudioManager>();
        }

        public override IEnumerator EnterBonusMode()
        {
            gameObject.transform.localPosition = Vector3.zero;
            HelpManagerV1.GetInstance().Show(8, true);

            blocker.SetActive(false);

            for (int i = 0; i < selectableObj.Length; i++)
            {
                selectableObj[i].SetActive(true);
            }

            for (int i = 0; i < animateCharacter.Length; i++)
            {
                animateCharacter[i].GetComponent<Animator>().Play("idle");
            } 

            RandomAmount();

            amount = spinManager.slotdata.bonusAmount;

            FadeInGame();

            // Waits out the intro (fadeInTime plus one second), then holds while the help overlay
            // opened above is still up, then waits one more second before the caller continues.
            yield return new WaitForSeconds(fadeInTime + 1);

            while (SM_TopUIBarManager.Instance.inHelp)
                yield return new WaitForEndOfFrame();

            yield return new WaitForSeconds(1f);
        }

        public override void EndBonusGame(float delay = 0)
        {
            base.EndBonusGame(delay);
        }

        public override void ExitBonusMode()
        {
            // The tween animates nothing and only acts as a fadeInTime-long timer. The reset, flag
            // clear and control bar return therefore run after the panel has already been moved
            // away by the lines below, which execute immediately.
            LeanTween.value(gameObject, 1f, 0f, fadeInTime).setOnUpdate((float value) => 
            {
                // Empty intentionally       
            }).setOnComplete(() =>
            {
                ResetGame();

                spinManager.inChecking = false;
                SM_PlayControllerManager.Show(true);
                audioManager.EnterDefault();
            });

            gameObject.transform.localPosition = new Vector3(-500f, 0f, 0f);
            spinManager.slotdata.bonusAmount = 0;
            SlotMachineEvent.DoInputDisabled(false);
        }

        void FadeInGame()
        {
           
        }

        public void ResetGame()
        {
            for(int i = 0; i < selectableObj.Length; i++)
            {
                selectableObj[i].SetActive(false);
                selectableText[i].text = "0";
                selectableText[i].color = Color.white;
                selectableText[i].scale = new Vector2(0.2f, 0.2f);
                // Gives each button a different animator speed (0.6, 0.7, 0.8, ...). PerformClick
                // later sets the picked one to 1.
                selectableObj[i].GetComponent<Animator>().speed = 0.6f + (i * 0.1f);
            }
            listRandomAmount.Clear();

            for (int i = 0; i < animateCharacter.Length; i++)
            {
                animateCharacter[i].GetComponent<Animator>().Play("idle");
            } 
        }

        public void RandomAmount()
        {
            for(int i = 0; i < selectableObj.Length; i++)
            {
                listRandomAmount.Add(Random.Range(10, 21));
            }
        }

        void AssignObject()
        {
            for(int i = 0; i < selectableObj.Length; i++)
            {
                // Copies the loop index so each listener keeps its own value. A lambda capturing
                // the for-loop variable i would see its final value on every button.
                int j = i;

                selectableText.Add(selectableObj[i].GetComponentInChildren<tk2dTextMesh>());
                selectableObj[i].GetComponent<Button>().onClick.AddListener(() => PerformClick(j));
            }
        }

        public void PerformClick(int i)
        {
            audioManager.PlayMultiSfx(buttonClickSfx, audioManager.asMultiSource);
            blocker.SetActive(true);
            selectedIndex = i;
            selectableObj[selectedIndex].GetComponent<Animator>().Play("click");
            selectableObj[selectedIndex].GetComponent<Animator>().speed = 1f;
            selectableText[selectedIndex].text = amount.ToString(AMOUNT_FORMAT);
            selectableText[selectedIndex].scale = new Vector2(0.2f, 0.2f);

            LeanTween.delayedCall(selectableObj[selectedIndex], clickEffectAnimationTime, () => {
                RevealOtherObj();
            });
        }

        void RevealOtherObj()
        {          
            // j counts unpicked buttons from 1. With five buttons and index 2 picked, buttons 0,
            // 1, 3 and 4 read listRandomAmount[1] to [4] and reveal at 0.5, 1.0, 1.5 and 2.0
            // seconds. The closing call then fires at 4 × 0.5 + 0.5 = 2.5 seconds.
            int j = 0;
            for(int i = 0; i < selectableObj.Length; i++)
            {
                if(i != selectedIndex)
                {
                    j++;
                    selectableText[i].text = ((listRandomAmount[j] * spinManager.slotdata.totalBet)).ToString(AMOUNT_FORMAT);
                    StartCoroutine(RevealOtherObjIenumerator(selectableObj[i], selectableText[i], j * 0.5f));
                }
            }
            LeanTween.delayedCall(gameObject, (j * 0.5f) + 0.5f, () => {
                for (int i = 0; i < animateCharacter.Length; i++)
                {
                    animateCharacter[i].GetComponent<Animator>().Play("play");
                }
                audioManager.BonusSkeletonSfx();
                EndBonusGame(2f);
            });
        }

        IEnumerator RevealOtherObjIenumerator(GameObject obj, tk2dTextMesh text, float time)
        {
            yield return new WaitForSeconds(time);

            // Greys the value and switches the button to its stop clip at normal speed.
            text.color = Color.grey;
            obj.GetComponent<Animator>().Play("stop");
            obj.GetComponent<Animator>().speed = 1f;
            text.color = Color.gray;
        }
    }
}
