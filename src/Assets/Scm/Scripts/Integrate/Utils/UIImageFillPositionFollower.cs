using UnityEngine;
using UnityEngine.UI;

namespace BriveMex
{
	namespace Utils
	{
		/// <summary>
    	/// Set the sibling object's X to the image's fill amount on screen .
    	/// </summary>
		public class UIImageFillPositionFollower : MonoBehaviour
		{
			[SerializeField] private Image targetImage;
			[SerializeField] private float edgeMargin = 20;
			[SerializeField] private float sizeOffset;

			private CanvasRenderer thisRenderer;

			// Use this for initialization
			void Start () 
			{
				thisRenderer = this.GetComponent<CanvasRenderer>();
			}
			
			// Update is called once per frame
			void Update () 
			{
				thisRenderer.SetAlpha(targetImage.fillAmount <= 0.01f || targetImage.fillAmount >= 0.99f ? 0.0f : 1.0f);
				transform.localPosition = new Vector2(targetImage.fillAmount * (targetImage.rectTransform.rect.width - sizeOffset) - edgeMargin , transform.localPosition.y);
			}
		}
	}
}
