/*
 * Serves as a single shared holder for audio clips set in the inspector, grouped into lobby,
 * jackpot-panel and custom-bonus sets, plus big-win and reel-climax clips. A static helper plays a
 * music clip through SoundManager as non-spatial sound.
 */
using UtilityBox;
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class SoundBox : Singleton<SoundBox>
    {
        /// <summary>
        /// Serializable, so the inspector can show and assign the nested clip fields.
        /// </summary>
        [System.Serializable]
        public class LobbySound
        {
            public AudioClip menuSound;
            public AudioClip selectRoomSound;
            public AudioClip swipeRoomSfx;
            public AudioClip loading;
            public AudioClip btn01, btn02, btn04;
            public AudioClip quitSfx;
            public AudioClip sound01, sound02;
        }
        public LobbySound lobbySound;

        [System.Serializable]
        public class JackpotPanelSFX
        {
            public AudioClip jackpotSlideInSfx, jackpotSlideOutSfx, jackpotTabSfx, jackpotCoinLoop, jackpotDangSfx;
        }
        public JackpotPanelSFX jackpotPanelSfx;

        [System.Serializable]
        public class CustomBonusSFX
        {
            public AudioClip coinUp, coinEnd, coinLoop;

            public AudioClip room104ChopSfx;

            public AudioClip room100IntroSfx;
            public AudioClip[] room202BonusSfx;
            public AudioClip[] room205Bonus;
            public AudioClip[] room206BonusSfx;
            public AudioClip bonusSpinSfx;
        }
        public CustomBonusSFX customBonusSfx;

        public AudioClip bigWinBgm;
        /// <summary>
        /// Array of clips for the reel climax, kept apart from the single stop-reel clip below.
        /// </summary>
        public AudioClip[] reelClimaxSequences;
        public AudioClip reelClimaxStopReelSfx;

        //Play bgm
        public static void PlayMusic(AudioClip ac)
        {
            // Plays the clip through SoundManager, then sets spatialBlend 0 on the source that
            // SoundManager reports as current, so the music sounds fully 2D and its loudness does
            // not depend on listener position.
            SoundManager.Play(ac);
            SoundManager.GetCurrentAudioSource().spatialBlend = 0;
        }

    }
}
