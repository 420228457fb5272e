/*
 * Runs a beach-themed room. Awake pins a leaves decoration near the top-right corner of the
 * screen. ClearingSymbols fades reel symbols out and then restores them. DropInSymbol tweens each
 * symbol into place, and every fifth drop also plays a wave sound and animation. symbolsCounter
 * and delayTime carry over between DropInSymbol calls, so the delay set by one wave applies to
 * every later drop until the next wave. Win-line clips are chosen by the number of winning lines.
 */
using System;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using UnityEngine;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine
{
        public class SlotRoom202Beach : SlotMachineDragon, ICustomAudio, ICustomDropDown
        {
                /// <summary>
                /// Moved in Awake to sit near the top-right corner of the screen.
                /// </summary>
                public GameObject doodadLeaves;
                [SerializeField]
                private AudioClip beachWaveSfx;
                /// <summary>
                /// Counts DropInSymbol calls and is never reset here; every multiple of 5 starts a
                /// wave.
                /// </summary>
                private int symbolsCounter;
                /// <summary>
                /// Delay for each drop tween. It is 0 until the first wave, then keeps the last
                /// wave's value, which is 20% of the clip length.
                /// </summary>
                private float delayTime;
                public AudioClip bonusSpinSfx;
                public AudioClip lineSfx;
                public AudioClip lineWin2Sfx;
                public AudioClip lineWin3Sfx;
                
                protected override void Awake()
                {
                        // The base setup runs before the decoration is placed.
                        base.Awake();

                        float leftOffset = 0;
                        // Offsets are in screen pixels; topOffset 30 puts the point 30 px below
                        // the top edge.
                        float topOffset = 30;        

                        // Uses a depth of 5 world units from the main camera. For example, on a
                        // 1920x1080 screen, pixel (1920, 1050) becomes the world position.
                        Vector3 topRightCorner = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - leftOffset, Screen.height - topOffset, 5.0f));
                        doodadLeaves.transform.position = topRightCorner;
                }

                /// <summary>
                /// Over 1 second, fades the alpha of each reel object's "SlotSymbol" child sprite
                /// from 1 to 0. The tween is tied to the object named "ReelsContent".
                /// </summary>
                public void ClearingSymbols(GameObject[] reelObject, Action onCompleteAction)
                {
                        // This local shadows the delayTime field and leaves the field unchanged.
                        float delayTime = 1;
                        
                        LeanTween.value(GameObject.Find("ReelsContent"), 1f, 0f, delayTime).setOnUpdate((float val) =>
                        {
                                foreach (var obj in reelObject)
                                {
                                        var sprite = obj.transform.Find("SlotSymbol").GetComponent<tk2dSprite>();
                                        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, val);
                                }
                        }).setOnComplete(() =>
                        {
                                // The callback runs before alpha goes back to 1, so it still sees
                                // the faded symbols.
                                onCompleteAction();
                                
                                foreach (var obj in reelObject)
                                {
                                        var sprite = obj.transform.Find("SlotSymbol").GetComponent<tk2dSprite>();
                                        sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1);
                                }
                        });
                }
                
                /// <summary>
                /// Moves targetSymbol's local Y to targetPointY over SpinAnimationTime. It returns
                /// the wave clip length, halved in quick spin, when this call started a wave, and 0
                /// otherwise.
                /// </summary>
                public float DropInSymbol(GameObject targetSymbol, int symbolIndex, bool isLastOne, float targetPointY)
                {
                        symbolsCounter++;
        
                        float spinAudioLength = 0;
                        
                        // Wave sfx
                        if (symbolsCounter % 5 == 0)
                        {
                                // Runs on the 5th, 10th, 15th… call. The wave plays its sound and
                                // the "wave2-Animate" clip on the object named "Wave2".
                                beachWaveSfx.PlaySfx();

                                GameObject.Find("Wave2").GetComponent<tk2dSpriteAnimator>().Play("wave2-Animate");
                                spinAudioLength = beachWaveSfx.length;
                                // For example, a 2 s clip gives a 0.4 s delay, used by this drop
                                // and by the later ones.
                                delayTime = spinAudioLength * 0.2f;
                        }
                        
                        float spinningTime = spinManager.SpinAnimationTime();
                        // Only the last symbol eases out with an overshoot; the others move
                        // without a set ease.
                        if (isLastOne)
                        {
                                LeanTween.moveLocalY(targetSymbol, targetPointY, spinningTime).setDelay(delayTime).setEase(LeanTweenType.easeOutBack);
                        }
                        else
                        {
                                LeanTween.moveLocalY(targetSymbol, targetPointY, spinningTime).setDelay(delayTime);
                        }
                
                        // For example, a 2 s wave clip returns 1.0 in quick spin and 2.0
                        // otherwise.
                        return spinAudioLength * ((spinManager.IsQuickSpin) ? 0.5f : 1.0f);
                }

                /// <summary>
                /// Chooses by winLineCount: 1 plays lineSfx, 2 to 4 play lineWin2Sfx, and anything
                /// else, 0 or 5 and up, plays lineWin3Sfx. DoNotDuck leaves the music at full
                /// volume.
                /// </summary>
                public void WinLineSfx(out float audioClipLength)
                {
                        if (spinManager.slotdata.winLineCount == 1) // win line sfx
                        {
                                audioClipLength = lineSfx.length;
                                SoundManager.PlaySFX(lineSfx, false, 0, float.MaxValue, float.MaxValue, new Vector3(), null, SoundDuckingSetting.DoNotDuck, 0.2f, 1.0f);
                        }
                        else if (spinManager.slotdata.winLineCount >= 2 && spinManager.slotdata.winLineCount <= 4) // win line 2 sfx
                        {
                                audioClipLength = lineWin2Sfx.length;
                                SoundManager.PlaySFX(lineWin2Sfx, false, 0, float.MaxValue, float.MaxValue, new Vector3(), null, SoundDuckingSetting.DoNotDuck, 0.2f, 1.0f);
                        }
                        else // win line 3 sfx
                        {
                                audioClipLength = lineWin3Sfx.length;
                                SoundManager.PlaySFX(lineWin3Sfx, false, 0, float.MaxValue, float.MaxValue, new Vector3(), null, SoundDuckingSetting.DoNotDuck, 0.2f, 1.0f);
                        }
                }

                /// <summary>
                /// Plays the clip and returns its length in seconds.
                /// </summary>
                public override float PlayBonusSpinSfx()
                {
                        bonusSpinSfx.PlaySfx();
                        return bonusSpinSfx.length;
                }
        }
}
