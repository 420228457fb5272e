/*
 * Leave-confirmation dialog. Confirm shows the loading view, asks Baccarat_DataManager to leave
 * the table and loads the lobby scene. Cancel only hides the dialog.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace CybeTra.Game
{
	public class Portrait_LeaveView : MonoBehaviour
	{
		[SerializeField]
		private GameObject confirmButton;

		[SerializeField]
		private GameObject cancelButton;

		[SerializeField]
		private LoadingView loadingView;

		private void Awake()
		{
			confirmButton.GetComponent<Button>().onClick.AddListener(QuitSelected);
			cancelButton.GetComponent<Button>().onClick.AddListener(CancelSelected);
		}

		public void Show()
		{
			base.gameObject.SetActive(true);
		}

		public void QuitSelected()
		{
			// The loading view is shown before the leave request and scene load, so it covers the
			// switch.
			loadingView.ShowChangeScene();
			Object.FindObjectOfType<Baccarat_DataManager>().OnRequestLeaveTable();
			SceneManager.LoadScene("SM_TB_Baccarat_Lobby");
		}

		public void CancelSelected()
		{
			base.gameObject.SetActive(false);
		}
	}
}
