/*
 * Plays one-shot sound effects. Each public method passes a single Inspector clip to Play, which
 * starts a coroutine that adds a fresh AudioSource to this object. Because every effect gets its
 * own source, effects overlap instead of cutting each other off. Sources stay in playedSources for
 * the length of their clip, then are removed and destroyed. ApplyVolume rewrites the shared level
 * on every source still listed, and later effects start at that level. The fish groups pick one
 * clip at random from their array and return silently when the array is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish10
{
    public class FishSfxController : MonoBehaviour
    {
        [SerializeField] private AudioClip increaseBetSfx;
        [SerializeField] private AudioClip decreaseBetSfx;

        [SerializeField] private AudioClip[] lowFishSfx;
        [SerializeField] private AudioClip[] midFishSfx;
        [SerializeField] private AudioClip[] highFishSfx;
        [SerializeField] private AudioClip[] ultraFishSfx;

        [SerializeField] private AudioClip uiClickOn;
        [SerializeField] private AudioClip uiClickOff;
        [SerializeField] private AudioClip winIndicator;
        [SerializeField] private AudioClip coinJump;

        /// <summary>
        /// Sources that are currently sounding. Only entries in this list follow later ApplyVolume
        /// changes.
        /// </summary>
        private List<AudioSource> playedSources = new List<AudioSource>();

        /// <summary>
        /// Starts at 0, so effects are silent until ApplyVolume is called with a nonzero level.
        /// </summary>
        private float volume = 0;

        #region Weapon
        [Header("Weapon")]
        [SerializeField] private AudioClip gun1Shoot;
        [SerializeField] private AudioClip gun1Switch;

        [SerializeField] private AudioClip gun2Shoot;
        [SerializeField] private AudioClip gun2SwitchIn;
        [SerializeField] private AudioClip gun2SwitchOut;

        [SerializeField] private AudioClip gun3Shoot;
        [SerializeField] private AudioClip gun3SwitchIn;
        [SerializeField] private AudioClip gun3SwitchOut;
        [SerializeField] private AudioClip gun3Explosion;
        [SerializeField] private AudioClip gun3FinalExplosion;
        #endregion

        #region Roulette game
        [Header("Roulette Game")]
        [SerializeField] private AudioClip rouletteGameStart;
        [SerializeField] private AudioClip rouletteGameStartMusic;
        [SerializeField] private AudioClip rouletteGameStartVO;
        [SerializeField] private AudioClip rouletteGameClicked;
        [SerializeField] private AudioClip rouletteGameTick;
        [SerializeField] private AudioClip rouletteGameLanded;
        [SerializeField] private AudioClip rouletteGameEnd;

        #endregion

        #region Envelope game
        [Header("Envelope game")]
        [SerializeField] private AudioClip envelopeGameStart;
        [SerializeField] private AudioClip envelopeGameStartVO;
        [SerializeField] private AudioClip envelopeGameClick;
        [SerializeField] private AudioClip envelopeGameEnd;

        #endregion

        #region Util
        public void ApplyVolume(float vol)
        {
            volume = vol;
            // Changes the level of effects already in progress, partway through their clips.
            for (var i=0; i<playedSources.Count; i++)
            {
                playedSources[i].volume = volume;
            }
        }

        private void Play(AudioClip a)
        {
            StartCoroutine(PlaySfx(a));
        }

        private IEnumerator PlaySfx(AudioClip a)
        {
            // A separate component per effect, so a click and a shot fired together use two
            // sources.
            var source = gameObject.AddComponent<AudioSource>();
            source.clip = a;
            // The level then comes only from `volume`, not from the AudioListener's global volume.
            source.ignoreListenerVolume = true;
            source.volume = volume;
            source.Play();
            playedSources.Add(source);

            // WaitForSeconds uses scaled time. A 1.5 s clip's source is removed and destroyed 1.5
            // scaled seconds after it starts.
            yield return new WaitForSeconds(a.length);
            playedSources.Remove(source);
            Destroy(source);
        }
        #endregion

        #region Bullets and Bet
        /// <summary>
        /// Bet change sounds; the increase and decrease directions each have their own clip.
        /// </summary>
        public void PlayIncreaseBet() { Play(increaseBetSfx); }
        public void PlayDecreaseBet() { Play(decreaseBetSfx); }
        #endregion


        #region Fishes
        public void PlayLowFish()
        {
            if (lowFishSfx.Length == 0 ) {
                return;
            }
            // Random.Range with ints excludes the upper bound, so 4 clips give an index from 0 to
            // 3.
            Play(lowFishSfx[Random.Range(0, lowFishSfx.Length)]); 
        }
        public void PlayMidFish()
        {
            if (midFishSfx.Length == 0 ) {
                return;
            }
            // Same random pick as PlayLowFish, drawn from the mid-tier array.
            Play(midFishSfx[Random.Range(0, midFishSfx.Length)]); 
        }
        public void PlayHighFish()
        {
            if (highFishSfx.Length == 0 ) {
                return;
            }
            // Same random pick, drawn from the high-tier array.
            Play(highFishSfx[Random.Range(0, highFishSfx.Length)]); 
        }
        public void PlayUltraFish()
        {
            if (ultraFishSfx.Length == 0 ) {
                return;
            }
            // Same random pick, drawn from the ultra-tier array.
            Play(ultraFishSfx[Random.Range(0, ultraFishSfx.Length)]); 
        }
        #endregion

        #region Generic
        /// <summary>
        /// General UI and reward sounds, each mapped directly to its field.
        /// </summary>
        public void PlayUIClickOn() { Play(uiClickOn); }
        public void PlayUIClickOff() { Play(uiClickOff); }
        public void PlayWinIndicator() { Play(winIndicator); }
        public void PlayCoinJump() { Play(coinJump); }
        #endregion

        #region Weapon
        /// <summary>
        /// Gun 1 has a single switch clip, while guns 2 and 3 have separate switch-in and
        /// switch-out clips.
        /// </summary>
        public void PlayGun1Shoot() { Play(gun1Shoot); }
        public void PlayGun1Switch() { Play(gun1Switch); }

        public void PlayGun2Shoot() { Play(gun2Shoot); }
        public void PlayGun2SwitchIn() { Play(gun2SwitchIn); }
        public void PlayGun2SwitchOut() { Play(gun2SwitchOut); }

        public void PlayGun3Shoot() { Play(gun3Shoot); }
        public void PlayGun3SwitchIn() { Play(gun3SwitchIn); }
        public void PlayGun3SwitchOut() { Play(gun3SwitchOut); }
        /// <summary>
        /// Gun 3 has two explosion clips, and choosing between them is left to the caller.
        /// </summary>
        public void PlayGun3Explosion() { Play(gun3Explosion); }
        public void PlayGun3FinalExplosion() { Play(gun3FinalExplosion); }
        #endregion
        
        #region Roulette Game
        public void PlayRouletteGameStart() { Play(rouletteGameStart); }
        /// <summary>
        /// The start music plays here as a one-shot, separate from FishMusicController's looping
        /// roulette overlay.
        /// </summary>
        public void PlayRouletteGameStartMusic() { Play(rouletteGameStartMusic); }
        public void PlayRouletteGameStartVO() { Play(rouletteGameStartVO); }
        public void PlayRouletteGameClicked() { Play(rouletteGameClicked); }
        public void PlayRouletteGameTick() { Play(rouletteGameTick); }
        public void PlayRouletteGameLanded() { Play(rouletteGameLanded); }
        public void PlayRouletteGameEnd() { Play(rouletteGameEnd); }
        #endregion

        #region Envelope Game


        /// <summary>
        /// Envelope game one-shots; FishMusicController plays the looping envelope track
        /// separately.
        /// </summary>
        public void PlayEnvelopeGameStart() { Play(envelopeGameStart); }
        public void PlayEnvelopeGameStartVO() { Play(envelopeGameStartVO); }
        public void PlayEnvelopeGameClick() { Play(envelopeGameClick); }
        public void PlayEnvelopeGameEnd() { Play(envelopeGameEnd); }
        #endregion
    }
}
