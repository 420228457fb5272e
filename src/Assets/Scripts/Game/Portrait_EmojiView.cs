/*
 * Turns emoji and dialog button presses into chat messages for the current seat. Awake wires each
 * button to send its 1-based index. Sends are ignored while seatId is 0, so UpdateSeat must be
 * given a nonzero seat first. A send passes a bracketed text message to the scene's
 * Baccarat_DataManager and then hides the panel.
 */
using CybeTra.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
	public class Portrait_EmojiView : MonoBehaviour
	{
		[SerializeField]
		private GameObject closeButton;

		[SerializeField]
		private GameObject[] emojiButton;

		[SerializeField]
		private GameObject[] dialogButton;

		private int seatId;

		private void Awake()
		{
			for (int i = 0; i < emojiButton.Length; i++)
			{
				// A fresh variable on each pass lets each listener capture its own index, so the
				// first button sends 1 and the second sends 2.
				int value = i + 1;
				emojiButton[i].GetComponent<Button>().onClick.AddListener(delegate
				{
					SendEmoji(value);
				});
			}
			for (int j = 0; j < dialogButton.Length; j++)
			{
				int value = j + 1;
				dialogButton[j].GetComponent<Button>().onClick.AddListener(delegate
				{
					SendDialog(value);
				});
			}
			closeButton.GetComponent<Button>().onClick.AddListener(Hide);
		}

		public void UpdateSeat(int seatId)
		{
			this.seatId = seatId;
		}

		public void Show()
		{
			base.gameObject.SetActive(value: true);
		}

		public void Hide()
		{
			base.gameObject.SetActive(value: false);
		}

		public void SendEmoji(int value)
		{
			if (seatId != 0)
			{
				// Seat 3 with emoji 2 gives "[3,2,null]". SendDialog instead puts null in the
				// middle slot, for example "[3, null ,2]".
				string message = "[" + seatId + "," + value + ",null]";
				Object.FindObjectOfType<Baccarat_DataManager>().OnRequestSendMessage(message);
				base.gameObject.SetActive(value: false);
			}
		}

		public void SendDialog(int value)
		{
			if (seatId != 0)
			{
				string message = "[" + seatId + ", null ," + value + "]";
				Object.FindObjectOfType<Baccarat_DataManager>().OnRequestSendMessage(message);
				base.gameObject.SetActive(value: false);
			}
		}
	}
}
