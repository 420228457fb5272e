/*
 * Extension helpers for Unity UI: copying rect and transform placement, showing or hiding
 * CanvasGroups instantly or with LeanTween, snapping ScrollRects to an edge, forcing layout
 * rebuilds, and turning textures into readable copies or Base64 JPG text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex
{
    public static class ExtensionMethod
    {
        public static void UpdateFollowRectTransform(this RectTransform _rectTrans, RectTransform _target)
        {
            // Copies pivot, size and anchored position but not anchors, so the result matches only
            // when both rects share anchor settings.
            _rectTrans.pivot = _target.pivot;
            _rectTrans.sizeDelta = _target.sizeDelta;
            _rectTrans.anchoredPosition = _target.anchoredPosition;
        }

        public static void UpdateFollowPosition(this Transform _transform, Transform _target)
        {
            _transform.position = _target.position;
            _transform.rotation = _target.rotation;
        }

        public static void EnableCanvasGroup(this CanvasGroup _rectTrans, bool _value, bool _alphaOnly = false)
        {
            // With _alphaOnly the group is shown or hidden but never takes input; otherwise
            // raycasts and interactable follow _value.
            _rectTrans.alpha = _value ? 1 : 0;
            _rectTrans.blocksRaycasts = _alphaOnly ? false : _value;
            _rectTrans.interactable = _alphaOnly ? false : _value;
        }

        public static void EnableCanvasGroupWithTransition(this CanvasGroup _rectTrans, bool _value, bool _alphaOnly = false, float _transitonDuration = 0.25f, Action _onComplete = null)
        {
            // Input flags change immediately, so a hiding group stops taking clicks while it fades
            // and shrinks.
            _rectTrans.blocksRaycasts = _alphaOnly ? false : _value;
            _rectTrans.interactable = _alphaOnly ? false : _value;

            LeanTween.alphaCanvas(_rectTrans, _value ? 1 : 0, _transitonDuration);
            // Showing scales from the current size to one with an overshoot ease; hiding shrinks
            // to zero, and _onComplete fires when the scale tween ends.
            LeanTween.scale(_rectTrans.gameObject, _value ? Vector3.one : Vector3.zero, _transitonDuration)
                .setEase(_value ? LeanTweenType.easeOutBack : LeanTweenType.easeInBack)
                .setOnComplete(_onComplete);
        }

        public static void ScrollToTop(this ScrollRect _scrollRect)
        {
            // A normalizedPosition y of 1 is the top and 0 the bottom; x of 0 is the left and 1
            // the right, and each helper sets both axes.
            _scrollRect.normalizedPosition = new Vector2(0, 1);
        }

        public static void ScrollToBottom(this ScrollRect _scrollRect)
        {
            _scrollRect.normalizedPosition = new Vector2(0, 0);
        }

        public static void ScrollToLeft(this ScrollRect _scrollRect)
        {
            _scrollRect.normalizedPosition = new Vector2(0, 0);
        }

        public static void ScrollToRight(this ScrollRect _scrollRect)
        {
            _scrollRect.normalizedPosition = new Vector2(1, 0);
        }

        public static void Refresh(this LayoutGroup _layout)
        {
            // Disabling then enabling the group makes Unity mark its layout for rebuild.
            _layout.enabled = false;
            _layout.enabled = true;
        }

		public static string ToBase64String(this Texture2D _tex)
		{
			if (_tex == null) return string.Empty;
			// EncodeToJPG needs a readable texture; a null texture gives an empty string.
			return Convert.ToBase64String(_tex.EncodeToJPG());
		}

        public static Texture2D ToReadableTexture2D(this Texture2D _tex, int _minWidth, int _minHeight)
        {
            if (_tex == null) return null;

            // Each side is the larger of the texture and the minimum, e.g. 100x300 with minimum
            // 256x256 gives 256x300; Blit stretches the source to fill it.
            int widthSize = _tex.width > _minWidth ? _tex.width : _minWidth;
            int heightSize = _tex.height > _minHeight ? _tex.height : _minHeight;

			RenderTexture copyTextureBuffer = RenderTexture.GetTemporary(widthSize,
							                                             heightSize,
							                                             0,
							                                             RenderTextureFormat.Default,
							                                             RenderTextureReadWrite.Linear);

			Graphics.Blit(_tex, copyTextureBuffer);
			RenderTexture.active = copyTextureBuffer;

			Texture2D reconstructTexture = new Texture2D(widthSize, heightSize);
			// ReadPixels reads the active render texture, set just above.
			reconstructTexture.ReadPixels(new Rect(0, 0, copyTextureBuffer.width, copyTextureBuffer.height), 0, 0);
			reconstructTexture.Apply();
			RenderTexture.ReleaseTemporary(copyTextureBuffer);

			return reconstructTexture;
		}

		public static Material[] GetMaterials(this CanvasRenderer _renderer)
		{
			Material[] mats = new Material[_renderer.materialCount];
			for (int i = 0; i < mats.Length; ++i)
			{
				mats[i] = _renderer.GetMaterial(i);
			}
			return mats;
		}
    }
}
