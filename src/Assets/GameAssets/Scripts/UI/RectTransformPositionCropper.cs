using UnityEngine;
using UnityEngine.UI;


// OBJECTIVE: in case we require to crop position according rect usage point of view, 
// NOTE, THE TRANSFORM THAT WILL BE CROPPED IS NOT A RECT!
// its meant to crop REACT POSITION THAT WILL BE USED, and not about effected child out!
namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class RectTransformPositionCropper : MonoBehaviour
    {
        [SerializeField]
        private RectTransform itemRT;

        [SerializeField]
        private RectTransform containerRT;

        void Awake()
        {
        }

        private void LateUpdate()
        {
            CropPos();
        }

        private void CropPos()
        {
            CropPos(transform);
        }

        private void CropPos(Transform applyTransform)
        {
            Vector2 size = new Vector2(containerRT.rect.width / 2, containerRT.rect.height / 2);
            Vector2 itemSize = new Vector2(itemRT.rect.width / 2, itemRT.rect.height / 2);

            Vector3 correction = Vector3.zero;
            Vector3 source = containerRT.InverseTransformPoint(itemRT.position);

            if (source.x - itemSize.x < -size.x)
            {
                correction = new Vector3((-(source.x - itemSize.x + size.x)), correction.y, correction.z);
            }
            else if (source.x + itemSize.x > size.x)
            {
                correction = new Vector3((-(source.x + itemSize.x - size.x)), correction.y, correction.z);
            }

            if (source.y - itemSize.y < -size.y)
            {
                correction = new Vector3(correction.x, (-(source.y - itemSize.y + size.y)), correction.z);
            }
            else if (source.y + itemSize.y > size.y)
            {
                correction = new Vector3(correction.x, (-(source.y + itemSize.y - size.y)), correction.z);
            }

            applyTransform.localPosition += correction;
        }
    }
}
