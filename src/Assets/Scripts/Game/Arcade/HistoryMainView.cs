/*
 * Shows past round results, newest first, with one HistoryComponent row per entry. historyModel
 * keeps every entry with the newest at index 0, but only as many as there are rows are displayed.
 * At rest, rows from index 1 hold entries labelled from 1; UpdateHistory also fills row 0 with the
 * newest result, and UpdateHistoryAnimation relabels all rows starting from row 0.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

namespace Fenrivia.Arcade
{
	public class HistoryMainView : MonoBehaviour
	{
		[System.Serializable]
		public class HistoryComponent{
			public GameObject numIndexTxt;
			public GameObject winningTxt;
			public GameObject centerNumTxt;
			public GameObject[] specialTypeObj;
			public GameObject[] bonusObj;
			public GameObject bonusNumTxt;

			/// <summary>
			/// Hides every object, then shows the one for a 1-based result. A value of -1 leaves
			/// all of them hidden; any other value must be between 1 and obj.Length.
			/// </summary>
			public void EnableObj(GameObject[] obj, int result){
				for (int i = 0; i < obj.Length; i++) {
					obj [i].SetActive (false);
				}

				if (result == -1) {
					return;
				}

				obj [result - 1].SetActive (true);
			}
		}

		[Header("History Component")]
		[SerializeField] private GameObject historyObj;
		public HistoryComponent[] historyComponent;
		public List<ArcadeHistoryModel> historyModel = new List<ArcadeHistoryModel>();

		/// <summary>
		/// Rows stay hidden until data fills them.
		/// </summary>
		void Start(){
			for (int i = 0; i < historyComponent.Length; i++) {
				historyComponent [i].numIndexTxt.transform.parent.gameObject.SetActive (false);
			}
		}

		// Update
		public void UpdateHistory (ArcadeHistoryModel data) {
			GetComponent<Animator> ().Play ("Normal");

			// Row i then shows historyModel[i], so row 0 gets the new entry and each older entry
			// moves down one row.
			historyModel.Insert (0, data);

			for(int i=1; i<historyComponent.Length; i++){
				SetTextComponent(historyComponent[i].numIndexTxt, i.ToString());
			}

			for (int i = 0; i < historyModel.Count; i++) {
				if (i <= historyComponent.Length - 1) {
					//set true
					historyComponent [i].numIndexTxt.transform.parent.gameObject.SetActive (true);
					UpdateSingleHistory (historyModel [i], historyComponent [i]);
				}
			}
		}

		// Update animation
		public void UpdateHistoryAnimation(){
			GetComponent<Animator> ().Play ("Update");

			for (int i = 0; i < historyComponent.Length; i++) {
				SetTextComponent(historyComponent[i].numIndexTxt, (i+1).ToString());
			}
		}

		// Reset
		public void ResetHistory(){
			GetComponent<Animator> ().Play ("Normal");

			// Shows historyModel[0] in row 1 and onward, stopping at whichever runs out first, the
			// rows or the entries.
			for (int i = 1; i < historyComponent.Length && i - 1 < historyModel.Count; i++) {
				historyComponent[i].numIndexTxt.transform.parent.gameObject.SetActive (true);
				SetTextComponent(historyComponent[i].numIndexTxt, i.ToString());
				UpdateSingleHistory(historyModel[i-1], historyComponent[i]);
			}
		}

		// Init
		public void InitHistory(ArcadeHistoryModel[] historyData){
			// Row i+1 gets historyData[i], so historyComponent needs one more row than there are
			// entries.
			int count = 1;
			historyModel.Clear ();
			for (int i = 0; i < historyData.Length; i++) {
				historyComponent[i + count].numIndexTxt.transform.parent.gameObject.SetActive (true);
				historyModel.Add (historyData [i]);
				SetTextComponent(historyComponent[i+count].numIndexTxt, (i+1).ToString());
				UpdateSingleHistory (historyData[i], historyComponent [i + count]);
			}
		}

		// Update Single history
		private void UpdateSingleHistory(ArcadeHistoryModel historyData, HistoryComponent component){
			// Row 0 is made visible on every call.
			historyComponent [0].numIndexTxt.transform.parent.gameObject.SetActive (true);
			SetTextComponent (component.winningTxt, historyData.winner1.ToString () + "-" + historyData.winner2.ToString());
			SetTextComponent (component.centerNumTxt, historyData.winnerMultiply.ToString ());
			component.EnableObj (component.specialTypeObj, historyData.specialWin);
			component.bonusNumTxt.SetActive (false);
			component.EnableObj (component.bonusObj, -1);

			// For example, bonusType 1 with bonusNum 3 shows "3" and turns on bonusObj[0].
			if (historyData.bonusType != -1 && historyData.bonusType != 2) {//During early coding, the monkey bonus is 1, the eagle is 2
				component.bonusNumTxt.SetActive (true);
				SetTextComponent (component.bonusNumTxt, historyData.bonusNum.ToString ());
				component.EnableObj (component.bonusObj, historyData.bonusType);
			}
		}

		/// <summary>
		/// Writes to TextMeshPro text if the object has it, otherwise to legacy Text, otherwise
		/// does nothing.
		/// </summary>
		private void SetTextComponent(GameObject textObj, string text){
			if(textObj.GetComponent<TextMeshProUGUI>() != null){
				textObj.GetComponent<TextMeshProUGUI>().text = text;
			}else if(textObj.GetComponent<Text>() != null){
				textObj.GetComponent<Text>().text = text;
			}
		}
	}
}
