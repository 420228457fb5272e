/*
 * Runs one seat's cannon in a multi-seat fish-shooting scene. For the local player's seat, Update
 * reads keyboard, mouse and auto-fire input and turns it into GunShoot requests passed to pv;
 * PressFireButton then spawns the bullet or starts the lock-on, drill, laser or bomb effect for
 * the received shot. Seats set up with the second Init overload read no input and replay their
 * shots through ThisGunFireBullet and OtherPlayerLightning. thisGunType picks the behaviour: types
 * below 3 fire bullets, 3 locks onto a fish, 4 and 5 arm the drill and laser, 6 is the bomb and 9
 * the free weapon. The flags _isControlLocked, _isBetLocked and shootLocked gate input during
 * special sequences until UnlockGun, ResetGunAfterSpecial or a LeanTween timer clears them, and
 * RequestFire stops firing while bulletList holds 20 bullets.
 */
using MinoDex.BranoNex;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MinoDex.BranoNex
{
    /// <summary>
    /// Fields are wired in the Inspector, and several arrays are read by fixed positions:
    /// gunType[0..2] for types 1–3, [3] for the drill, [4] for the laser and [5] for the free
    /// weapon, so their order in the scene must match.
    /// </summary>
    public class GunView : MonoBehaviour
    {
        [Space(10)]
        [SerializeField] GameObject canvas;

        [SerializeField] Text betText;

        [SerializeField] Button minusBetButton;

        [SerializeField] Button plusBetButton;

        /// <summary>
        /// Init adds RequestFireSuperWeapon as the click handler of every shot button. The buttons
        /// are shown only while a type above 3 is equipped on the local seat.
        /// </summary>
        [SerializeField] Button[] shotButton;

        [Space(10)]
        [SerializeField] GameObject[] bulletPrefs;

        [Space(10)]
        [SerializeField] GameObject[] gunType;

        [Space(10)]
        [SerializeField] GameObject[] gunSprite;

        /// <summary>
        /// Init registers ChangeWeapon on this object's Button, so clicking the weapon base
        /// switches guns.
        /// </summary>
        [SerializeField] GameObject weaponBase;

        [SerializeField] Fish_LightningEffect lightningBase;

        [SerializeField] Fish_DrillEffect drillBase;

        [SerializeField] Fish_LaserEffect laserBase;

        /// <summary>
        /// The gunType entry currently shown. Its up vector gives the direction of locally fired
        /// bullets in PressFireButton.
        /// </summary>
        GameObject currentGunType;

        [SerializeField] Transform launcher;

        /// <summary>
        /// Stays -1 until Init runs, and Remove sets it to 0. It indexes pv.userDict for the
        /// balance checks in RequestFire and LightningShoot.
        /// </summary>
        int _gunSeatNum = -1;
        /// <summary>
        /// Only the first Init overload sets this to true. It decides whether Update reads input at
        /// all.
        /// </summary>
        bool _myOwnGun = false;
        public int gunSeatNum
        {
            get { return _gunSeatNum; }
        }
        public bool myOwnGun
        {
            get { return _myOwnGun; }
        }

        /// <summary>
        /// Bounds of the last reported rotation. UpdateOwnGunMove sends both values and then makes
        /// the end the new start.
        /// </summary>
        float startingAngle, endingAngle;

        /// <summary>
        /// Holds the live bullets from this gun. RequestFire refuses to fire at 20 entries, so each
        /// bullet has to leave through DisposeBullet or the cap never frees a slot.
        /// </summary>
        public List<Fish_BulletBehavior> bulletList = new List<Fish_BulletBehavior>();

        int thisGunType = 1;

        /// <summary>
        /// Keyed by GunInfo.type. The indexer throws KeyNotFoundException when the seat's gun type
        /// has no entry, and so does type 1 for the free weapon.
        /// </summary>
        Dictionary<int, GunInfo> gunInfoDict;
        SeatInfo thisSeatInfo;

        PoolView pv;

        [SerializeField] Fish_LightningClickView lcv;

        float curPosition = 0;
        /// <summary>
        /// Seconds since the last sent shot. Update adds Time.deltaTime each frame, and RequestFire
        /// and LightningShoot fire only once it reaches bulletShootInterval, then set it back to 0.
        /// Example: an interval of 0.25 at 60 fps lets a shot through about every 15 frames.
        /// </summary>
        float curShootInterval = 0;
        float curMoveRate = 0;
        float bulletShootInterval = 0;

        /// <summary>
        /// Target icons for the lock-on gun. UpdateSelectedFishType shows the entry whose type
        /// matches, and the last entry also serves as the icon for the whole 100–199 range.
        /// </summary>
        [SerializeField] FishType[] gun03SelectedObj;

        /// <summary>
        /// Multiplies the angles and directions used for other seats. The shown code only ever sets
        /// it to 1.
        /// </summary>
        int flipValue = 1;

        Vector2 vectorToTouch;
        float shootAngle;

        bool isAutoShoot;

        bool _isControlLocked;
        public bool isControlLocked
        {
            get { return _isControlLocked; }
        }

        bool _isBetLocked;
        public bool isBetLocked
        {
            get { return _isBetLocked; }
        }

        /// <summary>
        /// Degrees per second for keyboard rotation, because Update scales it by Time.deltaTime. At
        /// 0.5, holding a key for one full second turns the gun half a degree.
        /// </summary>
        public float gunRotateSpeed = 0.5f;

        /// <summary>
        /// While drillC or laserC is set, that weapon is armed and its count falls from 30. When
        /// the count reaches 0, Update fires the weapon on its own.
        /// </summary>
        bool drillC = false;
        bool laserC = false;
        float drillCount = 30;
        float laserCount = 30;

        /// <summary>
        /// A fish type code for lock-on, not an instance id, with -1 meaning none. Values 100–199
        /// and the codes 300 and 301 are group selections that GetFishType resolves again every
        /// frame.
        /// </summary>
        int selectedFish = -1;

        public Fish_GameAreaBehavior gameArea;

        public GameObject lightingPos;
        public GameObject votexPos;

        int tweenGunId;

        void Awake()
        {
        }

        /// <summary>
        /// Id of the latest shot spawned here. Lock-on hits sent through HitUnit reuse it.
        /// </summary>
        long bulletShotId;

        /// <summary>
        /// Either Init sets this for seats with an id above 2. It negates bullet directions and
        /// turns the lightning beam by 180 degrees.
        /// </summary>
        bool flipC = false;

        public GameObject boomEffect;
        public GameObject boomWin;
        public Text boomWinText;
        public double boomWinAmt;

        /// <summary>
        /// Adds to a running bomb-win total, shows it with group separators (1234567 reads
        /// "1,234,567", 0 reads "0"), and hides and zeroes it after 4 seconds. Each call schedules
        /// its own timer, and the first timer to expire clears the whole total: wins of 500 at 0 s
        /// and 300 at 2 s show 800 until the panel hides at 4 s.
        /// </summary>
        public void AddBoomWin(double total)
        {
            boomWinAmt += total;
            boomWinText.text = boomWinAmt.ToString("###,###,###,##0");
            boomWin.SetActive(true);
            LeanTween.delayedCall(boomWin, 4, () =>
            {
                boomWin.SetActive(false);
                boomWinAmt = 0;
            });
        }
        /// <summary>
        /// Runs every frame. It advances the fire timer and lets a click pick a lock-on target.
        /// Unless shootLocked is set, it then either handles the local player's input and the drill
        /// and laser countdowns, or runs the remote lightning loop for other seats. With
        /// shootLocked set, the only work left is cancelling the beam of a type-3 gun.
        /// </summary>
        void Update()
        {
            curShootInterval += Time.deltaTime;
            if (_myOwnGun)
            {
                // Only the lock-on gun (type 3) treats a fresh left click as picking a target.
                // RaycastAll returns every collider along the ray and the loop does not stop
                // early, so when fish overlap, the last FishBehavior hit becomes the selection.
                if (Input.GetMouseButtonDown(0) && thisGunType == 3)
                {

                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit2D[] hits = Physics2D.RaycastAll(ray.origin, ray.direction, 10000);
                    foreach (RaycastHit2D hit in hits)
                    {
                        if (hit.collider != null)
                        {
                            if (hit.collider.tag == "Fish")
                            {
                                if (hit.collider.gameObject.GetComponent<FishBehavior>() != null)
                                {
                                    // Every typed selection is cleared first, so LightningShoot
                                    // sees only the clicked fish.
                                    ResetAllSelected();
                                    currentSelectedFish = hit.collider.gameObject.GetComponent<FishBehavior>();
                                    UpdateClickSelectedFishType(currentSelectedFish.FishType, currentSelectedFish.fish.targetId);
                                }
                            }
                        }
                    }
                }
            }

            if (!shootLocked)
            {
                if (_myOwnGun)
                {
                    // Resolved again every frame, so group selections follow fish as they enter or
                    // leave the area.
                    GetFishType();

                    // The control lock blocks rotation, weapon switching and firing, but the drill
                    // and laser countdowns further down still run.
                    if (!_isControlLocked)
                    {
                        if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
                        {
                            // The rotation keys move only types below 3; the lightning gun aims
                            // itself at its target.
                            if (thisGunType < 3)
                            {
                                float angle = transform.localEulerAngles.z;
                                // localEulerAngles.z comes back in the 0–360 range, so values from
                                // 260 up stand for the negative side. Example: at 45 the gun keeps
                                // turning, at 95 it stops, and at 300 it keeps turning back toward
                                // 0.
                                if (angle < 90 || (angle < 360 && angle >= 260))
                                {
                                    angle += Time.deltaTime * gunRotateSpeed;
                                    transform.localEulerAngles = new Vector3(0, 0, angle);
                                }
                            }
                        }
                        else if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
                        {
                            if (thisGunType < 3)
                            {
                                float angle = transform.localEulerAngles.z;
                                // Mirror check for turning right: the angle may fall while it is
                                // below 100 or at 270 and above, so the gun stops just under 270,
                                // that is -90. Example: at 280 it keeps turning, at 269.9 it
                                // stops.
                                if (angle < 100 || (angle < 360 && angle >= 270))
                                {
                                    angle -= Time.deltaTime * gunRotateSpeed;
                                    transform.localEulerAngles = new Vector3(0, 0, angle);
                                }
                            }
                        }

                        // The flag is cleared each frame and guards only the two checks below. If
                        // Up and Down are pressed in the same frame, ChangeWeapon runs once, not
                        // twice.
                        _isChangeWeapon = false;
                        if (!_isChangeWeapon)
                        {
                            if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))
                            {
                                ChangeWeapon();
                                _isChangeWeapon = true;
                            }
                        }

                        if (!_isChangeWeapon)
                        {
                            if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S))
                            {
                                ChangeWeapon();
                                _isChangeWeapon = true;
                            }
                        }

                        // Holding Space fires manually while auto-fire is off. Each gun kind goes
                        // to its own handler, and an armed drill or laser fires at once and
                        // restarts its 30 s countdown.
                        if (Input.GetKey(KeyCode.Space) && !isAutoShoot)
                        {
                            if (thisGunType < 3)
                            {
                                RequestFire();
                            }

                            if (thisGunType == 3)
                            {
                                LightningShoot();
                            }

                            if (laserC)
                            {
                                CancelLightningShoot();
                                laserC = false;
                                laserCount = 30;
                                RequestFireSuperWeapon();
                            }

                            if (drillC)
                            {
                                CancelLightningShoot();
                                drillC = false;
                                drillCount = 30;
                                RequestFireSuperWeapon();
                            }
                        }
                        else if (Input.GetMouseButton(0))
                        {
                            // Mouse firing is skipped while a UI element holds the selection, so a
                            // click on a button does not also shoot; in that case the beam is
                            // switched off instead.
                            if (EventSystem.current.currentSelectedGameObject == null)
                            {
                                if (thisGunType < 3)
                                {
                                    // Turns the gun toward the cursor before the request, so the
                                    // GunShoot carries the new angle.
                                    ProcessTouchInput(Camera.main.ScreenPointToRay(Input.mousePosition).origin);
                                    RequestFire();
                                }

                                if (thisGunType == 3)
                                {
                                    GetFishType();
                                    LightningShoot();
                                }
                            }
                            else
                            {
                                CancelLightningShoot();
                            }
                        }
                        else if (thisGunType == 3)
                        {
                            if (isAutoShoot)
                            {
                                GetFishType();
                                LightningShoot();
                            }
                            else
                            {
                                CancelLightningShoot();
                            }
                        }

                        // Auto-fire calls RequestFire every frame, and the interval, balance and
                        // bullet cap decide whether a shot goes out.
                        if (isAutoShoot &&
                            thisGunType < 3)
                        {
                            RequestFire();
                        }

                        // Type 9 requests a shot every frame while control is unlocked, with no
                        // input or auto-fire needed.
                        if (thisGunType == 9)
                        {
                            RequestFire();
                        }
                    }

                    // These countdowns sit outside the control-lock check, so an armed weapon
                    // keeps counting while locked; each frame takes off Time.fixedDeltaTime. At 0
                    // the count goes back to 30 and RequestFireSuperWeapon is called, which does
                    // nothing while control is still locked.
                    if (laserC)
                    {
                        CancelLightningShoot();
                        laserCount -= Time.fixedDeltaTime;

                        if (laserCount <= 0)
                        {
                            laserC = false;
                            laserCount = 30;
                            RequestFireSuperWeapon();
                        }
                    }
                    if (drillC)
                    {
                        CancelLightningShoot();
                        drillCount -= Time.fixedDeltaTime;
                        if (drillCount <= 0)
                        {
                            drillC = false;
                            drillCount = 30;
                            RequestFireSuperWeapon();
                        }
                    }
                }
                else if (otherFishC)
                {
                    loopTime -= Time.deltaTime;
                    if (loopTime > 0)
                    {
                        OtherPlayerLoopLightning();
                    }
                    else
                    {
                        otherFishC = false;
                        OtherPlayerStopLightning();
                    }
                }
            }
            else if (thisGunType == 3)
            {
                CancelLightningShoot();
            }
        }

        /// <summary>
        /// Puts the seat into a blank state: it clears the bet and auto-fire, disables the bet
        /// buttons, zeroes the world rotation, clears all three locks and hides every gun model.
        /// Listeners, bullets and seat data are left alone; Remove handles those.
        /// </summary>
        public void ResetGun()
        {
            betText.text = "";
            betValue = 0;
            isAutoShoot = false;
            SetButtonActivate(false);
            gameObject.transform.rotation = Quaternion.identity;

            UnlockGun();

            foreach (GameObject go in gunType)
            {
                go.SetActive(false);
            }
        }

        /// <summary>
        /// Sets up the local player's seat. Listeners are added to the bet and shot buttons here
        /// and removed only in Remove, so calling Init twice without Remove in between makes each
        /// click act twice.
        /// </summary>
        public void Init(List<GunInfo> gunInfoList, PoolView poolView, SeatInfo seatInfo)
        {
            ResetGun();
            thisSeatInfo = seatInfo;
            pv = poolView;

            bulletList = new List<Fish_BulletBehavior>();
            gunInfoDict = new Dictionary<int, GunInfo>();

            minusBetButton.onClick.AddListener(DecreaseBet);
            plusBetButton.onClick.AddListener(IncreaseBet);
            foreach (Button eachShotButton in shotButton)
            {
                eachShotButton.onClick.AddListener(RequestFireSuperWeapon);
                eachShotButton.gameObject.SetActive(false);
            }

            for (int i = 0; i < gunInfoList.Count; i++)
            {
                // Dictionary.Add throws ArgumentException when two GunInfo entries share a type.
                gunInfoDict.Add(gunInfoList[i].type, gunInfoList[i]);
            }
            curPosition = 0;
            curShootInterval = 0;
            curMoveRate = 0;
            startingAngle = transform.localEulerAngles.z;
            endingAngle = startingAngle;

            _gunSeatNum = thisSeatInfo.seatId;
            _myOwnGun = true;
            thisGunType = thisSeatInfo.gunType;
            transform.localEulerAngles = new Vector3(0, 0, curPosition);

            foreach (GameObject go in gunType)
            {
                go.SetActive(false);
            }
            // Types 1–3 show gunType[type - 1] (type 2 shows gunType[1]) and take their fire
            // interval from gunInfoDict.
            if (thisGunType < 4 && thisGunType >= 0)
            {
                bulletShootInterval = gunInfoDict[thisGunType].shootingInterval;
                LeanTween.cancel(tweenGunId);
                currentGunType = gunType[thisGunType - 1];
                currentGunType.SetActive(true);
            }
            else
            {
                // Types 4 and 5 arm the drill or laser, and the equip call locks both control and
                // bet. The control lock is cleared again below while the bet lock stays on, and
                // the shot buttons are shown.
                if (thisGunType == 4)
                {
                    EquipDrill();
                }
                else if (thisGunType == 5)
                {
                    EquipLaserGun();
                }

                foreach (Button eachShotButton in shotButton)
                {
                    eachShotButton.gameObject.SetActive(true);
                }

                _isControlLocked = false;
            }
            // panel may be unset. When it is present, its lock icon is on only for the lock-on
            // gun, and auto-fire shows as off, matching ResetGun clearing isAutoShoot.
            if (panel != null)
            {
                if (thisGunType == 3)
                {
                    panel.UpdateLockImage(true);
                }
                else
                {
                    panel.UpdateLockImage(false);
                }
                panel.UpdateAutoImage(false);
            }
            SetButtonActivate(true);
            canvas.SetActive(true);
            gameObject.SetActive(true);

            // Removing the listener before adding it keeps exactly one ChangeWeapon listener
            // however often Init runs.
            weaponBase.GetComponent<Button>().onClick.RemoveListener(ChangeWeapon);
            weaponBase.GetComponent<Button>().onClick.AddListener(ChangeWeapon);

            // previosBetValue must print as a whole number, or int.Parse throws FormatException.
            UpdateBetAmount(int.Parse(seatInfo.previosBetValue.ToString()));
            // Seats with an id above 2 are flipped. Only Remove clears flipC again.
            if (seatInfo.seatId > 2)
            {
                flipC = true;
            }
        }

        bool _isChangeWeapon = false;

        /// <summary>
        /// Ignored while the bet is locked and for other seats. From type 1 it calls
        /// pv.PlayerChangeWeapon twice; from any other type it calls it once.
        /// </summary>
        public void ChangeWeapon()
        {

            if (_isBetLocked)
            {
                return;
            }
            if (!_myOwnGun)
            {
                return;
            }
            if (thisGunType == 1)
            {
                pv.PlayerChangeWeapon();
                pv.PlayerChangeWeapon();
            }
            else
            {
                pv.PlayerChangeWeapon();
            }
        }

        /// <summary>
        /// Undoes Init. It destroys every live bullet object, replaces both collections,
        /// unregisters the listeners Init added, hides the seat and its guns and clears flipC.
        /// Afterwards _myOwnGun is false, so Update stops reading input.
        /// </summary>
        public void Remove()
        {
            ResetGun();
            foreach (Fish_BulletBehavior bulletBehavior in bulletList)
            {
                if (bulletBehavior != null)
                {
                    Destroy(bulletBehavior.gameObject);
                }
            }
            bulletList = new List<Fish_BulletBehavior>();
            gunInfoDict = new Dictionary<int, GunInfo>();

            minusBetButton.onClick.RemoveListener(DecreaseBet);
            plusBetButton.onClick.RemoveListener(IncreaseBet);
            foreach (Button eachShotButton in shotButton)
            {
                eachShotButton.onClick.RemoveListener(RequestFireSuperWeapon);
                eachShotButton.gameObject.SetActive(false);
            }

            curPosition = 0;
            curShootInterval = 0;
            curMoveRate = 0;
            _gunSeatNum = 0;
            _myOwnGun = false;
            SetButtonActivate(false);
            canvas.SetActive(false);
            gameObject.SetActive(false);
            for (int i = 0; i < gunType.Length; i++)
            {
                gunType[i].SetActive(false);
            }
            LeanTween.cancel(tweenGunId);

            flipC = false;

        }

        /// <summary>
        /// Flips auto-fire and returns the new state. While it is on, Update requests a shot every
        /// frame for types below 3 and keeps the type-3 beam alive.
        /// </summary>
        public bool ToggleAutoShot()
        {
            isAutoShoot = !isAutoShoot;

            return isAutoShoot;
        }


        /// <summary>
        /// Ignored while the bet is locked. changeValue is a step of -1 or +1 from the buttons;
        /// this method never touches betValue itself, which only changes through UpdateBetAmount or
        /// ResetGun.
        /// </summary>
        public void ChangeBetAmount(int changeValue)
        {
            if (_isBetLocked)
            {
                return;
            }
            if (sfxController != null)
            {
                sfxController.PlayButton();
            }
            pv.PlayerChangeBetAmount(changeValue);
        }

        private void DecreaseBet()
        {
            ChangeBetAmount(-1);
        }

        private void IncreaseBet()
        {
            ChangeBetAmount(1);
        }

        /// <summary>
        /// The current stake. RequestFire and LightningShoot compare it with the seat's balance,
        /// and every GunShoot built here carries it.
        /// </summary>
        int betValue = 0;
        public int BetValue
        {
            get { return betValue; }
        }

        /// <summary>
        /// Shows the bet, stores it and switches every gun sprite to the tier from
        /// ReturnBetCategory. The max-bet sound plays only for the local seat and only at exactly
        /// 10000. gunBetSprite needs at least three entries, because the tiers run from 0 to 2.
        /// </summary>
        public void UpdateBetAmount(int betAmount)
        {
            betText.text = betAmount.ToString();
            betValue = betAmount;
            if (betAmount == 10000 && _myOwnGun)
            {
                if (sfxController != null)
                {
                    sfxController.PlayMaxBet();
                }
            }

            foreach (GameObject eachGunSprite in gunSprite)
            {
                eachGunSprite.GetComponentInChildren<Image>().sprite =
                    gunBetSprite[ReturnBetCategory(betAmount)];
            }

        }

        /// <summary>
        /// Maps a bet to a sprite tier: below 200 gives 0, 200–1000 gives 1, 1001–10000 gives 2,
        /// and anything above 10000 falls back to 0. Examples: 150 → 0, 1000 → 1, 5000 → 2, 20000 →
        /// 0. Bullets receive the same tier when they are created.
        /// </summary>
        public int ReturnBetCategory(int betAmount)
        {
            if (betAmount < 200)
            {
                return 0;
            }
            else if (betAmount <= 1000)
            {
                return 1;
            }
            else if (betAmount <= 10000)
            {
                return 2;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// For the local seat, sends a GunShoot with fishType in the gun-type slot at the current
        /// angle and bet, then turns off the beam. Other seats only log the call.
        /// </summary>
        public void SendSpecialFish(int fishType)
        {
            Debug.Log("Send Special Fish !!" + fishType);
            if (_myOwnGun)
            {
                pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, fishType, transform.localEulerAngles.z, betValue));
                CancelLightningShoot();
            }
        }
        /// <summary>
        /// PreBombExplose stores these, and TriggerBombExplosion reads them, possibly later, when
        /// PressFireButton receives a type-6 shot.
        /// </summary>
        Vector3 boomPos;
        int boomPattern;
        /// <summary>
        /// Records where the bomb plays and its pattern. The local seat sends a type-6 GunShoot,
        /// and the explosion starts once PressFireButton receives it with its shot id. Other seats
        /// start the explosion at once with id -1.
        /// </summary>
        public void PreBombExplose(Vector3 position, int pattern)
        {
            Debug.Log("Boom Pattern : " + pattern);
            boomPos = position;
            boomPattern = pattern;
            if (_myOwnGun)
            {
                pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, 6, transform.localEulerAngles.z, betValue));
            }
            else
            {
                TriggerBombExplosion(-1);
            }
        }
        /// <summary>
        /// Locks control, bet and firing, spawns boomEffect under pv.fishHolder at boomPos, and
        /// gives its BombCrabBehavior this gun, type 6, the shot id and the ownership flag. The
        /// locks lift after boomPattern × 2 seconds: pattern 3 gives 6 s, and pattern 0 schedules
        /// an immediate unlock.
        /// </summary>
        public void TriggerBombExplosion(long shootId)
        {
            Debug.Log("TriggerBombExplosion");
            _isControlLocked = true;
            _isBetLocked = true;
            shootLocked = true;
            // From here on, bullet directions in PressFireButton use gunType[0]'s up axis.
            currentGunType = gunType[0];

            // Only the local-seat Init sets pv, so other seats look up the PoolView in the scene
            // on first use.
            if (pv == null)
            {
                pv = FindObjectOfType<PoolView>();
            }

            GameObject go = GameObject.Instantiate(boomEffect, pv.fishHolder.gameObject.transform);
            go.transform.position = boomPos;

            BombCrabBehavior bombCrabBehavior = go.GetComponentInChildren<BombCrabBehavior>();
            bombCrabBehavior.gv = this;
            bombCrabBehavior.thisGunType = 6;
            bombCrabBehavior.bulletId = shootId;
            bombCrabBehavior.isOwnGun = _myOwnGun;
            bombCrabBehavior.boomCount = 0;
            LeanTween.delayedCall(gameObject, boomPattern * 2f, () =>
            {
                _isControlLocked = false;
                _isBetLocked = false;
                shootLocked = false;
            });
        }
        /// <summary>
        /// Hides the other guns, shows gunType[4], arms the laser with a 30 s countdown and locks
        /// control and bet. For the local seat, pv.CheckNextGun runs one second later; other seats
        /// return after the visuals.
        /// </summary>
        public void EquipLaserGun()
        {
            Debug.LogWarning("this seat " + thisSeatInfo.seatId + "  Equip Laser Gun");
            _isControlLocked = true;
            _isBetLocked = true;
            laserCount = 30;
            laserC = true;
            foreach (GameObject go in gunType)
            {
                go.SetActive(false);
            }

            LeanTween.cancel(tweenGunId);
            currentGunType = gunType[4];
            currentGunType.SetActive(true);
            laserBase.EquipWeapon();

            if (!_myOwnGun)
            {
                return;
            }
            LeanTween.delayedCall(gameObject, 1, () =>
            {
                pv.CheckNextGun();
            });
        }
        /// <summary>
        /// Same sequence as EquipLaserGun, using gunType[3] and drillCount, with no equip call made
        /// on drillBase.
        /// </summary>
        public void EquipDrill()
        {
            Debug.LogWarning("this seat " + thisSeatInfo.seatId + "  Equip Drill");
            _isControlLocked = true;
            _isBetLocked = true;
            drillCount = 30;
            drillC = true;
            foreach (GameObject go in gunType)
            {
                go.SetActive(false);
            }

            LeanTween.cancel(tweenGunId);
            currentGunType = gunType[3];

            currentGunType.SetActive(true);

            if (!_myOwnGun)
            {
                return;
            }
            LeanTween.delayedCall(gameObject, 1, () =>
            {
                pv.CheckNextGun();
            });
        }

        /// <summary>
        /// Clears all three locks at once. ResetGun relies on it.
        /// </summary>
        public void UnlockGun()
        {
            _isControlLocked = false;
            _isBetLocked = false;
            shootLocked = false;
        }

        /// <summary>
        /// Drops ids that gameArea no longer reports as valid targets, keeps the rest in their
        /// original order, and forwards them with the gun type and shot id to pv.UpdateHitedFishes.
        /// A hit where every id is invalid still forwards an empty array, and the hit sound plays
        /// in every case.
        /// </summary>
        public void HitUnit(double betAmount, int gunType, int[] fishHit, long shootId = 1)
        {
            if (sfxController != null)
            {
                sfxController.PlayHit();
            }
            List<int> tempList = new List<int>();
            for (int i = 0; i < fishHit.Length; i++)
            {
                if (gameArea.IsValidTarget(fishHit[i]))
                {
                    tempList.Add(fishHit[i]);
                }
            }
            pv.UpdateHitedFishes(tempList.ToArray(), gunType, shootId);
        }
        /// <summary>
        /// When true, Update skips all input and the remote lightning loop. The public setter lets
        /// other code pause firing without touching the control and bet locks.
        /// </summary>
        bool shootLocked = false;
        public bool ShootLocked
        {
            get { return shootLocked; }
            set { shootLocked = value; }
        }

        /// <summary>
        /// Aims the gun at a world point. Vector2.Angle gives the unsigned angle from straight up
        /// (0–180), which is capped at 90 so points below the gun aim sideways; the side the point
        /// lies on gives the sign. Example: a point at (3, 3) from the gun gives 45 and sets z to
        /// -45, and a point left of and below the gun gives +90.
        /// </summary>
        void ProcessTouchInput(Vector3 touchPos)
        {
            vectorToTouch.Set(touchPos.x - transform.position.x, touchPos.y - transform.position.y);
            shootAngle = Vector2.Angle(vectorToTouch.normalized, Vector2.up);

            if (shootAngle > 90)
            {
                shootAngle = 90;
            }

            transform.localEulerAngles = new Vector3(0, 0, ((vectorToTouch.x < 0) ? (1 * shootAngle) : (-1 * shootAngle)));
        }

        public GameObject specialFishWinBase;

        public Text specialFishBetTxt;

        public Text specialWinTxt;

        public GameObject specialFishWinBase2;

        public Text specialFishBetTxt2;

        public Text specialWinTxt2;

        public void OnInSpecialFish()
        {
            specialFishWinBase.SetActive(true);
        }

        /// <summary>
        /// Counts the win text up from 0 to total over 1.5 s; with total 2000 it reads "1,000" when
        /// the tween value is 0.5. It ends on the exact formatted total and calls
        /// ResetGunAfterSpecial after 3 s, which hides both special panels and the free-weapon
        /// panel.
        /// </summary>
        public void OnFinishSpecialFish(int total)
        {
            specialFishWinBase.SetActive(true);
            specialWinTxt.text = total.ToString("0");
            LeanTween.value(gameObject, 0, 1, 1.5f).setOnUpdate((t) =>
            {
                specialWinTxt.text = ((double)total * t).ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                specialWinTxt.text = total.ToString("###,###,###,##0");
            });

            LeanTween.delayedCall(gameObject, 3.0f, ResetGunAfterSpecial);
        }


        public void OnInSpecialFish2()
        {
            specialFishWinBase2.SetActive(true);
        }

        /// <summary>
        /// Same sequence for the second special panel; the shared reset hides both panels.
        /// </summary>
        public void OnFinishSpecialFish2(int total)
        {
            specialFishWinBase2.SetActive(true);
            specialWinTxt2.text = total.ToString("0");
            LeanTween.value(gameObject, 0, 1, 1.5f).setOnUpdate((t) =>
            {
                specialWinTxt2.text = ((double)total * t).ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                specialWinTxt2.text = total.ToString("###,###,###,##0");
            });

            LeanTween.delayedCall(gameObject, 3.0f, ResetGunAfterSpecial);
        }



        public Sprite[] swFishSprite;
        public GameObject fireStormSWappearPrefab;
        public void AppearFreeWeapon()
        {

        }
        /// <summary>
        /// Indexed by ReturnBetCategory, so at least three sprites are needed.
        /// </summary>
        public Sprite[] gunBetSprite;
        public GameObject fireStormBase;
        public Text fireStormTimerTxt;
        public Text fireStormTotalWinTxt;
        public Text fireStormTotalWinResultTxt;

        double fireStormTotalWin = 0;

        /// <summary>
        /// Adds to the free-weapon total only while type 9 is equipped; wins that arrive under any
        /// other type are dropped. ResetGunAfterSpecial zeroes the total.
        /// </summary>
        public void AddFreeWeaponWin(double number)
        {
            if (thisGunType != 9)
            {
                return;
            }
            fireStormTotalWin += number;
            fireStormTotalWinTxt.text = fireStormTotalWin.ToString("###,###,###,##0");
        }

        /// <summary>
        /// Shows the free-weapon panel and gunType[5] and takes the fire interval from
        /// gunInfoDict[1]. After 3 s it clears the control and shoot locks and runs the timer text
        /// from 31 down to 0 over 30 s. The bet lock is left as it was.
        /// </summary>
        public void EnableFreeWeapon()
        {
            fireStormBase.SetActive(true);
            foreach (GameObject go in gunType)
            {
                go.SetActive(false);
            }

            LeanTween.cancel(tweenGunId);
            currentGunType = gunType[5];
            currentGunType.SetActive(true);
            bulletShootInterval = gunInfoDict[1].shootingInterval;
            fireStormTimerTxt.text = "0";
            LeanTween.delayedCall(fireStormBase, 3, () =>
            {
                _isControlLocked = false;
                shootLocked = false;
                LeanTween.value(fireStormTimerTxt.gameObject, 31, 0, 30.0f).setOnUpdate((t) =>
                {
                    // The cast truncates, so the text reads 31 only at the very start and 0 only
                    // at the end.
                    fireStormTimerTxt.text = ((int)t).ToString();
                }).setOnComplete(() =>
                {
                    return;
                });
            });
        }

        /// <summary>
        /// Plays the "end" state on the first Animator under fireStormBase, counts the result text
        /// up to fireStormTotalWin over 1.5 s and resets the seat 3 s later. UpdateThisGunType
        /// calls this when the seat leaves type 9.
        /// </summary>
        public void DisplayFreeResult()
        {
            fireStormBase.GetComponentInChildren<Animator>().Play("end");
            fireStormTotalWinResultTxt.text = "0";
            LeanTween.value(fireStormTotalWinResultTxt.gameObject, 0, 1, 1.5f).setOnUpdate((t) =>
            {
                fireStormTotalWinResultTxt.text = (fireStormTotalWin * t).ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                fireStormTotalWinResultTxt.text = fireStormTotalWin.ToString("###,###,###,##0");
            });

            LeanTween.delayedCall(fireStormBase, 3.0f, () =>
            {
                ResetGunAfterSpecial();
            });
        }

        /// <summary>
        /// Hides every special panel, clears all three locks and zeroes the free-weapon total and
        /// its three texts; with a total of 0, each format prints "0".
        /// </summary>
        public void ResetGunAfterSpecial()
        {
            specialFishWinBase.SetActive(false);
            specialFishWinBase2.SetActive(false);
            fireStormBase.SetActive(false);
            _isControlLocked = false;
            _isBetLocked = false;
            shootLocked = false;
            fireStormTotalWin = 0;
            fireStormTimerTxt.text = fireStormTotalWin.ToString();
            fireStormTotalWinResultTxt.text = fireStormTotalWin.ToString("###,###,###,##0");
            fireStormTotalWinTxt.text = fireStormTotalWin.ToString("###,###,###,##0");
        }

        /// <summary>
        /// The handler for the shot buttons and the drill and laser countdowns. It does nothing
        /// while control is locked; otherwise it goes through the same balance, bullet-cap and
        /// interval checks as RequestFire.
        /// </summary>
        public void RequestFireSuperWeapon()
        {
            if (isControlLocked)
            {
                return;
            }
            RequestFire();
        }

        /// <summary>
        /// Ignored while control is locked. Otherwise it disarms the countdown of the received type
        /// and fires the matching effect. The laser's FireWeapon takes the shot id before the
        /// own-gun flag, the reverse of the drill's call.
        /// </summary>
        public void FireSuperWeapon(GunShoot gunShoot, long shootId)
        {
            Debug.Log("FireSuperWeapon");
            if (_isControlLocked)
            {
                return;
            }
            if (gunShoot.gunType == 4)
            {
                drillC = false;
                drillCount = 30;

                drillBase.FireWeapon(gunShoot, myOwnGun, shootId, flipC);
            }
            if (gunShoot.gunType == 5)
            {
                laserC = false;
                laserCount = 30;
                laserBase.FireWeapon(gunShoot, shootId, myOwnGun, flipC);
            }
        }

        /// <summary>
        /// Only the local seat asks pv for the next gun.
        /// </summary>
        public void SuperWeaponFinish()
        {
            if (!_myOwnGun)
            {
                return;
            }
            pv.CheckNextGun();
        }

        /// <summary>
        /// Keeps the lock-on beam aimed and sends shots for it. The beam target is cleared when the
        /// balance is below the bet or no target is selected. Only currentSelectedFish supplies a
        /// transform, so without it the method returns before aiming. Once the fire interval has
        /// passed, it sends a GunShoot that carries the target's id.
        /// </summary>
        public void LightningShoot()
        {

            if (pv.userDict[gunSeatNum].balance < betValue)
            {
                lightningBase.ShotTarget(null, flipC);
                return;
            }
            bool targetCheckC = (currentSelectedFish != null ||
                currentSelectedDragon != null ||
                currentSelectedTaco != null ||
                currentSelectedCrab != null ||
                currentSelectedBulbFish != null ||
                currentSelectedCrocodile != null);

            if (!selectedFishC || !targetCheckC)
            {
                lightningBase.ShotTarget(null, flipC);
                return;
            }
            if (targetCheckC)
            {
                Transform thisTransformTarget = null;
                if (currentSelectedFish != null)
                {
                    thisTransformTarget = currentSelectedFish.transform;
                    // EnableLockIcon receives targetSprite on every frame the beam is held.
                    currentSelectedFish.EnableLockIcon(targetSprite);
                }

                if (thisTransformTarget == null)
                {
                    return;
                }
                lightningBase.ShotTarget(thisTransformTarget, flipC);
                vectorToTouch = thisTransformTarget.position - transform.position;
                // Takes the unsigned angle from up, signed by side as in ProcessTouchInput.
                // Unflipped seats raise it to at least 90, and flipped seats subtract 180 so the
                // beam faces the other way.
                shootAngle = Vector2.Angle(vectorToTouch.normalized, Vector2.up);

                if (!flipC)
                {
                    if (shootAngle < 90)
                    {
                        shootAngle = 90;
                    }
                    lightningBase.transform.localEulerAngles = new Vector3(0, 0, ((vectorToTouch.x < 0) ? (1 * shootAngle) : (-1 * shootAngle)));
                }
                else
                {
                    lightningBase.transform.localEulerAngles = new Vector3(0, 0, ((vectorToTouch.x < 0) ? (1 * shootAngle) - 180 : (-1 * shootAngle) - 180));
                }

                lightningBase.gameObject.SetActive(true);

                // curShootInterval is zeroed before RequestFire below, so that call sends no
                // second shot whenever bulletShootInterval is above 0. It still shows or hides
                // unableShootMsg according to the bullet cap.
                if (curShootInterval >= bulletShootInterval)
                {
                    curShootInterval = 0;
                    if (currentSelectedFish != null)
                    {
                        pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, thisGunType, transform.localEulerAngles.z, betValue, currentSelectedFish.fish.targetId));
                    }
                    else if (currentSelectedDragon != null)
                    {
                        pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, thisGunType, transform.localEulerAngles.z, betValue, currentSelectedDragon.fish.targetId));
                    }
                    else if (currentSelectedTaco != null)
                    {
                        HitUnit(betValue, 3, new int[] { currentSelectedTaco.fish.targetId }, bulletShotId);
                        currentSelectedTaco.HitFishEffect();
                    }
                    else if (currentSelectedCrab != null)
                    {
                        HitUnit(betValue, 3, new int[] { currentSelectedCrab.fish.targetId }, bulletShotId);
                        currentSelectedCrab.HitFishEffect();
                    }
                    else if (currentSelectedBulbFish != null)
                    {
                        HitUnit(betValue, 3, new int[] { currentSelectedBulbFish.fish.targetId }, bulletShotId);
                        currentSelectedBulbFish.HitFishEffect();
                    }
                    else if (currentSelectedCrocodile != null)
                    {
                        HitUnit(betValue, 3, new int[] { currentSelectedCrocodile.fish.targetId }, bulletShotId);
                        currentSelectedCrocodile.HitFishEffect();
                    }

                    RequestFire();
                }
            }
        }

        /// <summary>
        /// Clears the beam target and hides the beam. Update may call this on every frame.
        /// </summary>
        public void CancelLightningShoot()
        {
            lightningBase.ShotTarget(null, flipC);
            lightningBase.gameObject.SetActive(false);
        }

        /// <summary>
        /// Resolves the lock-on selection again from gameArea. The icon is dimmed to grey (73, 73,
        /// 73) and turned white only when a matching fish exists. Codes 100–199 choose among 101 to
        /// 105, codes 300 and 301 choose a fish with specialType 7 or 8, and any other code matches
        /// by type. If the remembered target id is no longer valid afterwards, the selection is
        /// rebound to a fish of the selected type.
        /// </summary>
        public void GetFishType()
        {
            // Maps target id to fish type, as the ContainsValue checks and key lookups below show.
            Dictionary<int, int> tmpID_Fish = gameArea.GetFishType;
            if (selectedFish >= 100 && selectedFish < 200)
            {
                if (selectedObj != null)
                    selectedObj.GetComponent<Image>().color = new Color32(73, 73, 73, 255);
                selectedFishC = false;
                currentSelectedFish = null;
                // The loop does not break, so the last code present wins: with 101 and 104 both on
                // screen, selectedFish becomes 104. That value stays inside 100–199, so the next
                // frame scans the group again.
                int[] specialFish = { 101, 102, 103, 104, 105 };
                for (int i = 0; i < specialFish.Length; i++)
                {
                    if (tmpID_Fish.ContainsValue(specialFish[i]))
                    {
                        if (selectedObj != null)
                        {
                            selectedObj.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                        }
                        selectedFishC = true;
                        selectedFish = specialFish[i];
                    }
                }
            }
            else if (selectedFish == 300)
            {
                if (selectedObj != null)
                    selectedObj.GetComponent<Image>().color = new Color32(73, 73, 73, 255);
                selectedFishC = false;
                currentSelectedFish = null;

                // Same last-wins rule: among several fish with specialType 7, the one enumerated
                // last becomes the target and its id is kept.
                foreach (var item in gameArea.GetFishBehavior.Values)
                {
                    if (item.fish.specialType == 7)
                    {
                        if (selectedObj != null)
                            selectedObj.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                        selectedFishC = true;
                        selectedFishId = item.fish.targetId;
                        currentSelectedFish = item;
                    }
                }
            }
            else if (selectedFish == 301)
            {
                if (selectedObj != null)
                    selectedObj.GetComponent<Image>().color = new Color32(73, 73, 73, 255);
                selectedFishC = false;
                currentSelectedFish = null;
                foreach (var item in gameArea.GetFishBehavior.Values)
                {
                    if (item.fish.specialType == 8)
                    {
                        if (selectedObj != null)
                            selectedObj.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                        selectedFishC = true;
                        selectedFishId = item.fish.targetId;
                        currentSelectedFish = item;
                    }
                }
            }
            else
            {
                // This branch only sets selectedFishC to true, never back to false.
                if (selectedObj != null)
                    selectedObj.GetComponent<Image>().color = new Color32(73, 73, 73, 255);
                if (tmpID_Fish.ContainsValue(selectedFish))
                {
                    if (selectedObj != null)
                        selectedObj.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    selectedFishC = true;
                }
            }

            // UpdateSelectedFishType leaves selectedFishId at 0, so a fresh selection is rebound
            // here to an id of the chosen type whenever 0 is not a valid target. Here too the last
            // match wins.
            if (selectedFishC)
            {
                if (!gameArea.IsValidTarget(selectedFishId))
                {
                    currentSelectedFish = null;
                    foreach (var item in tmpID_Fish.Keys)
                    {
                        if (tmpID_Fish[item].Equals(selectedFish))
                        {
                            selectedFishId = item;
                            var tmpFish = gameArea.GetFishBehavior;
                            if (tmpFish.ContainsKey(selectedFishId))
                            {
                                currentSelectedFish = tmpFish[selectedFishId];
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When the selection is code 102, switches back to the group code 100 through
        /// UpdateSelectedFishType, which also swaps the icon.
        /// </summary>
        public void CheckAndResetDragonSelected()
        {
            if (selectedFish == 102)
            {
                UpdateSelectedFishType(100);
            }
        }

        /// <summary>
        /// Clears every typed target so that only one kind is set at a time.
        /// </summary>
        public void ResetAllSelected()
        {
            currentSelectedFish = null;
            currentSelectedDragon = null;
            currentSelectedTaco = null;
            currentSelectedCrab = null;
            currentSelectedBulbFish = null;
            currentSelectedCrocodile = null;
        }

        /// <summary>
        /// Instance id of the locked target. It is 0 after a type change until GetFishType rebinds
        /// it.
        /// </summary>
        int selectedFishId = 0;

        /// <summary>
        /// Set once GetFishType finds a matching fish; LightningShoot fires only while it is true.
        /// </summary>
        bool selectedFishC = false;
        FishBehavior currentSelectedFish;
        DragonBehavior currentSelectedDragon;
        TacoBehavior currentSelectedTaco;
        CrabBehavior currentSelectedCrab;
        CrocodileBehavior currentSelectedCrocodile;
        BulbFishBehavior currentSelectedBulbFish;
        /// <summary>
        /// Pairs a selection code with its icon for the gun03SelectedObj array filled in the
        /// Inspector.
        /// </summary>
        [Serializable]
        public class FishType
        {
            public int type;
            public GameObject obj;
        }

        /// <summary>
        /// Sets the selection code, forgets the target id, hides every icon and shows the icon
        /// whose type equals value. Because changedC stays false, values 100–199 also show the
        /// array's last icon and select it, so gun03SelectedObj must not be empty. Example: value
        /// 103 with no exact entry shows and selects only the last icon.
        /// </summary>
        public void UpdateSelectedFishType(int value)
        {
            selectedFish = value;
            selectedFishId = 0;
            bool changedC = false;
            foreach (FishType i in gun03SelectedObj)
            {
                i.obj.SetActive(false);
                if (i.type == value)
                {
                    i.obj.SetActive(true);
                    selectedObj = i.obj;
                }
            }
            if (!changedC)
            {
                if (value >= 100 && value < 200)
                {
                    gun03SelectedObj[gun03SelectedObj.Length - 1].obj.SetActive(true);
                    selectedObj = gun03SelectedObj[gun03SelectedObj.Length - 1].obj;
                }
            }
        }

        /// <summary>
        /// Used after a click: stores the clicked fish's type and id directly and leaves the icons
        /// unchanged. GetFishType keeps that id for as long as it stays a valid target.
        /// </summary>
        public void UpdateClickSelectedFishType(int value, int id)
        {
            selectedFish = value;
            selectedFishId = id;

        }

        public Sprite targetSprite;

        GameObject selectedObj = null;

        /// <summary>
        /// Opens the list view for the local seat only.
        /// </summary>
        public void RequestLightningList()
        {
            if (myOwnGun)
            {
                lcv.Show();

            }
        }

        public void SetButtonActivate(bool isActive)
        {
            minusBetButton.interactable = isActive;
            plusBetButton.interactable = isActive;
        }

        /// <summary>
        /// Reports the rotation covered since the last report and starts the next span at its end.
        /// While curMoveRate is 0, nothing is sent.
        /// </summary>
        private void UpdateOwnGunMove()
        {
            if (curMoveRate != 0)
            {
                endingAngle = transform.localEulerAngles.z;
                pv.UpdateOwnGunMove(new GunMove(gunSeatNum, curMoveRate, startingAngle, endingAngle));
                curMoveRate = 0;
                startingAngle = endingAngle;
            }
        }
        /// <summary>
        /// Shown while the bullet cap blocks firing and hidden on the next request that passes the
        /// cap.
        /// </summary>
        public GameObject unableShootMsg;
        /// <summary>
        /// Sends a shot request only if three checks pass in order: the seat's balance covers the
        /// bet, fewer than 20 bullets are live, and the fire interval has passed. No bullet is
        /// spawned here; PressFireButton does that for the GunShoot it receives.
        /// </summary>
        private void RequestFire()
        {
            if (pv.userDict[gunSeatNum].balance < betValue)
            {
                return;
            }

            if (bulletList.Count >= 20)
            {
                unableShootMsg.SetActive(true);
                return;
            }
            else
            {
                unableShootMsg.SetActive(false);
            }

            if (curShootInterval >= bulletShootInterval)
            {
                curShootInterval = 0;

                pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, thisGunType, transform.localEulerAngles.z, betValue));


            }
        }

        /// <summary>
        /// Spawns the local seat's shot. Type 6 starts the bomb and returns. Normal bullets branch
        /// on the equipped thisGunType, while lock-on and super weapons branch on the GunShoot's
        /// type. Each bullet gets this gun, a direction from currentGunType's up axis (negated when
        /// flipped), its shot id and the bet tier, and joins bulletList. Every active gun model
        /// restarts its "fire" animation from the start.
        /// </summary>
        public void PressFireButton(GunShoot gunShoot)
        {
            if (gunShoot.gunType == 6)
            {
                TriggerBombExplosion(gunShoot._shootId);
                return;
            }
            if (thisGunType < 3)
            {
                Fish_BulletBehavior bullet =
                Instantiate(bulletPrefs[0], launcher.position, transform.localRotation).GetComponent<Fish_BulletBehavior>();
                if (!flipC)
                {
                    bullet.Init(this, currentGunType.transform.up, flipValue, gunShoot._shootId, true, ReturnBetCategory((int)gunShoot._betValue));
                }
                else
                {
                    bullet.Init(this, -currentGunType.transform.up, flipValue, gunShoot._shootId, true, ReturnBetCategory((int)gunShoot._betValue));
                }
                bulletShotId = gunShoot._shootId;
                bulletList.Add(bullet);
                foreach (GameObject go in gunType)
                {
                    if (go.activeInHierarchy)
                    {
                        go.GetComponentInChildren<Animator>().Play("fire", -1, 0f);
                    }
                }
            }
            if (gunShoot.gunType == 3)
            {
                // A lock-on shot is dropped if its target has left. Otherwise the gun turns toward
                // the fish and the beam follows it before the bullet is bound to that fish object.
                if (!gameArea.IsValidTarget(gunShoot.fishId))
                {
                    return;
                }
                currentSelectedFish = null;
                currentSelectedDragon = null;
                currentSelectedBulbFish = null;
                currentSelectedCrocodile = null;
                var tmpFish = gameArea.GetFishBehavior;
                if (tmpFish.ContainsKey(gunShoot.fishId))
                {

                    currentSelectedFish = tmpFish[gunShoot.fishId];
                    ProcessTouchInput(currentSelectedFish.gameObject.transform.position);
                    lightningBase.ShotTarget(currentSelectedFish.transform, flipC);
                }
                Fish_BulletBehavior bullet =
                Instantiate(bulletPrefs[1], launcher.position, transform.localRotation).GetComponent<Fish_BulletBehavior>();
                var gameAreaFishType = gameArea.GetFishType;
                bullet.selectedFishObj = currentSelectedFish.gameObject;
                if (!flipC)
                {
                    bullet.Init(this, currentGunType.transform.up, flipValue, gunShoot._shootId, true, ReturnBetCategory((int)gunShoot._betValue));
                }
                else
                {
                    bullet.Init(this, -currentGunType.transform.up, flipValue, gunShoot._shootId, true, ReturnBetCategory((int)gunShoot._betValue));
                }
                bulletShotId = gunShoot._shootId;
                bulletList.Add(bullet);
                foreach (GameObject go in gunType)
                {
                    if (go.activeInHierarchy)
                    {
                        go.GetComponentInChildren<Animator>().Play("fire", -1, 0f);
                    }
                }
            }
            // The super weapon fires with a GunShoot rebuilt from this gun's current type, angle
            // and bet rather than the received one; only the received shot id is kept.
            if (gunShoot.gunType > 3)
            {
                bulletShotId = gunShoot._shootId;
                FireSuperWeapon(new GunShoot(thisSeatInfo.playerId, thisGunType, transform.localEulerAngles.z, betValue), gunShoot._shootId);
            }
        }

        /// <summary>
        /// Sets up a seat that is not the local player's: no listeners, the bet buttons disabled,
        /// and _myOwnGun false so that Update reads no input. pv is not set here. Types 1–3 show
        /// gunType[type - 1], and types 4 and 5 arm the drill or laser.
        /// </summary>
        public void Init(List<GunInfo> gunInfoList, int playerGunSeat, SeatInfo seatInfo)
        {
            thisSeatInfo = seatInfo;

            bulletList = new List<Fish_BulletBehavior>();
            gunInfoDict = new Dictionary<int, GunInfo>();
            for (int i = 0; i < gunInfoList.Count; i++)
            {
                gunInfoDict.Add(gunInfoList[i].type, gunInfoList[i]);
            }

            flipValue = 1;
            _myOwnGun = false;
            _gunSeatNum = thisSeatInfo.seatId;
            thisGunType = thisSeatInfo.gunType;
            foreach (GameObject go in gunType)
            {
                go.SetActive(false);
            }
            if (thisGunType < 4)
            {
                bulletShootInterval = gunInfoDict[thisGunType].shootingInterval;
                currentGunType = gunType[thisGunType - 1];
                currentGunType.SetActive(true);
            }
            else
            {
                if (thisGunType == 4)
                {
                    EquipDrill();
                }

                if (thisGunType == 5)
                {
                    EquipLaserGun();
                }
            }

            // The bet must print as a whole number for int.Parse.
            UpdateBetAmount(int.Parse(seatInfo.previosBetValue.ToString()));
            SetButtonActivate(false);
            canvas.SetActive(true);
            gameObject.SetActive(true);
            if (seatInfo.seatId > 2)
            {
                flipC = true;
            }
        }
        public Fish_BottomFeaturesController panel;

        public BulletManager bm;

        public void UpdateThisGunPosition(GunMove gunMove)
        {
        }

        /// <summary>
        /// Replays a shot for this seat from its GunShoot. It updates the bet display and turns the
        /// gun to the shot angle. Types below 3 spawn a bullet flagged as not the local player's,
        /// type 3 only plays the fire animation, and higher types fire the drill or laser.
        /// int.Parse on the double's text needs a whole-number bet.
        /// </summary>
        public void ThisGunFireBullet(GunShoot gunShoot)
        {
            double betAmount = gunShoot._betValue;
            UpdateBetAmount(int.Parse(betAmount.ToString()));
            if (gunShoot.gunType < 3)
            {
                gameObject.transform.localEulerAngles = new
                Vector3(0, 0, gunShoot.shootAngle * flipValue);
                GameObject go = null;
                if (gunShoot.gunType == 3)
                {
                    go = Instantiate(bulletPrefs[1], launcher.position, gameObject.transform.localRotation);
                }
                else
                {
                    go = Instantiate(bulletPrefs[0], launcher.position, gameObject.transform.localRotation);
                }
                Fish_BulletBehavior bullet = go.GetComponent<Fish_BulletBehavior>();
                if (!flipC)
                {
                    bullet.Init(this, gameObject.transform.up * flipValue, flipValue, gunShoot._shootId, false, ReturnBetCategory((int)gunShoot._betValue));
                }
                else
                {
                    bullet.Init(this, -gameObject.transform.up * flipValue, flipValue, gunShoot._shootId, false, ReturnBetCategory((int)gunShoot._betValue));
                }
                bulletList.Add(bullet);

                // A replayed normal shot hides this seat's shot buttons.
                foreach (Button eachShotButton in shotButton)
                {
                    eachShotButton.gameObject.SetActive(false);
                }

                foreach (GameObject go2 in gunType)
                {
                    if (go2.activeInHierarchy)
                    {
                        go2.GetComponentInChildren<Animator>().Play("fire", -1, 0f);
                    }
                }
            }
            if (gunShoot.gunType == 3)
            {
                gameObject.transform.localEulerAngles = new
                Vector3(0, 0, gunShoot.shootAngle * flipValue);

                foreach (GameObject go in gunType)
                {
                    if (go.activeInHierarchy)
                    {
                        go.GetComponentInChildren<Animator>().Play("fire", -1, 0f);
                    }
                }
            }

            if (gunShoot.gunType > 3)
            {
                gameObject.transform.localEulerAngles = new
                    Vector3(0, 0, gunShoot.shootAngle * flipValue);
                if (gunShoot.gunType == 4)
                {
                    drillC = false;
                    drillCount = 30;

                    drillBase.FireWeapon(gunShoot, myOwnGun, gunShoot._shootId, flipC);
                }
                if (gunShoot.gunType == 5)
                {
                    laserC = false;
                    laserCount = 30;

                    laserBase.FireWeapon(gunShoot, gunShoot._shootId, myOwnGun, flipC);
                }
            }
        }

        /// <summary>
        /// Spawns a lock-on bullet for another seat at the current angle and bet tier, passing
        /// fishId where the other spawns pass the shot id. If gameArea still has that fish, the
        /// bullet is then bound to it.
        /// </summary>
        public void OtherPlayerLightning(int fishId)
        {
            selectedFishId = fishId;
            Fish_BulletBehavior bullet =
                    Instantiate(bulletPrefs[1], launcher.position, gameObject.transform.localRotation).GetComponent<Fish_BulletBehavior>();
            if (!flipC)
            {
                bullet.Init(this, gameObject.transform.up * flipValue, flipValue, fishId, false, ReturnBetCategory(betValue));
            }
            else
            {
                bullet.Init(this, -gameObject.transform.up * flipValue, flipValue, fishId, false, ReturnBetCategory(betValue));
            }
            bulletList.Add(bullet);
            foreach (GameObject go in gunType)
            {
                if (go.activeInHierarchy)
                {
                    go.GetComponentInChildren<Animator>().Play("fire", -1, 0f);
                }
            }
            var gameAreaFishType = gameArea.GetFishType;


            if (gameArea.IsValidTarget(selectedFishId))
            {
                currentSelectedFish = null;
                currentSelectedDragon = null;
                currentSelectedBulbFish = null;
                currentSelectedCrocodile = null;
                var tmpFish = gameArea.GetFishBehavior;
                if (tmpFish.ContainsKey(selectedFishId))
                {

                    currentSelectedFish = tmpFish[selectedFishId];
                    bullet.selectedFishObj = currentSelectedFish.gameObject;
                }
            }
        }

        /// <summary>
        /// These drive the remote beam loop in Update: loopTime is in seconds and counts down while
        /// otherFishC is set.
        /// </summary>
        bool otherFishC = false;
        float loopTime = 2;

        void OtherPlayerLoopLightning()
        {
        }

        /// <summary>
        /// Clears the loop flag and the beam target.
        /// </summary>
        public void OtherPlayerStopLightning()
        {
            otherFishC = false;
            lightningBase.ShotTarget(null, flipC);
        }

        /// <summary>
        /// Applies a new gun type. Leaving type 9 shows the free-weapon result first. Types above 3
        /// unlock control and, on the local seat, show the shot buttons; type 9 calls
        /// AppearFreeWeapon instead. Types 1–3 also unlock the bet, hide the shot buttons, show
        /// gunType[type - 1], reload the fire interval and clear the beam. Type 3 also zeroes the
        /// rotation and, on other seats, hides the target icons.
        /// </summary>
        public void UpdateThisGunType(GunTypeChanged gunChanged)
        {
            if (thisGunType == 9)
            {
                DisplayFreeResult();
            }
            thisGunType = gunChanged.gunType;
            _isControlLocked = false;
            if (thisGunType > 3)
            {
                if (!_myOwnGun)
                {
                    return;
                }

                if (thisGunType == 9)
                {
                    AppearFreeWeapon();
                    return;
                }

                foreach (Button eachShotButton in shotButton)
                {
                    eachShotButton.gameObject.SetActive(true);
                }
            }
            else
            {
                _isBetLocked = false;
                foreach (Button eachShotButton in shotButton)
                {
                    eachShotButton.gameObject.SetActive(false);
                }


                foreach (GameObject go in gunType)
                {
                    go.SetActive(false);
                }
                LeanTween.cancel(tweenGunId);
                currentGunType = gunType[thisGunType - 1];
                currentGunType.SetActive(true);

                bulletShootInterval = gunInfoDict[thisGunType].shootingInterval;

                if (thisGunType == 3)
                {
                    gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
                    if (!_myOwnGun)
                    {
                        foreach (FishType i in gun03SelectedObj)
                        {
                            i.obj.SetActive(false);
                        }
                    }
                }
                else
                {
                    if (!_myOwnGun)
                    {
                        otherFishC = false;
                    }
                }
                lightningBase.ShotTarget(null, flipC);
            }
            // The lock icon tracks only the local seat's gun type.
            if (panel != null && _myOwnGun)
            {
                if (thisGunType == 3)
                {
                    panel.UpdateLockImage(true);
                }
                else
                {
                    panel.UpdateLockImage(false);
                }
            }
        }

        /// <summary>
        /// Destroys every tracked bullet that still exists and starts a new, empty list. Entries
        /// Unity has already destroyed compare equal to null and are skipped.
        /// </summary>
        public void DisposeBullet()
        {
            foreach (Fish_BulletBehavior bulletBehavior in bulletList)
            {
                if (bulletBehavior != null)
                {
                    Destroy(bulletBehavior.gameObject);
                }
            }
            bulletList = new List<Fish_BulletBehavior>();
        }

        /// <summary>
        /// Takes the bullet off the list without destroying it; this is how a slot under
        /// RequestFire's 20-bullet cap becomes free again.
        /// </summary>
        public void DisposeBullet(Fish_BulletBehavior bullet)
        {
            if (bulletList.Contains(bullet))
            {
                bulletList.Remove(bullet);
            }
        }


        /// <summary>
        /// Optional: every use checks it for null first.
        /// </summary>
        public FishSfxController sfxController;
    }

}
