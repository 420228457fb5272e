/*
 * Chooses and plays win sounds on GameAudioManager's win-line source and returns how long the
 * caller should wait for them. In free spins or auto spin (AutoSpinCount above 0, or -1), a random
 * lineSfx clip plays. Otherwise the clip tier follows total win against total bet: below the bet
 * uses lineSfx, from the bet to under four times it uses lineWin2Sfx, and higher uses lineWin3Sfx.
 * The audio manager and slot machine are fixed by the constructor, and spin state is read from
 * spinManager on each call.
 */
using UnityEngine;
using System;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Sound
{
    public class WinLineCustomAudioV2 : ICustomAudioV2 {

        private GameAudioManager audioManager;
        private SlotMachineCore currentSlotMachine;

        public WinLineCustomAudioV2(GameAudioManager audioManager,SlotMachineCore currentSlotMachine) {
            this.audioManager = audioManager;
            this.currentSlotMachine = currentSlotMachine;
        }

        /// <summary>
        /// Example with bet 10: a win of 5 picks lineSfx, 25 picks lineWin2Sfx (10 ≤ 25 &lt; 40),
        /// and 40 picks lineWin3Sfx. The returned value is the chosen clip's length in seconds.
        /// </summary>
        public float AllWinSfx() {
            var clipLength = 0f;

            if (currentSlotMachine.spinManager.currentMode == SlotMachineCore.GameMode.FREE ||
                currentSlotMachine.spinManager.AutoSpinCount > 0 ||
                currentSlotMachine.spinManager.AutoSpinCount == -1) {

                // Integer Random.Range excludes its upper bound, so the index is always within the
                // array.
                AudioClip playClip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = playClip;
                audioManager.asWinLine.Play();
                return playClip.length;
            } else {
                
                if (currentSlotMachine.spinManager.slotdata.totalWin >= 0 &&
                    currentSlotMachine.spinManager.slotdata.totalWin < currentSlotMachine.spinManager.slotdata.totalBet) {
                    AudioClip playClip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                    audioManager.asWinLine.clip = playClip;
                    clipLength = playClip.length;
                } else {

                    if (currentSlotMachine.spinManager.slotdata.totalWin >= currentSlotMachine.spinManager.slotdata.totalBet && 
                        currentSlotMachine.spinManager.slotdata.totalWin < (currentSlotMachine.spinManager.slotdata.totalBet * 4)) {
                        audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                        clipLength = audioManager.asWinLine.clip.length;
                    } else {
                        audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                        clipLength = audioManager.asWinLine.clip.length;
                    }
                }

                audioManager.asWinLine.Play();
                return clipLength;
            }
        }

        /// <summary>
        /// Plays the five-of-a-kind clip only when the matched symbol count equals the column
        /// count, for example 5 of 5. Without a clip, it returns the configured wait time instead
        /// of a clip length; on no match it returns 0.
        /// </summary>
        public float FiveOfAKindSfx() {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == currentSlotMachine.Cols()) {
                if(audioManager.clip.fiveOfAKind != null) {
                    audioManager.PlaySfx(audioManager.clip.fiveOfAKind,audioManager.asFiveOfAKind);
                    return audioManager.clip.fiveOfAKind.length;
                } else {
                    return currentSlotMachine.customOption.noFiveOfKindAnimationWaitTime;
                }
            }
            return 0f;
        }

        /// <summary>
        /// Same tiering as AllWinSfx, but during a big win it plays nothing here and only returns
        /// bigWinSfx's length as the wait time.
        /// </summary>
        public float GeneralWinSfx() {
            var clipLength = 0f;

            if (currentSlotMachine.spinManager.currentMode == SlotMachineCore.GameMode.FREE ||
                currentSlotMachine.spinManager.AutoSpinCount > 0 ||
                currentSlotMachine.spinManager.AutoSpinCount == -1) {


                if (currentSlotMachine.spinManager.inBigWin) {
                    return audioManager.clip.bigWinSfx.length;
                } else {
                    AudioClip playClip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                    audioManager.asWinLine.clip = playClip;
                    audioManager.asWinLine.Play();
                    return playClip.length;
                }
            } else {

                // Checked before the win tiers, so a big win never sets or restarts the win-line
                // source.
                if (currentSlotMachine.spinManager.inBigWin) {
                    return audioManager.clip.bigWinSfx.length;
                }

                if (currentSlotMachine.spinManager.slotdata.totalWin >= 0 &&
                    currentSlotMachine.spinManager.slotdata.totalWin < currentSlotMachine.spinManager.slotdata.totalBet) {
                    AudioClip playClip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                    audioManager.asWinLine.clip = playClip;
                    clipLength = playClip.length;
                } else {

                    if (currentSlotMachine.spinManager.slotdata.totalWin >= currentSlotMachine.spinManager.slotdata.totalBet &&
                        currentSlotMachine.spinManager.slotdata.totalWin < (currentSlotMachine.spinManager.slotdata.totalBet * 4)) {
                        audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                        clipLength = audioManager.asWinLine.clip.length;
                    } else {
                        audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                        clipLength = audioManager.asWinLine.clip.length;
                    }
                }

                audioManager.asWinLine.Play();
                return clipLength;
            }
        }

        public void StopSfx() {
        }
    }
}
