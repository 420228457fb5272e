/*
 * Dims the pay-line patterns that did not win. On a win-line event, every pattern except the one
 * at the winning line's index has the images under its Image_Bg child set to alpha 0.2, while
 * their colour is kept. Every win event, and every reset event, first restores all the patterns to
 * alpha 1. A line index of -1 leaves all patterns at full alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.PayTable
{
    public class PayLineIndicator : MonoBehaviour
    {
		public GameObject[] winLine;
		/// <summary>
		/// This is a scratch buffer that is reused for each pattern's images.
		/// </summary>
		private Image[] lineImages;

		private void OnEnable()
		{
			SlotMachineEvent.OnPayTableWinningLineIndicatorHandler += ActivateWinLinePattern;
            SlotMachineEvent.OnResetPayTableIndicatorHandler += DeactiveWinIndicator;
		}

		private void OnDisable()
		{
			SlotMachineEvent.OnPayTableWinningLineIndicatorHandler -= ActivateWinLinePattern;
            SlotMachineEvent.OnResetPayTableIndicatorHandler -= DeactiveWinIndicator;
		}

		public void ActivateWinLinePattern(WinningLine line, int iconCode)
		{
			DeactiveWinIndicator();

			for (int i = 0; i < winLine.Length; i++)
			{
				// A pattern is dimmed only when it is not the winning index and the line index is
				// not -1.
				if (i != line.Line && line.Line != -1)
				{
					// The Image_Bg child is looked up again on every call, so patterns that are
					// added or rebuilt at runtime are picked up.
					lineImages = winLine[i].transform.Find("Image_Bg").GetComponentsInChildren<Image>();
					foreach (Image line1 in lineImages)
					{
						line1.color = new Color(line1.color.r, line1.color.g, line1.color.b, 0.2f);
					}
				}
			}
		}

		public void DeactiveWinIndicator()
		{
			for (int i = 0; i < winLine.Length; i++)
			{
				lineImages = winLine[i].transform.Find("Image_Bg").GetComponentsInChildren<Image>();
				foreach (Image line1 in lineImages)
				{
					line1.color = new Color(line1.color.r, line1.color.g, line1.color.b, 1);
				}
			}
		}
    }
}
