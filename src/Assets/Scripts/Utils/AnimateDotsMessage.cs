/*
 * Animates a dots label: Start schedules Animate every 0.35 s, advancing a modulo-4 counter and
 * writing "." plus the accumulated dots to the Text.
 */
using UnityEngine;
using UnityEngine.UI;


namespace BriveMex
{
	public class AnimateDotsMessage : MonoBehaviour
	{
		[SerializeField] Text targetTextComponent;

		string defaultMessage = string.Empty;
		string connectionDots = string.Empty;
		int currentDotCounts;

		void Start()
		{
			InvokeRepeating("Animate", 0f, 0.35f);
		}

		public void UpdateDefaultMessage()
		{
			// Resetting both makes the next tick start again from one dot.
			currentDotCounts = 0;
			connectionDots = string.Empty;
		}

		void Animate()
		{
			currentDotCounts = (++currentDotCounts) % 4;

			if (currentDotCounts == 3)
			{
				connectionDots = string.Empty;
			}
			else
			{
				connectionDots += ".";
			}

			if (targetTextComponent != null)
			{
				targetTextComponent.text = "." + connectionDots;
			}
		}
	}
}
