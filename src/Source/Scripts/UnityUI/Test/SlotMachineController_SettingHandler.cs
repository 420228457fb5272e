/*
 * Connects the slot's settings panel to the game-wide audio, language and vibration settings.
 * Setup builds five options (BGM, SFX, quick spin, language, vibration), each with a starting
 * value and a handler method of this class. Those handlers update AdaptiveGameManager, invoke the
 * callbacks given by SetCallbacks, or raise SettingPanel_FastSpinUpdated. Volumes are treated as
 * on or off: any nonzero volume shows as on, and toggling sets the volume to exactly 1 or 0. Most
 * public methods return early when no panel is assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Setting;
using BriveMex.Language;
using Integrate;
using Shell.Stucture;
using Shell.Data;

namespace ValbeTia.SlotMachine.UnityUI
{
    public partial class SlotMachineController
    {
        [Serializable]
        public class SettingHandler : FlowExecutor
        {
            [SerializeField]
            private SettingPanelControl panelControl;

            private bool fastSpin;
            private Action<float> musicVolumeSettedCallback;
            private Action<float> sfxVolumeSettedCallback;
            private Action<bool> vibrationSettedCallback;

            /// <summary>
            /// The panelControl argument replaces the serialized one even when it is null, after
            /// which every panel method guarded by a null check does nothing.
            /// </summary>
            public void Setup(SettingPanelControl panelControl, LocaleType[] slotSupportedLocale, float musicVolume,
                float sfxVolume, bool vibrationOn, int languageCode)
            {
                this.panelControl = panelControl;
                // Quick spin starts off at every Setup, and no FastSpinUpdated event is raised for
                // this reset.
                fastSpin = false;
                var supportLanguages = GetSupportedLanguages(slotSupportedLocale);
                // languageCode goes first, ahead of the filtered list, and is not removed from it,
                // so if it equals (int)LocaleType.TH and the filtered list is [EN, TH], the result
                // is [TH, EN, TH].
                supportLanguages.Insert(0, languageCode);
                // The language list is built before this check, so Configuration.Instance is read
                // even when there is no panel.
                if (panelControl == null)
                    return;
                panelControl.Setup(new[]
                {
                    new SettingPanelControl.OptionSetupProperties(OptionType.ToggleBGM, musicVolume != 0 ? true : false,
                        UpdateBGMVolume),
                    new SettingPanelControl.OptionSetupProperties(OptionType.ToggleSFX, sfxVolume != 0 ? true : false,
                        UpdateSFXVolume),
                    new SettingPanelControl.OptionSetupProperties(OptionType.ToggleQuickSpin, fastSpin,
                        UpdateQuickSpin),
                    new SettingPanelControl.OptionSetupProperties(OptionType.SelectLanguage, supportLanguages,
                        UpdateLanguageCode),
                    new SettingPanelControl.OptionSetupProperties(OptionType.ToggleVibration, vibrationOn,
                        UpdateVibration)
                });
            }

            /// <summary>
            /// Pushes external changes into the panel; quick spin is not included and is updated
            /// through the FastSpin setter.
            /// </summary>
            public void UpdateSettings(float musicVolume, float sfxVolume, int languageCode, bool vibrationOn)
            {
                if (panelControl == null)
                    return;
                panelControl.UpdateSettingValue(OptionType.ToggleBGM, musicVolume != 0 ? true : false);
                panelControl.UpdateSettingValue(OptionType.ToggleSFX, sfxVolume != 0 ? true : false);
                panelControl.UpdateSettingValue(OptionType.SelectLanguage, languageCode);
                panelControl.UpdateSettingValue(OptionType.ToggleVibration, vibrationOn);
            }

            public void SetCallbacks(Action<float> musicVolumeSettedCallback, Action<float> sfxVolumeSettedCallback,
                Action<bool> vibrationSettedCallback)
            {
                this.musicVolumeSettedCallback = musicVolumeSettedCallback;
                this.sfxVolumeSettedCallback = sfxVolumeSettedCallback;
                this.vibrationSettedCallback = vibrationSettedCallback;
            }

            /// <summary>
            /// Maps the game's configured locale strings to LocaleType ints and then keeps only
            /// those the slot also supports, preserving the game's order. For example, game
            /// ["en-us", "th-th", "ja-jp"] and slot [EN] give [EN]: "ja-jp" matches no case and TH
            /// is filtered out.
            /// </summary>
            private List<int> GetSupportedLanguages(LocaleType[] slotSupportedLanguage)
            {
                string[] gameSupportedLanguage = Configuration.Instance.CurrentSupportedLanguage;
                List<int> result = new List<int>();
                for (int q = 0; q < gameSupportedLanguage.Length; q++)
                {
                    switch (gameSupportedLanguage[q])
                    {
                        case "en-us":
                            result.Add((int) LocaleType.EN);
                            break;
                        case "zh-cn":
                            result.Add((int) LocaleType.CN);
                            break;
                        case "vi-vn":
                            result.Add((int) LocaleType.VN);
                            break;
                        case "th-th":
                            result.Add((int) LocaleType.TH);
                            break;
                    }
                }

                // Walking backwards lets RemoveAt drop an entry without shifting the entries that
                // are still unchecked.
                for (int q = result.Count - 1; q >= 0; q--)
                {
                    bool find = false;
                    for (int w = 0; w < slotSupportedLanguage.Length; w++)
                    {
                        if (result[q] == (int) slotSupportedLanguage[w])
                        {
                            find = true;
                            break;
                        }
                    }
                    if(!find)
                        result.RemoveAt(q);
                }
                
                return result.ToList<int>();
            }

            public void ShowSettingPanel()
            {
                // Has no null guard, so panelControl must be set before this is called.
                panelControl.TogglePanel();
            }

            public bool FastSpin
            {
                get { return fastSpin; }
                set
                {
                    // The panel is updated only when the value actually changes; the setter never
                    // raises FastSpinUpdated, which only UpdateQuickSpin does.
                    var sendEvent = fastSpin != value;
                    fastSpin = value;
                    if (panelControl != null && sendEvent)
                        panelControl.UpdateSettingValue(OptionType.ToggleQuickSpin, fastSpin);
                }
            }

            public void SetSettingOptionEnable(bool toEnable, params OptionType[] optionIdentifiers)
            {
                if (panelControl == null)
                    return;
                panelControl.SetOptionsEnable(toEnable, optionIdentifiers);
            }

            public void AttemptHide()
            {
                if (panelControl == null)
                    return;
                panelControl.AttemptHide();
            }

            private void UpdateBGMVolume(object parameter)
            {
                // The parameter must be a boxed bool or the cast throws; true gives volume 1,
                // false gives 0, and the callback receives that same 0 or 1.
                float volume = (bool) parameter == true ? 1 : 0;
                Singleton<AdaptiveGameManager>.Instance.SetMusicVolume(volume);
                Singleton<AdaptiveGameManager>.Instance.Sound.HasMusic = (bool) parameter;
                musicVolumeSettedCallback?.Invoke(volume);
            }

            private void UpdateSFXVolume(object parameter)
            {
                float volume = (bool) parameter == true ? 1 : 0;
                Singleton<AdaptiveGameManager>.Instance.SetSfxVolume(volume);
                Singleton<AdaptiveGameManager>.Instance.Sound.HasSfx = (bool) parameter;
                sfxVolumeSettedCallback?.Invoke(volume);
            }

            private void UpdateQuickSpin(object parameter)
            {
                // Writes the field directly instead of through the FastSpin setter, so the change
                // is not echoed back to the panel, then raises the event for other listeners.
                fastSpin = (bool) parameter;
                TriggerEvent(SlotMachineEvent.SettingPanel_FastSpinUpdated, fastSpin);
            }

            private void UpdateLanguageCode(object parameter)
            {
                // The parameter must be a boxed int language code.
                Singleton<AdaptiveGameManager>.Instance.ChangeLanguage((int) parameter);
            }

            private void UpdateVibration(object parameter)
            {
                // Only forwards to the callback; vibration is not passed to AdaptiveGameManager
                // here.
                vibrationSettedCallback?.Invoke((bool) parameter);
            }
        }
    }
}
