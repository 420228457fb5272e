/*
 * Shows one seat's player name and balance and flips the panel for rotated seats. For the local
 * player it bounces an arrow before hiding it. Remove clears the seat and cancels that bounce.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.MicroFish
{
	public class UserInfoView : MonoBehaviour
	{
		[SerializeField]
		private GameObject userHolder = null;
		[SerializeField]
		private Text coinText = null;
		[SerializeField]
		private Text nameText = null;
		[SerializeField]
		private GameObject playerArrow;

        [SerializeField]
        private GameObject playerProfileIcon;

		public int playerId;
		public double balance;

		/// <summary>
		/// Id of the arrow bounce tween, kept so Remove can stop it.
		/// </summary>
		int tweenId = 0;

		public void Reset()
		{
			nameText.text = "";
			coinText.text = "";
			this.gameObject.SetActive(false);
		}

		public void InitPlayerInfo(SeatInfo seatInfo, bool isPlayer, bool rotateC)
		{
            playerProfileIcon.SetActive(false);
			this.gameObject.SetActive(true);
			balance = seatInfo.balance;
			// The format adds thousands separators and rounds to a whole number, so 1234567.8
			// shows as 1,234,568 and 0 shows as 0.
			coinText.text = seatInfo.balance.ToString("###,###,###,##0");
			nameText.text = seatInfo.playerName;
			playerId = seatInfo.playerId;

			if (rotateC)
			{
				// Scaling x and y by -1 turns the panel 180 degrees.
				userHolder.transform.localScale = new Vector3(-1, -1, 1);
			}
			else
			{
				userHolder.transform.localScale = new Vector3(1, 1, 1);
			}

			if (isPlayer)
			{
				playerArrow.SetActive(true);
				playerProfileIcon.SetActive(true);
				// The arrow moves up 1 unit and back in 0.5s legs for the 5 loops set here, then
				// hides.
				tweenId = LeanTween.moveY(playerArrow, playerArrow.transform.position.y + 1f, .5f).setLoopPingPong(5).setOnComplete(() => {
					playerArrow.SetActive(false);
				}).id;
			}
		}

		public void CheckIsRotate(bool rotateC)
		{
			if (rotateC)
			{
				userHolder.transform.localScale = new Vector3(-1, -1, 1);
			}
			else
			{
				userHolder.transform.localScale = new Vector3(1, 1, 1);
			}
		}

		public void Remove()
		{
			this.gameObject.SetActive(false);
			coinText.text = "0";
			nameText.text = "";
			playerId = 0;
			LeanTween.cancel(tweenId);
			playerArrow.SetActive(false);
			playerProfileIcon.SetActive(false);
		}

		public void UpdatePlayerCredit(double credit)
		{
			balance = credit;
			coinText.text = credit.ToString("###,###,###,##0");
		}
	}
}
