/*
 * Presents a picker of fish-type buttons for the lightning lock. Awake binds each button to its
 * type. Show opens the panel and refreshes the button states at once and then every second. A pick
 * passes the type to PoolView.UpdateLightningLock and hides the panel, and Hide cancels the
 * refresh. GetFishType reads the fish now in Fish_GameAreaBehavior, lights each button whose type
 * is present and dims the rest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish4 {
    public class Fish_LightningClickView : MonoBehaviour
    {
        [SerializeField]
        private GameObject closeBtn;

        /// <summary>
        /// Each entry pairs a type value with its button; the values 100, 200, 300 and 301 are
        /// matched by group checks in GetFishType rather than by an exact type.
        /// </summary>
        [SerializeField]
        private FishType[] fishBtn;

        [System.Serializable]
        public class FishType
        {
            public int type;
            public Button btn;
        }

        Fish_GameAreaBehavior gameArea;
        PoolView pv;

        public Sprite[] swSprite;

        private void Awake()
        {
            gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            pv = FindObjectOfType<PoolView>();

            closeBtn.GetComponent<Button>().onClick.AddListener(Hide);

            for (int i = 0; i < fishBtn.Length; i++)
            {
                // Copying into a local gives each lambda its own value; capturing i directly would
                // leave every closure reading the value i holds after the loop ends.
                int value = fishBtn[i].type;
                fishBtn[i].btn.onClick.AddListener(() => SelectedValue(value));
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
            GetFishType();
            // InvokeRepeating finds the method by its name string, so renaming GetFishType would
            // stop the refresh without a compile error.
            InvokeRepeating("GetFishType", 1f, 1f);
        }

        void SelectedValue(int value)
        {
            pv.UpdateLightningLock(value);
            gameObject.SetActive(false);
        }

        private void Hide()
        {
            gameObject.SetActive(false);
            CancelInvoke("GetFishType");
        }

        void Update()
        {

        }

        public void GetFishType()
        {
            Dictionary<int,int> fishdata = gameArea.GetFishType;

            bool switchOn = false;
            bool redOn = false;
            bool transformOn = false;
            int boss2Num = 0;
            // The scan sets three flags: transformOn for any fish type strictly between 200 and
            // 300, switchOn for specialType 7, and redOn for specialType 8; boss2Num keeps the
            // type of the last matching fish seen.
            foreach (int fishid in fishdata.Keys)
            {
                foreach (FishBehavior fis in gameArea.GetFishBehavior.Values)
                {
                    if (fis.FishType > 200 && fis.FishType < 300)
                    {
                        transformOn = true;
                        boss2Num = fis.FishType;
                    }
                    if (fis.fish.specialType == 7)
                    {
                        switchOn = true;
                    }
                    if (fis.fish.specialType == 8)
                    {
                        redOn = true;
                    }
                    // Once all three flags are set, further fish cannot change them, so the inner
                    // scan stops early.
                    if (switchOn && transformOn && redOn)
                    {
                        break;
                    }
                }
            }

            foreach (FishType fish in fishBtn)
            {
                // Type 100 is lit when any value from 101 through 105 is present.
                if (fish.type == 100)
                {
                    if (fishdata.ContainsValue(101) || fishdata.ContainsValue(102) || fishdata.ContainsValue(103) || fishdata.ContainsValue(104) || fishdata.ContainsValue(105))
                    {
                        fish.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    }
                    else
                    {
                        fish.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                    }
                }
                else if (fish.type == 300)
                {
                    if (switchOn)
                    {
                        fish.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    }
                    else
                    {
                        fish.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                    }
                }
                else if (fish.type == 301)
                {
                    if (redOn)
                    {
                        fish.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    }
                    else
                    {
                        fish.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                    }
                }
                else if (fish.type == 200)
                {
                    if (transformOn)
                    {
                        fish.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                        // swSprite is indexed by boss2Num minus 201, so a type of 203 selects
                        // swSprite[2].
                        fish.btn.GetComponent<Image>().sprite = swSprite[boss2Num-201];
                        // The button at index 18 is rebound so a click sends boss2Num, such as
                        // 203, rather than its configured type; removing first keeps a single
                        // listener through the once-per-second refresh.
                        fishBtn[18].btn.onClick.RemoveAllListeners();
                        
                        int value = boss2Num;
                        fishBtn[18].btn.onClick.AddListener(() => SelectedValue(value));
                    }
                    else
                    {
                        fish.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                    }
                }
                else
                {
                    

                    // Any other button is lit only when a fish with exactly its type value is
                    // present.
                    if (fishdata.ContainsValue(fish.type))
                    {
                        fish.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    }
                    else
                    {
                        fish.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                    }
                }
            }
        }
    }

}
