/*
 * Shows and hides the paytable by switching its own GameObject on and off; the exit button is
 * wired in Awake to hide it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish5
{
    public class Fish_PaytableView : MonoBehaviour
    {
        [SerializeField] GameObject exitButton;

        void Awake()
        {
            exitButton.GetComponent<Button>().onClick.AddListener(HidePaytable);
        }

        public void ShowPaytable()
        {
            this.gameObject.SetActive(true);
        }

        public void HidePaytable()
        {
            this.gameObject.SetActive(false);
        }
    }
} 
