using UnityEngine;

namespace MinoDex.Fish4
{
    // The tournament session of the mobile host: started with the player's tournament ids and the
    // tournament server's address when the game opens from a tournament ticket, ended with the round.
    public class MobileServices : MonoBehaviour
    {
        public string tournamentId { get; private set; }
        public string playerToken { get; private set; }
        public string serverUrl { get; private set; }
        public bool isRunning { get; private set; }

        public void startMobile(string tournamentId, string playerToken, string serverUrl)
        {
            this.tournamentId = tournamentId;
            this.playerToken = playerToken;
            this.serverUrl = serverUrl;
            isRunning = true;
            Debug.Log("Tournament " + tournamentId + " started on " + serverUrl);
        }

        public void EndGame()
        {
            if (!isRunning)
            {
                return;
            }
            isRunning = false;
            Debug.Log("Tournament " + tournamentId + " round ended");
        }
    }
}
