/*
 * A round countdown: Init reads the elapsed game time, StartGame lets SetCurTime add frame deltas
 * to it, and the text shows the time left as m:ss until the elapsed time reaches game.maxGameTime
 * or EndGame is called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish5
{
    public class FrameView : MonoBehaviour
    {
        Game game;

        bool gameStart = false;

        double _curTime;

        public double curTime { get { return _curTime; } }

        [SerializeField] Text timeText;

        public FrameView(FishGameController gvc)
        {
        }

        public void Init(Game tempGame)
        {
            game = tempGame;
            _curTime = game.curGameTime;
            // Init shows the elapsed seconds as a plain number; the m:ss form appears at the first
            // SetCurTime after StartGame.
            timeText.text = ((int)_curTime).ToString();
        }

        int displayCurrentTime;

        public void SetCurTime(double deltaTime)
        {
            if (gameStart)
            {
                _curTime += deltaTime;
                
                // Rounds the remaining time up: with maxGameTime 180 and 0.5 s elapsed, (int)179.5
                // + 1 = 180 shows "3:00".
                displayCurrentTime = (int)(game.maxGameTime - _curTime) + 1;
                timeText.text = (displayCurrentTime / 60) + ":" + (displayCurrentTime % 60).ToString("00");

                if (_curTime >= game.maxGameTime)
                {
                    gameStart = false;
                }
            }
        }

        public void StartGame()
        {
            gameStart = true;
        }

        public void EndGame()
        {
            gameStart = false;
        }
    }
} 
