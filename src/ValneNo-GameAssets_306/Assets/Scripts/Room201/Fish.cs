/*
 * Makes a fish clickable in the bonus round. A click is ignored while the bonus manager's
 * itemPressDisable flag is set. Otherwise the fish stops its 2D physics body, reports the catch,
 * grows to 1.5 times its size over half a second, and then destroys itself.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Room201LuckyAngler
{
    public class Fish : MonoBehaviour
    {
        private SM_Room201BonusManager bonusManager;
        void Start()
        {
            bonusManager = FindObjectOfType<SM_Room201BonusManager>();
        }

        void OnMouseDown()
        {
            this.CaughtThisFish();
        }

        private void CaughtThisFish()
        {
            if (bonusManager.itemPressDisable) return;

            Rigidbody2D rigBody = this.GetComponent<Rigidbody2D>();
            rigBody.angularVelocity = 0;
            this.GetComponent<Rigidbody2D>().Sleep();

            // The catch is reported at once, before the scale tween starts, so it counts even
            // though the fish stays visible for another half second.
            bonusManager.CatchAFish();

            var scaleTo = new Vector3(this.transform.localScale.x * 1.5f, this.transform.localScale.y * 1.5f, this.transform.localScale.z * 1.5f);
            LeanTween.scale(this.gameObject, scaleTo, 0.5f).setOnComplete(() => {
                Destroy(this.gameObject);
            });
        }


    }
}
