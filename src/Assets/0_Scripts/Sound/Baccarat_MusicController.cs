using UnityEngine;


namespace CybeTra.Sound
{
    public class Baccarat_MusicController : MonoBehaviour
    {
        [SerializeField] public AudioSource source;
        // The background music for when you are in a lobby
        [SerializeField] public AudioClip lobbyBgm = null;
        // The background music for when you are in game
        [SerializeField] public AudioClip gameBgm = null;
        public void PlayLoop(AudioClip clip)
        {
            GameImpl gameManager = GameObject.FindObjectOfType<GameImpl>();
            // The clip is reassigned and restarted only when it changes, so repeated PlayLobby or
            // PlayGame calls don't restart the current track. The volume comes from GameImpl at
            // the moment of the switch.
            if ((source.clip != clip) || (source.clip == null))
            {
                source.clip = clip;
                source.volume = gameManager.musicVolume;
                source.loop = true;
                source.Play();
            }
        }

        /// <summary>
        /// Changes to the lobby background music.
        /// </summary>
        public void PlayLobby()
        {
            PlayLoop(lobbyBgm);
        }

        /// <summary>
        /// Changes to the game background music.
        /// </summary>
        public void PlayGame()
        {
            PlayLoop(gameBgm);
        }

        //call this function on buttons OnClick events to turn the background music off
        public void PlayOff()
        {
            GameImpl gameManager = GameObject.FindObjectOfType<GameImpl>();
            source.volume = 0;
            gameManager.SetMusicValume(0);
        }

        //call this function on buttons OnclicK events to turn background music on
        public void PlayOn()
        {
            // Turning music on always restores full volume (1), not any earlier custom level.
            source.volume = 1;
            GameObject.FindObjectOfType<GameImpl>().SetMusicValume(1);
        }

        public float GetMusicVolume()
        {
            GameImpl gameManager = GameObject.FindObjectOfType<GameImpl>();
            return gameManager.musicVolume;
        }

        public void SetMusicVolume(float volume)
        {
            GameImpl gameManager = GameObject.FindObjectOfType<GameImpl>();

            source.volume = volume;
            gameManager.SetMusicValume(volume);
        }

        public bool MusicCondition()
        {
            GameImpl gameManager = GameObject.FindObjectOfType<GameImpl>();
            // The cast truncates, so only a volume of at least 1.0 counts as on. For example, 0.99
            // becomes 0 and returns false.
            if ((int)gameManager.musicVolume == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

}
