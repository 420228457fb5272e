/*
 * Animates one property of a UI or scene object between a start value and an end value, driven by
 * an AnimationCurve sampled over a set duration. The inspector picks a TransitionType,
 * SetupExecutor binds the matching nested executor, and Show, Hide, Toggle and DoCircle all lead
 * into StartTransit, which sets the shared remainingTime, foward and transiting state. FixedUpdate
 * then advances that state on each physics step and passes the curve value to the executor's
 * ApplyProgress, which writes the actual property. Curve input 0 gives the hidden pose and 1 the
 * shown pose.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Utils.UI
{
    /// <summary>
    /// Use: Control visibility for UI elements via Unity Animation Curve
    /// Supported: Fade (Graphic, CanvasGroup); Scale; Move; Rotate; Color
    /// </summary>
    public class UITransitionHandler : MonoBehaviour
    {
        /// <summary>
        /// Chooses which of the executor fields below is used; the others stay serialized but idle.
        /// </summary>
        [SerializeField]
        TransitionType transitionType;
        public TransitionType CurrentTransitionType { get { return transitionType; } }

        [SerializeField] float transitionDuration;

        [SerializeField] AnimationCurve curve;

        [SerializeField] bool loop;

        /// <summary>
        /// When set, Awake applies the curve's value at 0, the hidden pose, before any transition
        /// runs.
        /// </summary>
        [SerializeField] bool hideOnDefault;
        [SerializeField] bool playOnAwake;

        /// <summary>
        /// One executor per type is serialized so the inspector can keep settings for each; only
        /// the one picked by transitionType is driven.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        public CanvasFadeTransitionExecutor canvasFadeTransitionExecutor;
        [HideInInspector]
        [SerializeField]
        public GraphicFadeTransitionExecutor graphicFadeTransitionExecutor;
        [HideInInspector]
        [SerializeField]
        public TransformScaleTransitionExecutor transformScaleTransitionExecutor;
        [HideInInspector]
        [SerializeField]
        public TransformMoveTransitionExecutor transformMoveTransitionExecutor;
        [HideInInspector]
        [SerializeField]
        public AnchoredMoveTransitionExecutor anchoredMoveTransitionExecutor;
        [HideInInspector]
        [SerializeField]
        public ColorFadeTransitionExecutor colorFadeTransitionExecutor;
        [HideInInspector]
        [SerializeField]
        public TransformRotateTransitionExecutor transformRotateTransitionExecutor;
        [HideInInspector]
        [SerializeField]
        public SpriteColorTransitionExecutor spriteColorTransitionExecutor;

        TransitionExecutor transitionExecutor;

        /// <summary>
        /// Seconds left in the current transition, counted down by the fixed timestep.
        /// </summary>
        float remainingTime;
        /// <summary>
        /// Direction of the current or last transition, true meaning toward the shown pose. It
        /// starts false, so without playOnAwake the first Toggle shows.
        /// </summary>
        bool foward;
        bool transiting;

        /// <summary>
        /// Run once when a non-looping transition finishes; Stop and Skip do not call it.
        /// </summary>
        System.Action completedCallBack;

        public bool Transiting { get { return transiting; } }

        /// <summary>
        /// Also called from StartTransit when no executor is bound yet, so a Show before Unity's
        /// own Awake still sets up, hides and may auto-play.
        /// </summary>
        public void Awake()
        {
            SetupExecutor();

            if (hideOnDefault)
            {
                transitionExecutor.ApplyProgress(curve.Evaluate(0));
            }
            if (playOnAwake)
            {
                Show();
            }
        }

        /// <summary>
        /// Copies the serialized executor for transitionType into transitionExecutor and hands it
        /// this handler as owner, so it can cache components.
        /// </summary>
        void SetupExecutor()
        {
            switch (transitionType)
            {
                case TransitionType.CanvasFade:
                    transitionExecutor = canvasFadeTransitionExecutor;
                    break;
                case TransitionType.GraphicFade:
                    transitionExecutor = graphicFadeTransitionExecutor;
                    break;
                case TransitionType.TransformScale:
                    transitionExecutor = transformScaleTransitionExecutor;
                    break;
                case TransitionType.TransformMove:
                    transitionExecutor = transformMoveTransitionExecutor;
                    break;
                case TransitionType.AnchoredMove:
                    transitionExecutor = anchoredMoveTransitionExecutor;
                    break;
                case TransitionType.ColorFade:
                    transitionExecutor = colorFadeTransitionExecutor;
                    break;
                case TransitionType.TransformRotate:
                    transitionExecutor = transformRotateTransitionExecutor;
                    break;
                case TransitionType.SpriteColorTransition:
                    transitionExecutor = spriteColorTransitionExecutor;
                    break;
            }

            if (transitionExecutor == null)
            {
                Debug.LogError("invalid setup!");
            }

            transitionExecutor.Setup(this);
        }


        public void Show()
        {
            Show(null);
        }
        /// <summary>
        /// Direction is stored before starting so Toggle knows which way to go next.
        /// </summary>
        public void Show(Action completedCallBack = null)
        {
            foward = true;
            StartTransit(foward, completedCallBack);
        }
        /// <summary>
        /// Reverses the last requested direction rather than reading the current visual state.
        /// </summary>
        public void Toggle()
        {
            if (foward)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }
        public void Hide()
        {
            Hide(null);
        }

        public void Hide(Action completedCallBack = null)
        {
            foward = false;
            StartTransit(foward, completedCallBack);
        }

        /// <summary>
        /// Shows, then hides once the show completes, by passing Hide as the completion callback.
        /// </summary>
        public void DoCircle()
        {
            Show(Hide);
        }
        /// <summary>
        /// Freezes at the current pose: with transiting false, FixedUpdate does nothing further and
        /// the callback is not run.
        /// </summary>
        public void Stop()
        {
            transiting = false;
        }
        /// <summary>
        /// Jumps to the end pose of the current direction; for example, after Hide it applies
        /// curve(0).
        /// </summary>
        public void Skip()
        {
            transiting = false;
            transitionExecutor.ApplyProgress(curve.Evaluate(foward ? 1 : 0));
        }

        /// <summary>
        /// Reset applies the hidden pose and ResetToShow the shown one; both check for a bound
        /// executor so they can run before setup.
        /// </summary>
        public void Reset()
        {
            transiting = false;
            if (transitionExecutor != null)
                transitionExecutor.ApplyProgress(curve.Evaluate(0));
        }

        public void ResetToShow()
        {
            transiting = false;
            if (transitionExecutor != null)
                transitionExecutor.ApplyProgress(curve.Evaluate(1));
        }

        public bool IsInTransiting()
        {
            return transiting;
        }

        /// <summary>
        /// Takes effect at the next StartTransit, which copies the duration into remainingTime.
        /// </summary>
        public void SetDuration(float value)
        {
            transitionDuration = value;
        }

        /// <summary>
        /// Only changes the stored endpoints; the new values appear on the next ApplyProgress.
        /// </summary>
        public void ModifyTransformMove(Vector3 startPos, Vector3 endPos)
        {
            if (transformMoveTransitionExecutor != null)
            {
                transformMoveTransitionExecutor.startPos = startPos;
                transformMoveTransitionExecutor.endPos = endPos;
            }
        }

        /// <summary>
        /// Copies the type, curve, duration and that type's executor settings from another handler;
        /// loop, hideOnDefault and playOnAwake stay as they were. Only the executor for the
        /// source's type is copied, so the matching executor here must already exist.
        /// </summary>
        public void ApplyProperties(UITransitionHandler source)
        {
            transitionType = source.transitionType;

            switch (source.CurrentTransitionType)
            {
                case TransitionType.AnchoredMove:
                    anchoredMoveTransitionExecutor.startPos = source.anchoredMoveTransitionExecutor.startPos;
                    anchoredMoveTransitionExecutor.endPos = source.anchoredMoveTransitionExecutor.endPos;
                    anchoredMoveTransitionExecutor.rectTransform = source.anchoredMoveTransitionExecutor.rectTransform;
                    break;
                case TransitionType.CanvasFade:
                    canvasFadeTransitionExecutor.canvasGroup = source.canvasFadeTransitionExecutor.canvasGroup;
                    canvasFadeTransitionExecutor.startAlpha = source.canvasFadeTransitionExecutor.startAlpha;
                    canvasFadeTransitionExecutor.endAlpha = source.canvasFadeTransitionExecutor.endAlpha;
                    break;

                case TransitionType.ColorFade:
                    colorFadeTransitionExecutor.graphic = source.colorFadeTransitionExecutor.graphic;
                    colorFadeTransitionExecutor.startColor = source.colorFadeTransitionExecutor.startColor;
                    colorFadeTransitionExecutor.endColor = source.colorFadeTransitionExecutor.endColor;
                    break;
                case TransitionType.GraphicFade:
                    graphicFadeTransitionExecutor.graphic = source.graphicFadeTransitionExecutor.graphic;
                    graphicFadeTransitionExecutor.startAlpha = source.graphicFadeTransitionExecutor.startAlpha;
                    graphicFadeTransitionExecutor.endAlpha = source.graphicFadeTransitionExecutor.endAlpha;
                    break;

                case TransitionType.TransformMove:
                    transformMoveTransitionExecutor.transfom = source.transformMoveTransitionExecutor.transfom;
                    transformMoveTransitionExecutor.startPos = source.transformMoveTransitionExecutor.startPos;
                    transformMoveTransitionExecutor.endPos = source.transformMoveTransitionExecutor.endPos;
                    transformMoveTransitionExecutor.affectAxis = source.transformMoveTransitionExecutor.affectAxis;
                    break;
                case TransitionType.TransformRotate:
                    transformRotateTransitionExecutor.transform = source.transformRotateTransitionExecutor.transform;
                    transformRotateTransitionExecutor.startEuler = source.transformRotateTransitionExecutor.startEuler;
                    transformRotateTransitionExecutor.endEuler = source.transformRotateTransitionExecutor.endEuler;
                    break;
                case TransitionType.TransformScale:
                    transformScaleTransitionExecutor.transfom = source.transformScaleTransitionExecutor.transfom;
                    transformScaleTransitionExecutor.startSize = source.transformScaleTransitionExecutor.startSize;
                    transformScaleTransitionExecutor.endSize = source.transformScaleTransitionExecutor.endSize;
                    break;

                case TransitionType.SpriteColorTransition:
                    spriteColorTransitionExecutor.spriteRenderer = source.spriteColorTransitionExecutor.spriteRenderer;
                    spriteColorTransitionExecutor.startColor = source.spriteColorTransitionExecutor.startColor;
                    spriteColorTransitionExecutor.endColor = source.spriteColorTransitionExecutor.endColor;
                    break;
            }
            curve = source.curve;
            transitionDuration = source.transitionDuration;

            // Rebinds only if this handler was already set up, so the new type replaces the old
            // executor; otherwise the first StartTransit does the binding.
            if (transitionExecutor != null)
            {
                SetupExecutor();
            }
        }

        /// <summary>
        /// Resets the countdown to the full duration and applies the first step at once through
        /// FixedUpdate, so the pose changes in the same frame rather than on the next physics step.
        /// </summary>
        void StartTransit(bool foward, Action completedCallBack = null)
        {
            if (transitionExecutor == null)
            {
                Awake();
            }

            this.completedCallBack = completedCallBack;
            remainingTime = transitionDuration;
            transiting = true;
            this.foward = foward;

            FixedUpdate();
        }


        void FixedUpdate()
        {
            if (transiting)
            {
                // Reaching zero snaps to the exact end pose, since the countdown rarely lands on
                // the endpoint. A duration of 0 comes straight here, which keeps the division
                // below from dividing by zero.
                if (remainingTime <= 0)
                {
                    remainingTime = 0;
                    transitionExecutor.ApplyProgress(curve.Evaluate(foward ? 1 : 0));
                    // Looping restarts in the other direction with a null callback, so any
                    // completion callback is dropped; with zero duration it only flips foward and
                    // snaps between endpoints on each step.
                    if (loop)
                    {
                        if (transitionDuration > 0)
                            StartTransit(!foward);
                        else
                            foward = !foward;
                    }
                    else
                    {
                        transiting = false;
                        if (completedCallBack != null)
                        {
                            completedCallBack();
                        }
                        completedCallBack = null;
                    }
                }
                else
                {
                    // Progress is elapsed time over duration going forward and remaining time over
                    // duration going back. With duration 1 and remainingTime 0.25, forward gives
                    // curve(0.75) and backward gives curve(0.25).
                    transitionExecutor.ApplyProgress(curve.Evaluate((foward ? (transitionDuration - remainingTime) : (remainingTime)) / transitionDuration));
                    remainingTime -= Time.fixedDeltaTime;
                }
            }
        }

        /// <summary>
        /// Values are explicit because Unity stores the enum as its number; renumbering would
        /// change what saved objects select.
        /// </summary>
        public enum TransitionType
        {
            GraphicFade = 0, CanvasFade = 1,

            TransformScale = 2,
            TransformMove = 3,
            AnchoredMove = 4,

            ColorFade = 5,
            TransformRotate = 6,
            SpriteColorTransition = 7,
        }

        /// <summary>
        /// Base for the property writers: Setup stores the owning behaviour and then runs the
        /// subtype's ExecuteSetup hook, and ApplyProgress writes the pose for a curve value.
        /// </summary>
        public abstract class TransitionExecutor
        {
            protected MonoBehaviour monoAuthority;
            public void Setup(MonoBehaviour monoAuthority)
            {
                this.monoAuthority = monoAuthority;
                ExecuteSetup();
            }
            protected abstract void ExecuteSetup();
            public abstract void ApplyProgress(float progress);
        }

        [Serializable]
        public class GraphicFadeTransitionExecutor : TransitionExecutor
        {
            [SerializeField] public float startAlpha;
            [SerializeField] public float endAlpha;
            [SerializeField] public Graphic graphic;

            CanvasRenderer canvasRenderer;

            protected override void ExecuteSetup()
            {
                // Caches the CanvasRenderer so each step does not repeat the lookup.
                canvasRenderer = graphic.GetComponent<CanvasRenderer>();
            }

            public override void ApplyProgress(float progress)
            {
                // Sets the renderer's alpha and leaves graphic.color untouched. Mathf.Lerp clamps,
                // so curve values outside 0..1 stop at startAlpha or endAlpha.
                canvasRenderer.SetAlpha(Mathf.Lerp(startAlpha, endAlpha, progress));
            }
        }

        [Serializable]
        public class CanvasFadeTransitionExecutor : TransitionExecutor
        {
            [SerializeField] public float startAlpha;
            [SerializeField] public float endAlpha;
            [SerializeField] public CanvasGroup canvasGroup;

            CanvasRenderer canvasRenderer;

            protected override void ExecuteSetup()
            {
                // Only logs the missing group; setup carries on.
                if (canvasGroup == null)
                {
                    Debug.LogError(string.Format("on {0} -> UITransitionHandler, canvasGroup is missing!", monoAuthority.gameObject.name));
                }
            }

            public override void ApplyProgress(float progress)
            {
                // Clamped like the graphic fade, unlike the LerpUnclamped executors below, which
                // allow overshoot.
                canvasGroup.alpha = Mathf.Lerp(startAlpha, endAlpha, progress);
            }

        }

        [Serializable]
        public class TransformScaleTransitionExecutor : TransitionExecutor
        {
            [SerializeField] public Vector3 startSize;
            [SerializeField] public Vector3 endSize;
            [SerializeField] public Transform transfom;
            protected override void ExecuteSetup()
            {

            }

            public override void ApplyProgress(float progress)
            {
                // LerpUnclamped lets curve values above 1 or below 0 overshoot; for example, curve
                // 1.2 from scale 0 to 1 gives 1.2.
                transfom.localScale = Vector3.LerpUnclamped(startSize, endSize, progress);
            }
        }

        [Serializable]
        public class TransformMoveTransitionExecutor : TransitionExecutor
        {
            [SerializeField] public Vector3 startPos;
            [SerializeField] public Vector3 endPos;
            [SerializeField] public Transform transfom;

            [SerializeField]
            public Vector3 affectAxis = Vector3.one;

            protected override void ExecuteSetup()
            {

            }

            public override void ApplyProgress(float progress)
            {
                Vector3 targetPos = Vector3.LerpUnclamped(startPos, endPos, progress);
                // An axis whose affectAxis component is exactly 0 keeps its current local value;
                // any other value takes the target. With affectAxis (1,0,1), only x and z move.
                transfom.localPosition =
                    new Vector3(
                    affectAxis.x == 0 ? transfom.localPosition.x : targetPos.x,
                    affectAxis.y == 0 ? transfom.localPosition.y : targetPos.y,
                    affectAxis.z == 0 ? transfom.localPosition.z : targetPos.z
                    );
            }
        }

        [Serializable]
        public class AnchoredMoveTransitionExecutor : TransitionExecutor
        {
            [SerializeField] public Vector3 startPos;
            [SerializeField] public Vector3 endPos;
            [SerializeField] public RectTransform rectTransform;

            protected override void ExecuteSetup()
            {

            }

            public override void ApplyProgress(float progress)
            {
                // The Vector3 endpoints become a Vector2 here, so their z is ignored.
                rectTransform.anchoredPosition = Vector3.LerpUnclamped(startPos, endPos, progress);
            }
        }

        [Serializable]
        public class ColorFadeTransitionExecutor : TransitionExecutor
        {
            [SerializeField] public Color startColor;
            [SerializeField] public Color endColor;
            [SerializeField] public Graphic graphic;

            protected override void ExecuteSetup()
            {

            }

            public override void ApplyProgress(float progress)
            {
                // Interpolates all four channels, alpha included.
                graphic.color = Color.LerpUnclamped(startColor, endColor, progress);
            }
        }

        [Serializable]
        public class TransformRotateTransitionExecutor : TransitionExecutor
        {
            [SerializeField] public Vector3 startEuler;
            [SerializeField] public Vector3 endEuler;
            [SerializeField] public Transform transform;

            protected override void ExecuteSetup()
            {

            }

            public override void ApplyProgress(float progress)
            {
                // Euler angles are interpolated per component, so going from 350 to 10 degrees
                // turns back through 180 instead of taking the 20-degree short way.
                transform.localEulerAngles = Vector3.LerpUnclamped(startEuler, endEuler, progress);
            }
        }
        [Serializable]
        public class SpriteColorTransitionExecutor : TransitionExecutor
        {
            [SerializeField] public Color startColor;
            [SerializeField] public Color endColor;
            [SerializeField] public SpriteRenderer spriteRenderer;

            protected override void ExecuteSetup()
            {

            }

            public override void ApplyProgress(float progress)
            {
                // Same as ColorFade, but it writes a SpriteRenderer's color.
                spriteRenderer.color = Color.LerpUnclamped(startColor, endColor, progress);
            }
        }
    }
}
