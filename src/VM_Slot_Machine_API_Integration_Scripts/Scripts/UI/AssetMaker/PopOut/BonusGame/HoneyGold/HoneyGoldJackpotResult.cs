/*
 * Shows the result slots for one winning type, m_Type. Each OnPresenting event carrying that type
 * activates the next slot in ResultObjects and toggles its sprite. OnResetManager hides every slot
 * and restores the copy of the first slot's sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.HoneyGold
{
	public class HoneyGoldJackpotResult : MonoBehaviour
	{
		[SerializeField]
		private int m_Type;
		[SerializeField]
		private int m_CurrentIndex;
		public GameObject[] ResultObjects;
		[SerializeField]
		private Sprite m_ResultCombSprite;
		public Sprite ResultCompGlowSprite;
		
		private void Awake()
		{
			Sprite defaultSprite = ResultObjects[0].GetComponent<Image>().sprite;
			// This copy shares the first slot's texture, and ChangeResultSprite compares textures
			// against it.
			m_ResultCombSprite = Sprite.Create(defaultSprite.texture, defaultSprite.rect, defaultSprite.pivot);
		}

		void Start()
		{
			// Needs the manager's Instance and its event objects to exist when Start runs.
			HoneyGoldJackpotCellManager.Instance.Events.OnPresenting.AddListener(Present);
			HoneyGoldJackpotCellManager.Instance.Events.OnResetManager.AddListener(ResetResult);
		}

		public void Present(int WinningType)
		{
			if (WinningType != m_Type)
			{
				return;
			}
			
			ChangeResultSprite(ResultObjects[m_CurrentIndex]);
			ResultObjects[m_CurrentIndex].SetActive(true);
			m_CurrentIndex++;
		}

		public void ResetResult()
		{
			foreach (GameObject ResultObj in ResultObjects)
			{
				ResultObj.SetActive(false);
				ResultObj.GetComponent<Image>().sprite = m_ResultCombSprite;
			}

			m_CurrentIndex = 0;
		}

		public void ChangeResultSprite(GameObject Obj)
		{
			Sprite sprite = Obj.GetComponent<Image>().sprite;
			// A slot whose sprite uses the copy's texture switches to ResultCompGlowSprite; any
			// other slot goes back to the copy.
			Obj.GetComponent<Image>().sprite = (m_ResultCombSprite.texture == sprite.texture) ? ResultCompGlowSprite : m_ResultCombSprite;
		}
	}
}
