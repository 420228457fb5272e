/*
 * Drives one unit of a special fish. Move(GameObject) tweens the unit toward a target while Update
 * stretches a laser to it. A trigger contact with another unit stops the tween, swaps effects and
 * hands control back to the parent SpecialFishBehavior. PlayDeathAnimation later shows the payout
 * and sends coins to coinPos.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.MicroFish
{
	public class SpecialFishUnitBehavior : MonoBehaviour
	{
		public SpecialFishBehavior parent;
        public GameObject[] effect;
		public RectTransform laserEffect;
		public Transform targetTransform;
		public Text numberTxt;
		public Animator fishAnimation;
		public Text payoutTxt;
        public bool isMoving;
		public GameObject coin;
		public Vector3 coinPos;
		/// <summary>
		/// Guards PlayDeathAnimation so the payout and coins are shown once per unit.
		/// </summary>
		public bool isDeath;

		void Start()
		{
			payoutTxt.gameObject.SetActive(false);
		}

		void Update()
		{
			if (isMoving)
			{
				if (numberTxt != null)
				numberTxt.transform.parent.gameObject.SetActive(true);

				laserEffect.gameObject.SetActive(true);
				Vector2 direction = targetTransform.position - laserEffect.transform.position;
				// Atan2 gives the direction in degrees from the +x axis. Subtracting 90 turns the
				// laser's local up axis toward the target, so a target straight above gives 90 -
				// 90 = 0.
				laserEffect.transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(direction.y, direction.x) * 180 / Mathf.PI - 90);
				// The height is the distance divided by the vertical scale, times 70. A distance
				// of 2 at scale 1 gives 140.
				laserEffect.sizeDelta = new Vector2(laserEffect.sizeDelta.x, direction.magnitude / laserEffect.transform.localScale.y * 70);
			}
			else
			{
				if (numberTxt != null)
				numberTxt.transform.parent.gameObject.SetActive(false);

				if (laserEffect != null)
				laserEffect.gameObject.SetActive(false);
			}
		}

		public void SetParent(SpecialFishBehavior fish)
		{
			parent = fish;
		}

        public void Move(GameObject obj)
        {
            targetTransform = obj.transform;
            isMoving = true;
            LeanTween.move(gameObject, obj.transform.position, 2f);
            EnableEffect(1);
			parent.playSfx();
        }

		public void Move(Vector3 pos)
		{
			Debug.LogWarning(pos);
			LeanTween.move(gameObject, pos, 1f);
		}


        private void OnTriggerEnter2D(Collider2D other)
        {
            // Reacts only to colliders that carry another SpecialFishUnitBehavior, are not tagged
            // Fish or Wall and are not named GameArea.
            if (other.tag != "Fish" && other.tag != "Wall" && other.gameObject.name != "GameArea" && other.gameObject.GetComponent<SpecialFishUnitBehavior>() != null)
            {
                LeanTween.cancel(gameObject);
				EnableEffect(2);
				// Only a unit that is still moving reports to the parent, so a second contact does
				// not animate the fish again.
				if (parent != null && isMoving)
				{
					parent.isMoving = false;
					parent.AnimateFish();
					isMoving = false;
				}
            }
        }

		public void EnableEffect(int i)
		{
			if (i == 1)
			{
				effect[0].SetActive(true);
				effect[1].SetActive(false);
			}
			else 
			{
				effect[0].SetActive(false);
				effect[1].SetActive(true);
			}
		}

		public void SetNumber(int num)
		{
			numberTxt.text = num.ToString();
		}

		public void PlayDeathAnimation(int payOut)
		{
			if (isDeath)
				return;
			isDeath = true;
			if (fishAnimation != null)
			{
				fishAnimation.Play("death");
			}

			payoutTxt.text = payOut.ToString();
			payoutTxt.gameObject.SetActive(true);
            
			// Five coins start 0.1s apart. Each rises 1 unit over 0.3s, then flies to coinPos over
			// 0.3s, and is destroyed 1s after its rise ends.
			for(var i = 0 ; i < 5 ; i++)
			{
				GameObject c = Instantiate(coin);
				c.transform.localPosition = gameObject.transform.position;
				c.transform.parent = gameObject.transform;
				float delay = i * 0.1f;

				LeanTween.delayedCall(gameObject, delay, () => {
					LeanTween.moveY(c, gameObject.transform.position.y + 1f, 0.3f).setOnComplete(() => {
						LeanTween.move(c, coinPos, 0.3f);
						Destroy(c, 1f);
					});
				});
			}
		}
    }
}
