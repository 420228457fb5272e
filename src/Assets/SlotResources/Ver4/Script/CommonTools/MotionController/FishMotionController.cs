/*
 * Each frame, checks for every transform in motionTransforms whether its local position lies
 * inside frameRect's rect.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Motion
{
    public class FishMotionController : MonoBehaviour
    {
        [SerializeField] private RectTransform frameRect;
        [SerializeField] private RectTransform[] motionTransforms;
        [SerializeField] private float yAreaSpawnRatio = 0.6f;
        [SerializeField] private float xAreaSpawnRatio = 0.5f;
        [SerializeField] private float movementSpeed = 20.0f;
        [SerializeField] private float maxTiltAngle = 10.0f;
        [SerializeField] private float minChangeTiltInterval = 4.0f;
        [SerializeField] private float maxChangeTiltInterval = 7.0f;

        // Update is called once per frame
        void Update()
        {
            for (var i = 0; i < motionTransforms.Length; i++)
            {
                var targetTransform = motionTransforms[i];
                // Rect.Contains with a Vector3 compares only x and y against the rect; the z of
                // the position plays no part.
                var isInFrameArea = frameRect.rect.Contains(targetTransform.localPosition);
            }
        }

        private void ReSpawnTransform(RectTransform targetTransform)
        {
            
        }
    }
}
