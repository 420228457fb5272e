/*
 * Runs a one-pick envelope bonus round on top of SpecialWinPresenter. Setup wires each item's
 * button once. Each presentation then locks the items, unlocks them after a delay and waits for
 * one click. The click sets the chosen item's amount to the real win and fills the others with the
 * bet times randomly drawn multipliers. It then starts three timers that all count from the click:
 * reveal the rest, show the result panel, and hide and report completion through the base class
 * callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace MinoDex.Fish10
{
    public class EnvelopeGameWinPresenter : SpecialWinPresenter
    {
        [SerializeField] private TriggerEventHandler triggerEventHandler;
        [SerializeField] private Text remainingPickCountText;

        [Header("Result Panel")]
        [SerializeField] private SpecialWinResultPanel resultPanel;

        [Header("Items")]
        [SerializeField] private GameObject[] itemObjects;
        /// <summary>
        /// Runs parallel to itemObjects and is built by Setup. Every later method indexes it, so
        /// Setup has to run before the first presentation.
        /// </summary>
        private ItemProperties[] itemProperties;

        [Header("Payout")]
        [SerializeField] private int[] availableMultipliers;
        private int betAmount;
        private double winAmount;

        [SerializeField] private float preShowResultDelay = 2f;
        [SerializeField] private float preHideDelay = 5f;

        [SerializeField] private float itemPreActiveDelay = 3f;
        [SerializeField] private float itemPreRevealDelay = 2f;
        private int selectedItemIndex = -1;

		[Header("Audios")]
		[SerializeField] private FishMusicController musicController;
		[SerializeField] private FishSfxController sfxController;

		public override void Setup()
        {
            SetupItems();
        }

        protected override void HandlePresentation(int betAmount, double winAmount)
        {
            gameObject.SetActive(true);
            triggerEventHandler.onStartPresent.Invoke();

            remainingPickCountText.text = 1.ToString();

            HandleSetPayout(betAmount, winAmount);
            HandleItemsOnStartPresentation();

			StartCoroutine (CoroutineEnterAudio ());
		}

        public void DisableGameObject()
        {
            gameObject.SetActive(false);
        }

        private IEnumerator ShowResultCoroutine()
        {
            yield return new WaitForSeconds(preShowResultDelay);

			sfxController.PlayEnvelopeGameEnd ();

            // The cast truncates, so a win of 123.9 shows as 123, which matches the chosen item's
            // text.
            resultPanel.Show((int)winAmount);
        }

        private IEnumerator HideCoroutine()
        {
            yield return new WaitForSeconds(preHideDelay);

            resultPanel.Hide();
            triggerEventHandler.onHide.Invoke();

            // Runs the callback stored by ExecutePresentation, so the caller learns the round is
            // over only after the hide delay.
            NotifyCompleted();

			musicController.ResumeBGM (this);
        }

        private void SetupItems()
        {
            itemProperties = new ItemProperties[itemObjects.Length];

            for(int i = 0; i < itemObjects.Length; i++)
            {
                // A copy is taken on each iteration so each listener passes its own index.
                // Capturing i directly would give every button the loop's final value,
                // itemObjects.Length.
                int index = i;

                // Passing true also finds the Button, and the Text below, on inactive children.
                Button itemButton = itemObjects[i].GetComponentInChildren<Button>(true);
                itemButton.onClick.AddListener(() => 
                { 
                    ItemClickedHandler(index);
                });

                itemProperties[i] = new ItemProperties(itemButton, itemObjects[i].GetComponentInChildren<Text>(true), itemObjects[i].GetComponent<UnityEventTrigger>());
            }
        }

        private void HandleItemsOnStartPresentation()
        {
            selectedItemIndex = -1;

            // Items stay locked for itemPreActiveDelay seconds, 3 by default, before they can be
            // clicked.
            SetAllItemsInteractable(false);
            StartCoroutine(ActiveItemsCoroutine());
        }

        private IEnumerator ActiveItemsCoroutine()
        {
            yield return new WaitForSeconds(itemPreActiveDelay);

            SetAllItemsInteractable(true);
        }

        private IEnumerator RevealUnselectedItemsCoroutine()
        {
            yield return new WaitForSeconds(itemPreRevealDelay);

            for(int i = 0; i < itemProperties.Length; i++)
            {
                if(i == selectedItemIndex)
                {
                    continue;
                }

                itemProperties[i].eventReporter.TriggerEvent("RevealUnselected");
            }
        }

        private void SetAllItemsInteractable(bool interactable)
        {
            for (int i = 0; i < itemProperties.Length; i++)
            {
                itemProperties[i].buttonObject.interactable = interactable;
            }
        }

        private void ItemClickedHandler(int itemIndex)
        {
            remainingPickCountText.text = 0.ToString();

            selectedItemIndex = itemIndex;

            // Locking all buttons at once limits the round to a single pick.
            SetAllItemsInteractable(false);

            for (int i = 0; i < itemProperties.Length; i++)
            {
                if (i == itemIndex)
                {
                    itemProperties[i].eventReporter.TriggerEvent("Selected");
                    continue;
                }

                itemProperties[i].eventReporter.TriggerEvent("NotSelected");
            }

            // The reveal, result and hide coroutines start together, so each delay counts from the
            // click. With the defaults, the other items reveal at 2 s, the panel shows at 2 s and
            // it hides at 5 s.
            StartCoroutine(RevealUnselectedItemsCoroutine());

            SetItemsPayouts(itemIndex);

            StartCoroutine(ShowResultCoroutine());
            StartCoroutine(HideCoroutine());

			sfxController.PlayEnvelopeGameClick ();
        }

        private void HandleSetPayout(int betAmount, double winAmount)
        {
            this.betAmount = betAmount;
            this.winAmount = winAmount;
        }

        private void SetItemsPayouts(int clickedItemIndex)
        {
            // Multipliers are drawn without replacement, so two unchosen items show the same
            // multiplier only if availableMultipliers repeats one. The array needs at least
            // itemProperties.Length - 1 entries; with fewer, shuffledMultipliers is too short and
            // the fill loop below indexes past its end.
            List<int> unsettedItemAmounts = new List<int>(availableMultipliers);
            List<int> shuffledMultipliers = new List<int>();

            while(shuffledMultipliers.Count < itemProperties.Length - 1 && unsettedItemAmounts.Count != 0)
            {
                int randomIndex = Random.Range(0, unsettedItemAmounts.Count);
                shuffledMultipliers.Add(unsettedItemAmounts[randomIndex]);
                unsettedItemAmounts.RemoveAt(randomIndex);
            }

            int otherItemIndex = 0;
            // Example: 4 items, multipliers {2, 5, 10, 20}, bet 10, a click on item 1 and the draw
            // [20, 2, 10]. Item 0 shows 200, item 1 shows the truncated win, item 2 shows 20 and
            // item 3 shows 100.
            for(int i = 0; i < itemProperties.Length; i++)
            {
                if(i == clickedItemIndex)
                {
                    itemProperties[i].amountText.text = ((int)winAmount).ToString();
                    continue;
                }

                itemProperties[i].amountText.text = (betAmount * shuffledMultipliers[otherItemIndex]).ToString();
                otherItemIndex++;
            }
        }

		private IEnumerator CoroutineEnterAudio(){

			sfxController.PlayEnvelopeGameStart ();
			sfxController.PlayEnvelopeGameStartVO ();

			// Background music starts after this fixed wait, once the start sound and voice have
			// been playing for that long.
			yield return new WaitForSeconds (1.7f);

			musicController.PlayEnvelopeGameBGM (this);
		}

        /// <summary>
        /// Serializable so both events can be wired in the Inspector. onStartPresent fires when a
        /// round begins and onHide fires when it ends.
        /// </summary>
        [System.Serializable]
        public class TriggerEventHandler
        {
            public UnityEvent onStartPresent;
            public UnityEvent onHide;
        }

        public class ItemProperties
        {
            public Button buttonObject;
            public Text amountText;
            public UnityEventTrigger eventReporter;

            public ItemProperties(Button buttonObject, Text amountText, UnityEventTrigger eventReporter)
            {
                this.buttonObject = buttonObject;
                this.amountText = amountText;
                this.eventReporter = eventReporter;
            }
        }
    }
}
