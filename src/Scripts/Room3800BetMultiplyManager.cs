/*
 * Lets the player pick a bet size from a row of buttons and keeps those buttons and their icons in
 * step with the bet value in the spin manager's slot data. Each button click runs GameMultiply,
 * which checks the spin state, stores the new bet, asks the spin manager to recompute the total
 * bet and repaints the buttons.
 */
namespace ValbeTia.SlotMachine.Controller
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;
    using ValbeTia.SlotMachine.Sound;

    public class Room3800BetMultiplyManager : SM_BetMultiplyManager
    {
        /// <summary>
        /// Indexed like betSizeBtn, as is betSizeSymbolObj, so each array must be at least as long
        /// as betSizeBtn or UpdateButtonState runs out of range.
        /// </summary>
        public Sprite[] betSizeSymbol;
        public Sprite[] betSizeGoldSymbol;

        public GameObject[] betSizeSymbolObj;
        public GameObject[] betSizeBtn;

        private Room3800AudioManager audioManager;

        public override void Awake()
        {
            base.Awake();

            audioManager = FindObjectOfType<Room3800AudioManager>();
        }

        protected override void Start()
        {
            base.Start();

            // Runs after base.Start so the icons match whatever bet value is already stored.
            UpdateButtonState();
        }

        /// <summary>
        /// isLastLogin reapplies a bet silently: it bypasses the same-value check and skips the
        /// sound, but still highlights and stores the bet. The button listeners here pass false.
        /// </summary>
        public void GameMultiply(int index, bool isLastLogin = false)
        {
            if (spinManager.enterFreeSpinMode)
            {
                return;
            }

            // we found current multiply is same, ignore it
            if (multiplyAmount[index] == spinManager.slotdata.betValue && !isLastLogin)
            {
                return;
            }

            // A bet change made during a spin, result check or respin is dropped, not queued.
            if (!spinManager.inSpinning && !spinManager.inChecking
                && !spinManager.inRespin)
            {

                if (!isLastLogin)
                {
                    audioManager.PlayMultiSfx(audioManager.betvalueSfx[index], audioManager.asMultiSource, false);
                }

                ActiveBlink(index);

                spinManager.slotdata.betValue = multiplyAmount[index];

                UpdateButtonState();
                spinManager.CalTotalBet();
            }
        }

        private void ActiveBlink(int index)
        {
            for (int i = 0; i < betSizeBtn.Length; i++)
            {
                // The chosen button is locked at full brightness with its Blink child shown so it
                // can't be clicked again, while the others are dimmed to half grey and made
                // clickable.
                if (i == index)
                {
                    betSizeBtn[i].transform.Find("Blink").gameObject.SetActive(true);
                    betSizeBtn[i].GetComponent<Button>().interactable = false;
                    betSizeBtn[i].GetComponent<Image>().color = new Color(1, 1, 1, 1);
                }
                else
                {
                    betSizeBtn[i].transform.Find("Blink").gameObject.SetActive(false);
                    betSizeBtn[i].GetComponent<Button>().interactable = true;
                    betSizeBtn[i].GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1);
                }
            }
        }



        protected override void OnEnable()
        {
            for (int i = 0; i < betSizeBtn.Length; i++)
            {
                // Each lambda needs its own copy of the index, since capturing i itself would give
                // every button the final loop value.
                int temp = i;
                betSizeBtn[i].GetComponent<Button>().onClick.AddListener(() => GameMultiply(temp));
            }


            base.OnEnable();
        }

        protected override void OnDisable()
        {
            for (int i = 0; i < betSizeBtn.Length; i++)
            {
                if (betSizeBtn[i] != null)
                {
                    // Clearing the listeners here keeps each re-enable from adding another
                    // GameMultiply call per click.
                    betSizeBtn[i].GetComponent<Button>().onClick.RemoveAllListeners();
                }
            }

            base.OnDisable();
        }

        private void UpdateButtonState()
        {
            for (int i = 0; i < betSizeBtn.Length; i++)
            {
                var selectedIcon = betSizeSymbol[i];

                // Icons up to the bet value turn gold: with betValue 3, indices 0, 1 and 2 get the
                // gold sprite and the rest get the plain one.
                if (i + 1 <= spinManager.slotdata.betValue)
                {
                    selectedIcon = betSizeGoldSymbol[i];
                }

                betSizeSymbolObj[i].GetComponent<Image>().sprite = selectedIcon;
            }
        }
    }
}
