/*
 * Adds room 6300's sounds on top of WinBgmGameAudioManager: intro, trigger and win voice-overs,
 * symbol clips, a random default BGM and a win-dependent fade-out. Trigger and win voice-overs all
 * share asMultiSource[4], so each new line replaces the previous one. The intro VO is played with
 * a null source. Symbol clips start muted, and Update restores them after the win-line source
 * falls silent.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room6300AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource asSymbol;
        public AudioSource asBgm;
        public AudioClip coinCollectEndSfx;
        public AudioClip wildAppearSfx;
        public AudioClip[] symbolSfx;
        public AudioClip[] room6300spinSfx;

        [Header("6300 Custom AudioClips")]
        public AudioClip[] jackpot_Trans_Slash;
        public AudioClip jackpot_Trans_RosePop;
        public AudioClip jackpot_ClickReveal;
        public AudioClip jackpot_RevealOthers;
        public AudioClip jackpot_RevealAnim;
        public AudioClip[] jackpot_Win_Sword;
        public AudioClip[] jackpot_CategoryVO;
        public AudioClip introVO, freespinTriggerVO, jackpotTriggerVO;
        public AudioClip[] freespinVO;
        public AudioClip[] baseSpinVO;
        public AudioClip bigWinVO;
        public AudioClip megaWinVO;
        
        bool isPlaySymbol;

        public void PlaySfxIntroVO()
        {
            // Each voice-over is optional: an unassigned clip is skipped, not played.
            if(introVO != null)
            {
                PlaySfx(introVO, null);
            }
        }
        public void PlaySfxFreeSpinIntroVO()
        {
            if (freespinTriggerVO != null)
            {
                PlaySfx(freespinTriggerVO, asMultiSource[4]);
            }
        }
        public void PlaySfxJackpotIntroVO()
        {
            if (jackpotTriggerVO != null)
            {
                PlaySfx(jackpotTriggerVO, asMultiSource[4]);
            }
        }

        public void PlaySfxFreeSpinWinVO()
        {
            // Picks uniformly among the entries; with 4 clips the index is 0 to 3. A null entry
            // plays nothing that time, and an empty array throws because Range(0, 0) returns 0.
            var rand = UnityEngine.Random.Range(0, freespinVO.Length);

            if(freespinVO[rand] != null)
            {
                PlaySfx(freespinVO[rand], asMultiSource[4]);
            }
        }
        public void PlaySfxNormalWinVO()
        {
            var rand = UnityEngine.Random.Range(0, baseSpinVO.Length);

            if (baseSpinVO[rand] != null)
            {
                PlaySfx(baseSpinVO[rand], asMultiSource[4]);
            }
        }

        public override void BindSfxSources()
        {
            base.BindSfxSources();
            asSymbol.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
        }


        protected override float FadeOutTime()
        { 
            // Uses the inherited fadeTime unless the spin paid out. Any totalWin above 0 returns a
            // 15 second fade instead.
            float fadeTime = this.fadeTime; 

            if (spinManager.slotdata.totalWin > 0)
            { 
                fadeTime = 15f;
            }
            
            return fadeTime;
        }

       

        public void PlaySymbolSfx(int clipIndex)
        {
            isPlaySymbol = true;
            // The symbol clip starts at volume 0, and Update sets it back to 1 once asWinLine is
            // no longer playing.
            asSymbol.volume = 0;
            asSymbol.clip = symbolSfx[clipIndex];
            asSymbol.Play();
        }
         
        public override void EnterJackpot()
        { 
            base.EnterJackpot();

            PlaySfx(clip.enterJackpotSfx, null);
        }

        public override void EnterDefault()
        {
            // Choosing first means base.EnterDefault works with the newly picked clip.defaultBgm.
            // An empty defaultBgmArray keeps the previous one.
            RandomDefault();
            base.EnterDefault();
        }


        protected void RandomDefault()
        {
            if (clip.defaultBgmArray.Length == 0)
                return;

            clip.defaultBgm = clip.defaultBgmArray[UnityEngine.Random.Range(0, clip.defaultBgmArray.Length)]; 
        }
        protected override void Update()
        {
            if (isPlaySymbol && !asWinLine.isPlaying)
            {
                isPlaySymbol = false;
                asSymbol.volume = 1;
            }
            base.Update();
        }


        [Header("Sounds")]
        public float bgmFadeOutTime = 4f;
    }
}
