/*
 * On Start, leaves its GameObject active only if the configured app key is in targetedAppKeys, and
 * deactivates it otherwise, including when the list is empty.
 */
using Shell.Data;
using UnityEngine;

namespace Shell.Utils {
	public class AppKeyDependentGameObject : MonoBehaviour {
		public AppKey[] targetedAppKeys;

		void Start() {
			bool isTargeted = false;
			for (int i = 0; i < targetedAppKeys.Length; i++) {
				if (targetedAppKeys[i] == Configuration.Instance.CurrentAppKey) {
					isTargeted = true;
					break;
				}
			}
			gameObject.SetActive(isTargeted);
		}
	}
}
