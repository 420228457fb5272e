/*
 * Extension methods that play an AudioClip as a one-shot, non-ducking sound effect through
 * SoundManager, with a variant that first fades out SoundManager's current audio source.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public static class AudioClipExtension {
        public static AudioSource PlaySfx(this AudioClip audioClip,SoundManager.SongCallBack callBackFunction = null,SoundDuckingSetting duck = SoundDuckingSetting.DoNotDuck) {
            return SoundManager.PlaySFX(audioClip,false,0,float.MaxValue,float.MaxValue,Vector3.zero,callBackFunction,duck,0.3f);
        }

        public static void PlaySfxWithFadeOut(this AudioClip audioClip,float duration = 0,SoundManager.SongCallBack callBackFunction = null) {
            SoundManager.CrossOut(duration,SoundManager.GetCurrentAudioSource(),callBackFunction);
            audioClip.PlaySfx();
        }
    }
}
