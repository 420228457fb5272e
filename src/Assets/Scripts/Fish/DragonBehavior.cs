/*
 * Drives the visuals of one dragon target: the hit flash, appear, hide and death, reporting each
 * removal to its DragonGroupBehavior. Awake sorts child sprites into body and shadow by the
 * "Shadow" tag and builds the flash curve. InitDragon stores the target and its owner and hands
 * the dragon straight back for removal when it has no life left. HideAnimation and Death both turn
 * off colliders and call gb.RemoveDragon at once. A later tween then deactivates the group object.
 * tweenId tracks only the hit-flash tween, so cancelling it stops a flash in progress without
 * affecting the fade tweens.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish
{
	public class DragonBehavior : MonoBehaviour
	{
        public TargetObject.TargetInfo fish;

        // 用來控制閃爍效果的圖片
        SpriteRenderer[] dragonImage;
        SpriteRenderer[] dragonShadow;
        // 動畫控制 - 怪的 spine
        Animator[] dragonAnimator;

        DragonGroupBehavior gb;
		PoolView pv;

        // 怪的起始位置
        Vector3 startPosition;
        // 怪的結束位置
        Vector3 endPosition;

        /// <summary>
        /// Maps flash progress to the green and blue channels. It holds 0.3 from t=0 to t=0.6, then
        /// rises to 1 at t=1, so the dragon stays red-tinted and then returns to white.
        /// </summary>
        AnimationCurve hitCurve;

        public bool isDeath { get { return _isDeath; } }
        bool _isDeath;
		/// <summary>
		/// Starts at -1 before the first flash; later it holds the id of the last flash tween.
		/// </summary>
		int tweenId = -1;

        // 龍的整張圖
        public GameObject dimBg;

		#region -- 初始化 --

		void Awake ()
		{
            SpriteRenderer[] tempImage = GetComponentsInChildren<SpriteRenderer>();
            dragonAnimator = GetComponentsInChildren<Animator>();

            // 閃爍效果的曲線
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(1f, 1, 0, 0));

            // 區分出影子與魚是哪些
            List<SpriteRenderer> tempImageList = new List<SpriteRenderer> ();
            List<SpriteRenderer> tempShadowList = new List<SpriteRenderer> ();
            for (int i = 0; i < tempImage.Length; i++) {
                // Shadow sprites fade toward transparent black, while body sprites stay white and
                // take the hit tint.
                if (tempImage[i].tag == "Shadow") {
                    tempShadowList.Add(tempImage[i]);
                } else {
                    tempImageList.Add (tempImage[i]);
                }
            }
            dragonImage = tempImageList.ToArray ();
            dragonShadow = tempShadowList.ToArray ();
        }

		/// <summary>
		/// When lifePoint is 0 or less, gb.RemoveDragon clears the group's exist flag, and
		/// SpawnDragon then stops before registering.
		/// </summary>
		public void InitDragon (TargetObject.TargetInfo fishInfo, DragonGroupBehavior gb, PoolView pv, int fishId)
		{
            // 可以生成魚
			fish = fishInfo;
			this.gb = gb;
			this.pv = pv;

            // 不顯示就往上丟
            if (fish.lifePoint <= 0)
            {
                gb.RemoveDragon (this);
            }
		}

        /// <summary>
        /// 出現動畫
        /// </summary>
		public void ShowAnimation ()
		{
            // The full-image background is hidden whenever the dragon appears.
            if (dimBg != null) {
                dimBg.SetActive(false);
            }
            _isDeath = false;
            foreach (var animator in dragonAnimator) {
                // Resets the speed to 1, because Death freezes animators at 0.
                animator.speed = 1f;
                animator.Play("appear");
            }
            foreach (var sprite in dragonImage) {
                sprite.color = new Color(1f, 1f, 1f, 1f);
            }
            var collider = gameObject.GetComponentsInChildren<Collider2D> ();
            foreach (var col in collider) {
                // Re-enables the colliders that HideAnimation or Death switched off.
                col.enabled = true;
            }
        }

		public void HideAnimation ()
		{
            _isDeath = true;
            // Stops any running flash so it cannot keep tinting the sprites while the dragon
            // leaves.
            LeanTween.cancel(tweenId);
            var collider = gameObject.GetComponentsInChildren<Collider2D> ();
            foreach (var col in collider) {
                col.enabled = false;
            }
            foreach (var animator in dragonAnimator) {
                animator.speed = 1f;
            }
            // A one-second value tween used only as a delay. When it completes, animators switch
            // to the "null" state and the group object is deactivated.
            LeanTween.value(gameObject, 0f, 1f, 1f).setOnComplete(() =>
            {
                foreach (var animator in dragonAnimator)
                {
                    animator.Play("null");
                }
                gb.DisableGameObject();
            });
            // Unregisters immediately, before the delayed deactivation runs.
            gb.RemoveDragon (this);
        }
        #endregion

        /// <summary>
        /// 龍被打死時，砍掉碰撞體並停止動畫
        /// 在各部位生成爆炸特效，顯示分數
        /// 龍逐漸透明
        /// </summary>
        /// <param name="playerId">Player identifier.</param>
        /// <param name="deathInfo">Death info.</param>
		public void Death (int playerId, TargetObject.TargetInfo deathInfo)
		{
            _isDeath = true;
            LeanTween.cancel(tweenId);

            // 砍掉碰撞體
            var collider = gameObject.GetComponentsInChildren<Collider2D>();
            foreach (var col in collider)
            {
                col.enabled = false;
            }

            // Clears any hit tint left by an interrupted flash.
            for (int i = 0; i < dragonImage.Length; i++)
            {
                dragonImage[i].color = Color.white;
            }

            foreach (var animator in dragonAnimator)
            {
                // Freezes the animation on its current frame.
                animator.speed = 0f;
            }

            // 尋找死掉的碰撞體於執行範圍之內
            GameObject go = gameObject;
            // Walks two levels: each active direct child, then each of its children, which
            // receives a coin explosion parented at its local origin.
            foreach (Transform imgParent in go.transform)
            {
                if (imgParent.gameObject.activeInHierarchy)
                {
                    foreach (Transform collision in imgParent)
                    {
                        GameObject coinExplosive = Instantiate(pv.coinExplosive);
                        coinExplosive.transform.parent = collision;
                        coinExplosive.transform.localPosition = new Vector3(0, 0, 0f);
                    }
                }
            }

            // 龍逐漸透明
            LeanTween.value(gameObject, 1f, 0f, 1f).setOnUpdate((float t) =>
            {
                foreach (var image in dragonImage)
                {
                    image.color = new Color(1f, 1f, 1f, t);
                }
                foreach (var image in dragonShadow)
                {
                    image.color = new Color(0f, 0f, 0f, t);
                }
            });
            pv.ShowDragonPayout(deathInfo.payout, playerId);
            // After two seconds, every child under the second-level transforms is destroyed, which
            // includes the explosions spawned above, and then the group object is deactivated.
            LeanTween.value(gameObject, 0f, 1f, 2f).setOnComplete(() =>
            {
                // 移除爆炸特效
                foreach (Transform imgParent in go.transform)
                {
                    if (imgParent.gameObject.activeInHierarchy)
                    {
                        foreach (Transform collision in imgParent)
                        {
                            foreach (Transform child in collision)
                            {
                                Destroy(child.gameObject);
                            }
                        }
                    }
                }
                gb.DisableGameObject();
            });
            // As in HideAnimation, the group is unregistered right away while the tweens are still
            // running.
            gb.RemoveDragon(this);
		}

		/// <summary>
		/// 只是本機的表演
		/// </summary>
		public void HitFishEffect ()
        {
            LeanTween.cancel(tweenId);
            // Runs for 0.7 s. At t=0.3 the curve gives 0.3, so the colour is (1, 0.3, 0.3), a red
            // tint; at t=1 it is white again. The id is kept so the next hit can restart the
            // flash.
            tweenId = LeanTween.value(gameObject, 0f, 1f, 0.7f).setOnUpdate((float t) =>
            {
                float value = hitCurve.Evaluate(t);
                foreach (var sprite in dragonImage) {
                    sprite.color = new Color(1, value, value, 1f);
                }
            }).id;
        }

        /// <summary>
        /// 取得打擊目標部位
        /// </summary>
        public Transform ActiveGragonPart()
        {
            // Transform.Find looks up a child named "HitTarget" and returns null when there is
            // none.
            return gameObject.transform.Find("HitTarget");
        }
	}
}
