/*
 * Maps a row of bet buttons onto the inherited multiplyAmount values and keeps their highlight in
 * step with slotdata.betValue. OnEnable hooks one click delegate per button and OnDisable removes
 * those same delegates. A click calls GameMultiply, which changes the bet only while the spin
 * manager is not spinning, checking or respinning, then refreshes the sprites and the total bet.
 */
using UnityEngine;

using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Utils;

namespace ValbeTia.SlotMachine.Controller {
	public class Room2500BetMultiplyManager : SM_BetMultiplyManager {
		private Room2500AudioManager audioManager;
		/// <summary>
		/// Base sprite names indexed like multiplyBtnObj. UpdateButtonState reads one entry per
		/// button, so there can be no more than three buttons.
		/// </summary>
		private string[] multiplyBtnSpriteName = new string[]{"BetValue1", "BetValue2", "BetValue3"};
		public GameObject[] multiplyBtnObj;
		/// <summary>
		/// The delegates are kept so that OnDisable can unsubscribe exactly the instances that were
		/// added.
		/// </summary>
		private System.Action[] multiplyBtnHandlers;

		public override void Awake () {
			base.Awake();
			audioManager = FindObjectOfType<Room2500AudioManager>();
		}

		protected override void Start () {
			base.Start();
			UpdateButtonState();
		}

		public void GameMultiply(int index) {
			// Choosing the bet that is already active returns early and plays no sound.
			if(multiplyAmount[index] == spinManager.slotdata.betValue) return;

			if(!spinManager.inSpinning && !spinManager.inChecking && !spinManager.inRespin)
			{
                audioManager.PlayMultiSfx(audioManager.betvalueSfx[index], audioManager.asMultiSource, false);

				spinManager.slotdata.betValue = multiplyAmount[index];
				UpdateButtonState();
				spinManager.CalTotalBet();
			}
		}

		protected override void OnEnable () {
			multiplyBtnHandlers = new System.Action[multiplyBtnObj.Length];
			for(int i =0; i < multiplyBtnObj.Length; i ++){
				// The for-loop variable is shared by all iterations, so this copy gives each
				// closure its own button index.
				int temp = i;
				multiplyBtnHandlers[i] = delegate() {
					GameMultiply(temp);
				};
				multiplyBtnObj[i].GetComponent<tk2dUIItem>().OnClick += multiplyBtnHandlers[i];
			}
		}

		protected override void OnDisable () {
			if(multiplyBtnHandlers == null) return;
			for(int i =0; i < multiplyBtnObj.Length && i < multiplyBtnHandlers.Length; i ++){
				multiplyBtnObj[i].GetComponent<tk2dUIItem>().OnClick -= multiplyBtnHandlers[i];
			}
		}

		public void UpdateButtonState() {
			for(int i = 0; i < multiplyBtnObj.Length; i++) {
				string spriteName = multiplyBtnSpriteName[i];
				// Example: if betValue equals multiplyAmount[1], button 1 gets "BetValue2Click"
				// and the others keep their plain names.
				if(multiplyAmount[i] == spinManager.slotdata.betValue) spriteName += "Click";
				multiplyBtnObj[i].GetComponent<tk2dSprite>().SetSprite(spriteName);
			}
		}
	}
}
