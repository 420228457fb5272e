using UnityEngine;
using UnityEngine.UI;

namespace BriveMex
{
	namespace Utils
	{
		/// <summary>
    	/// Set the current object's RectTransform OffsetMax according to the fil Amount of the image.
    	/// </summary>
		public class UIImageFillRectFollower : MonoBehaviour
		{
			[SerializeField] private Image targetImage;
			[SerializeField] private float edgeMargin = 20;
			private RectTransform thisRect;

			// Use this for initialization
			void Start () 
			{
				thisRect = this.GetComponent<RectTransform>();
			}
			
			// Update is called once per frame
			void Update () 
			{
				thisRect.offsetMax = new Vector2(targetImage.fillAmount * targetImage.rectTransform.rect.width - edgeMargin , thisRect.offsetMax.y);
			}
		}
	}
}
