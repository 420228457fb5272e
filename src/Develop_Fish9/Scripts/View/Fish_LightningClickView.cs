/*
 * Shows a panel of buttons for choosing a lightning lock target; clicking a button passes its type
 * code to PoolView.UpdateLightningLock and hides the panel. Show refreshes the buttons at once and
 * then every second, and Hide stops that repeat. GetFishType reads the fish currently in the game
 * area and tints each button white when a matching target is present and dark grey when none is.
 * Codes 100, 200, 300 and 301 are group buttons with their own presence rules, and code 200 also
 * swaps its sprite to the flash fish found.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish9
{
    public class Fish_LightningClickView : MonoBehaviour
    {
        [SerializeField] GameObject closeBtn;
        [SerializeField] FishType[] fishBtn;

        private Fish_GameAreaBehavior gameArea;
        private PoolView pv;
        public Sprite[] swSprite;

        private void Awake()
        {
            gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            pv = FindObjectOfType<PoolView>();
            // The close button only hides; it does not select a value.
            closeBtn.GetComponent<Button>().onClick.AddListener(Hide);

            for (int i = 0; i < fishBtn.Length; i++)
            {
                // Copied into a local so each listener captures its own button's code instead of
                // the shared loop index.
                int btnValue = fishBtn[i].type;
                fishBtn[i].btn.onClick.AddListener(() => { SelectedValue(btnValue); });
            }
        }

        public void Show()
        {
            this.gameObject.SetActive(true);
            GetFishType();
            InvokeRepeating("GetFishType", 1f, 1f);
        }

        void SelectedValue(int value)
        {
            pv.UpdateLightningLock(value);
            this.gameObject.SetActive(false);
        }

        public void Hide()
        {
            this.gameObject.SetActive(false);
            CancelInvoke("GetFishType");
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void GetFishType() {
            // Only the dictionary's values are compared with button codes; its keys just drive the
            // loop below.
            Dictionary<int, int> fishTypeList = gameArea.GetFishType;

            bool haveWheelAvailable = false;
            bool haveWheel2Available = false;
            bool haveFlashFishAvailable = false;
            int FlashFishType = 0;

            // currentTarget is unused, so the same scan repeats once per key; an empty dictionary
            // means no scan and all three flags stay false.
            foreach (int currentTarget in fishTypeList.Keys)
            {
                foreach (FishBehavior fb in gameArea.GetFishBehavior.Values)
                {
                    // Flash fish have types 201 to 299; if several exist, FlashFishType keeps the
                    // last one seen.
                    if (fb.FishType > 200 && fb.FishType < 300)
                    {
                        haveFlashFishAvailable = true;
                        FlashFishType = fb.FishType;
                    }

                    if (fb.fish.specialType == 7)
                    {
                        haveWheelAvailable = true;
                    }

                    if (fb.fish.specialType == 8)
                    {
                        haveWheel2Available = true;
                    }

                    // This break leaves only the inner loop; the outer loop still runs for every
                    // remaining key.
                    if (haveWheelAvailable && haveFlashFishAvailable && haveWheel2Available) { break; }
                }
            }

            foreach (FishType ft in fishBtn)
            {
                if (ft.type == 100)
                {
                    // The 100 button stands for a group and lights when any fish type from 101 to
                    // 105 is present.
                    if (fishTypeList.ContainsValue(101) || fishTypeList.ContainsValue(102) || fishTypeList.ContainsValue(103) || fishTypeList.ContainsValue(104) || fishTypeList.ContainsValue(105))
                    {
                        ft.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    }
                    else
                    {
                        ft.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                    }
                }
                else if (ft.type == 300)
                {
                    if (haveWheelAvailable)
                    {
                        ft.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    }
                    else
                    {
                        ft.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                    }
                }
                else if (ft.type == 301)
                {
                    if (haveWheel2Available)
                    {
                        ft.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    }
                    else
                    {
                        ft.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                    }
                }
                else if (ft.type == 200)
                {
                    if (haveFlashFishAvailable)
                    {
                        ft.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                        // Type 203 selects swSprite[2], so swSprite must cover every flash type
                        // that can appear.
                        ft.btn.GetComponent<Image>().sprite = swSprite[FlashFishType - 201];
                        // The button at index 18 has all its listeners replaced on each refresh
                        // while a flash fish exists, so a click sends the actual flash type, such
                        // as 203, instead of the code set in Awake.
                        fishBtn[18].btn.onClick.RemoveAllListeners();
                        fishBtn[18].btn.onClick.AddListener(() => { SelectedValue(FlashFishType); });
                    }
                    else
                    {
                        ft.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                    }
                }
                else
                {
                    // Other buttons light only when some fish's type value equals the button's
                    // code exactly.
                    if (fishTypeList.ContainsValue(ft.type))
                    {
                        ft.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    }
                    else
                    {
                        ft.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                    }
                }
            }
        }

        /// <summary>
        /// Serializable so the code and Button pairs can be set in the inspector.
        /// </summary>
        [System.Serializable]
        public class FishType
        {
            public int type;
            public Button btn;
        }
    }
} 
