/*
 * Plays frame-by-frame sprite animations, leaving the actual rendering to a subclass through
 * abstract hooks for setting a sprite and a size. Awake captures the renderer's default sprite and
 * size. Each AnimationProperties entry gets its total length from its frame rate and sprite count.
 * A TriggerAnimation overload picks an entry, shows its first frame and records the start time.
 * Update then derives the current frame from elapsed time, and either loops or finishes and fires
 * the callbacks. StopAnimation restores the default sprite, and the default size if the animation
 * had forced one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public abstract class SpriteSwappingAnimation : MonoBehaviour
    {
        [SerializeField]
        private AnimationProperties[] animationPropertieses;
        /// <summary>
        /// Index of the sprite currently shown; Update compares against it so the sprite is only
        /// reassigned when the frame changes.
        /// </summary>
        private int animationExecuteIndex;
        private AnimationProperties currentAnimation;
        private Coroutine currentCoroutine;
        private Sprite defaultSprite;
        private Vector2 imageComponentDefaultSize;
        /// <summary>
        /// Time.time when the current iteration began; looping resets it each cycle, and OffsetTime
        /// shifts it.
        /// </summary>
        private float iterationStartTime;
        private bool playing;
        /// <summary>
        /// Fires at most once, when a non-looping animation ends; a new trigger replaces it without
        /// calling the previous one.
        /// </summary>
        private Action animationPlayFinishedOneOffCallback;

        public Action<string> onAnimationPlay;
        public Action onAnimationStop;
        public Action onAnimationPlayFinished;

        protected abstract void OnInit();
        protected abstract Vector2 CaptureDefaultSize();
        protected abstract Sprite CaptureDefaultSprite();
        protected abstract void ExecuteSetSize(Vector2 targetSize);
        protected abstract void ExecuteApplySprite(Sprite targetSprite);

        public float IterationStartTime
        {
            set
            {
                iterationStartTime = value;
            }
            get
            {
                return iterationStartTime;
            }
        }

        private void Awake()
        {
            // OnInit runs first so the subclass can resolve its renderer before the defaults are
            // captured from it.
            OnInit();

            imageComponentDefaultSize = CaptureDefaultSize();

            // A default sprite passed to SetAnimationPropertieses before Awake is kept rather than
            // overwritten.
            if (defaultSprite == null)
            {
                defaultSprite = CaptureDefaultSprite();
            }

            InitializeAnimationProperties();
        }

        /// <summary>
        /// Appends the given entries after any existing ones rather than replacing them. Because
        /// key lookup returns the first match, an existing entry wins over an appended one with the
        /// same key.
        /// </summary>
        public void SetAnimationPropertieses(AnimationProperties[] animationPropertieses, Sprite defaultSprite)
        {
            this.defaultSprite = defaultSprite;

            if (this.animationPropertieses != null && this.animationPropertieses.Length > 0)
            {
                List<AnimationProperties> combined = new List<AnimationProperties>(this.animationPropertieses);
                for (int i = 0; i < animationPropertieses.Length; i++)
                {
                    combined.Add(animationPropertieses[i]);
                }
                this.animationPropertieses = combined.ToArray();
            }
            else
            {
                this.animationPropertieses = animationPropertieses;
            }

            InitializeAnimationProperties();
        }

        private void InitializeAnimationProperties()
        {
            if(animationPropertieses == null)
            {
                return;
            }

            for (int i = 0; i < animationPropertieses.Length; i++)
            {
                if (animationPropertieses[i].frameRate != 0)
                {
                    // Duration is the sprite count divided by the frame rate; for example, 12
                    // sprites at 24 fps give 0.5 seconds. Entries with a frame rate of 0 are
                    // skipped and keep their previous length.
                    animationPropertieses[i].totalTimeLength = (1 / animationPropertieses[i].frameRate) * animationPropertieses[i].sprites.Length;
                }
            }
        }

        public void TriggerAnimation()
        {
            if(animationPropertieses == null || animationPropertieses.Length == 0)
            {
                return;
            }

            // The parameterless trigger plays the first entry and does nothing when there are
            // none.
            TriggerAnimation(animationPropertieses[0]);
        }

        public void TriggerAnimation(int index)
        {
            TriggerAnimation(animationPropertieses[index]);
        }

        public void TriggerAnimation(string key)
        {
            TriggerAnimation(key, null);
        }

        public void TriggerAnimationIfNotPlaying(string key)
        {
            if(playing)
            {
                return;
            }

            TriggerAnimation(key);
        }

        public void TriggerAnimation(string key, Action finishedCallback = null)
        {
            TriggerAnimation(GetAnimationProperties(key), finishedCallback);
        }

        /// <summary>
        /// Restarts from frame 0 even if the same animation is already playing.
        /// </summary>
        private void TriggerAnimation(AnimationProperties targetAnimation, Action finishedCallback = null)
        {
            currentAnimation = targetAnimation;

            if(playing)
            {
                animationPlayFinishedOneOffCallback = null;
            }

            animationPlayFinishedOneOffCallback = finishedCallback;

            if (currentAnimation == null)
            {
                // An unknown key logs an error and clears playing, but leaves the current sprite
                // on screen.
                Debug.LogError(gameObject + " trying to play animation that is not existed");
                playing = false;
                return;
            }

            this.animationExecuteIndex = 0;

            this.iterationStartTime = Time.time;

            // A fixedSize of zero means the animation does not force a size.
            if (currentAnimation.fixedSize != Vector2.zero)
            {
                ExecuteSetSize(currentAnimation.fixedSize);
            }

            ExecuteApplySprite(currentAnimation.sprites[0]);

            playing = true;

            if(onAnimationPlay != null)
            {
                onAnimationPlay(currentAnimation.key);
            }
        }

        public void StopAnimation()
        {
            if (currentCoroutine != null)
            {
                StopCoroutine(currentCoroutine);
            }

            if (currentAnimation != null && currentAnimation.fixedSize != Vector2.zero)
            {
                ExecuteSetSize(imageComponentDefaultSize);
            }

            // Stopping does not invoke the one-off finished callback.
            currentAnimation = null;
            playing = false;

            ExecuteApplySprite(defaultSprite);

            if (onAnimationStop != null)
            {
                onAnimationStop();
            }
        }

        public void StopAnimation(string specificKey)
        {
            if (currentAnimation != null && currentAnimation.key == specificKey)
            {
                StopAnimation();
            }
        }

        public void StopAnimationExclude(string specificKey)
        {
            if (currentAnimation != null && currentAnimation.key != specificKey)
            {
                StopAnimation();
            }
        }

        public void ResetSize()
        {
            ExecuteSetSize(imageComponentDefaultSize);
        }

        /// <summary>
        /// Moves the start time earlier, so the animation jumps ahead by that many seconds; for
        /// example, 0.25 in a 0.5-second animation jumps to the midpoint.
        /// </summary>
        public void OffsetTime(float time)
        {
            iterationStartTime -= time;
        }

        /// <summary>
        /// Returns the fraction of the current iteration, which can exceed 1 before Update wraps
        /// it; it needs an animation to be current.
        /// </summary>
        public float GetCurrentTimeProgression()
        {
            return (Time.time - iterationStartTime) / currentAnimation.totalTimeLength;
        }

        private void Update()
        {
            if (playing)
            {
                float timeProgress = (Time.time - iterationStartTime) / currentAnimation.totalTimeLength;
                // For example, 0.3 s into a 0.5 s, 12-sprite animation gives progress 0.6 and
                // frame floor(7.2) = 7; the clamp keeps the final frame once progress reaches 1.
                int index = Mathf.FloorToInt(timeProgress * currentAnimation.sprites.Length);

                if (index >= currentAnimation.sprites.Length)
                {
                    index = currentAnimation.sprites.Length - 1;
                }

                if (animationExecuteIndex != index)
                {
                    animationExecuteIndex = index;

                    ExecuteApplySprite(currentAnimation.sprites[animationExecuteIndex]);

                    if (currentAnimation.useNativeSize)
                    {
                        // useNativeSize resizes to each frame's pixel rect, so frames of different
                        // sizes display unscaled.
                        ExecuteSetSize(currentAnimation.sprites[animationExecuteIndex].rect.size);
                    }
                }

                if (timeProgress >= 1f)
                {
                    // Resetting the start time makes a looping animation show frame 0 again on the
                    // next frame; a non-looping one stays on its last frame.
                    iterationStartTime = Time.time;

                    if (!currentAnimation.looping)
                    {
                        playing = false;
                        if (animationPlayFinishedOneOffCallback != null)
                        {
                            Action callback = animationPlayFinishedOneOffCallback;
                            // The field is cleared before the call, so a callback that triggers
                            // another animation with its own callback keeps that new one.
                            animationPlayFinishedOneOffCallback = null;
                            callback();
                        }
                        if (onAnimationPlayFinished != null)
                        {
                            onAnimationPlayFinished();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Linear search returning the first entry with a matching key, or null when none matches.
        /// </summary>
        private AnimationProperties GetAnimationProperties(string key)
        {
            for (int i = 0; i < animationPropertieses.Length; i++)
            {
                if (animationPropertieses[i].key == key)
                {
                    return animationPropertieses[i];
                }
            }

            return null;
        }

        [Serializable]
        public class AnimationProperties
        {
            public string key;
            public float frameRate;
            public bool looping;
            public bool useNativeSize;
            public Vector2 fixedSize;
            public Sprite[] sprites;
            [HideInInspector]
            public float totalTimeLength;
        }
    }
}
