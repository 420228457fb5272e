/*
 * Displays a win amount. Show activates the panel and sets the text, Hide plays the Animator's
 * Hide state, and DisableObject deactivates the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish10
{
	public class SpecialWinResultPanel : MonoBehaviour
	{
        [SerializeField] private Animator animator;
		[SerializeField] private Text amountText;

		public void Show(int winAmount)
		{
			gameObject.SetActive (true);

            amountText.text = winAmount.ToString();
		}

        public void Hide()
        {
            animator.Play("Hide");
        }

		public void DisableObject(){
			gameObject.SetActive (false);
		}
	}
}
