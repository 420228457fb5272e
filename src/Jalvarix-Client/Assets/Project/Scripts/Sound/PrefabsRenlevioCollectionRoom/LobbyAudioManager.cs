/*
 * Lobby audio setup that plays clipBgm on the default music source and routes it to the music
 * mixer group. It also routes the default effects source to the effects group.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace ValbeTia.SlotMachine.Sound
{
	public class LobbyAudioManager : AudioManager
	{
		[Header("Clips")]
		public AudioClip	clipBgm;
		public AudioClip	clipClick;
		public AudioClip	clipClick2;
		public AudioClip	clipBtn01;
		public AudioClip	clipBtn02;
		public AudioClip	clipBtn04;

		public override void BindBGMSources ()
		{
			baseAudio.asBGM.clip = this.clipBgm;
			baseAudio.asBGM.Play ();
			baseAudio.asBGM.outputAudioMixerGroup = baseAudio.mixerGroupBGM;
		}

		public override void BindSfxSources ()
		{
			baseAudio.asSfx.outputAudioMixerGroup = baseAudio.mixerGroupSfx;
		}
	}
}
