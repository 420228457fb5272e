/*
 * Error panel that can show a message line. Closing it plays the lobby button sound, calls
 * GameImpl.BackToOneS, switches the top view's resolution and shows the scene-change loading view.
 */
using CybeTra.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
	public class Portrait_ErrorView : MonoBehaviour
	{
		[SerializeField]
		private GameObject nettyObj;

		[SerializeField]
		private GameObject closeObj;

		[SerializeField]
		private Portrait_TopView topView;

		[SerializeField]
		private LoadingView loadingView;

		private void Awake()
		{
			closeObj.GetComponent<Button>().onClick.AddListener(CloseError);
		}

		public void Show(string netty = "")
		{
			base.gameObject.SetActive(value: true);
			// The empty default hides the message line, and any other text is shown in it.
			if (netty != "")
			{
				nettyObj.SetActive(value: true);
				nettyObj.GetComponent<Text>().text = netty;
			}
			else
			{
				nettyObj.SetActive(value: false);
			}
		}

		public void CloseError()
		{
			Object.FindObjectOfType<Baccarat_SfxController>().PlayLobbyBtn();
			Object.FindObjectOfType<GameImpl>().BackToOneS();
			topView.SwitchResolution();
			loadingView.ShowChangeScene();
		}
	}
}
