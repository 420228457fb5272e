/*
 * Shows one seat's name, balance and facing, and marks the local player with a bouncing arrow.
 * InitPlayerInfo fills and shows the view, UpdatePlayerCredit refreshes the balance, and Reset or
 * Remove clear and hide it. Remove also cancels the arrow tween.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish
{
  public class UserInfoView : MonoBehaviour
  {
    [SerializeField] GameObject userHolder;
    [SerializeField] Text coinText;
    [SerializeField] Text nameText;
    [SerializeField] GameObject playerArrow;
    private int tweenId;

    public int playerId;
    public double balance;

    public void Reset()
    {
      nameText.text = "";
      coinText.text = "";
      gameObject.SetActive(false);
    }

    public void InitPlayerInfo(SeatInfo seatInfo, bool isPlayer, bool rotateC)
    {
      gameObject.SetActive(true); 
      balance = seatInfo.balance;
      // With comma grouping, 1234567 shows as "1,234,567", and the trailing 0 makes zero show as
      // "0" rather than blank.
      coinText.text = seatInfo.balance.ToString("###,###,###,##0");
      nameText.text = seatInfo.playerName;
      playerId = seatInfo.playerId;

      if (rotateC) {
        // Flipping both axes turns the holder by 180 degrees.
        userHolder.transform.localScale = new Vector3(-1, -1, 1);
      } else {
        userHolder.transform.localScale = new Vector3(1, 1, 1);
      }

      if (isPlayer)
      {
        playerArrow.SetActive(true);
        // The arrow bobs up 1 unit and back, then hides itself. Its id is kept so that Remove can
        // stop it early.
        tweenId = LeanTween.moveY(playerArrow, playerArrow.transform.position.y + 1, 0.5f).setLoopPingPong(5).setOnComplete(() => 
        {
          playerArrow.SetActive(false);        
        }).id;
      }
    }

    public void Remove()
    {
      gameObject.SetActive(false);
      coinText.text = "0";
      nameText.text = "";
      playerId = 0;
      LeanTween.cancel(tweenId);
      playerArrow.SetActive(false);
    }

    public void UpdatePlayerCredit(double credit)
    {
      balance = credit;
      coinText.text = credit.ToString("###,###,###,##0");
    }
  }
}
