/*
 * Drives a flying dragon model between a stone state and a live, animated state. PlayAnimation
 * plays an Animator state named after the enum and, for every value except Idle, brings in a stone
 * transformation through LeanTween. It returns GetAnimationTime so callers can wait that long.
 * Transformation chains two tweens that raise and then fade a glow material, swap the stone
 * material's visibility between them, and shift the outline colour before calling an optional
 * callback. Start must have run before PlayAnimation, since it caches the animator, the materials
 * and the audio manager.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Room2000FlyingDragonController : MonoBehaviour
    {
        public enum FlyingDragonAnimation { Idle, Transition, FlyIn, FlyOut }

        Animator animator;
        Color transparent = new Color(1, 1, 1, 0);
        Material stoneMaterial;
        Material growMaterial;
        Material outLine;
        Color defaultOutlineColor;
        /// <summary>
        /// Shader property name read from and written to the outline material.
        /// </summary>
        string outlineColor = "_OutlineColor";
        Room2000AudioManager audioManager;
        void Start()
        {
            animator = GetComponent<Animator>();
            Renderer renderer = transform.GetComponentInChildren<Renderer>();

            // Materials 1 to 3 of the first child renderer, so that renderer needs at least four.
            // Renderer.materials returns instances for this renderer, so these edits do not change
            // the shared assets.
            stoneMaterial = renderer.materials[1];
            growMaterial = renderer.materials[2];
            outLine = renderer.materials[3];

            // The dragon begins as stone, with the stone material visible and the outline black,
            // which is the same end state Transformation(true) leaves.
            stoneMaterial.color = Color.white;

            defaultOutlineColor = outLine.GetVector(outlineColor);
            outLine.SetVector(outlineColor, Color.black);

            audioManager = FindObjectOfType<Room2000AudioManager>();
        }

        /// <summary>
        /// Idle has no frame rate here and falls through to 0.
        /// </summary>
        public static float GetAnimationFPS(FlyingDragonAnimation animation)
        {
            switch (animation)
            {
                case FlyingDragonAnimation.Transition:
                    return 25;

                case FlyingDragonAnimation.FlyIn:
                    return 20;

                case FlyingDragonAnimation.FlyOut:
                    return 20;
            }

            return 0;
        }

        public static float GetAnimationTime(FlyingDragonAnimation animation)
        {
            switch (animation)
            {
                case FlyingDragonAnimation.Transition:
                    // Transition: 138/25 + 2 = 7.52 s. FlyIn: 77/20 + 1 = 4.85 s. FlyOut: 75/20 +
                    // 2 = 5.75 s. Idle: 0.
                    return (138 / GetAnimationFPS(animation)) + 2;

                case FlyingDragonAnimation.FlyIn:
                    return (77 / GetAnimationFPS(animation)) + 1;

                case FlyingDragonAnimation.FlyOut:
                    return (75 / GetAnimationFPS(animation)) + 2;
            }

            return 0;
        }

        public float PlayAnimation(FlyingDragonAnimation animation)
        {
            switch (animation)
            {
                case FlyingDragonAnimation.Idle:
                    animator.Play(FlyingDragonAnimation.Idle.ToString());
                    break;

                case FlyingDragonAnimation.Transition:
                    // Leaves stone over 2 s and only then plays the clip. The dragon turns back to
                    // stone after 2 + 215/25 = 10.6 s.
                    Transformation(false, () =>
                    {
                        animator.Play(FlyingDragonAnimation.Transition.ToString());
                    });

                    LeanTween.delayedCall(gameObject, 2 + (215 / GetAnimationFPS(animation)), () =>
                    {
                        Transformation(true);
                    });

                    break;

                case FlyingDragonAnimation.FlyIn:
                    animator.Play(FlyingDragonAnimation.FlyIn.ToString());

                    // The clip starts at once, and the dragon turns to stone at frame 77, 77/20 =
                    // 3.85 s.
                    LeanTween.delayedCall(gameObject, 77 / GetAnimationFPS(animation), () =>
                    {
                        Transformation(true);
                    });
                    break;

                case FlyingDragonAnimation.FlyOut:
                    Transformation(false, () =>
                    {
                        animator.Play(FlyingDragonAnimation.FlyOut.ToString());
                    });
                    // The alert sound plays right away, while the clip waits out the 2 s change
                    // out of stone.
                    audioManager.PlaySfx(audioManager.dragon_Alert_Sfx);
                    break;
            }

            return GetAnimationTime(animation);
        }

        void Transformation(bool toStone, System.Action callback = null)
        {
            // First tween runs 0→1 over 0.5 s toward stone or 1.5 s out of it. The glow fades in,
            // and the outline moves from its default colour to white (toward stone) or from black
            // to white (out of stone).
            LeanTween.value(gameObject, 0, 1, toStone ? 0.5f : 1.5f).setOnUpdate((modifier) =>
            {
                growMaterial.color = new Color(1, 1, 1, modifier);

                if (toStone)
                {
                    outLine.SetVector(outlineColor, defaultOutlineColor + (Color.white - defaultOutlineColor) * modifier);
                }
                else
                {
                    outLine.SetVector(outlineColor, new Color(modifier, modifier, modifier, 1));
                }
            }).setOnComplete(() =>
            {
                // Second tween runs 0.5 s: the glow fades out and the outline goes from white to
                // black (toward stone) or back to its default. The total is 1 s toward stone and 2
                // s out of it.
                LeanTween.value(gameObject, 0, 1, 0.5f).setOnUpdate((modifier) =>
                {
                    growMaterial.color = new Color(1, 1, 1, 1 - modifier);

                    if (toStone)
                    {
                        outLine.SetVector(outlineColor, new Color(1 - modifier, 1 - modifier, 1 - modifier, 1));
                    }
                    else
                    {
                        outLine.SetVector(outlineColor, defaultOutlineColor + (Color.white - defaultOutlineColor) * (1 - modifier));
                    }
                }).setOnComplete(() =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                });

                // Set just after the second tween starts, so the stone appears or vanishes while
                // the glow is at full alpha.
                stoneMaterial.color = toStone ? Color.white : transparent;
            });
        }
    }
}
