/*
 * Lets the player pick a target type for the lightning lock from a panel of buttons. Awake finds
 * the play area and pool, then binds the close button and each type button. While the panel is
 * shown, GetFishType runs once at once and then every second. It lights the buttons whose targets
 * are now in the play area and dims the rest. A click passes the chosen type to
 * PoolView.UpdateLightningLock and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex
{
    namespace Fish
    {
        public class Fish_LightningClickView : MonoBehaviour
        {
            [SerializeField] GameObject closeBtn;
            [SerializeField] FishType[] fishBtn;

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
                    // The type is copied into a local declared inside the loop so each lambda
                    // captures its own value rather than the shared loop variable.
                    int value = fishBtn[i].type;
                    fishBtn[i].btn.onClick.AddListener(() => {
                        SelectedValue(value);
                    });
                }
            }

            public void Show()
            {
                gameObject.SetActive(true);
                GetFishType();
                // The method is named by string, so renaming GetFishType breaks this repeat and
                // the CancelInvoke in Hide.
                InvokeRepeating("GetFishType", 1, 1);
            }

            /// <summary>
            /// Only deactivates the panel; it does not cancel the repeating refresh the way Hide
            /// does.
            /// </summary>
            void SelectedValue(int value)
            {
                pv.UpdateLightningLock(value);
                gameObject.SetActive(false);
            }

            public void Hide()
            {
                gameObject.SetActive(false);
                CancelInvoke("GetFishType");
            }

            private void Update()
            {
                
            }

            public void GetFishType()
            {
                var fishType = gameArea.GetFishType;

                bool haveNuclear = false;
                bool haveBlackHole = false;
                bool haveSuperFish = false;
                int type = 0;
                // The behavior scan does not use the key, so it repeats once per registered id,
                // and the flags stay false when the type dictionary is empty. The break leaves
                // only the inner loop.
                foreach (var key in fishType.Keys)
                {
                    foreach (var fishBehavior in gameArea.GetFishBehavior.Values)
                    {
                        // Super fish are types 201–299; when several are present, type ends as the
                        // last one seen.
                        if (fishBehavior.FishType > 200 && fishBehavior.FishType < 300)
                        {
                            haveSuperFish = true;
                            type = fishBehavior.FishType;
                        }
                        // Special-type flags come only from trigger-registered fish, while the
                        // other checks read the type dictionary, which also holds SetType
                        // registrations.
                        if (fishBehavior.fish.specialType == 7)
                        {
                            haveNuclear = true;
                        }
                        if (fishBehavior.fish.specialType == 8)
                        {
                            haveBlackHole = true;
                        }
                        if (haveNuclear && haveSuperFish && haveBlackHole)
                        {
                            break;
                        }
                    }
                }

                foreach (FishType fType in fishBtn)
                {
                    // Button 100 stands for a group and lights when any target of types 101 to 105
                    // is present.
                    if (fType.type == 100)
                    {
                        if (fishType.ContainsValue(101) || fishType.ContainsValue(102) || fishType.ContainsValue(103) || fishType.ContainsValue(104) || fishType.ContainsValue(105))
                        {
                            fType.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                        } else
                        {
                            // Lit buttons are drawn at full white and unavailable ones at grey
                            // 72,72,72.
                            fType.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                        }
                        continue;
                    }

                    if (fType.type == 300)
                    {
                        if (haveNuclear) // Nuclear
                        {
                            fType.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                        } else
                        {
                            fType.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                        }
                        continue;
                    }

                    if (fType.type == 301)
                    {
                        if (haveBlackHole)
                        {
                            fType.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                        } else
                        {
                            fType.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                        }
                        continue;
                    }

                    if (fType.type == 200)
                    {
                        if (haveSuperFish)
                        {
                            fType.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);

                            // The sprite index is the super-fish type minus 201, so type 203 shows
                            // swSprite[2]. The click handler of fishBtn[18] is then rebound so it
                            // selects that exact type instead of 200.
                            fType.btn.GetComponent<Image>().sprite = swSprite[type - 201];
                            fishBtn[18].btn.onClick.RemoveAllListeners();
                            fishBtn[18].btn.onClick.AddListener(() => {
                                SelectedValue(type);
                            });
                        }
                        else
                        {
                            fType.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                        }
                        continue;
                    }

                    // Every other button lights only when its exact type code is present.
                    if (fishType.ContainsValue(fType.type))
                    {
                        fType.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    } else
                    {
                        fType.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                    }
                }
            }

            /// <summary>
            /// Pairs a type code with its button, filled in from the inspector.
            /// </summary>
            [System.Serializable]
            public class FishType
            {
                public int type;
                public Button btn;
            }
        }
    }
}
