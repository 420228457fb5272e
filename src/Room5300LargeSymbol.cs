/*
 * Shows one reel's large symbol and its multiplier art, driven by slot machine events that are
 * subscribed in OnEnable and removed in OnDisable. In non-random mode, an assigned symbol for the
 * matching reel makes the object visible, plays the "<symbol>-Large" clip and sets the multiplier
 * sprites. In random mode, a spin start shows the object and each randomize event picks icon 403,
 * 404 or 405, and reel 4 may also draw a multiplier. Visibility is toggled by scale, restoring the
 * multiplier scales captured in Awake.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;


namespace ValbeTia.SlotMachine
{
	public class Room5300LargeSymbol : MonoBehaviour
	{		
		[SerializeField]
		private int reelNum;
		[SerializeField]
		private bool isRandom;
		[Header("Multiplier Sprite")]
		public Sprite[] multiplierBase403;
		public Sprite[] multiplier403;
		public Sprite[] multiplierBase404;
		public Sprite[] multiplier404;
		public Sprite[] multiplierBase405;
		public Sprite[] multiplier405;
		public SpriteRenderer[] baseSprite;
		public SpriteRenderer multiplierAmount;
		private Vector3 defaultMultiplierBaseVector;
		private Vector3 defaultMultiplierVector;
		private Animator multiplierAnimator;		
		/// <summary>
		/// Candidate multipliers for reel 4, each mapped to a sprite index in AssignMultiplier:
		/// 2→0, 3→1, 5→2, 10→3, 100→4.
		/// </summary>
		int[] tempMultiArray = { 2, 3, 5, 10, 100 };

        void Awake()
        {
            // Captured before anything zeroes these scales, so AssignMultiplier can restore them
            // later; needs at least one baseSprite entry.
            defaultMultiplierBaseVector = baseSprite[0].transform.localScale;
			defaultMultiplierVector = multiplierAmount.transform.localScale;
			if (transform.Find("MultiplierObject").gameObject != null)
			{
				multiplierAnimator = transform.Find("MultiplierObject").GetComponent<Animator>();
			}
            // Only non-random instances start hidden; random ones keep their scene scale.
            DeactivateLargeSym();
        }	
		
        protected void OnEnable()
        {
            SlotMachineEvent.OnReelStatusChange += IsSpinningNow;
            SlotMachineEvent.OnReelAssignSymbol += AssignReelSymbol;
            SlotMachineEvent.OnRandomSymbol += RandomizeLargeSymbol;
        }
		
        protected void OnDisable()
        {
            SlotMachineEvent.OnReelStatusChange -= IsSpinningNow;
            SlotMachineEvent.OnReelAssignSymbol -= AssignReelSymbol;
            SlotMachineEvent.OnRandomSymbol -= RandomizeLargeSymbol;
        }
		
		/// <summary>
		/// Only a spin start matters, and only for random instances whose reelNum equals reelIndex;
		/// a stop changes nothing.
		/// </summary>
		public void IsSpinningNow(bool starting, int reelIndex) {
			if (starting) {
				if (isRandom) {
					ActiveLargeSym(reelIndex);
				}
			}
		}

		public void PlayMultiplierAnimation(bool isPlay=true) {
			if (isPlay) {
				multiplierAnimator.Play("MultiplierAnimate");
			}
			else {
				multiplierAnimator.Play("MultiplierIdle");
			}
		}
		
		public void DeactivateLargeSym() {
			if (!isRandom) {
				ShowLargeSym(false);
			}
		}
		
		private void AssignReelSymbol(int reelNumber, int symbol, int reelMultiplier) {
			if ((!isRandom) && (reelNum == reelNumber)) {
				ActiveLargeSym(reelNumber);
				// The clip name is built from the symbol id, so symbol 404 plays "404-Large".
				this.GetComponent<tk2dSpriteAnimator>().Play((symbol) + "-Large");
				AssignMultiplier(symbol, reelMultiplier);
			}
		}
		
		private void RandomizeLargeSymbol() {
			// The default 403 survives only when reelNum is outside 0–4; the integer Range
			// excludes its upper bound, giving 403 to 405.
			int i = 403;
			if (reelNum == 0) {
				i = UnityEngine.Random.Range(403,406);
			}
			if (reelNum == 1) {
				i = UnityEngine.Random.Range(403,406);
			}
			if (reelNum == 2) {
				i = UnityEngine.Random.Range(403,406);
			}
			if (reelNum == 3) {
				i = UnityEngine.Random.Range(403,406);
			}
			if (reelNum == 4) {
				// Range(0,70) yields 0–69, so 29 of 70 draws (41–69) give an icon and the rest
				// give 2, which plays "2-Large" with no multiplier.
				i = UnityEngine.Random.Range(0,70) > 40 ? UnityEngine.Random.Range(403,406) : 2;
				// A non-random reel-4 instance hides itself on every randomize event.
				if (!isRandom) {
					ShowLargeSym(false);
				}
			}
			if (isRandom) {
				this.GetComponent<tk2dSpriteAnimator>().Play((i) + "-Large");
			}
			if ((isRandom) && (reelNum == 4) && (i != 2)) {
				// The multiplier is hidden first, then shown with the same 29-in-70 chance; for
				// example, k = 10 on icon 404 shows multiplier404[3].
				int j = UnityEngine.Random.Range(0,70);
				AssignMultiplier(i, 1);
				if (j > 40) {
					int k = tempMultiArray[UnityEngine.Random.Range(0,5)];
					AssignMultiplier(i, k);
				}
			}
		}
		
		private void AssignMultiplier(int icon, int multiplier) {
			// Only the first entry is checked, and nothing changes when it is missing.
			if (baseSprite[0] == null) {
				return;
			}
			
			// A multiplier of 1 means no multiplier, so every multiplier sprite is collapsed to
			// zero scale.
			if (multiplier == 1) {
				for (int i = 0; i < baseSprite.Length; i++) {
					baseSprite[i].transform.localScale = Vector3.zero;
				}
				multiplierAmount.transform.localScale = Vector3.zero;
				return;
			}
			
			// Each icon has its own sprite sets, and the base arrays need at least
			// baseSprite.Length entries. A multiplier of 4 or an unlisted value shows the base but
			// keeps the last amount sprite. Other icons change nothing.
			if (icon == 403) {
				for (int i = 0; i < baseSprite.Length; i++) {
					baseSprite[i].transform.localScale = defaultMultiplierBaseVector;
					baseSprite[i].sprite = multiplierBase403[i];
				}
				multiplierAmount.transform.localScale = defaultMultiplierVector;
				
				switch (multiplier)
				{
					case 2:
						multiplierAmount.sprite = multiplier403[0];
						break;
					case 3:
						multiplierAmount.sprite = multiplier403[1];
						break;
					case 4:
						break;
					case 5:
						multiplierAmount.sprite = multiplier403[2];
						break;
					case 10:
						multiplierAmount.sprite = multiplier403[3];
						break;
					case 100:
						multiplierAmount.sprite = multiplier403[4];
						break;
				}				
			}
			else if (icon == 404) {
				for (int i = 0; i < baseSprite.Length; i++) {
					baseSprite[i].transform.localScale = defaultMultiplierBaseVector;
					baseSprite[i].sprite = multiplierBase404[i];
				}
				multiplierAmount.transform.localScale = defaultMultiplierVector;

				switch (multiplier)
				{
					case 2:
						multiplierAmount.sprite = multiplier404[0];
						break;
					case 3:
						multiplierAmount.sprite = multiplier404[1];
						break;
					case 4:
						break;
					case 5:
						multiplierAmount.sprite = multiplier404[2];
						break;
					case 10:
						multiplierAmount.sprite = multiplier404[3];
						break;
					case 100:
						multiplierAmount.sprite = multiplier404[4];
						break;
				}
			}
			else if (icon == 405) {
				for (int i = 0; i < baseSprite.Length; i++) {
					baseSprite[i].transform.localScale = defaultMultiplierBaseVector;
					baseSprite[i].sprite = multiplierBase405[i];
				}
				multiplierAmount.transform.localScale = defaultMultiplierVector;

                switch (multiplier)
				{
					case 2:
						multiplierAmount.sprite = multiplier405[0];
						break;
					case 3:
						multiplierAmount.sprite = multiplier405[1];
						break;
					case 4:
						break;
					case 5:
						multiplierAmount.sprite = multiplier405[2];
						break;
					case 10:
						multiplierAmount.sprite = multiplier405[3];
						break;
					case 100:
						multiplierAmount.sprite = multiplier405[4];
						break;
				}
			}
		}

		public void DimSymbol(bool isDim = true)
        {
			// The colours replace each renderer's tint, so any other tint set elsewhere is lost.
			Color dim = new Color(0.5f, 0.5f, 0.5f);
			Color normal = new Color(1f, 1f, 1f);
            if (isDim)
            {
				for (int i = 0; i < baseSprite.Length; i++)
				{
					baseSprite[i].color = dim;
				}				
				multiplierAmount.color = dim;

				this.GetComponent<tk2dSprite>().color = dim;
            }
            else
            {
				for (int i = 0; i < baseSprite.Length; i++)
				{
					baseSprite[i].color = normal;
				}				
				multiplierAmount.color = normal;
				this.GetComponent<tk2dSprite>().color = normal;
			}
        }

		private void ActiveLargeSym(int index)
		{
			// Events reach every instance, and only the one whose reelNum matches reacts.
			if (reelNum == index)
			{
				ShowLargeSym();
			}
		}
        
		private void ShowLargeSym(bool isShow = true)
        {
			// Hiding by scale keeps the object enabled, so its event subscriptions stay in place.
			gameObject.transform.localScale = isShow ? Vector3.one : Vector3.zero;
		}
	}
}
