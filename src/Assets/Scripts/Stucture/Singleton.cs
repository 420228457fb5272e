/*
 * A generic MonoBehaviour singleton. Instance looks up an existing T in the scene on first use, or
 * creates a new GameObject holding one. It then renames that object with a "~" prefix and keeps it
 * alive across scene loads. IsAlive and DestroySingleton check the cached instance without
 * creating one.
 */
using UnityEngine;

namespace Shell.Stucture {
	public class Singleton<T> : MonoBehaviour where T : Singleton<T> {
		private static T _instance;
		public static T Instance {
			get {
				// !_instance uses Unity's overloaded bool check, so an instance that has been
				// destroyed counts as missing and is looked up again.
				if (!_instance) {
					_instance = FindObjectOfType<T>();
					if (_instance == null) {
						_instance = new GameObject(typeof(T).Name, typeof(T)).GetComponent<T>();
					}

					_instance.gameObject.name = "~" + _instance.GetType();
					DontDestroyOnLoad(_instance.gameObject);
				}
				return _instance;
			}
		}

		public static bool IsAlive {
			get {
				return _instance != null;
			}
		}

		public static void DestroySingleton() {
			if (IsAlive) {
				Destroy(_instance.gameObject);
				Destroy(_instance);
			}
		}

		protected virtual void Awake() {
			Debug.Log("Singleton of [" + Instance.GetType() + "] is created");
		}
	}
}
