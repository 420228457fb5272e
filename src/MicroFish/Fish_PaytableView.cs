/*
 * Pages through a paytable of content panels with next, previous and dot buttons, each press
 * playing a button sound when a FishSfxController exists in the scene. Every navigation path ends
 * in UpdatePage, which clamps the page and shows only that page's panel and lit dot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.MicroFish{
    public class Fish_PaytableView : MonoBehaviour{
        [SerializeField] private GameObject[] content;
        [SerializeField] private GameObject nextButton;
        [SerializeField] private GameObject prevButton;
        [SerializeField] private GameObject exitButton;
        [SerializeField] private GameObject[] dotObj;
        [SerializeField] private Sprite dotOn;
        [SerializeField] private Sprite dotOff;
        private int page;
        private void Awake(){
            // UpdatePage clamps this starting page, so with fewer than four panels it becomes the
            // last one; ShowPaytable later resets to the first page.
            page = 3;
            UpdatePage();
            for (int i = 0; i < dotObj.Length; i++){
                // The loop variable is copied so each dot's listener captures its own index rather
                // than the final value of i.
                int j = i;
                dotObj[i].GetComponent<Button>().onClick.AddListener(() => SpecificPage(j));
            }
        }
        public void SpecificPage(int i) {
            page = i;
            UpdatePage();
        }
        public void ShowPaytable(){
            FishSfxController fsc = FindObjectOfType<FishSfxController>();
            if(fsc != null){
                fsc.PlayButton();
            }
            gameObject.SetActive(true);
            page = 0;
            UpdatePage();
        }
        public void HidePaytable(){
            FishSfxController fsc = FindObjectOfType<FishSfxController>();
            if(fsc != null){
                fsc.PlayButton();
            }
            gameObject.SetActive(false);
        }
        public void NextContent(){
            FishSfxController fsc = FindObjectOfType<FishSfxController>();
            if(fsc != null){
                fsc.PlayButton();
            }
            page++;
            UpdatePage();
        }
        public void PrevContent(){
            FishSfxController fsc = FindObjectOfType<FishSfxController>();
            if(fsc != null){
                fsc.PlayButton();
            }
            page--;
            UpdatePage();
        }
        public void UpdatePage(){
            nextButton.SetActive(true);
            prevButton.SetActive(true);
            // Clamping keeps page in range after repeated next or previous presses; with a single
            // panel both arrows end up hidden.
            if(page >= content.Length - 1){
                page = content.Length - 1;
                nextButton.SetActive(false);
            }
            if(page <= 0){
                prevButton.SetActive(false);
                page = 0;
            }
            // dotObj needs at least as many entries as content, since the same index selects both
            // the panel and its dot.
            for (int i = 0; i < content.Length; i++){
                content[i].SetActive(false);
                dotObj[i].GetComponent<Image>().sprite = dotOff;
            }
            dotObj[page].GetComponent<Image>().sprite = dotOn;
            content[page].SetActive(true);
        }
    }
}
