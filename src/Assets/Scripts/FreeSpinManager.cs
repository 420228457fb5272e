/*
 * Holds references to free-spin backgrounds and content objects. After registering with the
 * language manager in Start, it updates the free-spin title text whenever the language changes and
 * skips the update when no title is assigned.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
	{
	public class FreeSpinManager : MonoBehaviour, ILanguageManager
	{
		public GameObject fadeBackground;
        public GameObject playModeBackground;
		public GameObject freeSpinModeBackground;
		//--------------------Trigger Extra FreeSpin---------------------
		public GameObject extraFreeSpinContent;

		public GameObject textExtraFreeSpin;

		public GameObject titleFreeSpins;

		// Use this for initialization
		void Start () 
		{
			LanguageManager.Register(this);
		}

        public void ChangeLanguage(LanguageData manager)
        {
            if (titleFreeSpins != null)
            {
                titleFreeSpins.GetComponent<EasyFontTextMesh>().Text = manager.titleFreeSpins;
            }
        }
	}
}
