/*
 * When a reel stops with colossal data, this picks the matching effect data and spawns one
 * colossal object across all of the data's symbol positions. The object is tracked in the spawned
 * list, and its sound plays if an audio controller exists. If the spawn returns null, the
 * presenter is forced straight into its complete state.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Audio;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class PantheraColossalManager : ColossalManager
    {
        public bool bShouldAutoComplete = false;
        public float DelayBeforeComplete = 4f;


        public virtual void OnReelStopped(ColossalData Data)
        {
            if(Data == null)
            {
                return;
            }

            // Must run before the sound lookup below, which reads m_RelevantEffectData.
            SelectRelevantEffectData(Data);
            GameObject colossalObj = SpawnColossalObject(Data.AllSymbolPosition.ToArray());

            if(colossalObj == null)
            {
                m_colossalPresenter.ForceCompleteState();
            }
            else
            {
                m_SpawnedObjects.Add(colossalObj);

                // When enabled, AutoCompleteColossal is called by name after DelayBeforeComplete
                // seconds, 4 by default.
                if(bShouldAutoComplete)
                    Invoke("AutoCompleteColossal", DelayBeforeComplete);

                if(AudioController != null)
                {
                    AudioController.PlayAudio(AudioEntity.MainEvent, m_RelevantEffectData.SoundEffectKey, 1, false, false);
                }
            }
        }

    }
}
