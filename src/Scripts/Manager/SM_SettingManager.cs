/*
 * Runs a settings panel with three toggles (quick spin, music and sound effects) and keeps each
 * toggle's sprite and knob position in step with state stored in SpinManager and in
 * AdaptiveGameManager's Sound flags. Awake caches the toggle components and managers. OnEnable and
 * OnDisable subscribe and unsubscribe the click and quick-spin handlers. Start registers for
 * language changes, draws the toggles from stored state, then reapplies the volumes. Each click
 * flips the stored flag, redraws its toggle and reapplies the volume, while Show refreshes the
 * quick-spin toggle and tweens the panel in or out.
 */
using UnityEngine;

using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;
using Integrate;
using Shell.Stucture;

public class SM_SettingManager : MonoBehaviour, ILanguageManager {

	public GameObject toggleQuickSpinObject;
	public GameObject toggleMusicObject;
	public GameObject toggleSoundEffectObject;
	public GameObject titleSettingsPanel;
	public GameObject titleMusicBGM;
	public GameObject titleQuickSpin;
	public GameObject titleSoundEffect;
	public GameObject titleLanguage;
	
	/// <summary>
	/// Backing field for Instance, filled by a scene search on first access or once the cached
	/// object has been destroyed.
	/// </summary>
	static SM_SettingManager instance;
	
	tk2dUIItem tk2dQuickSpinToggle;
	tk2dUIItem tk2dMusicToggle;
	tk2dUIItem tk2dSoundFxToggle;

	SpinManager spinManager;
	GameAudioManager audioManager;

	public static SM_SettingManager Instance
	{
		get
		{
			if(!instance) {
				 instance = FindObjectOfType(typeof (SM_SettingManager)) as SM_SettingManager;
			}
				return instance;
		}
	}

#region MonoBehaviours
	void Awake(){
		// May be null in scenes without a SpinManager, so every reader checks it and falls back to
		// quick spin off.
		spinManager = FindObjectOfType<SpinManager>();
		
		// Each toggle object needs a tk2dUIItem, because OnEnable subscribes to these without null
		// checks.
		tk2dQuickSpinToggle = toggleQuickSpinObject.GetComponent<tk2dUIItem>();
		tk2dMusicToggle = toggleMusicObject.GetComponent<tk2dUIItem>();
		tk2dSoundFxToggle = toggleSoundEffectObject.GetComponent<tk2dUIItem>();

		audioManager = FindObjectOfType<GameAudioManager>();
	}

	void OnEnable(){
		tk2dQuickSpinToggle.OnClick += QuickMode;
		tk2dMusicToggle.OnClick += ToggleMusic;
		tk2dSoundFxToggle.OnClick += ToggleSoundFx;
		// Pairing these with OnDisable keeps handlers from firing while the panel is disabled and
		// from stacking up across re-enables.
		SlotMachineEvent.OnQuickSpinEvent += HandleQuickSpinEvent;
	}

	void OnDisable(){
		tk2dQuickSpinToggle.OnClick -= QuickMode;
		tk2dMusicToggle.OnClick -= ToggleMusic;
		tk2dSoundFxToggle.OnClick -= ToggleSoundFx;
		SlotMachineEvent.OnQuickSpinEvent -= HandleQuickSpinEvent;
	}


    void Start()
	{
		LanguageManager.Register(this);

		Debug.Log("<color=white>SettingManager: Applying all the Sound, Music, QuickSpin Settings.</color>");

		// Runs after Awake, so the cached references exist. Toggles are drawn from stored state
		// before volumes are pushed.
		UpdateToggleButton(GetSpinManagerIsQuickSpinOn(), toggleQuickSpinObject);
		UpdateToggleButton(Singleton<AdaptiveGameManager>.Instance.Sound.HasMusic, toggleMusicObject);
		UpdateToggleButton(Singleton<AdaptiveGameManager>.Instance.Sound.HasSfx, toggleSoundEffectObject);
		UpddateVolumeDisplayNoEvent();
		
		SetSFXVolume(Singleton<AdaptiveGameManager>.Instance.Sound.HasSfx);
		// Music is reapplied at volume 1f, while sound effects rely on SetSFXVolume's default of
		// 1f.
		SetMusicVolume(Singleton<AdaptiveGameManager>.Instance.Sound.HasMusic, 1f);
	}
#endregion
	
#region Public Methods
	public float SFXVolume
	{
		get
		{
			return Singleton<AdaptiveGameManager>.Instance.GetSfxVolume();
		}
	}

