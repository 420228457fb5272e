// Stand-in for the DragonBones plug-in's UnityUGUIDisplay: the UI display of an armature's meshes. It keeps its
// material, texture and colour; CrossFadeColor moves the colour to the target over the engine's frames. Nothing is
// drawn.
using UnityEngine;

namespace DragonBones
{
    public class UnityUGUIDisplay : MonoBehaviour
    {
        [SerializeField] Material _material;
        [SerializeField] Texture _texture;
        [SerializeField] Color _color = Color.white;
        Color fadeFrom, fadeTo;
        float fadeTime, fadeDuration;
        bool fadeAlpha, fadeUnscaled, fading;

        public Material material { get => _material; set => _material = value; }
        public Texture texture { get => _texture; set => _texture = value; }
        public Color color { get => _color; set { _color = value; fading = false; } }

        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            fadeFrom = _color; fadeTo = targetColor; fadeAlpha = useAlpha; fadeUnscaled = ignoreTimeScale;
            fadeTime = 0f; fadeDuration = duration; fading = true;
            if (duration <= 0f) Step(0f);
        }

        void Update()
        {
            if (fading) Step(fadeUnscaled ? Time.unscaledDeltaTime : Time.deltaTime);
        }

        void Step(float dt)
        {
            fadeTime += dt;
            float t = fadeDuration > 0f ? Mathf.Clamp01(fadeTime / fadeDuration) : 1f;
            Color c = Color.Lerp(fadeFrom, fadeTo, t);
            if (!fadeAlpha) c.a = fadeFrom.a;
            _color = c;
            if (t >= 1f) fading = false;
        }
    }
}
