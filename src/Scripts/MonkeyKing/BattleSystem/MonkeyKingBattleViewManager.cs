/*
 * Stages a bonus battle between WuKong and one opponent chosen by bonus type.
 * InitializeBattleCharacter resets the scene, picks the enemy, shows the versus screen and has the
 * enemy attack after 2.5 seconds. The public callbacks OnAttackHit, OnAttackOver and OnBattleOver
 * take the acting character and route hurt, counter-attack, defeat and victory cries between the
 * hero and enemy fields, deciding the outcome from the hero's isGoingToWin flag. OnBattleOver
 * hands control back through the stored end action after 3 seconds. A separate chain of
 * animator-driven coroutines plays a scripted win or loss directly and ends in its own callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Arcade.MonkeyKing
{
	public class MonkeyKingBattleViewManager : MonoBehaviour
	{
		[Header("Sprite Setup")]
		public Sprite[] battleBGSprites;
		public Sprite[] vsOpponentSprites;

		[Space (10f)]
		public GameObject battleBG;
		public GameObject battlePanel;
		public GameObject versusPanel;
		public GameObject versusOpponent;

		[Header("Character Animator")]
		public GameObject wuKong;
		public GameObject dragonKing;
		public GameObject erLangShen;
		public GameObject princess;
		public GameObject spider;

		private Animator wuKongAnimator;
		MonkeyKingAudioManager audioManager;
		private float opponentSkillTime;

		[Header("Battle Characters")]
		[SerializeField]
		private BattleCharacterWuKong bcWuKong;
		[SerializeField] 
		private BattleCharacterSpiderDemon bcSpiderDemon;
		[SerializeField]
		public BattleCharacterErLangShen bcErLangShen;
		[SerializeField] 
		private BattleCharacterPrincess bcPrincess;
		[SerializeField] 
		private BattleCharacterDragonKing bcDragonKing;

		/// <summary>
		/// Set per battle by AssignBattleCharacter; Reset does not clear it, so an unknown bonus
		/// type leaves the previous battle's enemy in place.
		/// </summary>
		private BattleCharacter enemyCharacter;
		public BattleCharacter EnemyCharacter => enemyCharacter;

		private BattleCharacter heroCharacter;

		#region Wallet variables
		[SerializeField]
		private GameObject bonusController;
		#endregion

		/// <summary>
		/// Stored by InitializeBattleCharacter and invoked 3 seconds after OnBattleOver; each new
		/// battle overwrites it.
		/// </summary>
		private System.Action onBattleEndAction;

		private void Awake()
		{
			audioManager = FindObjectOfType<MonkeyKingAudioManager>();
			wuKongAnimator = wuKong.GetComponent<Animator>();
		}

		// This initialize is for bonus battle event
		public float InitializeBattleCharacter(int bonusType, int winFight, System.Action onStopAction)
		{
			Debug.Log("<color=red>Battle</color>initialize battle with bonusType:" + bonusType);

			// The returned 10 seconds is fixed and does not depend on the bonus type or the
			// outcome.
			float waitTime = 10f;

			// Only winFight == 1 makes WuKong win; 0 or any other value means he loses.
			AssignBattleCharacter((BonusType)bonusType, winFight == 1);

			this.onBattleEndAction = onStopAction;

			StartCoroutine(ActiveVersusPanel(true));
			
			// The versus screen stays up for 1.5 seconds, so the enemy's opening attack starts
			// about 1 second after the battle panel appears.
			LeanTween.delayedCall(gameObject, 2.5f,() => 
			{ 
				Debug.Log("Let's fight!");
				enemyCharacter.Attack(); 
			});

			audioManager.EnterBattle();
			// The bonus UI is hidden during the battle; nothing in this class sets its alpha back.
			bonusController.GetComponent<CanvasGroup>().alpha = 0;
			return waitTime;
		}

		// This is for bonus battle events
		public void OnAttackHit(BattleCharacter attackingCharacter)
		{
			// Whoever is not the attacker gets hurt: an enemy attack hurts the hero, and a hero
			// attack hurts the enemy.
			if(heroCharacter != attackingCharacter)
			{
				heroCharacter.Hurt();
			}
			else
			{
				enemyCharacter.Hurt();
			}
		}

		public void OnAttackOver(BattleCharacter attackingCharacter)
		{
			Debug.Log(attackingCharacter.name + " attack done");
			Debug.Log("is hero the attacking character?" + (heroCharacter != attackingCharacter));

			// After the enemy's attack the hero either counter-attacks (isGoingToWin) or is
			// defeated; after the hero's attack the enemy is defeated and the hero cries out in
			// victory.
			if (heroCharacter != attackingCharacter)
			{
				Debug.Log("hero, let's do something");

				if (heroCharacter.isGoingToWin)
				{
					heroCharacter.Attack();
					Debug.Log("hero, fight back!");
				}
				else
				{
					heroCharacter.Defeated();
				}

			}
			else
			{
				enemyCharacter.Defeated();
				heroCharacter.WinningCry();
			}
		}

		public void OnBattleOver(BattleCharacter defeatedCharacter)
		{
			// The character that was not defeated gives the winning cry.
			if (heroCharacter != defeatedCharacter)
			{
				heroCharacter.WinningCry();
			}
			else
			{
				enemyCharacter.WinningCry();
			}

			Debug.Log("<color=red>Game over</color> here..");

			// Delay 3 seconds come back to basegame
			LeanTween.delayedCall(gameObject, 3.0f, () => 
			{
				onBattleEndAction.Invoke();
			});
		}

		private void AssignBattleCharacter(BonusType bonusType, bool isWuKongWin)
		{
			// Reset hides every character and zeroes opponentSkillTime, so only WuKong and the
			// chosen enemy end up active.
			Reset();

			heroCharacter = bcWuKong;
			heroCharacter.isGoingToWin = isWuKongWin;
			wuKong.SetActive(true);

			// Each bonus type uses a fixed index from 0 to 3 into both sprite arrays, so each
			// array needs four entries for the princess case to work.
			switch(bonusType)
			{
				case BonusType.SpiderDemon_SpecialBonus101:
					enemyCharacter = bcSpiderDemon;
					opponentSkillTime = 2.1f;
					battleBG.GetComponent<Image>().sprite = battleBGSprites[0];
					versusOpponent.GetComponent<Image>().sprite = vsOpponentSprites[0];
					spider.SetActive(true);

					enemyCharacter = bcSpiderDemon;
					break;
				case BonusType.ErLangShen_CharacterRoyalPick102:
					opponentSkillTime = 1.5f;
					battleBG.GetComponent<Image>().sprite = battleBGSprites[1];
					versusOpponent.GetComponent<Image>().sprite = vsOpponentSprites[1];
					erLangShen.SetActive(true);

					enemyCharacter = bcErLangShen;
					break;
				case BonusType.DragonKing_SuperBigFour103:
					opponentSkillTime = 1.5f;
					battleBG.GetComponent<Image>().sprite = battleBGSprites[2];
					versusOpponent.GetComponent<Image>().sprite = vsOpponentSprites[2];
					dragonKing.SetActive(true);

					enemyCharacter = bcDragonKing;
					break;
				case BonusType.PrinceIronFan_LuckyVenture_104:
					opponentSkillTime = 2.1f;
					battleBG.GetComponent<Image>().sprite = battleBGSprites[3];
					versusOpponent.GetComponent<Image>().sprite = vsOpponentSprites[3];
					princess.SetActive(true);

					enemyCharacter = bcPrincess;
					break;
				default:
					// For an unmatched type no enemy is assigned in this call, opponentSkillTime
					// stays 0 and the previous background sprites stay shown.
					Debug.LogWarning("Bonus type: " + bonusType + " " + "\nBattle bonus character not found!");
					break;
			}
		}

		/// <summary>
		/// The opponent plays Skill while WuKong plays Hurt, then actionOnComplete runs after
		/// opponentSkillTime: 2.1 seconds for the spider and the princess, 1.5 seconds for the
		/// other two.
		/// </summary>
		private void OpponentSkill(Animator opponentChar, System.Action actionOnComplete)
		{
			opponentChar.Play("Skill");

			// This line is for cooling off the skill animation.
			wuKongAnimator.Play("Hurt");
			LeanTween.delayedCall(gameObject, opponentSkillTime, actionOnComplete);
		}

		public void ActiveBattlePanel(bool isActive)
		{
			if(isActive)
				battlePanel.GetComponent<CanvasGroup>().alpha = 1;
			else
				battlePanel.GetComponent<CanvasGroup>().alpha = 0;
		}

		public IEnumerator ActiveVersusPanel(bool isActive)
		{
			if(isActive)
			{
				audioManager.PlaySfx(audioManager.clip.vsScreenSfx);
				versusPanel.GetComponent<CanvasGroup>().alpha = 1;
				yield return new WaitForSeconds(1.5f);
				ActiveBattlePanel(true);
				versusPanel.GetComponent<CanvasGroup>().alpha = 0;
			}
			else
			{
				versusPanel.GetComponent<CanvasGroup>().alpha = 0;

			}
		}

		public IEnumerator WuKongCloneSkillActive(float waitTime, Animator opponent, System.Action onStopAction)
		{
			yield return new WaitForSeconds(waitTime);
			opponent.Play("Hurt");

			yield return new WaitForSeconds(2.5f);

			opponent.Play("Lose");
			StartCoroutine(WuKongWin(1f, onStopAction));

			yield break;
		}

		/// <summary>
		/// Scripted win chain: after waitTime WuKong plays Skill; 0.1 s later the opponent plays
		/// Hurt, 2.5 s later Lose; WuKongWin then waits 1 s to play Win and StopRoulette 3 s more.
		/// onStopAction therefore runs about waitTime + 6.6 seconds after the start.
		/// </summary>
		public IEnumerator WuKongSkill(float waitTime, Animator opponent, System.Action onStopAction)
		{
			yield return new WaitForSeconds(waitTime);

			wuKongAnimator.Play("Skill");

			StartCoroutine(WuKongCloneSkillActive(0.1f, opponent, onStopAction));
		}

		public IEnumerator WuKongHurt(float waitTime)
		{
			yield return new WaitForSeconds(waitTime);

			wuKongAnimator.Play("Hurt");
		}

		/// <summary>
		/// Scripted loss: after waitTime the opponent plays Win and WuKong plays Lose, and
		/// onStopActon runs 3 seconds later.
		/// </summary>
		public IEnumerator WuKongLose(float waitTime, Animator opponent, System.Action onStopActon)
		{
			yield return new WaitForSeconds(waitTime);

			opponent.Play("Win");
			wuKongAnimator.Play("Lose");

			StartCoroutine(StopRoulette(3f, false, onStopActon));
		}

		public IEnumerator WuKongWin(float waitTime, System.Action onStopActon)
		{
			yield return new WaitForSeconds(waitTime);

			wuKongAnimator.Play("Win");
			StartCoroutine(StopRoulette(3f, true, onStopActon));
		}

		public IEnumerator StopRoulette(float waitTime, bool isWin, System.Action onStopAction)
		{
			yield return new WaitForSeconds(waitTime);
			onStopAction();
		}

		/// <summary>
		/// Counterpart to the EnterBattle call in InitializeBattleCharacter: hides the battle panel
		/// and switches the audio back with EnterDefault.
		/// </summary>
		public void ExitBattleScene()
		{
			ActiveBattlePanel(false);
			audioManager.EnterDefault();
		}

		private void Reset()
		{
			battlePanel.GetComponent<CanvasGroup>().alpha = 0;
			versusPanel.GetComponent<CanvasGroup>().alpha = 0;

			opponentSkillTime = 0;

			// Every animator is set to Idle before its object is deactivated.
			wuKong.GetComponent<Animator>().Play("Idle");
			spider.GetComponent<Animator>().Play("Idle");
			erLangShen.GetComponent<Animator>().Play("Idle");
			dragonKing.GetComponent<Animator>().Play("Idle");
			princess.GetComponent<Animator>().Play("Idle");

			wuKong.SetActive(false);
			spider.SetActive(false);
			erLangShen.SetActive(false);
			dragonKing.SetActive(false);
			princess.SetActive(false);
		}
	}
}
