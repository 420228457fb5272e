/*
 * Countdown clock for a round: Init copies the starting time from the Game and shows it as plain
 * seconds. StartGame arms the clock, and each SetCurTime call then adds elapsed time and redraws
 * the remaining time as minutes:seconds. Once curTime reaches maxGameTime, or EndGame is called,
 * further calls change nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish10
{
public class FrameView : MonoBehaviour {
		
		private Game game;
        private bool gameStart;

        private double _curTime;
        public double curTime
        {
            get
            {
                return this._curTime;
            }
        }

        [SerializeField]
        private Text timeText;

        private int displayCurrentTime;

        public FrameView(FishGameController gvc) 
		{
            
		}

        public void Init(Game tempGame)
        {
            this.game = tempGame;
            this._curTime = this.game.curGameTime;
            this.timeText.text = ((int)this._curTime).ToString();
        }


        public void SetCurTime(double deltaTime)
        {
            if(gameStart)
            {
                this._curTime += deltaTime;
                // Adding one rounds the remaining time up: with maxGameTime 60 and curTime 0.5,
                // (int)59.5 is 59, plus one gives 60, shown as 1:00.
                displayCurrentTime = (int)(this.game.maxGameTime - this._curTime) + 1;
                timeText.text = (displayCurrentTime / 60).ToString() + ":" + (displayCurrentTime % 60).ToString("00");
                if (this._curTime >= this.game.maxGameTime)
                {
                    this.gameStart = false;
                }
            }
        }

        public void StartGame()
        {
            this.gameStart = true;
        }

        public void EndGame()
        {
            this.gameStart = false;;
        }
}
}
