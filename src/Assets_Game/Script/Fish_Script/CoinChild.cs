using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.BranoNex
{
    // A coin that pops up over a player's seat with the amount won; its look follows the win type
    // (one child object a type) and it goes away after showTime seconds.
    public class CoinChild : MonoBehaviour
    {
        [SerializeField]
        private Text amountText;
        [SerializeField]
        private GameObject[] typeObjects;
        [SerializeField]
        private float showTime = 1.5f;

        public void WinAmountAnim(double amount, int type)
        {
            if (amountText != null)
            {
                amountText.text = "+" + amount;
            }
            if (typeObjects != null)
            {
                for (int i = 0; i < typeObjects.Length; i++)
                {
                    typeObjects[i].SetActive(i == type);
                }
            }
            Destroy(gameObject, showTime);
        }
    }
}
