using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /* <summar> Helper to active/deactive a group of objects<summary> */
    public class GameObjectActivationHelper : MonoBehaviour {

        #region UnityEditorSetting

        [SerializeField]
        private GameObject[] gameObjectList;

        [SerializeField]
        private ActivationProperties[] activationPropertieses;
        #endregion

        /* <summary> Execute the activation/deactivation </summary>
         * <param name="key"> Key of specific setting. </param> */
        public void ExecuteActivation(string key) {
            for(int i = 0; i < activationPropertieses.Length; i++) {
                // Every entry with a matching key is applied, not only the first. Activation runs
                // before deactivation, so an object in both lists ends inactive.
                if(activationPropertieses[i].propertiesKey == key ) {
                    GameObject[] objectsToActivate = activationPropertieses[i].objectsToActivate;
                    GameObject[] objectsToDeactivate = activationPropertieses[i].objectsToDeactivate;
                    for (int j = 0; j < objectsToActivate.Length; j++)
                    {
                        objectsToActivate[j].SetActive(true);
                    }
                    for(int j = 0; j < objectsToDeactivate.Length; j++)
                    {
                        objectsToDeactivate[j].SetActive(false);
                    }
                }
            }
        }

        /* <summary> Execute the activation/deactivation by index. Only one object will be activate. </summary>
         * <param name="index"> The index of the objrct we wnat to activate. </param> */
        public void ExecuteActivationWithIndex(int index) {
            for(int i = 0; i < gameObjectList.Length; i++) {
                // An index outside the list leaves every object inactive.
                if(i == index) {
                    gameObjectList[i].SetActive(true);
                }
                else {
                    gameObjectList[i].SetActive(false);
                }
            }
        }

        /* <summary> Execute the activation/deactivation by indexes. All matching objects will be activate.</summary>
         * <param name="indexes"> The index array </param> */
        public void ExecuteActivationWithIndexes(int[] indexes)
        {
			for (int i = 0; i < gameObjectList.Length; i++)
			{
				// Everything is switched off first, so only the listed indexes stay on. An empty
				// array leaves all inactive.
				gameObjectList[i].SetActive(false);
			}

            for (int i = 0; i < indexes.Length; i++)
            {
                int targetIndex = indexes[i];
                // Indexes at or beyond the list length are skipped.
                if(targetIndex < gameObjectList.Length)
				    gameObjectList[targetIndex].SetActive(true);
            }

        }

        [System.Serializable]
        public class ActivationProperties {
            public string propertiesKey;
            public GameObject[] objectsToActivate;
            public GameObject[] objectsToDeactivate;
        }
    }

}
