/*
 * Plays the pre-free-spin sequence: the player character hits a boss once per awarded free spin
 * while a counter rises until it equals the awarded total. GameStart resets state, splits the
 * total into stages with getNumbers and starts the DoBruceAction coroutine. That coroutine lands
 * one hit per second until all spins are counted, then removes the boss, plays the run-off
 * animation and hands control back to the spin manager through OnGameFinish. Awake must have run
 * first, since the cached managers, the text mesh and the boss scale come from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Game
{
	public class Room4400PreFreeSpin : MonoBehaviour
	{
		/// <summary>
		/// Inside this class the name Action refers to this enum rather than System.Action.
		/// </summary>
		public enum Action
		{
			punch = 0,
			kick = 1,
			uppunch = 2,
			multipunch = 3
		}

		[Serializable]
		public class SelectionObjects
		{
			public GameObject clickable;
			public GameObject result;
			public bool hasClicked;
			public float defaultClickableAlpha;
			private Button _buttonComponent;

			/// <summary>
			/// Fetches the clickable's Button on first use, adding one if absent, and caches it.
			/// </summary>
			public Button buttonComponent
			{
				get
				{
					if (_buttonComponent == null)
					{
						_buttonComponent = clickable.GetComponent<Button>();
						if (_buttonComponent == null)
						{
							_buttonComponent = clickable.AddComponent<Button>();
						}
					}
					return _buttonComponent;
				}
				set
				{
					_buttonComponent = value;
				}
			}
		}

		public GameObject playerObject;
		public GameObject bossObject;
		/// <summary>
		/// Saved in Awake so ResetGame can restore the boss after the sequence shrinks it to zero.
		/// </summary>
		private Vector3 defaultBossScale;
		public Action bruceLeeAction;
		public int totalFreeSpin;
		private int currentFS;
		private int currentStage;
		private int currentStageMaxFS;
		private int availableStage;
		private bool checkSpecialHit;
		public List<int> actionStage;
		public int[] freeSpinArray;
		private int currentAction;
		public GameObject totalFreeSpinAmountTxt;
		private ReelSpinManagerV3 spinManager;
		private PopUpManagerV2 popUpManager;
		private int[] freeSpinResult;
		private int[] othersResult;
		private int freeSpinCount;
		private tk2dTextMesh txtTotalMultiplier;
		private tk2dTextMesh txtTotalFreeSpin;
		protected Room4400AudioManager audioManager;
		private Dictionary<int, int> freeSpinType;
		protected SelectionObjects[] selection;

		public Room4400PreFreeSpin()
		{
			currentStage = 1;
			actionStage = new List<int>();
			freeSpinResult = new int[1];
			othersResult = new int[5]
			{
			7,
			10,
			15,
			5,
			8
			};
			Dictionary<int, int> dictionary = new Dictionary<int, int>();
			dictionary.Add(7, 10);
			freeSpinType = dictionary;
		}

		private void OnEnable()
		{
		}

		private void Awake()
		{
			spinManager = FindObjectOfType<ReelSpinManagerV3>();
			popUpManager = FindObjectOfType<PopUpManagerV2>();
			base.transform.localPosition = new Vector3(0f, 0f, 0f);
			txtTotalFreeSpin = totalFreeSpinAmountTxt.GetComponent<tk2dTextMesh>();
			audioManager = FindObjectOfType<Room4400AudioManager>();
			defaultBossScale = bossObject.transform.localScale;
		}

		private void Start()
		{
			bossObject.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
			Debug.LogWarning("Start pre free spin");
			BossState("idle");
		}

		private IEnumerator EnterStage()
		{
			PlayerState("flying_kick");
			yield return new WaitForSeconds(0.5f);
			PlayerState("idle");
		}

		private void PlayerState(string state)
		{
			if (state != null)
			{
				playerObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play(state);
			}
			else
			{
				playerObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("idle");
			}
		}

		private void BossState(string state)
		{
			if (state != null)
			{
				bossObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play(state);
			}
			else
			{
				bossObject.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play("idle");
			}
		}

		public void GameStart()
		{
			InitializeGame();
			// The boss button is disabled so taps cannot interfere with the automatic sequence.
			bossObject.GetComponentInChildren<Button>().enabled = false;
			Reset();
			// currentFS and currentStageMaxFS both start at the awarded total.
			currentFS = spinManager.slotdata.freeSpinTotalCount;
			for (int i = 0; i < 3; i++)
			{
				actionStage.Add(i);
			}
			// More than 10 spins splits into three stages and 9 or 10 into two; 8 or fewer keeps a
			// single stage of 8.
			if (spinManager.slotdata.freeSpinTotalCount > 10)
			{
				availableStage = 3;
				freeSpinArray = getNumbers(availableStage, spinManager.slotdata.freeSpinTotalCount);
			}
			else if (spinManager.slotdata.freeSpinTotalCount > 8)
			{
				availableStage = 2;
				freeSpinArray = getNumbers(availableStage, spinManager.slotdata.freeSpinTotalCount);
			}
			else
			{
				freeSpinArray = new int[1]
				{
					8
				};
			}
			currentStageMaxFS = spinManager.slotdata.freeSpinTotalCount;
			StartCoroutine(DoBruceAction(currentFS));
		}

		private IEnumerator DoBossAction(string action)
		{
			yield return new WaitForSeconds(0.3f);
			BossState(action);
			yield return new WaitForSeconds(0.3f);
			BossState("idle");
		}

		/// <summary>
		/// The parameter hides the field of the same name, so the loop counts down its own copy and
		/// the field keeps the starting total.
		/// </summary>
		private IEnumerator DoBruceAction(int currentFS)
		{
			do
			{
				checkSpecialHit = false;
				// Advances a stage once the remaining count falls to the current stage's lower
				// boundary; e.g. with 9 spins split as {4, 5}, stage 2 starts when 5 remain, and
				// currentStageMaxFS becomes 5.
				if (currentFS <= currentStageMaxFS - freeSpinArray[currentStage - 1])
				{
					currentStageMaxFS -= freeSpinArray[currentStage - 1];
					currentStage++;
				}
				// A combo is only possible with more than 4 left, so subtracting 3 never takes the
				// count below 2.
				if (currentFS > 4)
				{
					// Integer Range excludes 10 and yields 1 to 9, so a combo comes up one time in
					// nine.
					checkSpecialHit = UnityEngine.Random.Range(1, 10) == 9;
				}
				if (checkSpecialHit)
				{
					PlayerState("multi_punch");
					audioManager.PlaySfx(audioManager.preFreeSpin_Bruce_combo);
					// Three boss hurt reactions 0.3 s apart match the three spins the combo
					// counts.
					StartCoroutine(DoBossAction("hurt"));
					yield return new WaitForSeconds(0.3f);
					StartCoroutine(DoBossAction("hurt"));
					yield return new WaitForSeconds(0.3f);
					StartCoroutine(DoBossAction("hurt"));
					currentFS -= 3;
					freeSpinCount += 3;
					txtTotalFreeSpin.text = freeSpinCount.ToString();
				}
				else
				{
					int hitSfxIndex = UnityEngine.Random.Range(0, audioManager.bruce_Hit.Length);
					// Picks one of three single attacks; the hit sound was chosen independently
					// just above.
					currentAction = UnityEngine.Random.Range(1, 4);
					switch (currentAction)
					{
					case 1:
						PlayerState("punch");
						audioManager.PlaySfx(audioManager.bruce_Hit[hitSfxIndex]);
						break;
					case 2:
						PlayerState("kick");
						audioManager.PlaySfx(audioManager.bruce_Hit[hitSfxIndex]);
						break;
					case 3:
						PlayerState("up_punch");
						audioManager.PlaySfx(audioManager.bruce_Hit[hitSfxIndex]);
						break;
					}
					StartCoroutine(DoBossAction("hurt"));
					// Each pass lowers the remaining count by as much as it raises freeSpinCount,
					// so the displayed counter ends equal to the starting total.
					currentFS--;
					freeSpinCount++;
					txtTotalFreeSpin.text = freeSpinCount.ToString();
				}
				yield return new WaitForSeconds(1f);
			}
			while (currentFS >= 1);
			// With a positive total, each step subtracts 1, or 3 only when more than 4 remain, so
			// the loop ends at exactly 0 and this branch runs.
			if (currentFS <= 0)
			{
				PlayerState("idle");
				// Scaling to zero hides the boss; ResetGame restores defaultBossScale on the next
				// start.
				bossObject.transform.localScale = new Vector3(0f, 0f, 0f);
				yield return new WaitForSeconds(0.5f);
				PlayerState("running");
				GetComponent<Animator>().Play("Room4400_PreFreeSpinRun");
				yield return new WaitForSeconds(1f);
				OnGameFinish();
			}
		}

		private void ResetGame()
		{
			for (int i = 0; i < freeSpinResult.Length; i++)
			{
				freeSpinResult[i] = 0;
			}
			freeSpinCount = 0;
			txtTotalFreeSpin.text = freeSpinCount.ToString();
			bossObject.transform.localScale = defaultBossScale;
		}

		private void EnableBossButton()
		{
			bossObject.GetComponentInChildren<Button>().enabled = true;
		}

		private void DisableBossButton()
		{
			bossObject.GetComponentInChildren<Button>().enabled = false;
		}

		private void Reset()
		{
			availableStage = 1;
			currentStage = 1;
			currentStageMaxFS = 0;
		}

		/// <summary>
		/// Splits total into count random parts that sum to total, each at least total / count
		/// rounded down. At each index the range is clamped so the remaining slots can still
		/// receive at least the minimum each, and the last part takes exactly what is left. E.g.
		/// count 2 and total 9 give a minimum of 4, a first part of 4 or 5 and a second of 5 or 4.
		/// Random swaps then shuffle the order.
		/// </summary>
		public int[] getNumbers(int count, int total)
		{
			int minValue = total / count;
			int maxValue = total;
			int[] numbers = new int[count];
			int sum = 0;
			System.Random random = new System.Random();
			for (int i = 0; i < count; i++)
			{
				int bound = total - sum - maxValue * (count - 1 - i);
				int minInclusive = ((bound < minValue) ? minValue : bound);
				bound = total - sum - minValue * (count - 1 - i);
				int maxExclusive = ((bound > maxValue) ? maxValue : bound);
				// Next excludes its upper bound, hence the + 1.
				numbers[i] = random.Next(minInclusive, maxExclusive + 1);
				sum += numbers[i];
			}
			// Between 5 and 10 times count swaps, upper bound excluded; a swap can pick the same
			// index twice, which leaves the array unchanged.
			int swapCount = random.Next(count * 5, count * 10);
			while (swapCount-- > 0)
			{
				swap(ref numbers[random.Next(0, count)], ref numbers[random.Next(0, count)]);
			}
			return numbers;
		}

		public void swap(ref int item1, ref int item2)
		{
			int temp = item1;
			item1 = item2;
			item2 = temp;
		}

		/// <summary>
		/// Stops leftover SFX and switches the audio to the bonus state before clearing the
		/// counters.
		/// </summary>
		public void InitializeGame()
		{
			audioManager.StopAudioSourceSFX();
			audioManager.EnterBonus();
			ResetGame();
		}

		private void OnGameFinish()
		{
			if (spinManager != null)
			{
				// Hands control back to the spin manager, passing 0.
				spinManager.DoPreFreeSpin(0);
			}
			audioManager.PlaySfx(audioManager.preFreeSpinResult);
		}
	}
}
