/*
 * Keeps the game clock. Init copies the starting time from the Game. Between StartGame and
 * EndGame, each SetCurTime call adds the caller's delta and shows the time remaining as
 * minutes:seconds. The count stops by itself once maxGameTime is reached.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish4 {
    public class FrameView : MonoBehaviour
    {
        Game game;
        bool gameStart;
        double _curTime;
        public double curTime { get { return _curTime; } }

        [SerializeField]
        private Text timeText;

        int displayCurrentTime;

        public FrameView(FishGameController gvc)
        {
        }

        public void Init(Game tempGame)
        {
            game = tempGame;
            _curTime = game.curGameTime;
            timeText.text = ((int)_curTime).ToString();
        }

        public void SetCurTime(double deltaTime)
        {
            if (gameStart)
            {
                _curTime += deltaTime;
                // The remaining time is rounded up, so 59.3 seconds left shows as "1:00" and 0.5
                // seconds left shows as "0:01".
                displayCurrentTime = (int)(game.maxGameTime - _curTime) + 1;
                timeText.text = (displayCurrentTime / 60) + ":" + (displayCurrentTime % 60).ToString("00");
                if (_curTime >= game.maxGameTime)
                {
                    gameStart = false;
                }
            }
        }

        /// <summary>
        /// 開始累計時間
        /// </summary>
        public void StartGame()
        {
            gameStart = true;
        }
        /// <summary>
        /// 結束累計時間
        /// </summary>
        public void EndGame()
        {
            gameStart = false;
        }
    }
}