    /// <summary>
    /// This control which are applying to hand-shank and save the data. Set volume to zero to mute the volume.
    /// </summary>
    /// <param name="volume"></param>
	public void SetSFXVolume(bool isEnabled, float volume = 1f){
		// The volume is written before the enable flag, and the toggles read only the flag.
		Singleton<AdaptiveGameManager>.Instance.SetSfxVolume(volume);
		
		// toggle
		Singleton<AdaptiveGameManager>.Instance.Sound.HasSfx = isEnabled;
	}

	public float MusicVolume
	{
		get
		{
			return Singleton<AdaptiveGameManager>.Instance.GetMusicVolume();
		}
	}

    /// <summary>
    /// This control which are applying to hand-shank and save the data. Set volume to zero to mute the volume.
    /// </summary>
    /// <param name="volume"></param>
	public void SetMusicVolume(bool isEnabled, float volume = 0f){
		// With the default volume of 0f the music level becomes zero, so callers in this class
		// pass 1f explicitly.
		Singleton<AdaptiveGameManager>.Instance.SetMusicVolume(volume);

		// toggle
		Singleton<AdaptiveGameManager>.Instance.Sound.HasMusic = isEnabled;
	}

	private void UpddateVolumeDisplayNoEvent(){
	}

	/// <summary>
	/// Turn both Music ON and SFX ON
	/// </summary>
	public void VolumeOn(bool isOn = true){
		// When isOn is true, each volume is rewritten with its own current value and so stays
		// unchanged. When it is false, both drop to 0, and the Set calls below store 0 and clear
		// both flags. Example: music at 0.8 with isOn false gives SetMusicVolume(0), then
		// SetMusicVolume(false, 0).
		Singleton<AdaptiveGameManager>.Instance.SetMusicVolume(isOn ? Singleton<AdaptiveGameManager>.Instance.GetMusicVolume() : 0);
		Singleton<AdaptiveGameManager>.Instance.SetSfxVolume(isOn ? Singleton<AdaptiveGameManager>.Instance.GetSfxVolume() : 0);
		
		SetMusicVolume(isOn, Singleton<AdaptiveGameManager>.Instance.GetMusicVolume());
		SetSFXVolume(isOn, Singleton<AdaptiveGameManager>.Instance.GetSfxVolume());
		UpddateVolumeDisplayNoEvent();
	}

	public void QuickMode(){
		// The new state inverts the current one. With no SpinManager this reads false on every
		// click, so the toggle is always drawn on and nothing is stored.
		bool isQuickSpin = !GetSpinManagerIsQuickSpinOn();
		
		PlayGeneralButtonSfx();
		UpdateToggleButton(isQuickSpin, toggleQuickSpinObject);
		
		if(spinManager != null)
			spinManager.IsQuickSpin = isQuickSpin;
	}
	#endregion

	#region Private Methods
	//for make code clean and maintain
	protected void PlayGeneralButtonSfx(){
		if(audioManager != null){
			// Uses the slot game's audio manager when one exists, otherwise the lobby button sound
			// with no ducking.
			audioManager.UIButtonSfx(audioManager.clip.buttonSfx);
		}else{
			UtilityBox.Singleton<SoundBox>.Instance.lobbySound.btn04.PlaySfx(null, SoundDuckingSetting.DoNotDuck);
		}
	}

