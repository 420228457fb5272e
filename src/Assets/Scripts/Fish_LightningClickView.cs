/*
 * Drives a selection panel of fish-type buttons whose choice is passed to
 * PoolView.UpdateLightningLock. Awake wires the close button and each type button. GetFishType
 * reads the game area's current fish and tints each button white when that type is present and
 * grey when it is absent. For the super-weapon slot it also rebinds one button to the super type
 * actually found. Choosing a type plays a button sound if a sound controller exists, sends the
 * type on, and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.MicroFish
{
    public class Fish_LightningClickView : MonoBehaviour
    {
        [SerializeField] private GameObject closeBtn;
        [SerializeField] private FishType[] fishBtn;
        [System.Serializable]
        public class FishType
        {
            public int type;
            public Button btn;
        }

        /// <summary>
        /// Found once in Awake; GetFishType reads the current fish from it.
        /// </summary>
        Fish_GameAreaBehavior gameArea;
        PoolView pv;

        public Sprite[] swSprite;
        public GameObject defaultSprite;
        private void Awake()
        {
            gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            pv = FindObjectOfType<PoolView>();
            closeBtn.GetComponent<Button>().onClick.AddListener(Hide);
            for (int i = 0; i < fishBtn.Length; i++)
            {
                // The type is copied into a local first so each lambda captures the value for its
                // own button.
                var fishType = fishBtn[i].type;
                fishBtn[i].btn.onClick.AddListener(() => SelectedValue(fishType));
            }
        }

        public void Show()
        {
            this.gameObject.SetActive(true);
        }

        private void SelectedValue(int value)
        {
            // Looked up on every click, and the sound is simply skipped when no controller is in
            // the scene.
            FishSfxController fishSfx = FindObjectOfType<FishSfxController>();
            if (fishSfx != null)
            {
                fishSfx.PlayButton();
            }
            pv.UpdateLightningLock(value);
            this.gameObject.SetActive(false);
        }

        private void Hide()
        {
            this.gameObject.SetActive(false);
            // Hiding also cancels any pending Invoke of GetFishType, so the tints stop refreshing
            // while the panel is closed.
            CancelInvoke("GetFishType");
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void GetFishType()
        {
            var data = gameArea.GetFishType;
            var hasShark = false;
            var hasSuperWeapon = false;
            int superType = 0;

            // The inner scan of every fish runs once per key in data. If data is empty, both flags
            // stay false even when fish exist.
            foreach (var targetId in data.Keys)
            {
                foreach (var fish in gameArea.GetFishBehavior.Values)
                {
                    // FishType values strictly between 200 and 300 count as super weapons. For
                    // example, a fish of type 205 sets superType to 205. When several match, the
                    // last one scanned wins.
                    if (fish.FishType > 200 && fish.FishType < 300)
                    {
                        hasSuperWeapon = true;
                        superType = fish.FishType;
                    }
                    if (fish.fish.specialType == 7)
                    {
                        hasShark = true;
                    }

                    if (hasShark && hasSuperWeapon)
                        break;
                }
            }

            foreach (var fish in fishBtn)
            {
                // Type 100 acts as a group button that lights when any type from 101 to 105 is
                // present.
                if (fish.type == 100)
                {
                    if (data.ContainsValue(101) ||
                        data.ContainsValue(102) ||
                        data.ContainsValue(103) ||
                        data.ContainsValue(104) ||
                        data.ContainsValue(105)
                        )
                    {
                        // Colour 255,255,255 marks a button as available and 72,72,72 marks it as
                        // unavailable; the alpha stays at 255 either way.
                        fish.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    }
                    else
                    {
                        fish.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                    }
                }
                else if (fish.type == 300)
                {
                    if (hasShark)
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
                    if (hasSuperWeapon)
                    {
                        fish.btn.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                        // The listener at index 18 is replaced rather than added to, so repeated
                        // refreshes leave one handler. That handler selects the super type found,
                        // such as 205, instead of 200.
                        fishBtn[18].btn.onClick.RemoveAllListeners();
                        fishBtn[18].btn.onClick.AddListener(() => SelectedValue(superType));
                    }
                    else
                    {
                        fish.btn.GetComponent<Image>().color = new Color32(72, 72, 72, 255);
                    }
                }
                else
                {
                    // Every other button lights only when its exact type appears among the game
                    // area's fish types.
                    if (data.ContainsValue(fish.type))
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
