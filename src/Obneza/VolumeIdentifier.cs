namespace ValbeTia.SlotMachine.UnityUI.Audio
{
	/// <summary>
	/// The two volumes an audio source of the SlotMachineAudioController plays at, multiplied together:
	/// Global is the player's setting for its entity, Local the fades and mutes of one sound.
	/// </summary>
	public enum VolumeIdentifier
	{
		Global,
		Local
	}
}
