using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel {
	/// <summary>
	/// Adds no behaviour to ReelObjectSymbol; its Start and Update are empty.
	/// </summary>
	public class SpriteObjectSymbol : ReelObjectSymbol {

		private void Start() {

		}

		private void Update() {

		}
	}
}
