/*
 * Drives a DragonBones armature from Unity events: playing, fading in, looping, stopping and
 * reading clip durations. Awake resolves the armature component, falling back to one on the same
 * object, and OnEnable then applies the init entries in array order each time the object is
 * enabled. Every play path except stopping and pausing at a time reports the played clip name
 * through onAnimationPlayed. Most methods touch the armature's animation only when it is non-null,
 * and IsAnimationInited exposes that same check to callers.
 */
using UnityEngine;
using DragonBones;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class DragonBoneUACHelper : MonoBehaviour {
        /// <summary>
        /// Entries applied in order on every enable; ExecuteInitProperties replays one of them by
        /// index.
        /// </summary>
        [SerializeField]
        private InitProperties[] initPropertieses;

        #region UnityEditorSettings

        [SerializeField] DragonBones.UnityArmatureComponent uacComponent;
        #endregion

        /// <summary>
        /// Receives the clip name after a play call; PlayAnimation passes the name with its
        /// "-count" suffix removed, and the custom format passes the parsed key.
        /// </summary>
        public System.Action<string> onAnimationPlayed;

        #region MonoBehaviour's callbacks method

        private void Awake() {
            if (this.uacComponent == null) {
                this.uacComponent = GetComponent<UnityArmatureComponent>();
            }
            if(this.uacComponent == null) {
                Debug.LogError("UAC component missing!");
            }
        }

        public void OnEnable() {
            for(int i = 0; i < initPropertieses.Length; i++) {
                ExecuteTargetProperties(initPropertieses[i]);
            }
        }
        #endregion

        /// <summary>
        /// Play animation with given clippings key
        /// </summary>
        /// <param name="clipKey">The clippings key</param>
        public void FadeInAnimation(string clipKey, float fadeInTime, int playTimes = 1) {
            // Fades in on layer 0 with no group, fading out other states in the same layer and
            // group, then reports the clip.
            this.uacComponent.animation.FadeIn(clipKey, fadeInTime, playTimes, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
            FireAnimationPlayedCallback(clipKey);
        }

        /// <summary>
        /// Play animation with given clippings key
        /// </summary>
        /// <param name="key">The clippings key</param>
        public void PlayAnimation(string key)
        {
            // Example: "Win-3" splits into "Win" and "3", so Win plays three times, while "Win"
            // alone plays once. Only the first two hyphen-separated parts are used.
            int playTimes = 1;
            string[] keyPlayTimePair = key.Split('-');
            if(keyPlayTimePair.Length > 1) {
                key = keyPlayTimePair[0];
                playTimes = int.Parse(keyPlayTimePair[1]);
            }
            if (this.uacComponent.animation != null) {
                this.uacComponent.animation.Play(key, playTimes);
                FireAnimationPlayedCallback(key);
            }
        }

        public void PlayAnimationOnce(string key) {
            if (this.uacComponent.animation != null) {
                this.uacComponent.animation.Play(key, 1);
                FireAnimationPlayedCallback(key);
            }
        }

        public void PlayAnimationLoop(string key) {
            if (this.uacComponent.animation != null) {
                // DragonBones treats a play count of 0 as repeating without end.
                this.uacComponent.animation.Play(key, 0);
                FireAnimationPlayedCallback(key);
            }
        }

        public void PlayAnimationWithCustomFormat(string key)
        {
            int times = 1;
            float fadeTime = -1;
            string targetKey = "";
            bool useFade = false;
            // Segments are "/"-separated "name:value" pairs; names are compared in lower case and
            // unknown names are ignored. Example: "key:Win/times:2/isFade:true/fadeTime:0.3" calls
            // FadeInAnimation("Win", 0.3, 2); without isfade the fade time is unused and Win plays
            // twice directly. With no key segment the empty string is played.
            string[] parameters = key.Split('/');
            for(int i = 0; i < parameters.Length; i++)
            {
                string[] keyValuePair = parameters[i].Split(':');
                switch (keyValuePair[0].ToLower())
                {
                    case "key":
                        {
                            targetKey = keyValuePair[1];
                        }
                        break;
                    case "times":
                        {
                            times = int.Parse(keyValuePair[1]);
                        }
                        break;
                    case "fadetime":
                        {
                            fadeTime = float.Parse(keyValuePair[1]);
                        }
                        break;
                    case "isfade":
                        {
                            useFade = bool.Parse(keyValuePair[1]);
                        }
                        break;
                }
            }

            if (this.uacComponent.animation != null)
            {
                if (useFade)
                {
                    FadeInAnimation(targetKey, fadeTime, times);
                }
                else
                {
                    this.uacComponent.animation.Play(targetKey, times);
                    FireAnimationPlayedCallback(targetKey);
                }
            }
        }

        /// <summary>
        /// Stop animation
        /// </summary>
        public void StopAnimation()
        {
            if (this.uacComponent.animation != null)
            {
                this.uacComponent.animation.Stop();
            }
        }

        /// <summary>
        /// Lets an event reapply one init entry by index outside OnEnable.
        /// </summary>
        public void ExecuteInitProperties(int index) {
            ExecuteTargetProperties(initPropertieses[index]);
        }


        public bool IsAnimationInited() {
            return this.uacComponent.animation != null;
        }

        public float GetClipDuration(string key) {
            if (this.uacComponent.animation.animations[key] == null)
            {
                Debug.LogError("unable to get animation data with key : " + key);
                return 0;
            }
            return this.uacComponent.animation.animations[key].duration;
        }

        #region Internal Method

        private void ExecuteTargetProperties(InitProperties targetProperties) {
            switch (targetProperties.type) {
                // parameters[0] is the clip name and parameters[1] a float, parsed as playback
                // progress for GoToAndPlay or as a time for PauseAt; PauseAt reports no callback.
                case InitProperties.PropertiesType.GoToAndPlay:
                    if (this.uacComponent.animation != null) {
                        this.uacComponent.animation.GotoAndPlayByProgress(targetProperties.parameters[0], float.Parse(targetProperties.parameters[1]));
                        FireAnimationPlayedCallback(targetProperties.parameters[0]);
                    }
                    break;
                case InitProperties.PropertiesType.PauseAt:
                    if (this.uacComponent.animation != null) {
                        this.uacComponent.animation.GotoAndStopByTime(targetProperties.parameters[0], float.Parse(targetProperties.parameters[1]));
                    }
                    break;
            }
        }

        private void FireAnimationPlayedCallback(string key) {
            if (this.onAnimationPlayed != null) {
                this.onAnimationPlayed(key);
            }
        }
        #endregion

        #region Internal Class
        [System.Serializable]
        public class InitProperties {

            public PropertiesType type;
            public string[] parameters;

            public enum PropertiesType {

                GoToAndPlay,
                PauseAt

            }
        
        }
        #endregion
    }
}
