/*
 * Shows a panel of fish buttons for choosing a lightning lock target. Awake wires each button to
 * pass its type to the pool view. Show refreshes the buttons at once and then every second until
 * Hide cancels it. Each refresh makes a button white when matching fish are in the game area and
 * grey otherwise.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.BranoNex{ 
	public class Fish_LightningClickView : MonoBehaviour {
		[SerializeField]
		private GameObject closeBtn;
		[SerializeField]
		private FishType[] fishBtn;

		private Fish_GameAreaBehavior gameArea;
		private PoolView pv;

		public Sprite[] swSprite;
		// Use this for initialization
		void Awake ()
		{
			gameArea = FindObjectOfType<Fish_GameAreaBehavior> ();
			pv = FindObjectOfType<PoolView> ();

			closeBtn.GetComponent<Button> ().onClick.AddListener (Hide);

			for (int i = 0; i < fishBtn.Length; i++) {
				// Copied into a local so each listener keeps its own type instead of sharing the
				// loop variable.
				int value = fishBtn [i].type;
				fishBtn [i].btn.onClick.AddListener (() => {
					SelectedValue(value);	
				});
			}
		}

		public void Show ()
		{
			gameObject.SetActive (true);
			GetFishType ();
			InvokeRepeating ("GetFishType", 1f, 1f);
		}

		private void SelectedValue (int value)
		{
			pv.UpdateLightningLock (value);
			gameObject.SetActive(false);
		}

		public void Hide ()
		{
			gameObject.SetActive(false);
			CancelInvoke ("GetFishType");
		}

		// Update is called once per frame
		void Update () {
		
		}

		public void GetFishType ()
		{
			var dic = gameArea.GetFishType;
			bool hasBonusFish = false;
			bool hasBonusFishEvent = false;
			bool hasSWFish = false;
			int swType = 0;
			// The inner scan does not use the key, so it repeats once per key, and an empty
			// dictionary sets no flags. The break leaves only the inner loop.
			foreach (var item in dic.Keys) {
				foreach (var fish in gameArea.GetFishBehavior.Values) {
					if (fish.FishType > 200 && fish.FishType < 300 ) {
						hasSWFish = true;
						// Keeps the last super-weapon type found, in the range 201 to 299.
						swType = fish.FishType;
					}
					if (fish.fish.specialType == 7) {
						hasBonusFish = true;
					}
					if (fish.fish.specialType == 8) {
						hasBonusFishEvent = true;
					}
					if (hasBonusFish && hasSWFish && hasBonusFishEvent) {
						break;
					}
				}
			}
			foreach (var item in fishBtn) {
				if (item.type == 100) {
					// Type 100 stands for any of the values 101 to 105.
					if (dic.ContainsValue (101) || dic.ContainsValue (102) || dic.ContainsValue (103) || dic.ContainsValue (104) || dic.ContainsValue (105)) {
						item.btn.GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
					} else {
						item.btn.GetComponent<Image> ().color = new Color32 (72, 72, 72, 255);
					}
				} else if (item.type == 300) {
					if (hasBonusFish) {
						item.btn.GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
					} else {
						item.btn.GetComponent<Image> ().color = new Color32 (72, 72, 72, 255);
					}
				} else if (item.type == 301) {
					if (hasBonusFishEvent) {
						item.btn.GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
					} else {
						item.btn.GetComponent<Image> ().color = new Color32 (72, 72, 72, 255);
					}
				} else if (item.type == 200) {
					if (hasSWFish) {
						item.btn.GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
						// The sprite index is offset from 201, so type 203 uses swSprite[2]. The
						// button at index 18 is then bound to select that exact type.
						item.btn.GetComponent<Image> ().sprite = swSprite [swType - 201];
						fishBtn [18].btn.onClick.RemoveAllListeners ();
						fishBtn [18].btn.onClick.AddListener (() => {
							SelectedValue (swType);	
						});
					} else {
						item.btn.GetComponent<Image> ().color = new Color32 (72, 72, 72, 255);
					}
				} else {
					if (dic.ContainsValue (item.type)) {
						item.btn.GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
					} else {
						item.btn.GetComponent<Image> ().color = new Color32 (72, 72, 72, 255);
					}
				}
			}
		}

		[Serializable]
		public class FishType{
			public int type;
			public Button btn;
		}
	}
}
