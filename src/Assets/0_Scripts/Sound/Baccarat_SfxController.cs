/*
 * Plays the baccarat table's sound effects and voice-overs in Unity. Each clip gets a temporary
 * AudioSource added to this GameObject, which is destroyed once the clip's length has passed. The
 * sound methods start a coroutine of one of the two PlayOnce overloads. Those overloads find the
 * scene's GameImpl and mute playback when its sfxVolume truncates to 0. Voice-over methods take
 * English clips when GameImpl.languageCode is 0 and Chinese clips otherwise, from VoicePack fields
 * set in the Inspector. A shared voiceCondition flag lets only one voice-marked clip play at a
 * time, and later voice-marked calls are dropped rather than queued.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CybeTra.Sound
{
    public class Baccarat_SfxController : MonoBehaviour
    {
        #region Sound Effect
        /// <summary>
        /// Read only by PlayEmoji; when false, emoji requests are ignored and every other sound
        /// still plays.
        /// </summary>
        public bool landscape = true;
        private bool sfxCondition = false;
        [Header("Sfx")]
        [SerializeField] AudioClip[] emoji = null;
        [SerializeField] AudioClip betSize = null;
        [SerializeField] AudioClip clearBtn = null;
        [SerializeField] AudioClip infoBtn = null;
        [SerializeField] AudioClip languageBtn = null;
        [SerializeField] AudioClip lobbyBtn = null;
        [SerializeField] AudioClip musicBtn = null;
        [SerializeField] AudioClip sfxBtn = null;
        [SerializeField] AudioClip playBtn = null;
        [SerializeField] AudioClip rebetBtn = null;
        [SerializeField] AudioClip confirmBtn = null;
        [SerializeField] AudioClip backBtn = null;
        [SerializeField] AudioClip menuBtn = null;
        [SerializeField] AudioClip menuOption = null;
        [SerializeField] AudioClip chatBtn = null;
        [SerializeField] AudioClip settingBtn = null;
        [SerializeField] AudioClip undoBtn = null;
        [SerializeField] AudioClip changeViewBtn = null;
        [SerializeField] AudioClip placeBet = null;
        [SerializeField] AudioClip placeBetDenied = null;
        [SerializeField] AudioClip emptyBtn = null;
        [SerializeField] AudioClip thirdCard = null;
        [SerializeField] AudioClip thirdCardSlide = null;
        [SerializeField] AudioClip distCard = null;
        [SerializeField] AudioClip cardFlip = null;
        [SerializeField] AudioClip cardSlideLeft = null;
        [SerializeField] AudioClip cardSlideRight = null;
        [SerializeField] AudioClip cardClear = null;
        [SerializeField] AudioClip popUpMsg = null;
        [SerializeField] AudioClip closePopUp = null;
        [SerializeField] AudioClip openMoreTable = null;
        [SerializeField] AudioClip closeMoreTable = null;
        [SerializeField] AudioClip scoreboardDown = null;
        [SerializeField] AudioClip scoreboardUp = null;
        [SerializeField] AudioClip sit = null;
        [SerializeField] AudioClip standingPlayer = null;
        [SerializeField] AudioClip timer = null;
        [SerializeField] AudioClip win = null;
        [SerializeField] AudioClip winLeader = null;
        [SerializeField] AudioClip collectChipDealer = null;
        [SerializeField] AudioClip collectChipPlayer = null;
        [SerializeField] AudioClip openPlayerProfile = null;
        [SerializeField] AudioClip roadMapChange = null;
        [SerializeField] AudioClip roadMapOpen = null;
        [SerializeField] AudioClip roadMapClose = null;
        #endregion

        #region Voice Over
        [Header("VO")]
        [SerializeField] VoicePack numberPacks = null;
        [SerializeField] VoicePack bankerHas = null;
        [SerializeField] VoicePack playerHas = null;
        [SerializeField] VoicePack bankerPair = null;
        [SerializeField] VoicePack playerPair = null;
        [SerializeField] VoicePack cardForBanker = null;
        [SerializeField] VoicePack cardForPlayer = null;
        [SerializeField] VoicePack bankerHandWin = null;
        [SerializeField] VoicePack playerHandWin = null;
        [SerializeField] VoicePack tie = null;
        [SerializeField] VoicePack youWin = null;
        [SerializeField] VoicePack noMoreBet = null;
        [SerializeField] VoicePack welcome = null;
        [SerializeField] VoicePack placeYourBet = null;
        [SerializeField] VoicePack shuffle = null;
                
        /// <summary>
        /// True while a clip started with voice = true is playing; both PlayOnce overloads check
        /// and set it, and clear it only after the clip's full length has elapsed.
        /// </summary>
        bool voiceCondition = false;

        #endregion

        #region CoreFunction
        /// <summary>
        /// When voice is true and another voice clip is still running, the coroutine exits at once
        /// and nothing is heard. Otherwise it plays the clip on a fresh AudioSource, waits
        /// clip.length seconds, then removes the source and releases the voice flag.
        /// </summary>
        public IEnumerator PlayOnce(AudioClip clip, bool voice = false)
        {
            if (voice)
            {
                if (voiceCondition == false)
                {
                    voiceCondition = true;
                }
                else
                {
                    yield break;
                }
            }
            // A new source per call lets overlapping sounds play together without one cutting off
            // another. Each source is destroyed only after its own clip's duration.
            AudioSource tempSource = this.gameObject.AddComponent<AudioSource>();
            GameImpl gameManager = GameObject.FindObjectOfType<GameImpl>();

            // Pitch stays at 1 because a different pitch changes playback speed, and the wait
            // below assumes the clip runs exactly clip.length seconds.
            tempSource.pitch = 1;
            int volume = 1;
            // The cast truncates, so playback is all or nothing. For example, sfxVolume 0.6
            // becomes 0 and mutes the clip, while 1.0 or 1.7 become 1 or more and play at volume
            // 1.
            if((int)gameManager.sfxVolume == 0)
            {
                volume = 0;
            }
            tempSource.PlayOneShot(clip, volume);
            // The coroutine holds the source for the clip's length so the sound is not cut off
            // when the component is destroyed.
            yield return new WaitForSeconds(clip.length);
            Destroy(tempSource);
            // Released only after the wait, so any voice-marked call made during playback is
            // dropped, not delayed.
            if (voice)
            {
                voiceCondition = false;
            }
        }
        /// <summary>
        /// Plays the list in order on one shared source, waiting each clip's length before starting
        /// the next, so the clips sound back to back. The mute decision is taken once, before the
        /// first clip, and applies to the whole sequence.
        /// </summary>
        public IEnumerator PlayOnce(List<AudioClip> clip, bool voice = false)
        {
            if (voice)
            {
                if (voiceCondition == false)
                {
                    voiceCondition = true;
                }
                else
                {
                    yield break;
                }
            }
            // Start playing sound
            AudioSource tempSource = this.gameObject.AddComponent<AudioSource>();
            tempSource.pitch = 1;
            int volume = 1;
            GameImpl gameManager = GameObject.FindObjectOfType<GameImpl>();
            // Same truncating check as the single-clip overload: any sfxVolume below 1 mutes the
            // whole sequence.
            if ((int)gameManager.sfxVolume == 0)
            {
                volume = 0;
            }
            for (int i = 0; i < clip.Count; i++)
            {
                tempSource.PlayOneShot(clip[i], volume);
                // Both branches wait the clip's length; only the last one also removes the source,
                // after its clip has finished.
                if (i != clip.Count - 1)
                {
                    yield return new WaitForSeconds(clip[i].length);
                }
                else
                {
                    yield return new WaitForSeconds(clip[i].length);
                    Destroy(tempSource);
                }
            }

            // As in the single-clip overload, the voice flag is cleared only after the whole
            // sequence has played.
            if (voice)
            {
                voiceCondition = false;
            }
        }

        //call this function on buttons to turn the sound effects off
        public void PlayOff()
        {
            // Setting GameImpl's volume to 0 makes every later PlayOnce call mute. Clips already
            // playing keep the volume they were started with.
            GameImpl gameManager = GameObject.FindObjectOfType<GameImpl>();
            gameManager.SetSfxValume(0);
        }

        //call this function on buttons OnclicK events to turn the sound effects on
        public void PlayOn()
        {
            // Sets GameImpl's volume to 1, which PlayOnce treats as full volume for calls made
            // from then on.
            GameObject.FindObjectOfType<GameImpl>().SetSfxValume(1);
        }

        public bool SoundCondition()
        {
            GameImpl gameManager = GameObject.FindObjectOfType<GameImpl>();
            // Returns true only when the truncated volume is exactly 1. For example, 1.0 gives
            // true, but 0.7 gives false (and PlayOnce also mutes it), and 2.0 gives false even
            // though PlayOnce plays it at volume 1.
            if ((int)gameManager.sfxVolume == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public float GetSfxVolume()
        {
            GameImpl gameManager = GameObject.FindObjectOfType<GameImpl>();
            // Returns the raw float without the truncation that PlayOnce and SoundCondition apply.
            return gameManager.sfxVolume;
        }

        public void SetSfxVolume(float volume)
        {
            // The value is stored as given; whether it is heard is decided later by PlayOnce's
            // truncation to an int.
            GameObject.FindObjectOfType<GameImpl>().SetSfxValume(volume);
        }
        #endregion

        #region PlaySound

        /// <summary>
        /// The type is 1-based: type 1 plays emoji[0] and type 3 plays emoji[2].
        /// </summary>
        public void PlayEmoji(int type)
        {
            if (landscape)
            {
                StartCoroutine(PlayOnce(emoji[type - 1]));
            }
        }
        /// <summary>
        /// This and the following single-clip methods pass no voice flag. They ignore the voice
        /// lock and can overlap each other and any voice-over.
        /// </summary>
        public void PlayBetSize()
        {
            StartCoroutine(PlayOnce(betSize));
        }
        public void PlayConfirmBtn()
        {
            StartCoroutine(PlayOnce(confirmBtn));
        }

        public void PlayBackBtn()
        {
            StartCoroutine(PlayOnce(backBtn));
        }

        public void PlayMenuBtn()
        {
            StartCoroutine(PlayOnce(menuBtn));
        }
        public void PlayMenuOption()
        {
            StartCoroutine(PlayOnce(menuOption));
        }

        public void PlayChatBtn()
        {
            StartCoroutine(PlayOnce(chatBtn));
        }
        public void PlayClearBtn()
        {
            StartCoroutine(PlayOnce(clearBtn));
        }
        public void PlayInfoBtn()
        {
            StartCoroutine(PlayOnce(infoBtn));
        }
        public void PlayLanguageBtn()
        {
            StartCoroutine(PlayOnce(languageBtn));
        }
        public void PlayLobbyBtn()
        {
            StartCoroutine(PlayOnce(lobbyBtn));
        }
        public void PlayMusicBtn()
        {
            StartCoroutine(PlayOnce(musicBtn));
        }
        public void PlaySfxBtn()
        {
            StartCoroutine(PlayOnce(sfxBtn));
        }
        public void PlayBtn()
        {
            StartCoroutine(PlayOnce(playBtn));
        }
        public void PlayRebetBtn()
        {
            StartCoroutine(PlayOnce(rebetBtn));
        }
        public void PlaySettingBtn()
        {
            StartCoroutine(PlayOnce(settingBtn));
        }
        public void PlayUndoBtn()
        {
            StartCoroutine(PlayOnce(undoBtn));
        }
        public void PlayChangeViewBtn()
        {
            StartCoroutine(PlayOnce(changeViewBtn));
        }
        public void PlayPlaceBetBtn()
        {
            StartCoroutine(PlayOnce(placeBet));
        }
        public void PlayPlaceBetDeniedBtn()
        {
            StartCoroutine(PlayOnce(placeBetDenied));
        }
        public void PlayEmptyBtn()
        {
            StartCoroutine(PlayOnce(emptyBtn));
        }
        public void PlayDistCard()
        {
            StartCoroutine(PlayOnce(distCard));
        }
        public void PlayCardFlip()
        {
            StartCoroutine(PlayOnce(cardFlip));
        }
        public void PlayCardSlideLeft()
        {
            StartCoroutine(PlayOnce(cardSlideLeft));
        }
        public void PlayCardSlideRight()
        {
            StartCoroutine(PlayOnce(cardSlideRight));
        }
        public void PlayCardClear()
        {
            StartCoroutine(PlayOnce(cardClear));
        }
        public void PlayThirdCard()
        {
            StartCoroutine(PlayOnce(thirdCard));
        }
        public void PlayThirdCardSlide()
        {
            StartCoroutine(PlayOnce(thirdCardSlide));
        }
        public void PlayPopUp()
        {
            StartCoroutine(PlayOnce(popUpMsg));
        }
        public void PlayClosePopUp()
        {
            StartCoroutine(PlayOnce(closePopUp));
        }
        public void PlayOpenMoreTable()
        {
            StartCoroutine(PlayOnce(openMoreTable));
        }
        public void PlayCloseMoreTable()
        {
            StartCoroutine(PlayOnce(closeMoreTable));
        }
        public void PlayScoreboardDown()
        {
            StartCoroutine(PlayOnce(scoreboardDown));
        }
        public void PlayScoreboardUp()
        {
            StartCoroutine(PlayOnce(scoreboardUp));
        }
        public void PlaySit()
        {
            StartCoroutine(PlayOnce(sit));
        }
        public void PlayStandingPlayer()
        {
            StartCoroutine(PlayOnce(standingPlayer));
        }
        public void PlayTimer()
        {
            StartCoroutine(PlayOnce(timer));
        }
        public void PlayWin()
        {
            StartCoroutine(PlayOnce(win));
        }
        public void PlayWinLeader()
        {
            StartCoroutine(PlayOnce(winLeader));
        }
        public void PlayCollectChipDealer()
        {
            StartCoroutine(PlayOnce(collectChipDealer));
        }
        public void PlayCollectChipPlayer()
        {
            StartCoroutine(PlayOnce(collectChipPlayer));
        }
        public void PlayOpenPlayerProfile()
        {
            StartCoroutine(PlayOnce(openPlayerProfile));
        }
        
        public void PlayRoadMapChange()
        {
            StartCoroutine(PlayOnce(roadMapChange));
        }
        public void PlayRoadMapOpen()
        {
            StartCoroutine(PlayOnce(roadMapOpen));
        }
        public void PlayRoadMapClose()
        {
            StartCoroutine(PlayOnce(roadMapClose));
        }
        /// <summary>
        /// Builds the "banker has" intro followed by the number clip for the hand value in type,
        /// and returns their summed length. Callers can pass play = false to get the duration
        /// without any sound. For example, a 1.2 s intro and a 0.8 s number give 2.0. The sequence
        /// is not voice-marked, so it neither waits for nor blocks the voice lock.
        /// </summary>
        public float BankerHas(int type, bool play)
        {
            List<AudioClip> combineClip = new List<AudioClip>();
            int language = GameObject.FindObjectOfType<GameImpl>().languageCode;

            float length = 0;
            // Only language code 0 selects English; every other code falls through to the Chinese
            // clips.
            if (language == 0)
            {
                combineClip.Add(bankerHas.englishClip[0]);
                combineClip.Add(numberPacks.englishClip[type]);

                length += bankerHas.englishClip[0].length;
                length += numberPacks.englishClip[type].length;
            }
            else
            {
                combineClip.Add(bankerHas.chineseClip[0]);
                combineClip.Add(numberPacks.chineseClip[type]);

                length += bankerHas.chineseClip[0].length;
                length += numberPacks.chineseClip[type].length;
            }

            if (play)
            {
                StartCoroutine(PlayOnce(combineClip));
            }

            return length;
        }
        /// <summary>
        /// Same as BankerHas but with the player intro: it returns the intro plus number length and
        /// plays the two clips only when play is true.
        /// </summary>
        public float PlayerHas(int type, bool play)
        {
            List<AudioClip> combineClip = new List<AudioClip>();
            int language = GameObject.FindObjectOfType<GameImpl>().languageCode;

            float length = 0;

            if (language == 0)
            {
                combineClip.Add(playerHas.englishClip[0]);
                combineClip.Add(numberPacks.englishClip[type]);

                length += playerHas.englishClip[0].length;
                length += numberPacks.englishClip[type].length;
            }
            else
            {
                combineClip.Add(playerHas.chineseClip[0]);
                combineClip.Add(numberPacks.chineseClip[type]);

                length += playerHas.chineseClip[0].length;
                length += numberPacks.chineseClip[type].length;
            }

            if (play)
            {
                StartCoroutine(PlayOnce(combineClip));
            }

            return length;
        }
        public void CardForBanker()
        {
            // Uses element 0 of the pack in the chosen language, so each of these single-line
            // packs needs at least one clip per language.
            int language = GameObject.FindObjectOfType<GameImpl>().languageCode;
            if(language == 0)
            {
                StartCoroutine(PlayOnce(cardForBanker.englishClip[0]));
            }
            else
            {
                StartCoroutine(PlayOnce(cardForBanker.chineseClip[0]));
            }
        }
        /// <summary>
        /// Plays the first "card for player" clip in the current language, without the voice flag.
        /// </summary>
        public void CardForPlayer()
        {
            int language = GameObject.FindObjectOfType<GameImpl>().languageCode;
            if (language == 0)
            {
                StartCoroutine(PlayOnce(cardForPlayer.englishClip[0]));
            }
            else
            {
                StartCoroutine(PlayOnce(cardForPlayer.chineseClip[0]));
            }
        }
        /// <summary>
        /// Plays the first banker-win clip in the current language, outside the voice lock.
        /// </summary>
        public void BankerWin()
        {
            int language = GameObject.FindObjectOfType<GameImpl>().languageCode;
            if (language == 0)
            {
                StartCoroutine(PlayOnce(bankerHandWin.englishClip[0]));
            }
            else
            {
                StartCoroutine(PlayOnce(bankerHandWin.chineseClip[0]));
            }
        }
        /// <summary>
        /// Plays the first player-win clip in the current language, outside the voice lock.
        /// </summary>
        public void PlayerWin()
        {
            int language = GameObject.FindObjectOfType<GameImpl>().languageCode;
            if (language == 0)
            {
                StartCoroutine(PlayOnce(playerHandWin.englishClip[0]));
            }
            else
            {
                StartCoroutine(PlayOnce(playerHandWin.chineseClip[0]));
            }
        }
        public void Tie()
        {
            int language = GameObject.FindObjectOfType<GameImpl>().languageCode;
            if (language == 0)
            {
                // Random.Range with int arguments excludes the upper bound, so any clip can be
                // picked. For example, with three clips the index is 0, 1 or 2.
                StartCoroutine(PlayOnce(tie.englishClip[UnityEngine.Random.Range(0, tie.englishClip.Length)]));
            }
            else
            {
                StartCoroutine(PlayOnce(tie.chineseClip[UnityEngine.Random.Range(0, tie.chineseClip.Length)]));
            }
        }
        /// <summary>
        /// Queues the player pair clip before the banker pair clip when both flags are set, so the
        /// two play one after the other in that order.
        /// </summary>
        public void Pair(bool player, bool banker)
        {
            List<AudioClip> combineClip = new List<AudioClip>();
            int language = GameObject.FindObjectOfType<GameImpl>().languageCode;
            if (language == 0)
            {
                if (player)
                {
                    combineClip.Add(playerPair.englishClip[0]);
                }
                if (banker)
                {
                    combineClip.Add(bankerPair.englishClip[0]);
                }
            }
            else
            {
                if (player)
                {
                    combineClip.Add(playerPair.chineseClip[0]);
                }
                if (banker)
                {
                    combineClip.Add(bankerPair.chineseClip[0]);
                }
            }
            StartCoroutine(PlayOnce(combineClip));
        }
        /// <summary>
        /// Marked as voice, so it is skipped entirely if another voice-marked clip is still
        /// playing, and it blocks other voice-marked calls until it ends.
        /// </summary>
        public void PlaceYourBet()
        {
            int language = GameObject.FindObjectOfType<GameImpl>().languageCode;
            if (language == 0)
            {
                StartCoroutine(PlayOnce(placeYourBet.englishClip[0], true));
            }
            else
            {
                StartCoroutine(PlayOnce(placeYourBet.chineseClip[0], true));
            }
        }
        /// <summary>
        /// Voice-marked like PlaceYourBet. If it is called while another voice-marked clip still
        /// plays, this announcement is lost.
        /// </summary>
        public void NoMoreBet()
        {
            int language = GameObject.FindObjectOfType<GameImpl>().languageCode;
            if (language == 0)
            {
                StartCoroutine(PlayOnce(noMoreBet.englishClip[0], true));
            }
            else
            {
                StartCoroutine(PlayOnce(noMoreBet.chineseClip[0], true));
            }
        }
        /// <summary>
        /// Voice-marked welcome line in the current language; it is subject to the same skip rule
        /// as the other voice-marked calls.
        /// </summary>
        public void Welcome()
        {
            int language = GameObject.FindObjectOfType<GameImpl>().languageCode;
            if (language == 0)
            {
                StartCoroutine(PlayOnce(welcome.englishClip[0], true));
            }
            else
            {
                StartCoroutine(PlayOnce(welcome.chineseClip[0], true));
            }
        }
        /// <summary>
        /// Plays the win sound effect first and then a randomly chosen "you win" voice line. The
        /// voice line starts only after the effect's full length has passed.
        /// </summary>
        public void YouWin()
        {
            List<AudioClip> combineClip = new List<AudioClip>();
            combineClip.Add(win);
            int language = GameObject.FindObjectOfType<GameImpl>().languageCode;
            if (language == 0)
            {
                combineClip.Add(youWin.englishClip[UnityEngine.Random.Range(0,youWin.englishClip.Length)]);
            }
            else
            {
                combineClip.Add(youWin.chineseClip[UnityEngine.Random.Range(0, youWin.chineseClip.Length)]);
            }
            StartCoroutine(PlayOnce(combineClip));
        }
        #endregion
    }

    /// <summary>
    /// Serializable so each language's clip arrays can be filled in the Inspector. Most packs are
    /// read at element 0, numberPacks is indexed by hand value, and tie and youWin pick a random
    /// element.
    /// </summary>
    [System.Serializable]
    public class VoicePack : PropertyAttribute
    {
        /// <summary>
        /// The voice over clips played in the game, per language
        /// </summary>
        public AudioClip[] englishClip = null;
        /// <summary>
        /// Used whenever GameImpl.languageCode is anything other than 0.
        /// </summary>
        public AudioClip[] chineseClip = null;
    }
}
