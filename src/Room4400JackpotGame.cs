/*
 * Runs a jackpot pick game in which each tap on an enemy makes a fighter attack it, reveals a
 * jackpot collectable and sends a particle from the defeated enemy to the progression bar.
 * InitializeJackpot prepares the game through the base class and fades it in.
 * OnClickSelectionRespond records the tap, picks a collectable and starts EnemyAnimationSequence.
 * That sequence plays the hit and death animations, stores the enemy's pose and respawns it
 * through EnemyEntrance. ShowCollectableAtProgressionBar reads the stored pose and the last picked
 * type, so those fields are shared between the click path and the particle flight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
	public class Room4400JackpotGame : FlipThreeJackpotGame
	{
		public GameObject[] continueButton;
		[Space(10f)]
		public float fadeDelayTime;
		public float fadeDuration;
		public GameObject revealAdditionParticle;
		public float delayProgressSprite = 2f;
		[Space(10f)]
		public GameObject moveGrandParticle;
		public GameObject moveMajorParticle;
		public GameObject moveMinorParticle;
		public GameObject moveMiniParticle;
		public GameObject bruceLee;
		private List<GameObject> clickedCollectable;
		public GameObject badGirl;
		public GameObject badGuy;
		/// <summary>
		/// Index of the last tapped selection; the attack sequence uses it to choose the fighter's
		/// facing and which enemy respawns.
		/// </summary>
		private int localIndex;
		private int actionIndex;
		private JackpotGameManagerV2.CollectableType currentType;
		/// <summary>
		/// Pose of the last defeated enemy, captured in EnemyAnimationSequence and used as the
		/// start of the flying particle.
		/// </summary>
		private Vector3 startPos;
		private Vector3 startScale;
		private Vector3 startRot;
		private Room4400AudioManager room4400audioManager;

		protected override void Awake()
		{
			base.Awake();
			GetComponent<CanvasGroup>().alpha = 0f;
			// Moves the root to z -2000 and centres the game child while the canvas is
			// transparent.
			base.transform.localPosition = new Vector3(0f, 0f, -2000f);
			jackpotGame.transform.localPosition = new Vector3(0f, 0f, 0f);
			room4400audioManager = FindObjectOfType<Room4400AudioManager>();
		}

		private void Start()
		{
			StartCoroutine(EnemyEntrance(badGirl));
			StartCoroutine(EnemyEntrance(badGuy));
			localIndex = 0;
		}

		public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction)
		{
			// With no jackpot or a non-positive amount, the game is skipped and the callback runs
			// at once, so the callback must then be non-null.
			if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
			{
				onFinishedAction();
				return;
			}
			HelpManagerV3.GetInstance().Show(6, true);
			this.jackpotType = jackpotType;
			this.jackpotWinAmount = jackpotWinAmount;
			base.onCompleteAction = onFinishedAction;
			PrepareJackpotGame(jackpotType, 12, 3);
			PlayJackpotBGM();
			if (jackpotIntroSfx != null)
			{
				audioManager.PlaySfx(jackpotIntroSfx);
			}
			jackpotBackground.SetActive(true);
			jackpotGame.SetActive(true);
			SetBruceState("idle");
			base.gameObject.GetComponent<CanvasGroup>().alpha = 0f;
			// The alpha tween is attached to jackpotGame but drives this object's CanvasGroup,
			// fading the whole game in over 1 s.
			LeanTween.value(jackpotGame, 0f, 1f, 1f).setOnUpdate(delegate(float alpha)
			{
				base.gameObject.GetComponent<CanvasGroup>().alpha = alpha;
			});
		}

		protected override void SetSelectionChildrenIndex()
		{
			SetupSelection(0, 2, 1);
		}

		protected void SetBruceState(string state)
		{
			if (bruceLee.GetComponent<DragonBones.UnityArmatureComponent>() != null)
			{
				bruceLee.GetComponent<DragonBones.UnityArmatureComponent>().animation.Play(state);
			}
		}

		protected override void OnClickSelectionRespond(int index)
		{
			// Stored before the guard, so even a rejected tap updates the index used by the next
			// sequence.
			localIndex = index;
			if (!selection[index].hasClicked && !disableClick)
			{
				selection[index].hasClicked = true;
				// Removing the listeners keeps a second tap on the same enemy from reaching this
				// method.
				selection[index].buttonComponent.onClick.RemoveAllListeners();
				// Clicks lock once the counter reaches the needed total; e.g. with 3 needed, the
				// third accepted tap sets disableClick.
				disableClick = ++clickCounter >= jackpotHandler.totalClickNeeded;
				JackpotGameManagerV2.CollectableType collectableType = (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
				// Remembered for ShowCollectableAtProgressionBar, which picks its particle from
				// the latest type.
				currentType = collectableType;
				ClickableRespond(selection[index].clickable);
				if (onClickClickableSfx != null)
				{
					audioManager.PlaySfx(onClickClickableSfx);
				}
				UpdateProgressionBar(collectableType);
			}
		}

		protected override void ClickableRespond(GameObject clickable)
		{
			StartCoroutine(EnemyAnimationSequence(clickable, localIndex));
		}

		private IEnumerator EnemyAnimationSequence(GameObject clickable, int index)
		{
			// Integer Range excludes its upper bound, so one of three attacks is chosen.
			actionIndex = UnityEngine.Random.Range(0, 3);
			switch (index)
			{
			// Index 0 flips the fighter to face left and index 1 to face right; any other index
			// keeps the previous facing.
			case 0:
				bruceLee.transform.localScale = new Vector3(-100f, 100f, 1f);
				break;
			case 1:
				bruceLee.transform.localScale = new Vector3(100f, 100f, 1f);
				break;
			}
			switch (actionIndex)
			{
			case 0:
				SetBruceState("punch");
				room4400audioManager.PlaySfx(room4400audioManager.jackpot_Bruce_Punch);
				break;
			case 1:
				SetBruceState("kick");
				room4400audioManager.PlaySfx(room4400audioManager.jackpot_Bruce_Kick);
				break;
			case 2:
				SetBruceState("up_punch");
				room4400audioManager.PlaySfx(room4400audioManager.jackpot_Bruce_Hook);
				break;
			}
			clickable.GetComponent<Animator>().Play("Hit");
			yield return new WaitForSeconds(1f);
			SetBruceState("idle");
			clickable.GetComponent<Animator>().Play("Die");
			// Captured after the death animation starts, replacing any earlier enemy's pose.
			startPos = clickable.transform.localPosition;
			startScale = clickable.transform.localScale;
			startRot = clickable.transform.localRotation.eulerAngles;
			yield return new WaitForSeconds(1f);
			clickable.SetActive(false);
			clickable.GetComponent<Animator>().Play("Idle");
			// The enemy is hidden and its animator reset to Idle before it respawns.
			SpawnNewEnemy(index);
		}

		protected void SpawnNewEnemy(int index)
		{
			switch (index)
			{
			case 0:
				StartCoroutine(EnemyEntrance(badGirl));
				break;
			case 1:
				StartCoroutine(EnemyEntrance(badGuy));
				break;
			}
		}

		private IEnumerator EnemyEntrance(GameObject enemy)
		{
			// Shows the enemy for 0.4 s, then hides it and re-arms the selections through the base
			// class.
			enemy.SetActive(true);
			yield return new WaitForSeconds(0.4f);
			enemy.SetActive(false);
			ResetSelectionObject();
			AddClickListener();
		}

		protected override void ShowCollectableAtProgressionBar(GameObject collectable)
		{
			collectable.SetActive(true);
			AnimationCurve curve = new AnimationCurve();
			// Both keys have zero tangents, so the curve eases in and out between 0 and 1 rather
			// than moving linearly.
			curve.AddKey(new Keyframe(0f, 0f, 0f, 0f));
			curve.AddKey(new Keyframe(1f, 1f, 0f, 0f));
			GameObject particlePrefab = null;
			switch (currentType)
			{
				case JackpotGameManagerV2.CollectableType.GRAND:
					particlePrefab = moveGrandParticle;
					break;
				case JackpotGameManagerV2.CollectableType.MAJOR:
					particlePrefab = moveMajorParticle;
					break;
				case JackpotGameManagerV2.CollectableType.MINOR:
					particlePrefab = moveMinorParticle;
					break;
				case JackpotGameManagerV2.CollectableType.MINI:
					particlePrefab = moveMiniParticle;
					break;
			}
			// A type outside the four listed leaves the prefab null, and Instantiate fails.
			GameObject particle = Instantiate(particlePrefab);
			particle.transform.parent = collectable.transform;
			particle.transform.localScale = Vector3.one;
			LeanTween.value(particle, 0f, 1f, 1f).setOnUpdate(delegate(float t)
			{
				float progress = curve.Evaluate(t);
				// Flies from the enemy's pose to the collectable's origin, halving the scale and
				// removing the rotation; at progress 0.5 the position is half of startPos and the
				// scale three quarters of startScale.
				particle.transform.localPosition = startPos - startPos * progress;
				particle.transform.localScale = startScale - startScale * progress * 0.5f;
				particle.transform.localRotation = Quaternion.Euler(startRot - startRot * progress);
			});
			particle.GetComponentInChildren<ParticleSystem>().Play();
			// The particle is destroyed 5 s later, well after its 1 s flight.
			Destroy(particle, 5f);
		}

		public override void ChangeLanguage(LanguageData data)
		{
			base.ChangeLanguage(data);
		}

		protected override void ResetGame()
		{
			base.ResetGame();
			// Clears the index so a new round starts from selection 0.
			localIndex = 0;
		}
	}
}
