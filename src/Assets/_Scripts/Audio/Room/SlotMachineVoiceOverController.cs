/*
 * Plays voice-over lines by category (game intro, no win, small win) through the audio controller,
 * limiting how often each category plays. Awake caches each clip's length. The spin handlers read
 * the SlotDataController passed to OnReceiveSpinResult, so that call must come before
 * ProcessWinRelatedVO or ProcessNoWinVO. Every play request goes through PlayVO, which applies
 * three checks: a dormant period for the category after it plays, a count of requests to skip for
 * that category, and one shared flag that blocks overlapping lines until the chosen clip's
 * duration has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Audio
{
    public class SlotMachineVoiceOverController : MonoBehaviour
    {
        [SerializeField]
        private List<CategoryProperties> categoryPropertieses;
        [SerializeField]
        private SlotMachineAudioController audioController;
        [SerializeField]
        private float bigWinThreshold = 15f;

        private SlotDataController sdc;
        /// <summary>
        /// Shared by all categories; set when a clip starts and cleared by ResetPlayingVOCondition
        /// after that clip's duration.
        /// </summary>
        private bool isPlayingVO;

        public enum VOCategory { GameIntro, NoWin, SmallWin }

        private void Awake()
        {
            for (int i = 0; i < categoryPropertieses.Count; i++)
            {
                for (int j = 0; j < categoryPropertieses[i].clipPropertieses.Length; j++)
                {
                    var clips = audioController.GetAudioClips(AudioEntity.VoiceOver,
                        categoryPropertieses[i].clipPropertieses[j].key);
                    // Runs once per clip, so a category with no clips never gets its initial
                    // dormant time.
                    if(categoryPropertieses[i].setDormantOnInitial)
                        categoryPropertieses[i].lastPlayedTime = Time.time;
                    // Only the first clip found for the key sets the duration; if none is found it
                    // stays 0 and the busy flag clears almost at once.
                    if (clips != null && clips.Length > 0)
                        categoryPropertieses[i].clipPropertieses[j].duration = clips[0].length;
                }
            }
        }

        public void OnReceiveSpinResult(object[] parameters)
        {
            sdc = (SlotDataController) parameters[0];
        }

        /// <summary>
        /// Any win, big or small, resets the no-win skip counter so the NoWin category starts its
        /// count over. This method expects sdc to be set already and, unlike ProcessNoWinVO, does
        /// not check it for null.
        /// </summary>
        public void ProcessWinRelatedVO()
        {
            if (sdc.TotalWin == 0)
                return;

            if (sdc.WinRatio < bigWinThreshold)
                PlayVO(VOCategory.SmallWin);

            var noWinProperties = GetCategoryProperties(VOCategory.NoWin);
            if (noWinProperties != null)
                noWinProperties.triggeredCount = 0;
        }

        public void ProcessNoWinVO()
        {
            if (sdc == null)
                return;

            if(sdc.TotalWin == 0)
                PlayVO(VOCategory.NoWin);
        }

        public void PlaySmallWinVO()
        {
            PlayVO(VOCategory.SmallWin);
        }

        public void PlayNoWinVO()
        {
            PlayVO(VOCategory.NoWin);
        }

        public void PlayGameIntroVO()
        {
            PlayVO(VOCategory.GameIntro);
        }

        public void PlayVO(VOCategory category)
        {
            // A category missing from the list is reported as dormant, so requests for it are
            // dropped here before its null properties are used.
            if (IsCategoryUnderDormant(category))
                return;

            var properties = GetCategoryProperties(category);
            // With calledTriggerCount 2, the first two requests only raise triggeredCount to 1 and
            // then 2; the third passes and plays, and the play below resets the count, so a line
            // plays on every third request. A count of zero plays on each request.
            if (properties.calledTriggerCount != 0 && properties.triggeredCount < properties.calledTriggerCount)
            {
                properties.triggeredCount++;
                return;
            }

            // Checked after the skip counter, so a request that arrives while another line is
            // playing leaves triggeredCount unchanged and the next request tries again.
            if (isPlayingVO)
                return;

            var clipProperties = properties.GetRandomClipProperties();
            PlayVO(clipProperties.key);
            properties.triggeredCount = 0;
            properties.lastPlayedTime = Time.time;

            isPlayingVO = true;
            StartCoroutine(ResetPlayingVOCondition(clipProperties.duration));
        }

        private IEnumerator ResetPlayingVOCondition(float duration)
        {
            yield return new WaitForSeconds(duration);
            isPlayingVO = false;
        }

        private bool IsCategoryUnderDormant(VOCategory category)
        {
            var properties = GetCategoryProperties(category);
            if (properties == null)
                return true;
            // Zero means never played and not made dormant in Awake, so the first request is not
            // blocked.
            if (properties.lastPlayedTime == 0)
                return false;

            return Time.time - properties.lastPlayedTime < properties.postPlayDormantDuration;
        }

        private void PlayVO(string key)
        {
            audioController.PlayAudio(AudioEntity.VoiceOver, key, 1f, false, false);
        }

        private CategoryProperties GetCategoryProperties(VOCategory category)
        {
            return categoryPropertieses.Find(x => x.category == category);
        }

        [System.Serializable]
        public class CategoryProperties
        {
            public VOCategory category;
            public ClipProperties[] clipPropertieses;
            [HideInInspector]
            public float lastPlayedTime;
            public bool setDormantOnInitial;
            public float postPlayDormantDuration;
            public int calledTriggerCount;
            [HideInInspector]
            public int triggeredCount;
            [HideInInspector]
            public float clipDuration;

            public ClipProperties GetRandomClipProperties()
            {
                return clipPropertieses[Random.Range(0, clipPropertieses.Length)];
            }

            [System.Serializable]
            public class ClipProperties
            {
                public string key;
                [HideInInspector]
                public float duration;
            }
        }
    }
}
