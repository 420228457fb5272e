/*
 * Drives one fish: the hit flash, a fast exit, and a death sequence, reporting to its
 * GroupBehavior and to the Fish_GameAreaBehavior. Death chooses the outcome by targetType. Drill,
 * laser and bomb kills upgrade the killer's gun and destroy the fish at once. Every other type
 * plays a death animation, counts up a payout label, fades out, sends five coins to the killer's
 * seat, and is destroyed after five seconds. StoreDeathInfo and SpecialDie split a death into
 * recording now and performing later. For special types of 7 and up, the matching effect object is
 * found at index specialType - 7, and type 9 is skipped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish
{
	public class FishBehavior : MonoBehaviour
	{
        /// <summary>
        /// Set in the inspector and exposed read-only through FishType.
        /// </summary>
        [SerializeField]
        private int fishType = 0;
        public int FishType { get { return fishType; } }
        public TargetObject.TargetInfo fish;

        // 用來控制閃爍效果的圖片
        SpriteRenderer[] fishImage;
        SpriteRenderer[] fishShadow;
        // 動畫控制 - 怪的 spine
        Animator[] fishAnimator;

        GroupBehavior gb;
        PoolView pv;

        // 怪的起始位置
        Vector3 startPosition;
        // 怪的結束位置
        Vector3 endPosition;

        AnimationCurve hitCurve;

        public bool isDeath { get { return _isDeath; } }
		int tweenId = -1;
		bool _isDeath;

        Fish_GameAreaBehavior gameArea;

        public GameObject[] specialEffectObj;

        /// <summary>
        /// Set by StoreDeathInfo so that SpecialDie can replay Death with the same killer and
        /// target data.
        /// </summary>
        int _playerId;
        TargetObject.TargetInfo _deathFish;

		#region -- 始化 --

		void Awake ()
		{
            // Cached once, because the death paths call RemoveType on it.
            gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            SpriteRenderer[] tempImage = GetComponentsInChildren<SpriteRenderer>();
            fishAnimator = GetComponentsInChildren<Animator>();

            // 閃爍效果的曲線
            hitCurve = new AnimationCurve();
            hitCurve.AddKey(new Keyframe(0, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(0.6f, 0.3f, 0, 0));
            hitCurve.AddKey(new Keyframe(1f, 1, 0, 0));

            // Raises LeanTween's tween capacity to 5000; every fish runs this in its Awake.
            LeanTween.init(5000);

            // 區分出影子與魚是哪些
            List<SpriteRenderer> tempImageList = new List<SpriteRenderer> ();
            List<SpriteRenderer> tempShadowList = new List<SpriteRenderer> ();
            for (int i = 0; i < tempImage.Length; i++) {
                // Shadow-tagged sprites fade to transparent black; all other sprites fade to white
                // and take the hit tint.
                if (tempImage[i].tag == "Shadow") {
                    tempShadowList.Add(tempImage[i]);
                } else {
                    tempImageList.Add (tempImage[i]);
                }
            }
            fishImage = tempImageList.ToArray ();
            fishShadow = tempShadowList.ToArray ();
        }

		public void InitFish (TargetObject.TargetInfo fishInfo, GroupBehavior gb, PoolView pv)
		{
            // 可以生成魚
			fish = fishInfo;
			this.gb = gb;
			this.pv = pv;

            // 不顯示就往上丟
            if (fish.lifePoint <= 0)
            {
                // Removal does not return here, so the special-effect setup below still runs.
                gb.RemoveFish (this);
            }

			// specialType 7 maps to effect index 0 and 8 to index 1. Type 9 never enables an
			// effect, and the array must be long enough for the computed index.
			if (fish.specialType >= 7 && specialEffectObj.Length != 0) {
                if (fish.specialType != 9 && specialEffectObj [fish.specialType - 7] != null)
                {
                    specialEffectObj[fish.specialType - 7].SetActive(true);
                }
			}
		}
		#endregion

		/// <summary>
		/// 魚快速游出畫面 
		/// </summary>
		public void SpeedUpAnimation ()
		{
            // 魚已過時不動
            _isDeath = true;

            // Unity's overloaded equality treats a destroyed object as null, which lets this check
            // stop work on a fish that is already gone.
            if (gameObject == null) {
                return;
            }

			foreach (var anim in fishAnimator) {
                if (anim != null)
                {
                    // Plays the animation at triple speed for the exit.
                    anim.speed = 3;
                }
			}

            LeanTween.cancel(tweenId);
            var collider = gameObject.GetComponentsInChildren<Collider2D> ();
            foreach (var col in collider) {
                if (gameObject != null) {
                    col.enabled = false;
                }
            }
            // Fades body and shadows out over 0.5 s, then removes the fish from its group.
            LeanTween.value(gameObject, 1f, 0f, 0.5f).setOnUpdate((float value) =>
            {
				foreach (var image in fishImage)
				{
					image.color = new Color(1, 1, 1, value);
				}
				foreach (var image in fishShadow)
				{
					image.color = new Color(0, 0, 0, value);
				}
			}).setOnComplete(() => { gb.RemoveFish(this); });
		}

        /// <summary>
        /// 先記錄魚的死亡資訊，稍後再執行死亡表演
        /// </summary>
        /// <param name="playerId">Player identifier.</param>
        /// <param name="deathFish">Death fish.</param>
        public void StoreDeathInfo(int playerId, TargetObject.TargetInfo deathFish)
        {
            // 魚死掉讓他消失
            gameArea.RemoveType(deathFish.targetId);
            // The fish leaves the game area and its group immediately, while the visual death
            // waits for SpecialDie.
            gb.RemoveFish(this);

            _isDeath = true;
            _playerId = playerId;
            _deathFish = deathFish;
        }

        public void SpecialDie() {
            Death(_playerId, _deathFish);
        }

        /// <summary>
        /// Death the specified playerId and deathFish.
        /// 當魚被打死的時候，裏面如果有下buff就要下buff
        /// 播魚死掉的動畫並砍掉碰撞體
        /// 分數放到组件裏面飘起来
        /// 魚變成死掉的圖片並逐漸透明
        /// </summary>
        /// <param name="playerId">Player identifier.</param>
        /// <param name="deathFish">Death fish.</param>
		public void Death (int playerId, TargetObject.TargetInfo deathFish)
		{
            // 魚死掉讓他消失
            gameArea.RemoveType(deathFish.targetId);
            // Set before the null check, so even an early return leaves the fish marked dead.
            _isDeath = true;
            LeanTween.cancel(tweenId);

            if (gameObject == null) {
                return;
            }

            // 砍掉碰撞體
            var collider = gameObject.GetComponentsInChildren<Collider2D> ();
            foreach (var col in collider) {
                col.enabled = false;
            }

            for (int i = 0; i < fishImage.Length; i++)
            {
                fishImage[i].color = Color.white;
            }

            // 如果有下特殊buff，在這邊顯示特效並給玩家
            if (!pv.playerDict.ContainsKey(playerId))
            {
                // 找不到玩家封包就不處理
                return;
            }
            
            // Seat ids are 1-based and the gun list is 0-based, so seat 2 uses gunList[1].
            int seatId = pv.playerDict[playerId].seatId - 1;
			// Types 6 and above are sent to the killer's gun, but only types 7 and up (except 9)
			// have an effect object to switch off.
			if (fish.specialType >= 6 && specialEffectObj.Length != 0)
            {
				pv.gunList[seatId].SendSpecialFish(fish.specialType);
                // 停掉特效
                if (specialEffectObj.Length != 0 && fish.specialType >= 7 && fish.specialType != 9 && specialEffectObj[fish.specialType - 7] != null)
                {
                    specialEffectObj[fish.specialType - 7].SetActive(false);
                }
			}

            // 特殊道具的傳入，有先後順序
            if (deathFish.targetType == (int)SpecialFishType.Drill)
            {
                pv.gunList[seatId].EquipDrill();
                if (gameObject != null)
                    Destroy(gameObject);
            }
            else if (deathFish.targetType == (int)SpecialFishType.LaserGun)
            {
                pv.gunList[seatId].EquipLaserGun();
                if (gameObject != null)
                    Destroy(gameObject);
            }
            else if (deathFish.targetType == (int)SpecialFishType.BombGun)
            {
                // Starts the bomb at the fish's world position, passing specialParam[2] as an int.
                pv.gunList[seatId].PreBombExplose(gameObject.transform.position, deathFish.specialParam[2].AsInt);
                if (gameObject != null)
                    Destroy(gameObject);

            }

            else
            {
                // The world pose is saved and restored around the reparenting and the animation
                // start, so the fish stays where it died while moving under fishHolder.
                Vector3 tempPos = gameObject.transform.position;
                Quaternion tempEuler = gameObject.transform.rotation;
                gameObject.transform.SetParent(pv.fishHolder.transform, true);
                foreach (var anim in fishAnimator) {
                    anim.Play("death");
                }
                gameObject.transform.position = tempPos;
                gameObject.transform.rotation = tempEuler;

                // 生成一個飄的分數在自己應該飄的地方
                GameObject gettingMoneyObj = GameObject.Instantiate(pv.ReturnPayoutText(seatId));
                gettingMoneyObj.transform.position = gameObject.transform.position;
                gettingMoneyObj.transform.localRotation = Quaternion.identity;
                gettingMoneyObj.transform.localScale = Vector3.one;

                UnityEngine.UI.Text p = gettingMoneyObj.GetComponentInChildren<UnityEngine.UI.Text> ();
                // 魚死掉的時候，錢數在飄
                LeanTween.value (gameObject, 0f, 1f, 1f).setOnUpdate((float t) => {
                    // Counts up over one second; with a payout of 2000, t=0.5 shows "1,000". The
                    // completion handler sets the exact final value.
                    p.text = (deathFish.payout * t).ToString("###,###,###,##0");
                }).setOnComplete(() => {
                    p.text = deathFish.payout.ToString("###,###,###,##0");
                });

                // Waits one second for the count-up, then fades the dead fish out over 0.5 s.
                LeanTween.delayedCall(gameObject, 1f, () => {
                    // 魚變成死掉的圖片並逐漸透明
                    LeanTween.value (gameObject, 1f, 0f, 0.5f).setOnUpdate ((float value) => {
                        foreach (var image in fishImage) {
                            image.color = new Color (1, 1, 1, value);
                        }
                        foreach (var image in fishShadow) {
                            image.color = new Color (0, 0, 0, value);
                        }
                    });
                });

                // 金幣往上飄後飛向玩家
                for (int i = 0; i < 5; i++) {
                    GameObject tempCoin = GameObject.Instantiate(pv.coin);
                    // The coin is still unparented here, so its local position equals the fish's
                    // world position. Assigning parent afterwards keeps that world position.
                    tempCoin.transform.localPosition = tempPos;
                    tempCoin.transform.parent = gameObject.transform;
                    float time = 0.1f * i;
                    LeanTween.delayedCall(gameObject, time, () => {
                        LeanTween.moveY(tempCoin, tempPos.y + 1f, 0.3f).setOnComplete(() => { 
                            LeanTween.move(tempCoin, pv.userList[seatId].gameObject.transform.position, 0.3f); });
                    });
                    Destroy(tempCoin, time + 0.6f );
                }

                // 先拿掉group
                gb.RemoveFish(this);
                
                // 播玩動畫後刪掉 魚&font 
                if (gameObject != null) {
                    // Five seconds leaves room for the count-up, the fade and the coin flights
                    // before the fish and its label are removed.
                    Destroy (gameObject, 5f);
                }
                if (gettingMoneyObj != null) {
    				Destroy (gettingMoneyObj, 5f);
    			}
            }
		}

		/// <summary>
		/// 只是本機的表演
		/// </summary>
		public void HitFishEffect ()
        {
            LeanTween.cancel(tweenId);
            // The flash runs for 0.7 s and restarts on every hit, because the previous flash is
            // cancelled first.
            tweenId = LeanTween.value(gameObject, 0f, 1f, 0.7f).setOnUpdate((float t) =>
            {
                float value = hitCurve.Evaluate(t);
                foreach (var sprite in fishImage) {
                    sprite.color = new Color(1, value, value, 1f);
                }
            }).id;
        }
	}
}
