/*
 * Holds the serializable helper types nested in the slot machine controller, which configure and
 * drive its audio, its required UI canvases and its win-line presentation. The audio handler sorts
 * every audio entity into a music or sound-effect group for volume control and plays event cues.
 * It also layers the spin background tracks, and it uses the win ratio to pick a win-tier music
 * key and an auto-spin hit delay. The component handler loads prefab resources for the current
 * platform once in Setup and later instantiates and wires canvases from them on request. Flow
 * executors receive their event and error delegates through AuthorizeEventDispatcher, and the
 * win-line handler forwards setup and hit-location queries to a WinPresentController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrataVik.Slot;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Audio;
using TMPro;
using ValbeTia.SlotMachine.UnityUI.ErrorMessage;
using ValbeTia.SlotMachine.UnityUI.Line;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.Utils;
using Shell.Data;

namespace ValbeTia.SlotMachine.UnityUI
{
    public partial class SlotMachineController : SlotMachineGame
    {
        #region Audio Attributes

        /// <summary>
        /// Setup must run before the other methods, because it builds audioTypeReference and hands
        /// the initial volumes to the audio controller.
        /// </summary>
        [Serializable]
        public class AudioHandler
        {
            /// <summary>
            ///     Audio types. Additional audio type must be cooperated at this to take full usage of Volume Settings.
            /// </summary>
            public enum AudioType
            {
                /// <summary>
                /// Entities mapped to Music take the music volume; all other mapped entities take
                /// the sound-effect volume.
                /// </summary>
                Music,
                SoundEffect
            }

            [SerializeField] private SlotMachineAudioController audioController;

            /// <summary>
            /// Passed as the loop flag when the reel-spin track starts in SpinStartAudioHandler.
            /// </summary>
            [SerializeField] private bool loopSpinMusic;
            /// <summary>
            /// When true, MainEvent_Music (for example a win tune) is stopped each time a spin
            /// starts.
            /// </summary>
            [SerializeField] private bool stopMainEventMusicWhenStartStopSpin = true;

            [SerializeField] private WinLineProperties winLineHandler;

            [SerializeField] private WinSymbolProperties winSymbolHandler;

            /// <summary>
            /// Read in SetSpinWinBgmVolume: in the Normal layout, a request to raise the win layer
            /// to full volume silences both spin layers instead.
            /// </summary>
            [SerializeField] private bool cutWinBgmWhenWinInBaseSpin;

            private DefaultSpec.Symbol symbolData;
            /// <summary>
            /// Maps each entity to its volume group; SetVolume uses it to find every entity of a
            /// group.
            /// </summary>
            private Dictionary<AudioEntity, AudioType> audioTypeReference;

            private DefaultSpec.Delay.AutoSpin autoSpinDelay;
            /// <summary>
            /// Hit delay captured at Setup so PlayWinBgm can restore it when a win tier defines no
            /// duration.
            /// </summary>
            private float defaultAutoSpinHitDelay;

            public SlotMachineAudioController AudioController => audioController;
            /// <summary>
            /// When true, PlayWinBgm and the three spin-layer volume setters return without doing
            /// anything.
            /// </summary>
            private bool ignoreBGMVolumeMutator;

            public void Setup(float musicVolume, float sfxVolume, DefaultSpec.Delay.AutoSpin autoSpinDelay)
            {
                // Each entity has to be listed here to get an initial volume and react to
                // SetVolume; Dictionary.Add throws if an entity is listed twice.
                audioTypeReference = new Dictionary<AudioEntity, AudioType>();
                audioTypeReference.Add(AudioEntity.BGM, AudioType.Music);
                audioTypeReference.Add(AudioEntity.MainEvent_Music, AudioType.Music);
                audioTypeReference.Add(AudioEntity.Spin_BGM, AudioType.Music);
                audioTypeReference.Add(AudioEntity.MainEvent_Music_Strong, AudioType.Music);
                audioTypeReference.Add(AudioEntity.Ambience, AudioType.SoundEffect);
                audioTypeReference.Add(AudioEntity.BackgroundEvent, AudioType.SoundEffect);
                audioTypeReference.Add(AudioEntity.MainEvent, AudioType.SoundEffect);
                audioTypeReference.Add(AudioEntity.ReelBackgroundEvent, AudioType.SoundEffect);
                audioTypeReference.Add(AudioEntity.ReelEvent, AudioType.SoundEffect);
                audioTypeReference.Add(AudioEntity.SymbolHit, AudioType.SoundEffect);
                audioTypeReference.Add(AudioEntity.SymbolPresent, AudioType.SoundEffect);
                audioTypeReference.Add(AudioEntity.UIInteraction, AudioType.SoundEffect);
                audioTypeReference.Add(AudioEntity.Undefined, AudioType.SoundEffect);
                audioTypeReference.Add(AudioEntity.VoiceOver, AudioType.SoundEffect);

                var initVolumes = new Dictionary<AudioEntity, float>();
                
                // For example, with musicVolume 0.8 and sfxVolume 0.5, BGM and Spin_BGM start at
                // 0.8 while Ambience and VoiceOver start at 0.5.
                foreach (KeyValuePair<AudioEntity, AudioType> pair in audioTypeReference)
                {
                    initVolumes.Add(pair.Key, pair.Value == AudioType.Music ? musicVolume : sfxVolume);
                }

                audioController.Setup(initVolumes);

                this.autoSpinDelay = autoSpinDelay;
                defaultAutoSpinHitDelay = autoSpinDelay.HitDelay;
            }

            public void SetVolume(AudioType audioType, float volume)
            {
                // Gathers every entity in the requested group, so one call to SetVolume(Music, v)
                // updates BGM, MainEvent_Music, Spin_BGM and MainEvent_Music_Strong together.
                var targetEntities = new List<AudioEntity>();

                foreach (KeyValuePair<AudioEntity, AudioType> pair in audioTypeReference)
                {
                    if (pair.Value == audioType)
                        targetEntities.Add(pair.Key);
                }

                // Changes the Global volume layer, which is separate from the Local layer that the
                // spin-layer setters fade.
                audioController.SetVolume(targetEntities.ToArray(), VolumeIdentifier.Global, volume, true);
            }

            public void PlayNormalAmbience()
            {
                audioController.PlayAudio(AudioEntity.Ambience, "Normal");
            }


            /// <summary>
            /// Each event trigger method plays the same key on MainEvent and on VoiceOver, so the
            /// effect and its voice line start together.
            /// </summary>
            public void PlayPreFreeSpinEventTriggerSfx()
            {
                audioController.PlayAudio(AudioEntity.MainEvent, "PreFreeSpin_Trigger", 1, true);
                audioController.PlayAudio(AudioEntity.VoiceOver, "PreFreeSpin_Trigger", 1, true);
            }

            public void PlayFreeSpinEventTriggerSfx()
            {
                audioController.PlayAudio(AudioEntity.MainEvent, "FreeSpin_Trigger", 1, true);
                audioController.PlayAudio(AudioEntity.VoiceOver, "FreeSpin_Trigger", 1, true);
            }

            public void PlayJackpotEventTriggerSfx()
            {
                audioController.PlayAudio(AudioEntity.MainEvent, "Jackpot_Trigger", 1, true);
                audioController.PlayAudio(AudioEntity.VoiceOver, "Jackpot_Trigger", 1, true);
            }

            public void PlayFiveOfAKindEventTriggerSfx()
            {
                audioController.PlayAudio(AudioEntity.MainEvent, "FiveOfAKind_Trigger", 1, true);
                audioController.PlayAudio(AudioEntity.VoiceOver, "FiveOfAKind_Trigger", 1, true);
            }

            public void PlayBonusGameEventTriggerSfx()
            {
                audioController.PlayAudio(AudioEntity.MainEvent, "BonusGame_Trigger", 1, true);
                audioController.PlayAudio(AudioEntity.VoiceOver, "BonusGame_Trigger", 1, true);
            }

            public void ResetSymbolProgress()
            {
                audioController.ResetEntityProgress(AudioEntity.SymbolHit);
            }

            public void ResetReelEffectProgress()
            {
                audioController.ResetEntityProgress(AudioEntity.ReelBackgroundEvent);
                audioController.ResetEntityProgress(AudioEntity.ReelEvent);
            }

            public void SpinStartAudioHandler(string layoutKey)
            {
                // The order matters: any main-event music and lingering symbol sounds from the
                // previous spin stop before the new reel-spin track starts.
                StartStopSpinStopMainEventMusicChecking();

                // Stop the symbol audios
                audioController.StopAudio(AudioEntity.SymbolHit);
                audioController.StopAudio(AudioEntity.SymbolPresent);

                // The key is built from the layout key, so layoutKey "Normal" plays
                // "ReelSpin_Normal".
                audioController.PlayAudio(AudioEntity.MainEvent_Music, "ReelSpin_" + layoutKey, 1, true, loopSpinMusic);
            }

            public void StartStopSpinStopMainEventMusicChecking()
            {
                if (!stopMainEventMusicWhenStartStopSpin)
                    return;

                audioController.StopAudio(AudioEntity.MainEvent_Music);
            }

            /// <summary>
            /// Sets how many times symbol audio may play in one-by-one presentation; each
            /// ResolveWinSymbolKeys call lowers the count by one.
            /// </summary>
            public void SetWinLineSymbolPlayCount(int count)
            {
                winSymbolHandler.SetRemainingCount(count);
            }

            public void PlayWinLineSymbol(LinePresentVariant variant,
                WinPresentController.WinShowPropertiesSet.Properties[] lineProps,
                WinPresentController.WinSymbolProperties[][] symbolProps)
            {
                // && binds tighter than ||, so this returns when there are no symbols, when a
                // one-by-one presentation has used up its count, or when the lines are shown all
                // at once and show-all audio is off.
                if (symbolProps.Length == 0 || variant == LinePresentVariant.OneByOne &&
                    winSymbolHandler.OutOfRemainingCount() || !winSymbolHandler.PlayAudioWhenShowAll &&
                    variant == LinePresentVariant.ShowAll)
                    return;

                // Collects the distinct symbol ids across all winning lines, in the order they are
                // first seen.
                List<int> ids = new List<int>();
                
                for (int i = 0; i < symbolProps.Length; i++)
                {
                    for (int j = 0; j < symbolProps[i].Length; j++)
                    {
                        WinPresentController.WinSymbolProperties properties = symbolProps[i][j];
                        if (!ids.Contains(properties.symbolId))
                        {
                            ids.Add(properties.symbolId);
                        }
                    }
                }

                // Only the highest-priority configured symbols come back, so several keys play
                // together only when their priorities tie.
                string[] keys = winSymbolHandler.ResolveWinSymbolKeys(ids.ToArray());

                for (int i = 0; i < keys.Length; i++)
                {
                    audioController.PlayAudio(AudioEntity.SymbolPresent, keys[i], 1, true);
                }
            }

            public void StopBgm()
            {
                audioController.StopAudio(AudioEntity.BGM);
            }

            public void PlayBgm(MainLayoutHandler.Layout layout)
            {
                audioController.PlayAudio(AudioEntity.BGM, layout.ToString());
            }

            /// <summary>
            /// Builds a key such as "WinLine_Normal", lets winLineHandler append a tier suffix,
            /// plays the result as main-event music and then adjusts the auto-spin hit delay.
            /// </summary>
            public void PlayWinBgm(MainLayoutHandler.Layout layout, float winRatio, bool autoSpining, bool freeSpining)
            {
                if(ignoreBGMVolumeMutator)
                    return;

                string key = "WinLine_" + layout;
                WinLineProperties.WinLineAudioData audioData = winLineHandler.ResolveWinLineAudioData(key, winRatio, autoSpining, freeSpining);
                audioController.PlayAudio(AudioEntity.MainEvent_Music, audioData.audioKey, 1, true);
                // A duration of -1 means the tier set none, and the delay falls back to the value
                // captured in Setup; a tier duration of 3 sets HitDelay to 3.
                autoSpinDelay.HitDelay = audioData.updateDuration != -1 ? audioData.updateDuration : defaultAutoSpinHitDelay;
            }
            
            public void PlaySpinBgm(MainLayoutHandler.Layout layout)
            {
                // Stopping first keeps a repeat call from stacking a second set of layers.
                audioController.StopAudio(AudioEntity.Spin_BGM);
                // The base, _Win and _Emp layers all start together, so switching between them
                // later is only a volume crossfade.
                audioController.PlayAudio(AudioEntity.Spin_BGM, layout.ToString());
                audioController.PlayAudio(AudioEntity.Spin_BGM, layout.ToString() + "_Win");
                audioController.PlayAudio(AudioEntity.Spin_BGM, layout.ToString() + "_Emp");

                // All three layers are muted at once, with no fade and unstoppable, so they play
                // silently until a volume setter raises one of them.
                SetSpinBgmVolume(layout, 0, true, true);
                SetSpinWinBgmVolume(layout, 0, true, true);
                SetSpinEmpBgmVolume(layout, 0, true, true);
                
                // Only the FreeSpin layout then fades its base layer in to full volume; other
                // layouts stay silent until a later call.
                if(layout == MainLayoutHandler.Layout.FreeSpin)
                    SetSpinBgmVolume(layout, 1, false, true);
            }

            public void SetSpinBgmVolume(MainLayoutHandler.Layout layout, float volume, bool skipFade = false, bool unstoppable = false, bool isFadeIn = true)
            {
                if(ignoreBGMVolumeMutator)
                    return;
                
                // The layer is addressed by its layout name, the same key that PlaySpinBgm used to
                // start it.
                audioController.SetVolume(AudioEntity.Spin_BGM, VolumeIdentifier.Local, volume, layout.ToString(), skipFade, unstoppable, isFadeIn);
            }
            
            public void SetSpinWinBgmVolume(MainLayoutHandler.Layout layout, float volume, bool skipFade = false, bool unstoppable = false, bool isFadeIn = true)
            {
                if(ignoreBGMVolumeMutator)
                    return;
                
                // The two calls below pass volume 0, so the recursive call skips this branch and
                // does not recurse again.
                if (layout == MainLayoutHandler.Layout.Normal && volume == 1 && cutWinBgmWhenWinInBaseSpin)
                {
                    SetSpinWinBgmVolume(layout, 0, true, true, false);
                    SetSpinBgmVolume(layout, 0, true, true, false);
                    return;
                }

                audioController.SetVolume(AudioEntity.Spin_BGM, VolumeIdentifier.Local, volume, layout + "_Win", skipFade, unstoppable, isFadeIn);
            }

            public void SetSpinEmpBgmVolume(MainLayoutHandler.Layout layout, float volume, bool skipFade = false, bool unstoppable = false, bool isFadeIn = true)
            {
                if(ignoreBGMVolumeMutator)
                    return;
                
                audioController.SetVolume(AudioEntity.Spin_BGM, VolumeIdentifier.Local, volume, layout + "_Emp", skipFade, unstoppable, isFadeIn);
            }

            public void SetIgnoreBgmMutator(bool isIgnore)
            {
                ignoreBGMVolumeMutator = isIgnore;
            }
            
            /// <summary>
            /// Picks a win-tier audio key and an optional hit-delay override from the win ratio.
            /// </summary>
            [Serializable]
            public class WinLineProperties
            {
                [SerializeField] private string seperator;
                /// <summary>
                /// Thresholds are scanned from the last index down, and the first one the ratio
                /// reaches wins, so an ascending array selects the highest tier reached.
                /// </summary>
                [SerializeField] private float[] winTriggerMultiplier;
                /// <summary>
                /// Matched to winTriggerMultiplier by index; a tier without an entry here gives no
                /// duration override (-1).
                /// </summary>
                [SerializeField] private float[] audioDurationChanges;
                [SerializeField] private bool applyOnAutoSpin;
                [SerializeField] private bool applyOnFreeSpin;

                public WinLineAudioData ResolveWinLineAudioData(string originalKey, float winRatio, bool autoSpining, bool freeSpining)
                {
                    // During free spins, only applyOnFreeSpin decides; otherwise only auto-spins
                    // can be excluded, and manual spins always get a tier suffix.
                    if (freeSpining)
                    {
                        if (!applyOnFreeSpin)
                            return new WinLineAudioData(originalKey, -1);
                    }
                    else if (!applyOnAutoSpin & autoSpining)
                        return new WinLineAudioData(originalKey, -1);
                    
                    float updateDuration = -1;
                
                    // Example: thresholds [5,10,20], durations [2,3], separator "_", ratio 12:
                    // index 2 fails and index 1 matches, giving "WinLine_Normal_10" with duration
                    // 3. Ratio 25 gives "..._20" with -1, and ratio 3 leaves the key unchanged.
                    for (int i = winTriggerMultiplier.Length - 1; i >= 0 ; i--)
                    {
                        if (winRatio >= winTriggerMultiplier[i])
                        {
                            // The threshold is turned into text through float string conversion,
                            // so 10 becomes "10" and fractional values follow the current
                            // culture's format.
                            originalKey = originalKey + seperator + winTriggerMultiplier[i];

                            if (audioDurationChanges.Length <= i)
                                break;
                            
                            updateDuration = audioDurationChanges[i];
                            break;
                        }
                    }

                    return new WinLineAudioData(originalKey, updateDuration);
                }

                /// <summary>
                /// Result pair: the audio key to play, and the hit delay to apply, where -1 means
                /// keep the default.
                /// </summary>
                public class WinLineAudioData
                {
                    public string audioKey;
                    public float updateDuration;
                    
                    public WinLineAudioData(string audioKey, float updateDuration)
                    {
                        this.audioKey = audioKey;
                        this.updateDuration = updateDuration;
                    }
                }
            }

            /// <summary>
            /// Chooses which symbol sounds play during a win presentation and counts down how many
            /// presentations may still play them.
            /// </summary>
            [Serializable]
            public class WinSymbolProperties
            {
                [SerializeField] private bool playAudioWhenShowAll;
                [SerializeField] private SymbolProperties[] symbolPropertieses;

                /// <summary>
                /// Set by SetRemainingCount; it can fall below zero, because each resolve lowers it
                /// without a check.
                /// </summary>
                private int remainingCount;

                public bool PlayAudioWhenShowAll => playAudioWhenShowAll;

                public void SetRemainingCount(int targetCount)
                {
                    remainingCount = targetCount;
                }

                public bool OutOfRemainingCount()
                {
                    return remainingCount <= 0;
                }

                public string[] ResolveWinSymbolKeys(int[] winSymbolIds)
                {
                    // With no symbol configuration, an empty array comes back and the count is
                    // left unchanged.
                    if (symbolPropertieses == null)
                        return new string[0];

                    List<SymbolProperties> filtered = new List<SymbolProperties>();

                    // filter targeted symbol
                    for (int i = 0; i < winSymbolIds.Length; i++)
                    {
                        // Each winning id adds at most one configuration entry, the first that
                        // matches and is not already added.
                        for (int j = 0; j < symbolPropertieses.Length; j++)
                        {
                            SymbolProperties properties = symbolPropertieses[j];
                            if (winSymbolIds[i] == properties.id && !filtered.Contains(properties))
                            {
                                filtered.Add(properties);
                                break;
                            }
                        }
                    }

                    // keep only the symbols with the highest priority
                    int highestPriority = -1;
                    // highestPriority starts at -1, so if every matched priority is below -1, all
                    // entries are removed below and no key comes back.
                    for (int i = 0; i < filtered.Count; i++)
                    {
                        if (filtered[i].priority > highestPriority)
                            highestPriority = filtered[i].priority;
                    }

                    // Removing from the end keeps the remaining indices valid. Example: ids 3, 7
                    // and 9 with priorities 1, 2 and 2 keep the keys of 7 and 9.
                    for (int i = filtered.Count - 1; i >= 0; i--)
                    {
                        if (filtered[i].priority != highestPriority)
                            filtered.RemoveAt(i);
                    }

                    string[] keys = new string[filtered.Count];
                    for (int i = 0; i < filtered.Count; i++)
                    {
                        keys[i] = filtered[i].audioKey;
                    }

                    // The count drops on every resolve, even when no key matched.
                    remainingCount--;
                    return keys;
                }

                [Serializable]
                public class SymbolProperties
                {
                    public int id;
                    public string audioKey;
                    public int priority;
                }
            }
        }

        #endregion

        #region Required Component Attributes

        /// <summary>
        /// Loads required canvas prefabs in Setup and instantiates wired copies of them on request;
        /// Setup must run before the other methods, because it creates componentsDictionary.
        /// </summary>
        [Serializable]
        public class RequiredComponentHandler
        {
            /// <summary>
            ///     Required components identifier, which is used to maintain the component spawning.
            /// </summary>
            public enum ComponentIdentifier
            {
                TopBarCanvas,
                SettingCanvas,
                ErrorMessageCanvas,
                JackpotWinnerCanvas,
                TopJackpotCanvas,
                TournamentLeaderboard
            }

            public enum ComponentType
            {
                PrefabCanvas
            }

            /// <summary>
            /// Assigned as the worldCamera of each generated canvas.
            /// </summary>
            [SerializeField] private Camera mainCamera;
            [SerializeField] private ComponentProperties[] defaultComponentPropertieses;
            [SerializeField] private PlatformComponentProperties[] platformComponentPropertieses;
            [SerializeField] private ComponentMutator componentMutator;

            private Dictionary<ComponentIdentifier, object> componentsDictionary;
            private SlotMachineAudioController audioController;
            private Transform holder;

            /// <summary>
            /// The first entry matching the platform is used; if none matches, or its array is
            /// null, the default list loads. A matching empty array loads nothing.
            /// </summary>
            public void Setup(GameClientPlatform targetPlatform, SlotMachineAudioController audioController, Transform holder)
            {
                this.audioController = audioController;
                this.holder = holder;

                ComponentProperties[] targetComponentProperties = null;
                
                for (int i = 0; i < platformComponentPropertieses.Length; i++)
                {
                    if (platformComponentPropertieses[i].platform != targetPlatform)
                        continue;
                 
                    targetComponentProperties = platformComponentPropertieses[i].componentPropertieses;
                    break;
                }

                if (targetComponentProperties != null)
                    LoadRequiredComponents(targetComponentProperties);
                else
                    LoadRequiredComponents(defaultComponentPropertieses);
            }

            /// <summary>
            /// Replaces the default list; this has an effect only if Setup runs again afterwards,
            /// because loading happens only there.
            /// </summary>
            public void SetComponentPropertieses(ComponentProperties[] componentPropertieses)
            {
                defaultComponentPropertieses = componentPropertieses;
            }

            private void LoadRequiredComponents(ComponentProperties[] componentPropertieses)
            {
                componentsDictionary = new Dictionary<ComponentIdentifier, object>();
                for (int i = 0; i < componentPropertieses.Length; i++)
                {
                    ComponentProperties properties = componentPropertieses[i];
                    // Resources.Load returns null for a missing path, and that null is stored, so
                    // generating the component later returns null.
                    UnityEngine.Object obj = Resources.Load(properties.resourcePath);

                    // Add throws when two entries share an identifier.
                    componentsDictionary.Add(properties.componentIdentifier, obj);
                }
            }

            /// <summary>
            /// Each call creates a new instance under holder. It returns null when the identifier
            /// is not loaded or its asset failed to load.
            /// </summary>
            public GameObject GenerateAndGetPrefabCanvasComponent(ComponentIdentifier identifier)
            {
                if (!componentsDictionary.ContainsKey(identifier) || componentsDictionary[identifier] == null)
                    return null;

                GameObject obj =
                    (GameObject)Instantiate((UnityEngine.Object)componentsDictionary[identifier], holder);
                // The prefab root must carry a Canvas, or this line throws.
                obj.GetComponent<Canvas>().worldCamera = mainCamera;

                // Inactive children are included, so reactors on hidden objects are registered
                // too.
                EventDispatcherReactor[] reactors = obj.GetComponentsInChildren<EventDispatcherReactor>(true);
                for (int i = 0; i < reactors.Length; i++)
                {
                    reactors[i].ManualRegisterReceiver();
                }

                // Only the first bridge found receives the audio controller.
                AudioControllerBridge audioControllerBridge = obj.GetComponentInChildren<AudioControllerBridge>(true);
                if (audioControllerBridge != null)
                    audioControllerBridge.Setup(audioController);

                // The mutator runs last, after the camera, reactors and audio bridge are wired.
                if (componentMutator != null)
                    componentMutator.MutateGeneratedComponent(identifier, obj);

                return obj;
                
            }

            public bool IsComponentLoaded(ComponentIdentifier componentIdentifier)
            {
                // Returns true for identifiers whose asset failed to load, because a null entry is
                // still stored.
                return componentsDictionary.ContainsKey(componentIdentifier);
            }

            public void CleanUp()
            {
                foreach (KeyValuePair<ComponentIdentifier, object> keyValuePair in componentsDictionary)
                {
                }

                // Resources.UnloadUnusedAssets frees loaded assets that nothing still references.
                Resources.UnloadUnusedAssets();
            }

            [Serializable]
            public class PlatformComponentProperties
            {
                public GameClientPlatform platform;
                public ComponentProperties[] componentPropertieses;
            }

            [Serializable]
            public class ComponentProperties
            {
                public ComponentIdentifier componentIdentifier;
                public ComponentType componentType;
                public string resourcePath;

                public ComponentProperties()
                {
                }

                public ComponentProperties(ComponentIdentifier identifier, ComponentType type, string resourcePath)
                {
                    componentIdentifier = identifier;
                    componentType = type;
                    this.resourcePath = resourcePath;
                }
            }

            public abstract class ComponentMutator : MonoBehaviour
            {
                public abstract void MutateGeneratedComponent(ComponentIdentifier componentIdentifier,
                    GameObject generatedObj);
            }
        }

        #endregion

        #region Flow Executor Attributes

        /// <summary>
        /// Base for flow steps that raise slot machine events and errors through delegates injected
        /// by AuthorizeEventDispatcher.
        /// </summary>
        public abstract class FlowExecutor
        {
            protected void TriggerEvent(SlotMachineEvent eventIdentifier, params object[] parameters)
            {
                // No null check is made here, so calling TriggerEvent before
                // AuthorizeEventDispatcher throws.
                triggerEventAction(eventIdentifier, parameters);
            }

            protected void FireError(int errorCode)
            {
                // Errors are silently dropped when no error controller was provided.
                if (fireErrorAction != null)
                    fireErrorAction(errorCode);
            }
            

            private Action<SlotMachineEvent, object[]> triggerEventAction;
            private Action<int> fireErrorAction;
            

            /// <summary>
            /// Must be called before the executor raises events; passing a null error controller
            /// disables FireError.
            /// </summary>
            public void AuthorizeEventDispatcher(Action<SlotMachineEvent, object[]> triggerEventAction, ErrorMessageController errorMessageController)
            {
                this.triggerEventAction = triggerEventAction;

                if (errorMessageController != null)
                {
                    fireErrorAction = errorMessageController.HandleUnExpectedErrorCode;
                }
            }
        }

        #endregion

        [Serializable]
        public partial class WinLineHandler : FlowExecutor
        {
            /// <summary>
            /// Does all line and symbol presentation work; every method below calls through to it.
            /// </summary>
            [SerializeField] private WinPresentController lineController;
            private MonoBehaviour monoAuthority;

            private PendingShowLineProperties pendingShowLineProperties;

            private Action<LinePresentVariant, WinPresentController.WinShowPropertiesSet.Properties[], WinPresentController.WinSymbolProperties[][]>
                onLinePresentExecutorPresentedLineAppearedCallback;

            private Action onLinePresentCompletedCallback;

            /// <summary>
            /// The logged error does not stop execution, so the calls after it still need a
            /// controller to be assigned.
            /// </summary>
            public void Setup(int[] totalReelCounts, LineController.LinePropertiesHandler.LineProperties[] lineProperties, int[] wildIds, AcquireAllSymbolIdFunction acquireAllSymbolIdFunction, SymbolPosAcquireFunction symbolPosAcquireFunction, IsTargetedSymbolCheckingFunction isTargetedSymbolCheckingFunction, SymbolObjectAcquireFunction symbolObjectAcquireFunction, Action onLinePresentCompletedCallback, Func<int, List<ReelObjectSymbol>> getAllSymbolObjectsAction, Action<LinePresentVariant, WinPresentController.WinShowPropertiesSet.Properties[], WinPresentController.WinSymbolProperties[][]> onLinePresentExecutorPresentedLineAppearedCallback, Action<int, ReelSymbolState, int> setBackgroundSymbolStateAction)
            {
                this.onLinePresentCompletedCallback = onLinePresentCompletedCallback;
                this.onLinePresentExecutorPresentedLineAppearedCallback = onLinePresentExecutorPresentedLineAppearedCallback;

                if (lineController == null)
                {
                    Debug.LogError("win present controller is missing!");
                }

                // The line count is taken from lineProperties, and the same array is passed as
                // extra setup data wrapped in an object array.
                lineController.Setup(lineProperties.Length, totalReelCounts, wildIds, new object[] { lineProperties });
                lineController.SetupActions(acquireAllSymbolIdFunction, symbolPosAcquireFunction, isTargetedSymbolCheckingFunction, symbolObjectAcquireFunction, getAllSymbolObjectsAction, setBackgroundSymbolStateAction);
                // The appeared-line event goes to this handler's own method, while the completion
                // callback goes directly to the caller.
                lineController.SetupCallbacks(OnPresentExecutorPresentedLineAppeared, onLinePresentCompletedCallback);
            }

            public void UpdateTotalReelsCount(int[] data)
            {
                lineController.UpdateTotalReelsCount(data);
            }

            public void RegisterLineExecutorEvent(PresentExecutorActionIdentifier eventType, Action<object[]> callback)
            {
                lineController.RegisterExecutorEvent(eventType, callback);
            }

            public int TotalLines()
            {
                return lineController.GetTotalLinesCount();
            }

            public List<Vector2> GetHittedLocationIndex(int reelSetIndex)
            {
                // pendingShowLineProperties must be set first, because it supplies the present
                // properties for the requested reel set.
                return lineController.EvaluateHittedSymbolLocationIndex(reelSetIndex, pendingShowLineProperties.GetLinePresentPropertiesSet(reelSetIndex).properties);
            }

            public List<Vector2>[] GetHittedLocationIndexes()
            {
                // Returns one list per pending properties set, indexed by position in the set
                // array and not by reelSetIndex.
                List<Vector2>[] location = new List<Vector2>[pendingShowLineProperties.linePresentPropertiesSet.Length];

                for (int i = 0; i < location.Length; i++)
                {
                    WinPresentController.WinShowPropertiesSet propertiesSet = pendingShowLineProperties.linePresentPropertiesSet[i];
                    location[i] = lineController.EvaluateHittedSymbolLocationIndex(propertiesSet.reelSetIndex,
                        propertiesSet.properties);
                }

                return location;
            }
        }
    }
}