	void ToggleMusic(){
		// The flag is flipped first so that the redraw and the volume call both read the new
		// value.
		Singleton<AdaptiveGameManager>.Instance.Sound.HasMusic = !Singleton<AdaptiveGameManager>.Instance.Sound.HasMusic;
		UpdateToggleButton(Singleton<AdaptiveGameManager>.Instance.Sound.HasMusic, toggleMusicObject);
		SetMusicVolume(Singleton<AdaptiveGameManager>.Instance.Sound.HasMusic, 1f);
	}

	void ToggleSoundFx(){
		Singleton<AdaptiveGameManager>.Instance.Sound.HasSfx = !Singleton<AdaptiveGameManager>.Instance.Sound.HasSfx;
		UpdateToggleButton(Singleton<AdaptiveGameManager>.Instance.Sound.HasSfx, toggleSoundEffectObject);
		SetSFXVolume(Singleton<AdaptiveGameManager>.Instance.Sound.HasSfx);
	}
	#endregion

	#region Public Methods
	public void Show(bool isShow = true){
		bool quickSpinOn = false;
		// Reads the live flag so the toggle reflects changes made while the panel was hidden.
		if(spinManager != null)
			quickSpinOn = spinManager.IsQuickSpin;
		
		UpdateToggleButton(quickSpinOn, toggleQuickSpinObject);
		// Target y is 0 when showing and 3.5 when hiding, with z held at -3, over 0.25 seconds
		// using an overshooting ease-out-back curve.
		LeanTween.move(gameObject, new Vector3(0f,isShow? 0f : 3.5f, -3f), 0.25f).setEase(LeanTweenType.easeOutBack);
	}
	#endregion

	#region Interface Methods
	public void ChangeLanguage(LanguageData manager){
		// Each title label is optional and a null one is skipped, but an assigned label must carry
		// an EasyFontTextMesh.
		if(titleSettingsPanel != null) 
				titleSettingsPanel.GetComponent<EasyFontTextMesh>().Text = manager.titleSettingsPanel;

			if(titleMusicBGM != null) 
				titleMusicBGM.GetComponent<EasyFontTextMesh>().Text = manager.titleMusicSfx;

			if(titleSoundEffect != null) 
				titleSoundEffect.GetComponent<EasyFontTextMesh>().Text = manager.titleSoundEffect;

			if(titleQuickSpin != null) 
				titleQuickSpin.GetComponent<EasyFontTextMesh>().Text = manager.titleQuickSpin;

			if(titleLanguage != null) 
				titleLanguage.GetComponent<EasyFontTextMesh>().Text = manager.titleLanguage;
	}
	 #endregion

	#region Events methods
	/// <summary>
	/// Keeps the toggle in step when quick spin changes outside this panel.
	/// </summary>
	void HandleQuickSpinEvent(){
		bool quickSpinOn = false;
		if(spinManager != null)
			quickSpinOn = spinManager.IsQuickSpin;
		
		UpdateToggleButton(quickSpinOn, toggleQuickSpinObject);
	}

	#endregion
	
	public void UpdateToggleButton(bool isEnabled, GameObject targetToggleObject){
		targetToggleObject.GetComponent<tk2dSprite>().SetSprite(isEnabled ? "gear_on01": "gear_off01");

		// Knob x offsets are 0.075 when on and -0.06 when off, with y fixed at -0.006.
		var btnOnPos = 0.075f;
		var btnOffPos = -0.06f;

		// The target needs a child named "Toggle", whose local position is set to show the on or
		// off state.
		if(targetToggleObject.transform.Find("Toggle").gameObject != null){
			targetToggleObject.transform.Find("Toggle").gameObject.transform.localPosition	
				= new Vector3(isEnabled ? btnOnPos : btnOffPos, -0.006f, 0f);
		}
	}

	private bool GetSpinManagerIsQuickSpinOn(){
		if(spinManager != null)
			return spinManager.IsQuickSpin;

		return false;
	}
} 
