/*
 * Switches the scene's background images by 1-based map id, with map 1 shown by bg[0]. The first
 * call to CheckBackground or InitBackground shows the map at once and sets isFirst. Later calls to
 * CheckBackground show a transition animation with the target sprite and start the switch music.
 * After seven seconds, changeMap hides every background, shows the chosen one and sets the
 * matching BGM track. Later calls to InitBackground only activate the target background.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.BranoNex
{
    public class Fish_BackgroundBehavior : MonoBehaviour
    {
        public GameObject[] bg;
        public GameObject[] bonusBg;
        public GameObject changeMapAnim;
        public GameObject animMap;
        public GameObject changeMapMessage;
        public GameObject firstLoading;
        public float bgTransitionTime = 0.1f;
        public bool isFirst;
        public PoolView pv;

        /// <summary>
        /// Negative ids do nothing. Ids above 100 are folded back, so 103 selects bg[2] just as 3
        /// does.
        /// </summary>
        public void CheckBackground(int i, float time)
        {
            Debug.Log("123");
            firstLoading.SetActive(false);
            if(i < 0) return;
            if(i > 100)
            {
                i-=100;
            }
            // isFirst is shared with InitBackground, so whichever of the two runs first gets the
            // immediate switch with no animation.
            if(!isFirst){
                StartCoroutine(changeMap(i, 0));
                isFirst = true;
                return;
            }
            
            StartCoroutine(changeMap(i, 7));
            animMap.GetComponent<Image>().sprite = bg[i-1].GetComponent<Image>().sprite;
            changeMapAnim.SetActive(true);
            FishMusicController music = FindObjectOfType<FishMusicController>();
            if(music != null)
            {
                StartCoroutine(music.PlaySwitchMusic());
            }
        }

        /// <summary>
        /// After waiting time seconds, leaves only bg[i-1] active and sets BGM track i-1. It then
        /// hides the transition animation and sets player shooting status back to false.
        /// </summary>
        public IEnumerator changeMap(int i, float time)
        {
            yield return new WaitForSeconds(time);
            foreach(GameObject tempBg in bg)
            {
                tempBg.SetActive(false);
            }
            bg[i-1].SetActive(true);
            FishMusicController music = FindObjectOfType<FishMusicController>();
            if(music != null)
            {
                music.SetBgm(i-1);
            }
            changeMapAnim.SetActive(false);
            pv.PlayerShootStatus(false);
        }

        public void CheckBackground(int i)
        {
            CheckBackground(i, 300);
        }

        public void ChangeBackground()
        {
        }

        /// <summary>
        /// After the first map has been shown, this activates the target background and copies its
        /// sprite into the animation image. It hides no other background and starts no transition.
        /// </summary>
        public void InitBackground(int i, float time)
        {
            firstLoading.SetActive(false);
            if(i < 0) return;
            if(i > 100)
            {
                i-=100;
            }
            if(!isFirst){
                StartCoroutine(changeMap(i, 0));
                isFirst = true;
                return;
            }
            bg[i-1].SetActive(true);
            animMap.GetComponent<Image>().sprite = bg[i-1].GetComponent<Image>().sprite;
        }
    }
}
