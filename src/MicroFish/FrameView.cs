/*
 * Counts game time upward from a Game's current time while started, and shows the remaining time
 * as minutes and seconds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.MicroFish{
	public class FrameView : MonoBehaviour{
		Game game;
		private bool gameStart;
		private double _curTime;
		public double curTime{get{return _curTime;}}
		[SerializeField]
		private Text timeText;
		private int displayCurrentTime;
		public FrameView(FishGameController gvc){}

		public void Init(Game tempGame){
			game = tempGame;
			_curTime = game.curGameTime;
			timeText.text = ""+(int)_curTime;
		}

		public void SetCurTime(double deltaTime){
			if(gameStart){
				_curTime += deltaTime;
				// Adding one rounds the remaining time up, so a 90 second game at 0.5 seconds
				// shows 1:30.
				displayCurrentTime = (int)(game.maxGameTime - _curTime) + 1;
				
				timeText.text = displayCurrentTime/60 + ":" + (displayCurrentTime%60).ToString("00");
				// Counting stops once the maximum time is reached.
				if(_curTime >= game.maxGameTime){
					gameStart = false;
				}
			}
		}

		public void StartGame(){
			gameStart = true;
		}

		public void EndGame(){
			gameStart = false;
		}
	}
}
