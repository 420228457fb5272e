/*
 * Plays, stops and fades Unity audio clips grouped by an AudioEntity and a string key, driven
 * either by enum-typed calls or by separator-delimited request strings. Inspector data in
 * AudioEntityHandler maps each entity to playback settings and keyed clips, ProgressHandler
 * rewrites a key to step through numbered clip variants, and SourceHandler pools AudioSource
 * components per entity and moves their volumes through FadePropertiesHandler every frame. Setup
 * must run first: it creates the progress tracker and source handler and merges clips from scene
 * AudioAgent objects into the clip tables, and until then the methods that guard on the source
 * handler return without acting. A source's heard volume is its Global factor times its Local
 * factor.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Audio;

namespace ValbeTia.SlotMachine.UnityUI.Audio
{
	/// <example>
	/// SlotMachineAudioController.SoundFormat
	/// {
	///		EntityID : ObjectKey : OverridePlay(Exist)
	///     
	///     Sample Declareation : AudioEntity_00:AudioKey_00
	///		Sample Declareation(Override) : AudioEntity_00:AudioKey_00:true
	/// }
	/// </example>
	public class SlotMachineAudioController : MonoBehaviour 
	{
		/// <summary>
		/// Holds the serialized lookup tables that answer, for an entity, how it plays and which
		/// clips belong to each key; every lookup is a linear scan that takes the first matching
		/// entry.
		/// </summary>
		[System.Serializable]
		public class AudioEntityHandler
		{
			/// <summary>
			/// Playback settings per entity, filled in the inspector; GetProperties uses the first
			/// entry whose entity matches.
			/// </summary>
			public EntityProperties[] entityPropertieses;
			/// <summary>
			/// Keyed clip lists per entity; the agent-registration path grows these at runtime
			/// through MergePropertieses.
			/// </summary>
			public EntityClipReference[] clipReferences;

			/// <summary>
			/// Returns null when the entity has no clip reference at all, but an empty array when
			/// it has one and no entry uses the key, so callers must handle both. Several entries
			/// may share a key, and all of their clips are returned, in table order.
			/// </summary>
			public AudioClip[] GetClips(AudioEntity entity, string key)
			{
				EntityClipReference targetReference = GetClipReference(entity);
				if (targetReference == null)
                {
                    return null;
                }

				List<AudioClip> audioClips = new List<AudioClip>();
				for (int i = 0; i < targetReference.clipReferences.Length; i++)
				{
					// An exact, case-sensitive string match; prefix matching only happens in
					// ProgressHandler.
					if (targetReference.clipReferences[i].key == key)
					{
						audioClips.Add(targetReference.clipReferences[i].clip);
					}
				}

				return audioClips.ToArray();
			}

			/// <summary>
			/// Feeds ProgressHandler, which counts how many of these keys start with a requested
			/// key; duplicate keys appear once per entry.
			/// </summary>
			public string[] GetClipKeys(AudioEntity entity)
			{
				EntityClipReference targetReference = GetClipReference(entity);
				string[] clipKeys = new string[targetReference.clipReferences.Length];
				for (int i = 0; i < clipKeys.Length; i++)
				{
					clipKeys[i] = targetReference.clipReferences[i].key;
				}
				return clipKeys;
			}

			/// <summary>
			/// Only the first EntityClipReference for an entity is ever consulted, so a second
			/// entry for the same entity is ignored by every lookup here.
			/// </summary>
			private EntityClipReference GetClipReference(AudioEntity targetedEntity)
			{
				for (int i = 0; i < clipReferences.Length; i++)
				{
					if (clipReferences[i].entity == targetedEntity)
					{
						return clipReferences[i];
					}
				}

				return null;
			}

			public EntityProperties GetProperties(AudioEntity targetedEntity)
			{
				for (int i = 0; i < entityPropertieses.Length; i++)
				{
					if (entityPropertieses[i].entity == targetedEntity)
					{
						return entityPropertieses[i];
					}
				}

				return null;
			}

			/// <summary>
			/// Result order follows targetEntities; an entity with no properties adds nothing, and
			/// an entity repeated in the input adds its properties again.
			/// </summary>
			public List<EntityProperties> GetPropertieses(AudioEntity[] targetEntities)
			{
				List<EntityProperties> properties = new List<EntityProperties>();
				for (int i = 0; i < targetEntities.Length; i++)
				{
					for (int j = 0; j < entityPropertieses.Length; j++)
					{
						if (entityPropertieses[j].entity == targetEntities[i])
						{
							properties.Add(entityPropertieses[j]);
						}
					}
				}

				return properties;
			}

			/// <summary>
			/// Appends the given references to each entity's existing clip list by rebuilding the
			/// array. Entities in the dictionary that have no EntityClipReference in the table are
			/// not added, so their clips are dropped.
			/// </summary>
			public void MergePropertieses(Dictionary<AudioEntity, List<EntityClipReference.ClipReference>> mergeParameters)
			{
				for (int i = 0; i < clipReferences.Length; i++)
				{
					if (mergeParameters.ContainsKey(clipReferences[i].entity))
					{
						List<EntityClipReference.ClipReference> addTargetParameter = mergeParameters[clipReferences[i].entity];

						List<EntityClipReference.ClipReference> mergedParameters =
							new List<EntityClipReference.ClipReference>(clipReferences[i].clipReferences);
						mergedParameters.AddRange(addTargetParameter);

						// Replaces the array rather than editing it, so arrays already handed out
						// keep their old contents.
						clipReferences[i].clipReferences = mergedParameters.ToArray();
					}
				}
			}

			/// <summary>
			/// Per-entity settings read by PlayAudio, StopAudio and SetVolume.
			/// </summary>
			[System.Serializable]
			public class EntityProperties
			{
				public AudioEntity entity;
				public bool loop;
				/// <summary>
				/// When set, PlayAudio passes the key through ProgressHandler before looking up
				/// clips.
				/// </summary>
				public bool hasProgress;
				/// <summary>
				/// When false, every playing source of the entity is faded out and stopped before a
				/// new clip starts.
				/// </summary>
				public bool allowMultiple;
				/// <summary>
				/// Seconds; also used as the fade-out duration when a non-multiple entity cuts off
				/// its previous sound.
				/// </summary>
				public float fadeInTime;
				public float fadeOutTime;
				public AudioMixerGroup mixerGroup;
			}

			[System.Serializable]
			public class EntityClipReference
			{
				public AudioEntity entity;
				public ClipReference[] clipReferences;

				[System.Serializable]
				public class ClipReference
				{
					public string key;
					public AudioClip clip;

					/// <summary>
					/// Parameterless constructor kept alongside the keyed one so the serialized
					/// type can still be built with no arguments.
					/// </summary>
					public ClipReference() { }
					public ClipReference(string key, AudioClip clip)
					{
						this.key = key;
						this.clip = clip;
					}
				}
			}
		}

		/// <summary>
		/// Tracks, per entity and key, which numbered variant plays next, so repeated requests walk
		/// through variants in order.
		/// </summary>
		[System.Serializable]
		public class ProgressHandler
		{
			/// <summary>
			/// Put between a base key and a variant index; with '_' the key "Win" becomes "Win_0",
			/// "Win_1" and so on.
			/// </summary>
			[SerializeField]
			private char progressSeperator;
			/// <summary>
			/// Created by Setup, so GetProgressedKey and ResetProgress must not run before it.
			/// </summary>
			private Dictionary<AudioEntity, Dictionary<string, int>> progressTracker;

			public void Setup()
			{
				progressTracker = new Dictionary<AudioEntity, Dictionary<string, int>>();
			}

			/// <summary>
			/// Counts the clip keys that begin with key. With several matches it returns key +
			/// separator + counter, where the counter climbs by one per call until it reaches count
			/// - 1 and then stays there. With one match the plain key is returned; with none, null.
			/// </summary>
			public string GetProgressedKey(AudioEntity entity, string key, string[] clipKeys)
			{
				if (!progressTracker.ContainsKey(entity))
                {
                    progressTracker.Add(entity, new Dictionary<string, int>());
                }

				int keyClipsCount = GetKeyClipsCount(key, clipKeys);
				if (keyClipsCount > 1)
				{
					if (!progressTracker[entity].ContainsKey(key))
					{
						progressTracker[entity].Add(key, 0);
					}

					string progressedKey = key + progressSeperator + progressTracker[entity][key];

					// Trace with three matching keys: the counter goes 0, 1, 2 and then stays at
					// 2, because 2 <= 1 is false, so calls yield "_0", "_1", "_2", "_2" and so on
					// until ResetProgress.
					if (progressTracker[entity][key] <= keyClipsCount - 2)
					{
						progressTracker[entity][key] += 1;
					}

					// The key is built before the counter moves, so the first call always uses
					// index 0.
					return progressedKey;
				}
				else if (keyClipsCount == 1)
				{
					return key;
				}

				// A null key then matches no clip in GetClips, and PlayAudio returns without
				// playing.
				return null;
			}

			/// <summary>
			/// Sets every counter of the entity back to 0 so the next request starts again at
			/// variant 0; an entity not yet tracked is left alone.
			/// </summary>
			public void ResetProgress(AudioEntity entity)
			{
				if (progressTracker.ContainsKey(entity))
				{
					// Copies the keys into an array first so values can be written without
					// enumerating the dictionary's live key collection.
					string[] trackingKeys = new string[progressTracker[entity].Keys.Count];
					progressTracker[entity].Keys.CopyTo(trackingKeys, 0);
					for (int i = 0; i < trackingKeys.Length; i++)
					{
						progressTracker[entity][trackingKeys[i]] = 0;
					}
				}
			}

			/// <summary>
			/// Prefix test: with key "Win", the keys "Win_0", "Win_1" and a plain "Win" all count,
			/// giving 3.
			/// </summary>
			private int GetKeyClipsCount(string key, string[] clipKeys)
			{
				int clipCount = 0;
				for (int i = 0; i < clipKeys.Length; i++)
				{
					if (clipKeys[i].Length >= key.Length && clipKeys[i].Substring(0, key.Length) == key)
					{
						clipCount++;
					}
				}

				return clipCount;
			}
		}

		/// <summary>
		/// Owns the pooled AudioSource components, each wrapped with its current key and two volume
		/// factors, and the fade handler that animates those factors.
		/// </summary>
		public class SourceHandler
		{
			public class SourceProperties
			{
				public string key;
				public AudioSource source;

				/// <summary>
				/// Two factors per source, Global (per-entity level from volumeReference) and Local
				/// (per-play level); the AudioSource volume is their product.
				/// </summary>
				public Dictionary<VolumeIdentifier, float> volumeDictionary;

				/// <summary>
				/// Global starts from the passed entity level and Local starts at 1.
				/// </summary>
				public SourceProperties(string key, AudioSource source, float globalVolume, float localVolume = 1)
				{
					this.key = key;
					this.source = source;
					volumeDictionary = new Dictionary<VolumeIdentifier, float>();
					volumeDictionary.Add(VolumeIdentifier.Global, globalVolume);
					volumeDictionary.Add(VolumeIdentifier.Local, 1);
				}

				/// <summary>
				/// Every write recomputes the source volume immediately, which is how a fade step
				/// takes effect.
				/// </summary>
				public void SetVolume(VolumeIdentifier identifier, float value)
				{
					volumeDictionary[identifier] = value;
					RecalculateVolume();
				}

				public float GetVolume(VolumeIdentifier identifier)
				{
					return volumeDictionary[identifier];
				}

				private void RecalculateVolume()
				{
					// Example: Global 0.8 and Local 0.5 give an AudioSource volume of 0.4.
					source.volume = volumeDictionary[VolumeIdentifier.Global] * volumeDictionary[VolumeIdentifier.Local];
				}
			}

			/// <summary>
			/// Runs time-based volume fades, at most one per source and volume identifier, advanced
			/// by UpdateLoop once per frame.
			/// </summary>
			public class FadePropertiesHandler
			{
				public class FadeProperties
				{
					public SourceProperties sourceProperties;
					public VolumeIdentifier volumeIdentifier;

					public float duration;
					public float targetVolume;
					public bool stopAfterFade;
					public bool unstoppable;

					/// <summary>
					/// Seconds elapsed, advanced by Time.deltaTime after each step.
					/// </summary>
					public float durationCounter;
					/// <summary>
					/// Taken from the factor's current value when the fade starts or is retargeted,
					/// so a retargeted fade continues from where the volume is.
					/// </summary>
					public float startVolume;

					public FadeProperties(SourceProperties sourceProperties, VolumeIdentifier volumeIdentifier, float duration, float targetVolume, bool stopAfterFade, bool unstoppable)
					{
						this.sourceProperties = sourceProperties;
						this.volumeIdentifier = volumeIdentifier;
						this.duration = duration;
						this.targetVolume = targetVolume;
						this.stopAfterFade = stopAfterFade;
						this.unstoppable = unstoppable;

						durationCounter = 0;
						startVolume = sourceProperties.GetVolume(volumeIdentifier);
					}
				}

				private List<FadeProperties> fadePropertieses;

				public FadePropertiesHandler()
				{
					fadePropertieses = new List<FadeProperties>();
				}

				/// <summary>
				/// Walks the list backwards so RemoveAt on a finished fade does not skip the next
				/// entry. A fade ends on the first frame after the elapsed time reaches its
				/// duration, and that frame writes the exact target volume.
				/// </summary>
				public void UpdateLoop()
				{
					for (int i = fadePropertieses.Count - 1; i >= 0; i--)
					{
						FadeProperties currentFadeProp = fadePropertieses[i];
						if (currentFadeProp.durationCounter >= currentFadeProp.duration)
						{
							FadeCompleted(currentFadeProp.sourceProperties, currentFadeProp.volumeIdentifier, currentFadeProp.targetVolume, currentFadeProp.stopAfterFade);
							fadePropertieses.RemoveAt(i);
						}
						else
						{
							// Example: start 0, target 1, duration 2 and 0.5 s elapsed give a
							// ratio of 0.25 and a volume of 0.25; Lerp clamps the ratio to 1.
							float fadeRatio = currentFadeProp.durationCounter / currentFadeProp.duration;
							float newVolume = Mathf.Lerp(currentFadeProp.startVolume, currentFadeProp.targetVolume, fadeRatio);
							currentFadeProp.sourceProperties.SetVolume(currentFadeProp.volumeIdentifier, newVolume);

							// Incremented after the volume is written, so the first frame of a
							// fade sets exactly the start volume.
							currentFadeProp.durationCounter += Time.deltaTime;
						}
					}
				}

				/// <summary>
				/// A zero duration applies the target at once instead of queuing. If a fade already
				/// runs for the same source and identifier, it is retargeted from the current
				/// volume unless it is marked unstoppable, in which case the new request is
				/// discarded.
				/// </summary>
				public void Add(SourceProperties sourceProperties, VolumeIdentifier volumeIdentifier, float duration, float targetVolume, bool stopAfterFade, bool unstoppable)
				{
					if (!Contains(sourceProperties, volumeIdentifier))
					{
						if (duration == 0)
						{
							FadeCompleted(sourceProperties, volumeIdentifier, targetVolume, stopAfterFade);
						}
						else
						{
							fadePropertieses.Add(new FadeProperties(sourceProperties, volumeIdentifier, duration, targetVolume, stopAfterFade, unstoppable));
						}
					}
					else
					{
						FadeProperties fadeProperties = GetFadeProperties(sourceProperties, volumeIdentifier);
						if (!fadeProperties.unstoppable)
						{
							if (duration == 0)
							{
								FadeCompleted(sourceProperties, volumeIdentifier, targetVolume, stopAfterFade);
								fadePropertieses.Remove(fadeProperties);
							}
							else
							{
								fadeProperties.duration = duration;
								fadeProperties.durationCounter = 0;
								fadeProperties.startVolume = sourceProperties.GetVolume(volumeIdentifier);
								fadeProperties.targetVolume = targetVolume;
								// Once a fade is flagged to stop its source, a retarget keeps that
								// flag, so a pending stop cannot be cancelled by a later volume
								// change.
								fadeProperties.stopAfterFade = fadeProperties.stopAfterFade || stopAfterFade;
							}
						}
					}
				}

				/// <summary>
				/// Stopping happens only after the target volume is set, so a stopped source keeps
				/// that volume for the next play unless it is overwritten.
				/// </summary>
				private void FadeCompleted(SourceProperties sourceProperties, VolumeIdentifier volumeIdentifier, float targetVolume, bool stopAfterFade)
				{
					sourceProperties.SetVolume(volumeIdentifier, targetVolume);

					if (stopAfterFade)
                    {
                        sourceProperties.source.Stop();
                    }
				}

				/// <summary>
				/// Removes only the first fade found for the source, whichever identifier it uses.
				/// </summary>
				public void Remove(SourceProperties sourceProperties)
				{
					for (int i = 0; i < fadePropertieses.Count; i++)
					{
						if (fadePropertieses[i].sourceProperties == sourceProperties)
						{
							fadePropertieses.RemoveAt(i);
							return;
						}
					}
				}

				public bool Contains(SourceProperties sourceProperties, VolumeIdentifier volumeIdentifier)
				{
					for (int i = 0; i < fadePropertieses.Count; i++)
					{
						if (fadePropertieses[i].sourceProperties == sourceProperties && fadePropertieses[i].volumeIdentifier == volumeIdentifier)
						{
							return true;
						}
					}

					return false;
				}

				/// <summary>
				/// Matches on the source alone and returns the first fade of either identifier, or
				/// null.
				/// </summary>
				public FadeProperties GetFadeProperties(SourceProperties sourceProperties)
				{
					for (int i = 0; i < fadePropertieses.Count; i++)
					{
						if (fadePropertieses[i].sourceProperties == sourceProperties)
						{
							return fadePropertieses[i];
						}
					}

					return null;
				}

				private FadeProperties GetFadeProperties(SourceProperties sourceProperties, VolumeIdentifier volumeIdentifier)
				{
					return fadePropertieses.Find(f => f.sourceProperties == sourceProperties && f.volumeIdentifier == volumeIdentifier);
				}
			}

			/// <summary>
			/// Sources per entity; entries are added in GetAudioSource and this class never removes
			/// them.
			/// </summary>
			private Dictionary<AudioEntity, List<SourceProperties>> sourcePool;
			/// <summary>
			/// Per-entity Global level shared with the caller of Setup; SetSourceVolume writes it
			/// and PlayClip reads it, so every entity played or adjusted needs an entry.
			/// </summary>
			private Dictionary<AudioEntity, float> volumeReference;

			/// <summary>
			/// The component whose GameObject receives new AudioSource components.
			/// </summary>
			private MonoBehaviour monoAuthority;

			private FadePropertiesHandler fadePropertiesHandler;

			/// <summary>
			/// Must run before any other member, since every method uses the pool or the fade
			/// handler built here.
			/// </summary>
			public void Setup(MonoBehaviour monoAuthority, Dictionary<AudioEntity, float> volumeReference)
			{
				sourcePool = new Dictionary<AudioEntity, List<SourceProperties>>();
                this.volumeReference = volumeReference;
				this.monoAuthority = monoAuthority;
				fadePropertiesHandler = new FadePropertiesHandler();
			}

			/// <summary>
			/// Driven from the controller's Update so fades advance once per frame.
			/// </summary>
			public void UpdateLoop()
			{
				fadePropertiesHandler.UpdateLoop();
			}

            /// <summary>
            /// Compares the stored key exactly, so it reports on sources started with that exact
            /// key string.
            /// </summary>
            public bool HasPlayingAudioSource(AudioEntity entity, string key)
            {
                if (!sourcePool.ContainsKey(entity))
                {
                    return false;
                }

                List<SourceProperties> listedSources = sourcePool[entity];
                for (int i = 0; i < listedSources.Count; i++)
                {
                    var sourceProp = listedSources[i];
                    if (sourceProp.key == key && sourceProp.source.isPlaying)
                    {
                        return true;
                    }
                }

                return false;
            }

			/// <summary>
			/// Reuses or creates a source, resets Global from the entity's stored level, starts
			/// Local at 0, then fades Local to targetVolume over fadeTime. With fadeTime 0 the
			/// target is applied at once, so play starts at full level.
			/// </summary>
			public void PlayClip(AudioEntity entity, string key, float targetVolume, float fadeTime, AudioClip clip, bool loop, AudioMixerGroup mixerGroup)
			{
                SourceProperties prop = GetAudioSource(entity, key);
                prop.source.clip = clip;
                prop.source.loop = loop;
                prop.source.outputAudioMixerGroup = mixerGroup;
                prop.SetVolume(VolumeIdentifier.Global, volumeReference[entity]);
                prop.SetVolume(VolumeIdentifier.Local, 0);
                FadeAudioSource(prop, targetVolume, fadeTime, false, VolumeIdentifier.Local);
                prop.source.Play();
            }

			/// <summary>
			/// Fades the Global factor of each playing source, or only those with specificKey, to 0
			/// and stops the source at the end. A null key means all sources of the entity.
			/// </summary>
			public void StopPlayingAudioSource(AudioEntity targetEntity, float fadeOutTime, string specificKey = null)
			{
				if (!sourcePool.ContainsKey(targetEntity))
				{
					return;
				}

				List<SourceProperties> listedSources = sourcePool[targetEntity];
				if (specificKey == null)
				{
					for (int i = 0; i < listedSources.Count; i++)
					{
						SourceProperties sourceProp = listedSources[i];
						if (sourceProp.source.isPlaying)
                        {
                            FadeAudioSource(listedSources[i], 0, fadeOutTime, true);
                        }
					}
				}
				else
				{
					for (int i = 0; i < listedSources.Count; i++)
					{
						SourceProperties sourceProp = listedSources[i];
						if (sourceProp.key == specificKey && sourceProp.source.isPlaying)
                        {
                            FadeAudioSource(listedSources[i], 0, fadeOutTime, true);
                        }
					}
				}
			}

			/// <summary>
			/// Null entries in the list are skipped.
			/// </summary>
			public void SetSourcesVolume(List<AudioEntityHandler.EntityProperties> entities, VolumeIdentifier volumeIdentifier, float volumeRatio, string specificKey = "", bool skipFade = false, bool unstoppable = false, bool useFadeInDuration = true)
			{
				for (int i = 0; i < entities.Count; i++)
				{
					AudioEntityHandler.EntityProperties entityProperties = entities[i];
					if (entityProperties != null)
                    {
                        SetSourceVolume(entityProperties, volumeIdentifier, volumeRatio, specificKey, skipFade, unstoppable, useFadeInDuration);
                    }
				}
			}

			/// <summary>
			/// A Global change is also saved to volumeReference so later PlayClip calls start at
			/// that level. An empty key reaches every pooled source of the entity, playing or not.
			/// The fade length is 0 with skipFade, otherwise the entity's fade-in or fade-out time
			/// as chosen by useFadeInDuration.
			/// </summary>
			public void SetSourceVolume(AudioEntityHandler.EntityProperties entityProperties, VolumeIdentifier volumeIdentifier, float volumeRatio, string key = "", bool skipFade = false, bool unstoppable = false, bool useFadeInDuration = true)
			{
				if (entityProperties == null)
                {
                    return;
                }

                if (volumeIdentifier == VolumeIdentifier.Global)
                {
                    volumeReference[entityProperties.entity] = volumeRatio;
                }

				if (sourcePool.ContainsKey(entityProperties.entity))
				{
					List<SourceProperties> listedSources = sourcePool[entityProperties.entity];
					for (int i = 0; i < listedSources.Count; i++)
                    {
                        if (key == "" || listedSources[i].key == key)
                        {
                            FadeAudioSource(listedSources[i], volumeRatio, skipFade ? 0 : (useFadeInDuration ? entityProperties.fadeInTime : entityProperties.fadeOutTime), false, volumeIdentifier, unstoppable);
                        }
                    }
				}
			}

			/// <summary>
			/// Picks the first pooled source that is neither playing nor under a Global fade and
			/// relabels it with the key; if none qualifies, it adds a new AudioSource to the
			/// controller's GameObject, so the pool grows to the peak number of simultaneous
			/// sounds.
			/// </summary>
			private SourceProperties GetAudioSource(AudioEntity targetEntity, string key)
			{
				if (!sourcePool.ContainsKey(targetEntity))
				{
					sourcePool.Add(targetEntity, new List<SourceProperties>());
				}

				SourceProperties fetchingSource = null;
				List<SourceProperties> listedSources = sourcePool[targetEntity];
				for (int i = 0; i < listedSources.Count; i++)
				{
					if (!listedSources[i].source.isPlaying && !fadePropertiesHandler.Contains(listedSources[i], VolumeIdentifier.Global))
					{
						fetchingSource = listedSources[i];
						break;
					}
				}

				if (fetchingSource != null)
				{
					fetchingSource.key = key;
					return fetchingSource;
				}
				else
				{
					SourceProperties sourceProp = new SourceProperties(key, monoAuthority.gameObject.AddComponent<AudioSource>(), volumeReference[targetEntity]);
					listedSources.Add(sourceProp);
					return sourceProp;
				}
			}

			/// <summary>
			/// The identifier defaults to Global, which is what the stop path relies on.
			/// </summary>
			private void FadeAudioSource(SourceProperties sourceProperties, float targetVolume, float duration, bool stopAfterFade, VolumeIdentifier volumeIdentifier = VolumeIdentifier.Global, bool unstoppable = false)
			{
				fadePropertiesHandler.Add(sourceProperties, volumeIdentifier, duration, targetVolume, stopAfterFade, unstoppable);
			}
		}

		[SerializeField]
		private AudioEntityHandler entityHandler;
		/// <summary>
		/// Splits request strings such as "Entity", "Entity" + separator + "Key", optionally
		/// followed by a loop flag.
		/// </summary>
		[SerializeField]
		private char formatSplitSeperator;
		/// <summary>
		/// Separates a name from its value inside the optional segments of
		/// PlayAudioWithCustomFormat, for example "Volume" + ':' + "0.5".
		/// </summary>
		[SerializeField]
        private char customFormatSplitSeperator = ':';

		/// <summary>
		/// Lets callers build request strings with the configured separator.
		/// </summary>
		public char FormatSplitSeperator
        {
            get
            {
                return formatSplitSeperator;
            }
        }

		private SourceHandler sourceHandler;

		/// <summary>
		/// Serialized so its separator comes from the inspector; its tracker is still built by
		/// Setup.
		/// </summary>
		[SerializeField]
		private ProgressHandler progressHandler;
				
		/// <summary>
		/// Agents already merged; their count also gives the next agent suffix.
		/// </summary>
		private List<AudioAgent> registeredAgents = new List<AudioAgent>();

		/// <summary>
		/// Order matters: progress tracking and the source handler must exist before agents are
		/// merged, and the volume dictionary is shared by reference for later volume writes.
		/// </summary>
		public void Setup(Dictionary<AudioEntity, float> volumeReference)
		{
			progressHandler.Setup();
			sourceHandler = new SourceHandler();
			sourceHandler.Setup(this, volumeReference);
			CaptureAudioAgent();
		}

		/// <summary>
		/// Advances all running fades once per frame; before Setup the source handler is null.
		/// </summary>
		private void Update()
		{
			sourceHandler.UpdateLoop();
		}

		/// <summary>
		/// Collects the clips of every AudioAgent present in the scene into one dictionary and
		/// merges it in a single pass, giving each new agent its suffix through SetAgentId.
		/// </summary>
		private void CaptureAudioAgent()
		{
			AudioAgent[] audioAgents = FindObjectsOfType<AudioAgent>();
			Dictionary<AudioEntity, List<AudioEntityHandler.EntityClipReference.ClipReference>> addingParams = new Dictionary<AudioEntity, List<AudioEntityHandler.EntityClipReference.ClipReference>>();
			for (int i = 0; i < audioAgents.Length; i++)
			{
				string key = AmmendAudioAgentMergeProperties(addingParams, audioAgents[i]);
				audioAgents[i].SetAgentId(key);
			}

			entityHandler.MergePropertieses(addingParams);
		}

		/// <summary>
		/// Returns an existing agent's stored key without adding clips again. Otherwise the suffix
		/// is "&amp;*" plus the count of agents registered so far, and each clip key gets it
		/// appended: the first agent's "Spin" becomes "Spin&amp;*0".
		/// </summary>
		private string AmmendAudioAgentMergeProperties(Dictionary<AudioEntity, List<AudioEntityHandler.EntityClipReference.ClipReference>> propertiesDictionary, AudioAgent agent)
		{
			if (registeredAgents.Contains(agent))
            {
                return agent.AgentKey;
            }

			string recordKey = "&*" + registeredAgents.Count;
			for (int i = 0; i < agent.audioPropertieses.Length; i++)
			{
				AudioEntity entity = agent.audioPropertieses[i].audioCategory;
				if (!propertiesDictionary.ContainsKey(entity))
				{
					propertiesDictionary.Add(entity, new List<AudioEntityHandler.EntityClipReference.ClipReference>());
				}

				propertiesDictionary[entity].Add(new AudioEntityHandler.EntityClipReference.ClipReference(agent.audioPropertieses[i].key + recordKey, agent.audioPropertieses[i].clip));
			}
			registeredAgents.Add(agent);
			return recordKey;
		}

		/// <summary>
		/// Expects entity name, key and an optional loop flag joined by the format separator. Fewer
		/// than two parts logs an error; an unknown entity name or a non-boolean third part makes
		/// Enum.Parse or bool.Parse throw. One clip is picked at random when several share the key.
		/// </summary>
		public void PlayAudio(string format)
		{
			string[] splittedFormat = format.Split(formatSplitSeperator);
            bool overrideLoop = false;
            
			if (splittedFormat.Length < 2)
			{
                Debug.LogError(string.Format("{0} : format wrong on PlayAudio: splitted strigns length mismatch", this));
                return;
			}
			
			if (splittedFormat.Length > 2)
            {
                overrideLoop = bool.Parse(splittedFormat[2]);
            }

			AudioEntity entity = (AudioEntity)Enum.Parse(typeof(AudioEntity), splittedFormat[0]);
            PlayAudio(entity, splittedFormat[1], 1, true, overrideLoop);
		}

		/// <summary>
		/// Segments after the key are name-value pairs; only Volume, Loop and OnlyOne are read, and
		/// a segment that does not split into exactly two parts is ignored. With OnlyOne true the
		/// request is dropped while a source with that key is already playing.
		/// </summary>
		public void PlayAudioWithCustomFormat(string format)
        {
            string[] splittedFormat = format.Split(formatSplitSeperator);
            bool overrideLoop = false;
            float volume = 1;
            bool onlyOne = false;
            
            if (splittedFormat.Length > 2)
            {
                for (int i = 2; i < splittedFormat.Length; i++)
                {
                    string[] splittedCustomFormat = splittedFormat[i].Split(customFormatSplitSeperator);
                    if (splittedCustomFormat.Length == 2)
                    {
                        var variableKey = splittedCustomFormat[0];
                        var variableValue = splittedCustomFormat[1];

                        if (variableKey == "Volume")
                        {
                            volume = float.Parse(variableValue);
                        }
                        else if (variableKey == "Loop")
                        {
                            overrideLoop = bool.Parse(variableValue);
                        }
                        else if (variableKey == "OnlyOne")
                        {
                            onlyOne = bool.Parse(variableValue);
                        }
                    }
                }
            }
            
            AudioEntity entity = (AudioEntity)Enum.Parse(typeof(AudioEntity), splittedFormat[0]);
            if (onlyOne)
            {
                if (!sourceHandler.HasPlayingAudioSource(entity, splittedFormat[1]))
                    PlayAudio(entity, splittedFormat[1], volume, true, overrideLoop);
            }
            else
            {
                PlayAudio(entity, splittedFormat[1], volume, true, overrideLoop);
            }
        }

		/// <summary>
		/// Runs in order: skip a missing entity, stop earlier sounds when multiple plays are not
		/// allowed, rewrite the key for progress, look up the clips, then play. The loop flag is on
		/// when either the caller or the entity settings ask for it.
		/// </summary>
		public void PlayAudio(AudioEntity entity, string key, float targetVolume = 1, bool randomPlayOneIfManyExisted = false, bool overrideLoop = false)
		{
            if (sourceHandler == null)
            {
                return;
            }

			AudioEntityHandler.EntityProperties prop = entityHandler.GetProperties(entity);
			if (prop == null)
            {
                return;
            }

			if (!prop.allowMultiple)
            {
                // Uses the entity's fade-in time as the fade-out length of the sound being
                // replaced.
                sourceHandler.StopPlayingAudioSource(entity, prop.fadeInTime);
            }

			if (prop.hasProgress)
            {
                key = progressHandler.GetProgressedKey(entity, key, entityHandler.GetClipKeys(entity));
            }

			AudioClip[] audioClips = entityHandler.GetClips(entity, key);
			if (audioClips == null || audioClips.Length == 0)
            {
                return;
            }

			// Random.Range with int arguments excludes the upper bound, so any index from 0 to
			// Length - 1 can be chosen.
			if (randomPlayOneIfManyExisted)
			{
				sourceHandler.PlayClip(entity, key, targetVolume, prop.fadeInTime, audioClips[UnityEngine.Random.Range(0, audioClips.Length)], overrideLoop || prop.loop, prop.mixerGroup);
			}
			else
			{
				// Each clip with the key plays at once on its own pooled source.
				for (int i = 0; i < audioClips.Length; i++)
				{
					sourceHandler.PlayClip(entity, key, targetVolume, prop.fadeInTime, audioClips[i], overrideLoop || prop.loop, prop.mixerGroup);
				}
			}
		}

		/// <summary>
		/// A request of just the entity name stops all of its sounds; with a second part only
		/// sources with that key stop. The entity must have properties configured, since its
		/// fade-out time is read directly.
		/// </summary>
		public void StopAudio(string requestString)
		{
            if (sourceHandler == null)
            {
                return;
            }

            string[] splittedRequest = requestString.Split(formatSplitSeperator);
            AudioEntity entity = (AudioEntity)Enum.Parse(typeof(AudioEntity), splittedRequest[0]);
            if (splittedRequest.Length == 1)
            {
                sourceHandler.StopPlayingAudioSource(entity, entityHandler.GetProperties(entity).fadeOutTime);
            }
            else
            {
                sourceHandler.StopPlayingAudioSource(entity, entityHandler.GetProperties(entity).fadeOutTime, splittedRequest[1]);
            }
		}

		public void StopAudio(AudioEntity entity)
		{
            if (sourceHandler == null)
            {
                return;
            }

			AudioEntityHandler.EntityProperties targetProperties = entityHandler.GetProperties(entity);
			if (targetProperties != null)
            {
                sourceHandler.StopPlayingAudioSource(entity, targetProperties.fadeOutTime);
            }
		}

		public void StopAudio(AudioEntity entity, string key)
        {
            if (sourceHandler == null)
            {
                return;
            }

			if (entityHandler.GetProperties(entity) != null)
            {
                sourceHandler.StopPlayingAudioSource(entity, entityHandler.GetProperties(entity).fadeOutTime, key);
            }
        }

		/// <summary>
		/// Sends the entity's next progressed request back to variant 0.
		/// </summary>
		public void ResetEntityProgress(AudioEntity entity)
		{
            progressHandler.ResetProgress(entity);
        }

		/// <summary>
		/// Applies one level to several entities, going through the entity-properties lookup so
		/// unknown entities are skipped.
		/// </summary>
		public void SetVolume(AudioEntity[] targetedEntities, VolumeIdentifier volumeIdentifier, float volumeRatio, bool skipFade = false, bool unstoppable = false,
			bool useFadeInDuration = true)
		{
            if (sourceHandler == null)
            {
                return;
            }

			sourceHandler.SetSourcesVolume(entityHandler.GetPropertieses(targetedEntities), volumeIdentifier, volumeRatio, "", skipFade, unstoppable, useFadeInDuration);
		}

		public void SetVolume(AudioEntity targetedEntity, VolumeIdentifier volumeIdentifier, float volumeRatio, bool skipFade = false, bool unstoppable = false,
			bool useFadeInDuration = true)
		{
            if (sourceHandler == null)
            {
                return;
            }

			sourceHandler.SetSourceVolume(entityHandler.GetProperties(targetedEntity), volumeIdentifier, volumeRatio, "", skipFade, unstoppable, useFadeInDuration);
		}

		public void SetVolume(AudioEntity targetedEntity, VolumeIdentifier volumeIdentifier, float volumeRatio, string key = "", bool skipFade = false, bool unstoppable = false,
			bool useFadeInDuration = true)
		{
            if (sourceHandler == null)
            {
                return;
            }

			sourceHandler.SetSourceVolume(entityHandler.GetProperties(targetedEntity), volumeIdentifier, volumeRatio, key, skipFade, unstoppable, useFadeInDuration);
		}

		/// <summary>
		/// Merges a single agent's clips at runtime and returns its suffix, the same key
		/// CaptureAudioAgent assigns.
		/// </summary>
		public string RegisterAudioAgent(AudioAgent agent)
		{
			Dictionary<AudioEntity, List<AudioEntityHandler.EntityClipReference.ClipReference>> addingParams = new Dictionary<AudioEntity, List<AudioEntityHandler.EntityClipReference.ClipReference>>();
			string key = AmmendAudioAgentMergeProperties(addingParams, agent);
			entityHandler.MergePropertieses(addingParams);
			return key;
		}

        /// <summary>
        /// Same null-versus-empty results as AudioEntityHandler.GetClips, with clips merged from
        /// agents included.
        /// </summary>
        public AudioClip[] GetAudioClips(AudioEntity entity, string key)
        {
            return entityHandler.GetClips(entity, key);
        }
	}
}
