/*
 * A room play controller that keeps the base lifecycle and panel animation, overrides the
 * auto-spin option toggle with its own vertical start, and adds handlers that swap button sprites
 * between normal and pressed looks. Spin-panel sprite names come from spinPanelLangEN or
 * spinPanelLangCN according to currentLanguage, at a fixed index per button, with "_down" appended
 * while pressed. The bet +/- buttons use fixed sprite names instead.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Controller
{
    /// <summary>
    /// Room3300 play controller.
    /// </summary>
    public class Room3300PlayController : PlayControllerManagerV4
    {
		/// <summary>
		/// Sprites on these buttons are swapped by ChangeBetButton.
		/// </summary>
		public tk2dUIItem addBetUiButton;
		public tk2dUIItem minusBetUiButton;


		/// <summary>
		/// Start, OnEnable, OnDisable and ShowPanel only forward to the base class, so this room
		/// keeps the inherited setup and panel behaviour.
		/// </summary>
		protected override void Start ()
		{
			base.Start ();

		}


		protected override void OnEnable ()
		{

			base.OnEnable ();

		}

		protected override void OnDisable ()
		{
			base.OnDisable ();
		}

		public override void ShowPanel(bool boolean)
		{
			base.ShowPanel(boolean);

		}

		/// <summary>
		/// When useHolderToMove is false, each option tweens to a stacked position starting at y =
		/// 0.215 on open and back to y = 0 on close. isOptionOpened is flipped last, so the branch
		/// above always reads the state from before this press.
		/// </summary>
		protected override void ToggleAutoSpinSelection ()
		{
			StartCoroutine (PressEffect (slotMachineAutoStartButton));

			PlayAutoSpinButtonSFX ();

			if (useHolderToMove) {
				if (autoSpinCo == null) {
					autoSpinCo = AutoSpinMoveHolder (isOptionOpened);
				} else {
					StopCoroutine (autoSpinCo);
				}
			} else {
				float startY = 0.215f;
				float x = 0f;
				for (int i = 0; i < autoSpinValues.Length; i++) {
					LeanTween.cancel (autoSpinOptions [i]);
					float y;
					LeanTweenType ease;
					if (isOptionOpened) {
						y = 0;
						ease = LeanTweenType.easeInBack;
					} else {
						if (i > 0) {
							// Example: with optionButtonHeight 0.25, option 3 opens to 0.25 * 3 +
							// 0.215 = 0.965. Option 0 gets 0.215, which the formula would also
							// give.
							y = optionButtonHeight * i + startY;
						} else {
							y = startY;
						}
						ease = LeanTweenType.easeOutBack;
					}

					Vector3 toPos = new Vector3 (x, y, 0);

					LeanTween.moveLocal (autoSpinOptions [i], 
						toPos, 0.5f).setEase (ease);

				}
			}

			isOptionOpened = !isOptionOpened;
		}


		#region SELECTION BUTTONS
		/// <summary>
		/// pressDown true shows entry [2] plus "_down", and false restores entry [2]. Any language
		/// other than EN or CN leaves the sprite as it is. The handlers below follow the same
		/// pattern with their own entries: stop 3, max bet 1, auto start 0 and auto stop 7.
		/// </summary>
		public void SpinButtonDown(bool pressDown)
		{
			if (currentLanguage == LocaleCode.EN)
			{
				if(pressDown)
					slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[2] + "_down");
				else
					slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[2]);
			}
			else if (currentLanguage == LocaleCode.CN)
			{
				if(pressDown)
					slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[2] + "_down");
				else
					slotMachineStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[2]);	
			}
		}
        
		public void StopButtonDown(bool pressDown)
		{

			if (currentLanguage == LocaleCode.EN)
			{
				if(pressDown)
					slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[3] + "_down");
				else
					slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[3]);
			}
			else if (currentLanguage == LocaleCode.CN)
			{
				if(pressDown)
					slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[3] + "_down");
				else
					slotMachineStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[3]);	
			}
            
		}
        
		public void MaxBetButtonDown(bool pressDown)
		{
			if (currentLanguage == LocaleCode.EN)
			{
				if(pressDown)
					slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[1] + "_down");
				else
					slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[1]);
			}
			else if (currentLanguage == LocaleCode.CN)
			{
				if(pressDown)
					slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[1] + "_down");
				else
					slotMachineMaxButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[1]);	
			}
		}
        
        
		public void StartAutoButtonDown(bool pressDown)
		{
			if (currentLanguage == LocaleCode.EN)
			{
				if(pressDown)
					slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[0] + "_down");
				else
					slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[0]);
			}
			else if (currentLanguage == LocaleCode.CN)
			{
				if(pressDown)
					slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[0] + "_down");
				else
					slotMachineAutoStartButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[0]);
			}
		}
        
        
		public void StopAutoButtonDown(bool pressDown)
		{
			if (currentLanguage == LocaleCode.EN)
			{
				if(pressDown)
					slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[7] + "_down");
				else
					slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangEN[7]);
			}
			else if (currentLanguage == LocaleCode.CN)
			{
				if(pressDown)
					slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[7] + "_down");
				else
					slotMachineAutoStopButton.GetComponent<tk2dSprite>().SetSprite(spinPanelLangCN[7]);
			}
            	
		}
		#endregion

		/// <summary>
		/// addBet selects the plus or minus button, and pressDown selects the "_down" sprite or the
		/// normal one.
		/// </summary>
		public void ChangeBetButton (bool pressDown, bool addBet)
		{
			if (addBet) {
				if (pressDown)
					addBetUiButton.GetComponent<tk2dSprite> ().SetSprite ("totalbet+_down");
				else
					addBetUiButton.GetComponent<tk2dSprite> ().SetSprite ("totalbet+");
			} else {
				if (pressDown)
					minusBetUiButton.GetComponent<tk2dSprite> ().SetSprite ("totalbet-_down");
				else
					minusBetUiButton.GetComponent<tk2dSprite> ().SetSprite ("totalbet-");
			}
		}
	}
}
