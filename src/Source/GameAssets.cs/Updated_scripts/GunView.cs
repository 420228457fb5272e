/*
 * Runs one seat's cannon in a fish-shooting scene, either as the local player's gun (the Init
 * overload taking a PoolView) or as another player's seat (the overload taking a seat number). For
 * the local gun, FixedUpdate reads keyboard and mouse input to aim, switch weapons, pick lock-on
 * targets and request shots; requests leave as GunShoot objects through pv.UpdateOwnGunShoot.
 * Shots that come back are turned into bullets or effects by PressFireButton for the local gun and
 * by ThisGunFireBullet or OtherPlayerLightning for other seats. Gun types below 3 fire plain
 * bullets, type 3 locks onto a chosen fish, 4 and 5 drive the drill and laser effects, and shot
 * types 6 and 7 start the bomb and the special fish. Three flags shared by most methods
 * (_isControlLocked, _isBetLocked, shootLocked) gate input, bet changes and firing while an effect
 * or weapon change is in progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.MicroFish
{
    public class GunView : MonoBehaviour
    {
        // Gun common property
        private int _gunSeatNum = -1;

        public int gunSeatNum
        {
            get
            {
                return _gunSeatNum;
            }
        }

        /// <summary>
        /// Minimum seconds between shot requests, copied from
        /// gunInfoDict[thisGunType].shootingInterval for gun types below 4 and compared against
        /// curShootInterval.
        /// </summary>
        private float bulletShootInterval;

        [Space(10)]
        [SerializeField] private GameObject canvas;

        [SerializeField] private Text betText;
        [SerializeField] private Button minusBetButton;
        [SerializeField] private Button plusBetButton;
        [SerializeField] private Button[] shotButton;

        [Space(10)]
        [SerializeField] private GameObject[] bulletPrefs;

        [Space(10)]
        [SerializeField] private GameObject[] myBulletPrefs;

        [Space(10)]
        [SerializeField] private GameObject[] gunType;
        [SerializeField] private GameObject weaponBase;
        [SerializeField] private Fish_LightningEffect lightningBase;
        [SerializeField] private Fish_DrillEffect drillBase;
        [SerializeField] private Fish_LaserEffect laserBase;
        /// <summary>
        /// The gunType entry now shown; its transform.up, negated on flipped seats, gives the
        /// direction of the local gun's bullets.
        /// </summary>
        private GameObject currentGunType;

        [SerializeField] private Transform launcher;

        /// <summary>
        /// True only after the PoolView Init; the other Init and Remove set it to false, and most
        /// input, timers and requests check it first.
        /// </summary>
        private bool _myOwnGun;

        public bool myOwnGun
        {
            get
            {
                return _myOwnGun;
            }
        }

        /// <summary>
        /// Start and end of the rotation range that UpdateOwnGunMove reports; after each report the
        /// start moves up to the end.
        /// </summary>
        private float startingAngle;
        private float endingAngle;

        /// <summary>
        /// The equipped gun type as compared in this class: below 3 plain bullets, 3 the lock-on
        /// gun, 4 the drill, 5 the laser.
        /// </summary>
        private int thisGunType;
        /// <summary>
        /// Gun settings keyed by GunInfo.type; rebuilt by each Init, so a type missing from the
        /// list throws when its interval is read.
        /// </summary>
        private Dictionary<int, GunInfo> gunInfoDict;

        private SeatInfo thisSeatInfo;

        /// <summary>
        /// Every bullet this seat has spawned, so Remove and DisposeBullet() can destroy any that
        /// are still alive.
        /// </summary>
        private List<Fish_BulletBehavior> bulletList = new List<Fish_BulletBehavior>();

        /// <summary>
        /// Multiplier on received shot angles and bullet directions; every place in this class that
        /// assigns it sets it to 1.
        /// </summary>
        private int flipValue = 1;

        /// <summary>
        /// Seconds left before an armed drill fires by itself; FixedUpdate subtracts the fixed step
        /// while drillC is set, and every fire or disarm resets it to 30.
        /// </summary>
        private float drillCount = 30;
        private float laserCount = 30;

        /// <summary>
        /// Multiplied by Time.deltaTime in FixedUpdate, so it is the keyboard turn rate in degrees
        /// per second.
        /// </summary>
        public float gunRotateSpeed = 0.5f;

        /// <summary>
        /// Countdown for another seat's lightning loop; once it is no longer above 0, FixedUpdate
        /// clears otherFishC and stops the beam.
        /// </summary>
        private float loopTime = 2;

        /// <summary>
        /// Type code the lock-on gun is hunting, -1 until one is chosen; GetFishType treats 100–199
        /// and 300–399 as group codes and any other value as a single type.
        /// </summary>
        private int selectedFish = -1;

        private PoolView pv;

        [SerializeField] private Fish_LightningClickView lcv;

        private float curPosition;

        /// <summary>
        /// Seconds since the last accepted shot request; it only grows for the local gun and is
        /// zeroed by RequestFire, LightningShoot and UpdateThisGunType.
        /// </summary>
        private float curShootInterval;

        private float curMoveRate;

        #region GUN3

        /// <summary>
        /// Pairs a fish type code with the highlight object shown while that type is the lock-on
        /// target.
        /// </summary>
        [Serializable]
        public class FishType
        {
            public int type;
            public GameObject obj;
        }

        /// <summary>
        /// Highlight objects searched by type, and also reached by arithmetic: codes 100–199 use
        /// index value - 101 + 18 and codes 200–299 use value - 202 + 20, so the array must reach
        /// those indices.
        /// </summary>
        [SerializeField] private FishType[] gun03SelectedObj;
        [SerializeField] private GameObject gun03SelectedBtn;
        [SerializeField] private GameObject gun03SelectedMainObj;
        [SerializeField] private GameObject gun03DefaultObj;

        /// <summary>
        /// Scratch vector reused by ProcessTouchInput and LightningShoot to hold the offset from
        /// the gun to the aim point.
        /// </summary>
        private Vector2 vectorToTouch = new Vector2();
        private float shootAngle;
        #endregion

        /// <summary>
        /// For types below 3 this makes FixedUpdate request a shot every step, with RequestFire's
        /// interval check as the limit; for type 3 it keeps the beam firing without the mouse held.
        /// </summary>
        private bool isAutoShoot;

        /// <summary>
        /// While set, FixedUpdate ignores aim, fire and weapon-switch input, and FireSuperWeapon
        /// and RequestFireSuperWeapon do nothing.
        /// </summary>
        private bool _isControlLocked;

        public bool isControlLocked
        {
            get
            {
                return _isControlLocked;
            }
        }

        /// <summary>
        /// Armed flags for the drill and the laser: while set, FixedUpdate cancels the beam and
        /// counts down the matching timer, and Space fires at once.
        /// </summary>
        private bool drillC;
        private bool laserC;

        private long bulletShotId;

        /// <summary>
        /// Set when the seat id is above 2; it reverses bullet directions and turns the lightning
        /// beam by 180 degrees. Only Remove clears it.
        /// </summary>
        private bool flipC;

        /// <summary>
        /// While set, ChangeWeapon and ChangeBetAmount return without doing anything.
        /// </summary>
        private bool _isBetLocked;

        public bool isBetLocked
        {
            get
            {
                return _isBetLocked;
            }
        }

        private int betValue;

        public int BetValue
        {
            get
            {
                return betValue;
            }
        }

        /// <summary>
        /// While set, FixedUpdate skips all aim and fire handling; for gun type 3 it cancels the
        /// beam each step instead.
        /// </summary>
        private bool shootLocked;

        public bool ShootLocked
        {
            get
            {
                return this.shootLocked;
            }
            set
            {
                this.shootLocked = value;
            }
        }

        private Fish_GameAreaBehavior gameArea;

        /// <summary>
        /// Awake runs before either Init, so funcBtnPanel and gun03SelectedBtn (which needs a
        /// Button) must be assigned in the scene, and gameArea must already exist for the later
        /// target checks.
        /// </summary>
        private void Awake()
        {
            gameArea = FindObjectOfType<Fish_GameAreaBehavior>();

            HideFuncPanel();

            gun03SelectedBtn.GetComponent<Button>().onClick.AddListener(RequestLightningList);
        }

        public GameObject lightingPos;
        public GameObject positionObj;
        /// <summary>
        /// Seconds the position marker has been visible; FixedUpdate hides it after 5 seconds, and
        /// RequestFire hides it on the first accepted shot.
        /// </summary>
        private float positionTimer = 0f;
        public GameObject autoShootObj;

        /// <summary>
        /// Set after a keyboard weapon switch so holding or repeating the key sends no further
        /// requests; only the scale tween's completion in UpdateThisGunType clears it.
        /// </summary>
        private bool _isChangeWeapon;

        public GameObject funcBtnPanel;

        private float funcBtnTimer = 0f;

        public Button autoBtn;
        public Button lockBtn;

        /// <summary>
        /// Index 0 is the "on" sprite and index 1 the "off" sprite for the auto and lock buttons.
        /// </summary>
        public Sprite[] buttonOnOff;

        /// <summary>
        /// Resetting the timer along with hiding gives the next time the panel is shown the full 5
        /// seconds.
        /// </summary>
        private void HideFuncPanel()
        {
            funcBtnPanel.SetActive(false);
            funcBtnTimer = 0;
        }

        private void ShowFuncPanel()
        {
        }

        /// <summary>
        /// Bound to lockBtn in Init. It plays the button sound, turns auto-shoot off when the
        /// lock-on gun is held, and in every case passes on to pv.PlayerChangeWeapon.
        /// </summary>
        private void LockFish()
        {
            var fishSfx = FindObjectOfType<FishSfxController>();
            if (fishSfx != null)
            {
                fishSfx.PlayButton();
            }

            if (thisGunType == 3)
            {
                isAutoShoot = false;
                pv.PlayerChangeWeapon();
            }
            else
            {
                pv.PlayerChangeWeapon();
            }
        }

        /// <summary>
        /// The button sound plays even when the call is refused. For types 3 and up it returns
        /// false and leaves auto-shoot as it is; otherwise it flips the flag, updates the button
        /// sprite, hides the panel and returns the new state.
        /// </summary>
        public bool ToggleAutoShot()
        {
            var fishSfx = FindObjectOfType<FishSfxController>();
            if (fishSfx != null)
            {
                fishSfx.PlayButton();
            }

            if (thisGunType >= 3) return false;

            isAutoShoot = !isAutoShoot;

            SetAutoBtnImage(isAutoShoot);
            HideFuncPanel();
            return isAutoShoot;
        }

        public void SetLockBtnImage(bool isOn)
        {
            if (isOn) lockBtn.GetComponent<Image>().sprite = buttonOnOff[0];
            else lockBtn.GetComponent<Image>().sprite = buttonOnOff[1];
        }

        public void SetAutoBtnImage(bool isOn)
        {
            if (isOn) autoBtn.GetComponent<Image>().sprite = buttonOnOff[0];
            else autoBtn.GetComponent<Image>().sprite = buttonOnOff[1];
        }

        /// <summary>
        /// Within FixedUpdate Unity's Time.deltaTime returns the fixed step, so every timer here
        /// advances by the same amount as fixedDeltaTime. The panel and marker timers and the shot
        /// interval run only for the local gun; input runs only while neither shootLocked nor
        /// _isControlLocked is set; the super weapon countdowns ignore the control lock; and
        /// lock-on clicks are read even while shooting is locked.
        /// </summary>
        private void FixedUpdate()
        {
            if (_myOwnGun)
            {
                if (positionObj != null && positionObj.activeInHierarchy)
                {
                    positionTimer += Time.deltaTime;

                    if (positionTimer >= 5)
                    {
                        positionObj.SetActive(false);
                    }
                }

                if (funcBtnPanel != null && funcBtnPanel.activeInHierarchy)
                {
                    funcBtnTimer += Time.deltaTime;
                    if (funcBtnTimer >= 5)
                    {
                        HideFuncPanel();
                    }
                }

                // Accumulates every fixed step so RequestFire and LightningShoot can compare it
                // with bulletShootInterval.
                curShootInterval += Time.deltaTime;
            }

            if (shootLocked == false)
            {

                if (_myOwnGun)
                {
                    if (_isControlLocked == false)
                    {
                        if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
                        {
                            if (thisGunType < 3)
                            {
                                // localEulerAngles.z comes back between 0 and 360. Turning left is
                                // allowed below 90 or from 260 upward, and the angle wraps past
                                // 360 back to 0, so the gun stops just past 90 degrees to the
                                // left.
                                float gunAngle = transform.localEulerAngles.z;
                                if (gunAngle < 90 || (gunAngle < 360 && gunAngle >= 260))
                                {
                                    gunAngle += Time.deltaTime * gunRotateSpeed;
                                    transform.localEulerAngles = new Vector3(0, 0, gunAngle);
                                }
                            }
                        }
                        else if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
                        {
                            if (thisGunType < 3)
                            {
                                float gunAngle = transform.localEulerAngles.z;
                                // Turning right is allowed below 100 or from 270 upward; going
                                // down from 0 wraps to about 359.99, so the gun stops just below
                                // 270. The 10 degrees of slack lets either key turn the gun back
                                // from the opposite limit.
                                if (gunAngle < 100 || (gunAngle < 360 && gunAngle >= 270))
                                {
                                    gunAngle -= Time.deltaTime * gunRotateSpeed;
                                    transform.localEulerAngles = new Vector3(0, 0, gunAngle);
                                }
                            }
                        }

                        // Up and Down both call ChangeWeapon in the same way; the flag then blocks
                        // further keyboard switches until UpdateThisGunType's tween finishes.
                        if (_isChangeWeapon == false)
                        {
                            if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))
                            {
                                ChangeWeapon();
                                _isChangeWeapon = true;
                            }
                            else if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S))
                            {
                                ChangeWeapon();
                                _isChangeWeapon = true;
                            }
                        }

                        // Holding Space fires by gun type; it is skipped while auto-shoot is on,
                        // so auto mode and the mouse branch below take over then.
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

                            // Space fires an armed laser or drill right away instead of waiting
                            // for the countdown; the counter is reset to 30 for the next time it
                            // is armed.
                            if (laserC == true)
                            {
                                CancelLightningShoot();
                                laserC = false;
                                laserCount = 30;
                                RequestFireSuperWeapon();
                            }

                            if (drillC == true)
                            {
                                CancelLightningShoot();
                                drillC = false;
                                drillCount = 30;
                                RequestFireSuperWeapon();
                            }
                        }
                        else
                        {
                            if (Input.GetMouseButton(0))
                            {
                                // A held click only aims and fires when no UI element is selected;
                                // otherwise the beam is cancelled so it does not stay on a stale
                                // target.
                                if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null)
                                {
                                    if (thisGunType < 3)
                                    {
                                        // The ray's origin serves as the world point under the
                                        // cursor; the gun is turned toward it before the shot
                                        // request so the request carries the new angle.
                                        ProcessTouchInput(Camera.main.ScreenPointToRay(Input.mousePosition).origin);
                                        RequestFire();
                                    }

                                    if (thisGunType == 3)
                                    {
                                        // The lock-on gun refreshes its target from the selected
                                        // type before shooting at it.
                                        GetFishType();
                                        LightningShoot();
                                    }
                                }
                                else
                                {
                                    CancelLightningShoot();
                                }
                            }
                            else
                            {
                                // With no mouse held, the lock-on gun keeps firing only in auto
                                // mode and otherwise drops its beam.
                                if (thisGunType == 3)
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
                            }
                        }

                        // Auto-shoot for bullet guns asks for a shot every step; RequestFire's
                        // interval and balance checks decide whether one is actually sent.
                        if (isAutoShoot && thisGunType < 3)
                        {
                            autoShootObj.SetActive(true);
                            RequestFire();
                        }
                        else
                        {
                            autoShootObj.SetActive(false);
                        }

                    }

                    // These countdowns sit outside the control lock check, so an armed weapon
                    // still fires by itself after 30 seconds, about 1500 steps at a 0.02 second
                    // fixed step.
                    if (laserC == true)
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

                    if (drillC == true)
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
                else
                {
                    // For another player's seat, keeps that seat's lightning loop running until
                    // loopTime runs out.
                    if (otherFishC == true)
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
            }
            else
            {
                if (thisGunType == 3)
                {
                    CancelLightningShoot();
                }
            }

            // Click to pick a lock-on target. Every hit in the array that qualifies clears the old
            // selection and records a new one, so the last qualifying hit wins.
            if (_myOwnGun && Input.GetMouseButtonDown(0))
            {
                if (thisGunType == 3)
                {
                    // Clicks on an object literally named "Button" are ignored here so pressing
                    // the gun's UI does not also pick a fish.
                    if (IsPointerOverUIObject()) return;
                    Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                    var raycastHits = Physics2D.RaycastAll(camRay.origin, camRay.direction, 10000);
                    for (var i = 0; i < raycastHits.Length; i++)
                    {
                        var hit = raycastHits[i];
                        if (hit.collider != null && hit.collider.tag == "Fish")
                        {
                            if (hit.collider.gameObject.GetComponent<FishBehavior>() != null)
                            {
                                ResetAllSelected();
                                currentSelectedFish = hit.collider.gameObject.GetComponent<FishBehavior>();
                                UpdateClickSelectedFishType(currentSelectedFish.FishType, currentSelectedFish.fish.targetId);
                            }
                            else if (hit.collider.gameObject.GetComponentInParent<BulbFishBehavior>() != null)
                            {
                                ResetAllSelected();
                                currentSelectedBulbFish = hit.collider.gameObject.GetComponentInParent<BulbFishBehavior>();
                                // Multi-part creatures are found through GetComponentInParent and
                                // recorded with the fixed type codes 102, 101 and 18 along with
                                // their target ids.
                                UpdateClickSelectedFishType(102, currentSelectedBulbFish.fish.targetId);
                            }
                            else if (hit.collider.gameObject.GetComponentInParent<CrocodileBehavior>() != null)
                            {
                                ResetAllSelected();
                                currentSelectedCrocodile = hit.collider.gameObject.GetComponentInParent<CrocodileBehavior>();
                                UpdateClickSelectedFishType(101, currentSelectedCrocodile.fish.targetId);
                            }
                            else if (hit.collider.gameObject.GetComponentInParent<DragonBehavior>() != null)
                            {
                                ResetAllSelected();
                                currentSelectedDragon = hit.collider.gameObject.GetComponentInParent<DragonBehavior>();
                                UpdateClickSelectedFishType(18, currentSelectedDragon.fish.targetId);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raycasts the UI at the mouse position and returns true only when an object hit is named
        /// exactly "Button"; other UI under the cursor does not count.
        /// </summary>
        bool IsPointerOverUIObject()
        {
            UnityEngine.EventSystems.PointerEventData eventDataCurrentPosition = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
            eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            List<UnityEngine.EventSystems.RaycastResult> results = new List<UnityEngine.EventSystems.RaycastResult>();
            UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
            for (int i = 0; i < results.Count; i++)
            {
                if (results[i].gameObject.name == "Button")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the gun to an idle state: bet cleared, auto off, bet buttons disabled, rotation
        /// zero, drill and laser effects cancelled, all locks released and all models hidden. The
        /// PoolView Init and Remove call it; the other Init does not.
        /// </summary>
        public void ResetGun()
        {
            betText.text = "";
            betValue = 0;
            isAutoShoot = false;
            SetButtonActivate(false);

            gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);

            drillBase.CancelWeapon();
            laserBase.CancelWeapon();

            UnlockGun();

            for (int i = 0; i < gunType.Length; i++)
            {
                gunType[i].SetActive(false);
            }
        }

        /// <summary>
        /// Sets up the local player's gun. ResetGun runs first so state left by a previous seat
        /// does not carry over. The minus and plus bet listeners are added here and removed only in
        /// Remove, so each Init needs a Remove before the next one or a click runs the handler
        /// twice.
        /// </summary>
        public void Init(List<GunInfo> gunInfoList, PoolView poolView, SeatInfo seatInfo)
        {
            positionObj.SetActive(true);
            positionTimer = 0f;
            checkIsSuperWeapon = false;

            ResetGun();

            thisSeatInfo = seatInfo;

            pv = poolView;

            bulletList = new List<Fish_BulletBehavior>();
            gunInfoDict = new Dictionary<int, GunInfo>();

            autoBtn.onClick.RemoveAllListeners();
            lockBtn.onClick.RemoveAllListeners();
            // Auto and lock listeners are cleared and re-added, so calling Init again leaves one
            // handler each.
            autoBtn.onClick.AddListener(() =>
            {
                this.ToggleAutoShot();
            });
            lockBtn.onClick.AddListener(() =>
            {
                this.LockFish();
            });
            minusBetButton.onClick.AddListener(DecreaseBet);
            plusBetButton.onClick.AddListener(IncreaseBet);

            // Dictionary.Add throws if two GunInfo entries share a type.
            for (int i = 0; i < gunInfoList.Count; i++)
            {
                gunInfoDict.Add(gunInfoList[i].type, gunInfoList[i]);
            }

            curPosition = 0;
            curShootInterval = 0;
            curMoveRate = 0;

            // The start angle is read before the rotation is set to curPosition (0), so the first
            // move report starts from whatever angle the object had.
            startingAngle = transform.localEulerAngles.z;
            endingAngle = startingAngle;

            _gunSeatNum = thisSeatInfo.seatId;
            _myOwnGun = true;

            thisGunType = thisSeatInfo.gunType;

            transform.localEulerAngles = new Vector3(0, 0, curPosition);

            for (int i = 0; i < gunType.Length; i++)
            {
                gunType[i].SetActive(false);
            }

            // The lock-on gun starts in auto mode and shows its target picker; other guns start
            // with auto off.
            if (thisGunType == 3)
            {
                isAutoShoot = true;
                SetAutoBtnImage(isAutoShoot);
                if (_myOwnGun)
                {
                    gun03SelectedMainObj.SetActive(true);
                }
            }
            else
            {
                isAutoShoot = false;
                SetAutoBtnImage(isAutoShoot);
                if (_myOwnGun)
                {
                    gun03SelectedMainObj.SetActive(false);
                }
            }

            // For types 1 to 3 the model at index type - 1 is shown and its "Gun" child is scaled
            // from 2 down to 1 over 0.5 s; cancelling tweenGunId first stops an earlier scale
            // tween from fighting this one. A type below 1 would index out of range.
            if (thisGunType < 4)
            {
                bulletShootInterval = gunInfoDict[thisGunType].shootingInterval;
                LeanTween.cancel(tweenGunId);
                currentGunType = gunType[thisGunType - 1];
                currentGunType.SetActive(true);
                currentGunType.transform.Find("Gun").transform.localScale = new Vector3(2f, 2f, 2f);
                tweenGunId = LeanTween.scale(currentGunType.transform.Find("Gun").gameObject, new Vector3(1f, 1f, 1f), 0.5f).id;
            }
            else
            {
                // The drill and laser Equip methods lock control, but it is released at once here
                // so the local player can fire the armed weapon; the bet lock they set stays.
                if (thisGunType == 4)
                {
                    EquipDrill();
                }
                else if (thisGunType == 5)
                {
                    EquipLaserGun();
                }
                _isControlLocked = false;
            }
            gun03DefaultObj.SetActive(true);
            SetButtonActivate(true);

            canvas.SetActive(true);
            gameObject.SetActive(true);

            // Bets are parsed from the text form of previosBetValue, so a value whose text is not
            // a whole number throws FormatException. When the currency text contains "HP", bets
            // under 100 are raised to it: 50 shows as 100, while 250 stays 250.
            if (FishDataManager._currency.Contains("HP"))
            {
                if (int.Parse(seatInfo.previosBetValue.ToString()) < 100) UpdateBetAmount(100);
                else UpdateBetAmount(int.Parse(seatInfo.previosBetValue.ToString()));
            }
            else
            {
                UpdateBetAmount(int.Parse(seatInfo.previosBetValue.ToString()));
            }

            // Seats numbered above 2 are flipped.
            if (seatInfo.seatId > 2) flipC = true;
        }

        /// <summary>
        /// Id of the running gun scale tween, kept so a new weapon can cancel it before starting
        /// its own.
        /// </summary>
        private int tweenGunId;

        /// <summary>
        /// Asks for a weapon change through pv.PlayerChangeWeapon; the model and settings only
        /// change later, when UpdateThisGunType is called. Changes are refused while bets are
        /// locked and for other players' seats, and leaving the lock-on gun also turns auto-shoot
        /// and its button image off.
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

            if (thisGunType == 3)
            {
                isAutoShoot = false;
                SetAutoBtnImage(isAutoShoot);
                pv.PlayerChangeWeapon();
            }
            else
            {
                pv.PlayerChangeWeapon();
            }
        }

        /// <summary>
        /// Clears the seat for reuse: ResetGun, destroy the bullets still alive, drop gun settings,
        /// unhook the bet listeners added by Init, mark the gun as not owned, hide the canvas and
        /// object, hide all models, cancel the scale tween and clear the flip.
        /// </summary>
        public void Remove()
        {
            ResetGun();

            foreach (Fish_BulletBehavior bullet in bulletList)
            {
                if (bullet != null)
                {
                    Destroy(bullet.gameObject);
                }
            }

            bulletList = new List<Fish_BulletBehavior>();
            gunInfoDict = new Dictionary<int, GunInfo>();

            minusBetButton.onClick.RemoveListener(DecreaseBet);
            plusBetButton.onClick.RemoveListener(IncreaseBet);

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

        private void DecreaseBet()
        {
            ChangeBetAmount(-1);
        }

        private void IncreaseBet()
        {
            ChangeBetAmount(1);
        }

        /// <summary>
        /// Sends only the change (-1 or +1) to pv.PlayerChangeBetAmount; the shown bet changes only
        /// when UpdateBetAmount is called. Nothing happens while bets are locked.
        /// </summary>
        public void ChangeBetAmount(int changeValue)
        {
            Debug.Log("Chang ebet");
            if (_isBetLocked)
            {
                return;
            }

            var fishSfx = FindObjectOfType<FishSfxController>();
            if (fishSfx != null)
            {
                fishSfx.PlayBetButton();
            }

            pv.PlayerChangeBetAmount(changeValue);
        }

        /// <summary>
        /// Sets both the label and the stored bet; the stored value is what shot requests carry and
        /// what balance checks compare against.
        /// </summary>
        public void UpdateBetAmount(int betAmount)
        {
            betText.text = betAmount.ToString();
            betValue = betAmount;
        }

        /// <summary>
        /// For the local gun, sends a type 7 shot with the current angle and bet and then locks
        /// control, bets and shooting. ResetGunAfterSpecial, reached through OnFinishSpecialFish,
        /// or UnlockGun releases them.
        /// </summary>
        public void SendSpecialFish()
        {
            Debug.Log("Send Special Fish !!");
            if (_myOwnGun)
            {
                pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, 7, transform.localEulerAngles.z, betValue));
                _isControlLocked = true;
                _isBetLocked = true;
                shootLocked = true;
            }
        }

        /// <summary>
        /// Stores where the bomb goes. The local gun sends a type 6 shot request and the explosion
        /// starts when PressFireButton receives type 6; for other seats it starts immediately with
        /// shoot id -1.
        /// </summary>
        public void PreBombExplose(Vector3 position, int pattern)
        {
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

        public GameObject boomEffect;

        private Vector3 boomPos;
        private int boomPattern;

        /// <summary>
        /// Locks everything for the bomb, spawns boomEffect under pv.fishHolder at boomPos and
        /// hands the bomb child this gun, gun type 6, the shoot id, the owner flag and a zero
        /// count. After 1.5 s the effect slides to its parent's origin over 1 s, and after 7 s all
        /// locks are released. The effect prefab needs a BombCrabBehavior in its children.
        /// </summary>
        public void TriggerBombExplosion(long shootId)
        {
            _isControlLocked = true;
            _isBetLocked = true;
            shootLocked = true;

            currentGunType = gunType[4];
            // Other players' seats never get pv from their Init, so it is looked up here on first
            // use.
            if (this.pv == null)
            {
                this.pv = GameObject.FindObjectOfType<PoolView>();
            }

            GameObject explosion = Instantiate(boomEffect, this.pv.fishHolder.gameObject.transform);
            explosion.transform.position = boomPos;

            var crab = explosion.GetComponentInChildren<BombCrabBehavior>();
            crab.gv = this;
            crab.thisGunType = 6;
            crab.bulletId = shootId;
            crab.isOwnGun = _myOwnGun;
            crab.boomCount = 0;

            // Both delayed calls are tied to this gameObject, so cancelling this object's tweens
            // also cancels them.
            LeanTween.delayedCall(this.gameObject, 1.5f, () =>
            {

                LeanTween.moveLocal(explosion, Vector3.zero, 1);
            });

            LeanTween.delayedCall(this.gameObject, 7f, () =>
            {
                _isControlLocked = false;
                _isBetLocked = false;
                shootLocked = false;
            });
        }

        /// <summary>
        /// Arms the laser: locks control, bets and shooting, starts the 30 second countdown and
        /// shows model index 4. For the local gun, after 5.5 s it calls pv.CheckNextGun, shows the
        /// model for thisGunType again and unlocks shooting only; control and bets stay locked
        /// until another method releases them.
        /// </summary>
        public void EquipLaserGun()
        {
            _isControlLocked = true;
            _isBetLocked = true;
            shootLocked = true;
            laserCount = 30;
            laserC = true;

            for (int i = 0; i < gunType.Length; i++)
            {
                gunType[i].SetActive(false);
            }

            LeanTween.cancel(tweenGunId);

            currentGunType = gunType[4];
            currentGunType.SetActive(true);

            tweenGunId = LeanTween.scale(currentGunType.transform.Find("Gun").gameObject, new Vector3(1f, 1f, 1f), 0.5f).id;

            laserBase.EquipWeapon();

            if (!_myOwnGun)
            {
                return;
            }

            LeanTween.delayedCall(this.gameObject, 5.5f, () =>
            {
                pv.CheckNextGun();

                for (int i = 0; i < gunType.Length; i++)
                {
                    gunType[i].SetActive(false);
                }

                LeanTween.cancel(tweenGunId);

                currentGunType = gunType[thisGunType - 1];
                currentGunType.SetActive(true);

                shootLocked = false;
            });
        }

        /// <summary>
        /// Arms the drill like EquipLaserGun, but shooting stays unlocked and the model stays on
        /// index 3; the local gun calls pv.CheckNextGun after 1 s.
        /// </summary>
        public void EquipDrill()
        {
            _isControlLocked = true;
            _isBetLocked = true;
            drillCount = 30;
            drillC = true;

            for (int i = 0; i < gunType.Length; i++)
            {
                gunType[i].SetActive(false);
            }

            LeanTween.cancel(tweenGunId);

            currentGunType = gunType[3];
            currentGunType.SetActive(true);

            tweenGunId = LeanTween.scale(currentGunType.transform.Find("Gun").gameObject, new Vector3(1f, 1f, 1f), 0.5f).id;

            if (!_myOwnGun)
            {
                return;
            }

            LeanTween.delayedCall(this.gameObject, 1f, () =>
            {
                pv.CheckNextGun();
            });
        }

        public void UnlockGun()
        {
            _isControlLocked = false;
            _isBetLocked = false;
            shootLocked = false;
        }

        /// <summary>
        /// Keeps only the target ids gameArea still accepts and forwards them with the gun type and
        /// shoot id; for example hits [4, 9, 12] with 9 gone become [4, 12]. An empty result is
        /// still sent.
        /// </summary>
        public void HitUnit(double betAmount, int gunType, int[] fishHit, long shootId = 1)
        {
            List<int> _fishHits = new List<int>();
            for (int i = 0; i < fishHit.Length; i++)
            {
                if (gameArea.IsValidTarget(fishHit[i]))
                {
                    _fishHits.Add(fishHit[i]);
                }
            }

            pv.UpdateHitedFishes(_fishHits.ToArray(), gunType, shootId);
        }

        /// <summary>
        /// Turns the gun toward a world point. Vector2.Angle gives 0 to 180 degrees from straight
        /// up, which is capped at 90; points to the left give a positive (counter-clockwise) angle.
        /// Example: offset (-1, 1) gives 45, so z = 45; offset (1, -1) gives 135, capped to 90, so
        /// z = -90, which reads back as 270.
        /// </summary>
        private void ProcessTouchInput(Vector3 touchPos)
        {
            vectorToTouch.Set(touchPos.x - transform.position.x, touchPos.y - transform.position.y);
            shootAngle = Vector2.Angle(vectorToTouch.normalized, Vector2.up);
            if (shootAngle > 90) shootAngle = 90;
            transform.localEulerAngles = new Vector3(0, 0, (vectorToTouch.x < 0 ? 1 : -1) * shootAngle);
        }

        #region special fish effect
        public GameObject specialFishWinBase;
        public Text specialFishBetTxt;
        public Text specialWinTxt;

        /// <summary>
        /// Shows the special fish panel with the current bet and hides the win amount until
        /// OnFinishSpecialFish provides it.
        /// </summary>
        public void OnInSpecialFish()
        {
            specialFishWinBase.SetActive(true);
            specialFishBetTxt.text = betValue.ToString();
            specialWinTxt.gameObject.SetActive(false);
        }

        /// <summary>
        /// Counts the win up from 0 to total over 1.5 s, grouped with the current culture's
        /// separator; for example total 12345 at t = 0.4 shows 4,938. The final "##0" keeps a zero
        /// win as "0". After 3 s ResetGunAfterSpecial hides the panel and releases the locks.
        /// </summary>
        public void OnFinishSpecialFish(int total)
        {
            specialFishWinBase.SetActive(true);
            specialFishBetTxt.text = betValue.ToString();
            specialWinTxt.gameObject.SetActive(true);

            specialWinTxt.text = total.ToString("0");
            LeanTween.value(gameObject, 0, 1, 1.5f).setOnUpdate((t) =>
                specialWinTxt.text = ((total * t)).ToString("###,###,###,##0")
            ).setOnComplete(()=> specialWinTxt.text = ((total)).ToString("###,###,###,##0"));

            LeanTween.delayedCall(gameObject, 3, ResetGunAfterSpecial);
        }

        public void ResetGunAfterSpecial()
        {
            specialFishWinBase.SetActive(false);

            _isControlLocked = false;
            _isBetLocked = false;
            shootLocked = false;
        }
        #endregion

        /// <summary>
        /// Goes through RequestFire, so the super weapon request is still dropped when the balance
        /// is below the bet or the shot interval has not passed.
        /// </summary>
        public void RequestFireSuperWeapon()
        {
            if (!isControlLocked)
            {
                RequestFire();
            }
        }

        /// <summary>
        /// Runs once per unlock: it returns while control is locked and locks control itself before
        /// firing, so repeated confirmations cannot fire the drill or laser twice. Firing disarms
        /// the matching countdown.
        /// </summary>
        public void FireSuperWeapon(GunShoot gunShoot, long shootId)
        {
            if (_isControlLocked == true)
            {
                return;
            }

            _isControlLocked = true;

            if (gunShoot.gunType == 4)
            {
                drillC = false;
                drillCount = 30;
                drillBase.FireWeapon(gunShoot, myOwnGun, shootId, flipC);
            }
            else if (gunShoot.gunType == 5)
            {
                laserC = false;
                laserCount = 30;
                laserBase.FireWeapon(gunShoot, shootId, myOwnGun, flipC);
            }
        }

        /// <summary>
        /// Only the local gun moves on to its next weapon when a super weapon finishes.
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
        /// Lock-on selections; LightningShoot sends the shot at the first one set, in the order
        /// fish, dragon, taco, crab, bulb fish, crocodile.
        /// </summary>
        private FishBehavior currentSelectedFish;
        private DragonBehavior currentSelectedDragon;
        private TacoBehavior currentSelectedTaco;
        private CrabBehavior currentSelectedCrab;
        private CrocodileBehavior currentSelectedCrocodile;
        private BulbFishBehavior currentSelectedBulbFish;
        /// <summary>
        /// Last target id seen for a taco, crab, bulb fish or crocodile selection.
        /// </summary>
        private int tempValue;
        private int selectedFishId;
        /// <summary>
        /// True when GetFishType or a click has found the selected type on the field;
        /// LightningShoot fires only while it is set.
        /// </summary>
        bool selectedFishC;

        public Sprite[] swFishSprite;

        /// <summary>
        /// Fires the lock-on beam. It returns when the seat's balance is below the bet, drops the
        /// selections whose targets gameArea no longer accepts, and stops unless a type is active
        /// and at least one selection remains.
        /// </summary>
        public void LightningShoot()
        {
            if (pv.userDict[gunSeatNum].balance < betValue)
            {
                return;
            }

            if (currentSelectedDragon != null)
            {
                if (!gameArea.IsValidTarget(currentSelectedDragon.fish.targetId))
                {
                    currentSelectedDragon = null;
                }
            }

            if (currentSelectedTaco != null)
            {
                if (!gameArea.IsValidTarget(currentSelectedTaco.fish.targetId))
                {
                    currentSelectedTaco = null;
                }
            }

            if (currentSelectedCrab != null)
            {
                if (!gameArea.IsValidTarget(currentSelectedCrab.fish.targetId))
                {
                    currentSelectedCrab = null;
                }
            }

            if (currentSelectedBulbFish != null)
            {
                if (!gameArea.IsValidTarget(currentSelectedBulbFish.fish.targetId))
                {
                    this.currentSelectedBulbFish = null;
                }
            }

            if (currentSelectedCrocodile != null)
            {
                if (!gameArea.IsValidTarget(currentSelectedCrocodile.fish.targetId))
                {
                    currentSelectedCrocodile = null;
                }
            }

            var isNull = currentSelectedFish == null
              && currentSelectedDragon == null
              && currentSelectedTaco == null
              && currentSelectedCrab == null
              && currentSelectedBulbFish == null
              && currentSelectedCrocodile == null;

            if (selectedFishC == true && !isNull)
            {
                if (!isNull)
                {
                    // Each later selection overwrites target, so the beam points at the last one
                    // set, and fish, dragon, bulb fish and crocodile targets also turn on their
                    // lock icon.
                    Transform target = null;

                    if (currentSelectedFish != null)
                    {
                        target = currentSelectedFish.transform;
                        currentSelectedFish.EnableLockIcon();
                    }

                    if (currentSelectedDragon != null)
                    {
                        target = currentSelectedDragon.ActiveGragonPart();

                        currentSelectedDragon.EnableLockIcon();
                    }

                    if (currentSelectedTaco != null)
                    {
                        if (tempValue != currentSelectedTaco.fish.targetId) { tempValue = currentSelectedTaco.fish.targetId; }

                        target = currentSelectedTaco.GetTarget();
                    }

                    if (currentSelectedCrab != null)
                    {
                        if (tempValue != currentSelectedCrab.fish.targetId) { tempValue = currentSelectedCrab.fish.targetId; }

                        target = currentSelectedCrab.transform;
                    }

                    if (currentSelectedBulbFish != null)
                    {
                        if (tempValue != currentSelectedBulbFish.fish.targetId) { tempValue = currentSelectedBulbFish.fish.targetId; }

                        target = currentSelectedBulbFish.transform;
                        currentSelectedBulbFish.EnableLockIcon();
                    }

                    if (currentSelectedCrocodile != null)
                    {
                        if (tempValue != currentSelectedCrocodile.fish.targetId) { tempValue = currentSelectedCrocodile.fish.targetId; }

                        target = currentSelectedCrocodile.transform;
                        currentSelectedCrocodile.EnableLockIcon();
                    }

                    // A dragon or taco can return no target transform; the beam is then skipped
                    // for this step.
                    if (target == null)
                    {
                        return;
                    }
                    
                    // For seats that are not flipped the beam angle is raised to at least 90
                    // degrees before the left or right sign is applied; flipped seats keep the raw
                    // angle and subtract 180.
                    vectorToTouch.Set(target.position.x - this.transform.position.x, target.position.y - this.transform.position.y);
                    shootAngle = Vector2.Angle(vectorToTouch.normalized, Vector2.up);

                    if (flipC == false)
                    {
                        if (shootAngle < 90) shootAngle = 90;

                        lightningBase.transform.localEulerAngles = new Vector3(0, 0, (vectorToTouch.x < 0 ? 1 : -1) * shootAngle);
                    }
                    else
                    {
                        lightningBase.transform.localEulerAngles = new Vector3(0, 0, (vectorToTouch.x < 0 ? 1 : -1) * shootAngle - 180);
                    }

                    // A shot request goes out at most once per bulletShootInterval and carries the
                    // target's id so the shot can be matched to that fish.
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
                            pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, thisGunType, transform.localEulerAngles.z, betValue, currentSelectedTaco.fish.targetId));
                        }
                        else if (currentSelectedCrab != null)
                        {
                            pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, thisGunType, transform.localEulerAngles.z, betValue, currentSelectedCrab.fish.targetId));
                        }
                        else if (currentSelectedBulbFish != null)
                        {
                            pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, thisGunType, transform.localEulerAngles.z, betValue, currentSelectedBulbFish.fish.targetId));
                        }
                        else if (this.currentSelectedCrocodile != null)
                        {
                            pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, thisGunType, transform.localEulerAngles.z, betValue, currentSelectedCrocodile.fish.targetId));
                        }

                        RequestFire();
                    }
                }
            }
        }

        /// <summary>
        /// Called from many FixedUpdate branches every step, so it has to be harmless to repeat; it
        /// clears the beam's target and hides the beam.
        /// </summary>
        public void CancelLightningShoot()
        {
            lightningBase.ShotTarget(null, flipC);
            lightningBase.gameObject.SetActive(false);
        }

        /// <summary>
        /// Refreshes the lock-on target from selectedFish using gameArea.GetFishType, which maps
        /// target id to type code. If the type is not on the field at all, selectedFishC keeps its
        /// old value.
        /// </summary>
        public void GetFishType()
        {
            Dictionary<int, int> fishInfo = gameArea.GetFishType;

            // Group codes 100–199 scan types 101 to 105 without stopping, so the last one present
            // wins: with 102 and 104 on the field, selectedFish becomes 104.
            if (selectedFish >= 100 && selectedFish < 200)
            {
                selectedFishC = false;
                currentSelectedFish = null;
                int[] randomFish = new int[] { 101, 102, 103, 104, 105 };
                for (int i = 0; i < randomFish.Length; i++)
                {
                    if (fishInfo.ContainsValue(randomFish[i]))
                    {
                        selectedFishC = true;
                        selectedFish = randomFish[i];
                    }
                }
            }
            else if (selectedFish >= 300 && selectedFish < 400)
            {
                selectedFishC = false;
                currentSelectedFish = null;
                foreach (var fish in gameArea.GetFishBehavior.Values)
                {
                    if (fish.fish.specialType == 7)
                    {
                        selectedFishC = true;
                        selectedFishId = fish.fish.targetId;
                        currentSelectedFish = fish;
                    }
                }
            }
            else
            {
                // For a single type that is present, a missing fish (unless the type is 18) makes
                // gameArea.RemoveType drop the remembered id, and an inactive dragon is cleared.
                if (fishInfo.ContainsValue(selectedFish))
                {
                    if (currentSelectedFish == null && selectedFish != 18)
                    {
                        gameArea.RemoveType(selectedFishId);
                        currentSelectedFish = null;
                    }
                    else if (currentSelectedDragon != null && !currentSelectedDragon.gameObject.activeInHierarchy && selectedFish == 18)
                    {
                        currentSelectedDragon = null;
                    }
                    selectedFishC = true;
                }
            }

            // When the remembered id is no longer valid, it searches for the first id of the
            // selected type that one of the behavior dictionaries holds. The dictionaries are
            // checked in a fixed order and the first match ends the search; ids of that type found
            // in none of them are skipped.
            if (selectedFishC == true && !gameArea.IsValidTarget(selectedFishId))
            {
                currentSelectedFish = null;
                currentSelectedDragon = null;
                currentSelectedCrab = null;
                currentSelectedBulbFish = null;
                currentSelectedCrocodile = null;

                foreach (var info in fishInfo.Keys)
                {
                    if (fishInfo[info].Equals(selectedFish))
                    {
                        selectedFishId = info;

                        Dictionary<int, FishBehavior> fishList = gameArea.GetFishBehavior;
                        if (fishList.ContainsKey(selectedFishId))
                        {
                            currentSelectedFish = fishList[selectedFishId];
                            break;
                        }

                        Dictionary<int, DragonBehavior> dragonList = gameArea.GetDragonBehavior;
                        if (dragonList.ContainsKey(selectedFishId))
                        {
                            currentSelectedDragon = dragonList[selectedFishId];
                            break;
                        }

                        Dictionary<int, TacoBehavior> tacoList = gameArea.GetTacoBehavior;
                        if (tacoList.ContainsKey(selectedFishId))
                        {
                            currentSelectedTaco = tacoList[selectedFishId];
                            break;
                        }

                        Dictionary<int, CrabBehavior> crabList = gameArea.GetCrabBehavior;
                        if (crabList.ContainsKey(selectedFishId))
                        {
                            currentSelectedCrab = crabList[selectedFishId];
                            break;
                        }

                        Dictionary<int, BulbFishBehavior> bulbFishList = gameArea.GetBulbFishBehavior;
                        if (bulbFishList.ContainsKey(selectedFishId))
                        {
                            currentSelectedBulbFish = bulbFishList[selectedFishId];
                            break;
                        }

                        Dictionary <int, CrocodileBehavior> crocodileList = gameArea.GetCrocodileBehavior;
                        if (crocodileList.ContainsKey(selectedFishId))
                        {
                            currentSelectedCrocodile = crocodileList[selectedFishId];
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A selected type code of 102 is switched to 100, which makes GetFishType rescan types 101
        /// to 105.
        /// </summary>
        public void CheckAndResetDragonSelected()
        {
            if(selectedFish == 102)
            {
                UpdateSelectedFishType(100);
            }
        }

        public void ResetAllSelected()
        {
            currentSelectedFish = null;
            currentSelectedDragon = null;
            currentSelectedTaco = null;
            currentSelectedCrab = null;
            currentSelectedBulbFish = null;
            this.currentSelectedCrocodile = null;
        }

        /// <summary>
        /// Selects a type from the list or code: the id is set to 0 so no earlier target stays tied
        /// to it, every highlight is hidden, and the entry whose type matches is shown. Codes
        /// 100–199 also show entry value - 101 + 18 (100 gives 17, 105 gives 22), codes 200–299
        /// entry value - 202 + 20, and 0 brings back the default object.
        /// </summary>
        public void UpdateSelectedFishType(int value)
        {
            selectedFish = value;
            selectedFishId = 0;

            bool normalFish = false;
            for (int i = 0; i < gun03SelectedObj.Length; i++)
            {
                gun03SelectedObj[i].obj.SetActive(false);
                if (gun03SelectedObj[i].type == value)
                {
                    gun03SelectedObj[i].obj.SetActive(true);
                    selectedObj = gun03SelectedObj[i].obj;
                    gun03DefaultObj.SetActive(false);
                }
            }

            if (normalFish == false && value >= 100 && value < 200)
            {
                selectedObj = gun03SelectedObj[value - 101 + 18].obj;
                selectedObj.SetActive(true);
                gun03DefaultObj.SetActive(false);
            }

            if (normalFish == false && value >= 200 && value < 300)
            {
                selectedObj = gun03SelectedObj[value - 202 + 20].obj;
                selectedObj.SetActive(true);
            }

            if (value == 0)
            {
                gun03DefaultObj.SetActive(true);
            }
        }

        /// <summary>
        /// Same as UpdateSelectedFishType but for a click on a fish, so the id is kept. normalFish
        /// records a direct type match, and the index arithmetic is used only when none was found;
        /// 0 does not restore the default object here.
        /// </summary>
        public void UpdateClickSelectedFishType(int value, int id)
        {
            selectedFish = value;
            selectedFishId = id;

            bool normalFish = false;
            for (int i = 0; i < gun03SelectedObj.Length; i++)
            {
                gun03SelectedObj[i].obj.SetActive(false);
                if (gun03SelectedObj[i].type == value)
                {
                    normalFish = true;
                    gun03SelectedObj[i].obj.SetActive(true);
                    selectedObj = gun03SelectedObj[i].obj;
                    gun03DefaultObj.SetActive(false);
                }
            }

            if (normalFish == false && value >= 100 && value < 200)
            {
                selectedObj = gun03SelectedObj[value - 101 + 18].obj;
                selectedObj.SetActive(true);
            }
            else if (normalFish == false && value >= 200 && value < 300)
            {
                selectedObj = gun03SelectedObj[value - 202 + 20].obj;
                selectedObj.SetActive(true);
            }
        }

        /// <summary>
        /// The highlight object most recently shown for the selected type.
        /// </summary>
        GameObject selectedObj;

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
        /// Reports rotation only when curMoveRate is non-zero; afterward the rate is cleared and
        /// the end angle becomes the next start, so each report covers only the movement since the
        /// last one.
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
        /// The base shot request: refused when the seat's balance is below the bet, and limited by
        /// the interval. For example, with a 0.2 s interval and a 0.02 s fixed step, at most one
        /// request goes out every 10 steps. fishId 0 marks a shot with no lock-on target.
        /// </summary>
        private void RequestFire()
        {
            if (pv.userDict[gunSeatNum].balance < betValue)
            {
                return;
            }

            if (curShootInterval >= bulletShootInterval)
            {
                positionObj.SetActive(false);
                curShootInterval = 0;

                pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, thisGunType, transform.localEulerAngles.z, betValue, 0));
            }

        }

        /// <summary>
        /// Carries out a shot confirmed for the local gun. Type 6 starts the bomb. Types below 3
        /// spawn a bullet at the launcher, record its id and play "fire" from frame 0 on each
        /// active model. Type 3 does the same only while its target is valid. Types above 3 fire
        /// the super weapon using the current angle, not the angle sent with the shot.
        /// </summary>
        public void PressFireButton(GunShoot gunShoot)
        {
            if (gunShoot.gunType == 6)
            {
                TriggerBombExplosion(gunShoot._shootId);
                return;
            }
            if (gunShoot.gunType < 3)
            {
                Fish_BulletBehavior bullet = Instantiate(myBulletPrefs[gunShoot.gunType - 1], launcher.position, transform.localRotation).GetComponent<Fish_BulletBehavior>();
                if (flipC)
                {
                    bullet.Init(this, -currentGunType.transform.up, flipValue, gunShoot._shootId);
                }
                else
                {
                    bullet.Init(this, currentGunType.transform.up, flipValue, gunShoot._shootId);
                }
                bulletShotId = gunShoot._shootId;

                bulletList.Add(bullet);

                foreach (GameObject gunBottom in gunType)
                {
                    if (gunBottom.activeInHierarchy)
                    {
                        gunBottom.GetComponentInChildren<Animator>().Play("fire", -1, 0);
                    }
                }
            }

            if (gunShoot.gunType == 3)
            {
                if (gameArea.IsValidTarget(gunShoot.fishId))
                {
                    Fish_BulletBehavior bullet = Instantiate(myBulletPrefs[gunShoot.gunType - 1], launcher.position, transform.localRotation).GetComponent<Fish_BulletBehavior>();

                    var fishCollisionDictionary = gameArea.GetFishType;

                    // The selections are cleared and rebuilt from the confirmed fish id, so the
                    // bullet follows the target the shot was actually made at; taco and crab
                    // selections are left as they were.
                    currentSelectedFish = null;
                    currentSelectedDragon = null;
                    currentSelectedBulbFish = null;
                    currentSelectedCrocodile = null;

                    Dictionary<int, FishBehavior> fishList = gameArea.GetFishBehavior;
                    if (fishList.ContainsKey(gunShoot.fishId))
                    {
                        currentSelectedFish = fishList[gunShoot.fishId];
                        bullet.selectedFishObj = currentSelectedFish.gameObject;
                        // The gun is turned toward the target before bullet.Init reads the
                        // direction.
                        ProcessTouchInput(currentSelectedFish.gameObject.transform.position);
                    }

                    Dictionary<int, DragonBehavior> dragonList = gameArea.GetDragonBehavior;
                    if (dragonList.ContainsKey(gunShoot.fishId))
                    {
                        currentSelectedDragon = dragonList[gunShoot.fishId];
                        bullet.selectedFishObj = currentSelectedDragon.ActiveGragonPart().gameObject;
                        ProcessTouchInput(currentSelectedDragon.ActiveGragonPart().position);
                    }

                    Dictionary<int, BulbFishBehavior> bulbFishList = gameArea.GetBulbFishBehavior;
                    if (bulbFishList.ContainsKey(gunShoot.fishId))
                    {
                        currentSelectedBulbFish = bulbFishList[gunShoot.fishId];
                        bullet.selectedFishObj = currentSelectedBulbFish.gameObject;
                        ProcessTouchInput(currentSelectedBulbFish.gameObject.transform.position);
                    }

                    Dictionary<int, CrocodileBehavior> crocodileList = gameArea.GetCrocodileBehavior;
                    if (crocodileList.ContainsKey(gunShoot.fishId))
                    {
                        currentSelectedCrocodile = crocodileList[gunShoot.fishId];
                        bullet.selectedFishObj = currentSelectedCrocodile.gameObject;
                        ProcessTouchInput(currentSelectedCrocodile.gameObject.transform.position);
                    }

                    if (flipC)
                    {
                        bullet.Init(this, -currentGunType.transform.up, flipValue, gunShoot._shootId);
                    }
                    else
                    {
                        bullet.Init(this, currentGunType.transform.up, flipValue, gunShoot._shootId);
                    }
                    bulletShotId = gunShoot._shootId;

                    bulletList.Add(bullet);

                    foreach (GameObject gunBottom in gunType)
                    {
                        if (gunBottom.activeInHierarchy)
                        {
                            gunBottom.GetComponentInChildren<Animator>().Play("fire", -1, 0);
                        }
                    }
                }
            }

            if (gunShoot.gunType > 3)
            {
                bulletShotId = gunShoot._shootId;
                FireSuperWeapon(new GunShoot(thisSeatInfo.playerId, thisGunType, this.transform.localEulerAngles.z, betValue), gunShoot._shootId);
            }
        }

        /// <summary>
        /// Sets up another player's seat: no pv, no ResetGun, no listeners, bet buttons disabled
        /// and flipValue reset to 1. Because _myOwnGun is false, FixedUpdate reads no input for it,
        /// and EquipDrill and EquipLaserGun stop before their delayed calls.
        /// </summary>
        public void Init(List<GunInfo> gunInfoList, int playerGunSeat, SeatInfo seatInfo)
        {
            positionObj.SetActive(false);
            checkIsSuperWeapon = false;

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

            this.thisGunType = thisSeatInfo.gunType;

            for (int i = 0; i < gunType.Length; i++)
            {
                gunType[i].SetActive(false);
            }

            if (thisGunType == 3)
            {
                isAutoShoot = true;
            }
            else
            {
                isAutoShoot = false;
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

            // Int32.Parse on the text form throws FormatException if the previous bet's text is
            // not a whole number.
            UpdateBetAmount(Int32.Parse(seatInfo.previosBetValue.ToString()));

            gun03DefaultObj.SetActive(true);
            SetButtonActivate(false);

            canvas.SetActive(true);
            gameObject.SetActive(true);

            if (seatInfo.seatId > 2) flipC = true;
        }

        public void UpdateThisGunPosition(GunMove gunMove)
        {
        }

        /// <summary>
        /// Replays another seat's shot: the bet label takes the shot's bet and the gun turns to the
        /// shot angle times flipValue. Types below 3 spawn a bullet and play the fire animation,
        /// type 3 only turns the gun, and types above 3 fire the drill or laser effect directly
        /// without FireSuperWeapon's lock check.
        /// </summary>
        public void ThisGunFireBullet(GunShoot gunShoot)
        {
            UpdateBetAmount(Int32.Parse(gunShoot._betValue.ToString()));

            if (gunShoot.gunType < 3)
            {
                gameObject.transform.localEulerAngles = new Vector3(0, 0, gunShoot.shootAngle * flipValue);

                Fish_BulletBehavior bullet = Instantiate(bulletPrefs[gunShoot.gunType - 1], launcher.position, gameObject.transform.localRotation).GetComponent<Fish_BulletBehavior>();
                if (flipC)
                {
                    bullet.Init(this, -gameObject.transform.up * flipValue, flipValue, gunShoot._shootId);
                }
                else
                {
                    bullet.Init(this, gameObject.transform.up * flipValue, flipValue, gunShoot._shootId);
                }

                bulletList.Add(bullet);

                foreach (GameObject gunBottom in gunType)
                {
                    if (gunBottom.activeInHierarchy)
                    {
                        gunBottom.GetComponentInChildren<Animator>().Play("fire", -1, 0);
                    }
                }
            }

            if (gunShoot.gunType == 3)
            {
                gameObject.transform.localEulerAngles = new Vector3(0, 0, gunShoot.shootAngle * flipValue);
            }

            if (gunShoot.gunType > 3)
            {
                gameObject.transform.localEulerAngles = new Vector3(0, 0, gunShoot.shootAngle * flipValue);

                if (gunShoot.gunType == 4)
                {
                    drillC = false;
                    drillCount = 30;
                    drillBase.FireWeapon(gunShoot, myOwnGun, gunShoot._shootId, flipC);
                }
                else if (gunShoot.gunType == 5)
                {
                    laserC = false;
                    laserCount = 30;
                    laserBase.FireWeapon(gunShoot, gunShoot._shootId, myOwnGun, flipC);
                }
            }
        }

        private bool otherFishC;
        private int otherFishId;

        /// <summary>
        /// Replays another seat's lightning shot. fishId is used both as the bullet's shot id and
        /// as the target id. If gameArea still accepts that target, the selections are rebuilt from
        /// it and the bullet is bound to the matching object.
        /// </summary>
        public void OtherPlayerLightning(int fishId)
        {
            selectedFishId = fishId;

            Fish_BulletBehavior bullet = Instantiate(bulletPrefs[2], launcher.position, gameObject.transform.localRotation).GetComponent<Fish_BulletBehavior>();
            if (flipC)
            {
                bullet.Init(this, -gameObject.transform.up * flipValue, flipValue, fishId);
            }
            else
            {
                bullet.Init(this, gameObject.transform.up * flipValue, flipValue, fishId);
            }

            bulletList.Add(bullet);

            foreach (GameObject gunBottom in gunType)
            {
                if (gunBottom.activeInHierarchy)
                {
                    gunBottom.GetComponentInChildren<Animator>().Play("fire", -1, 0);
                }
            }

            var fishCollisionDictionary = gameArea.GetFishType;
            if (gameArea.IsValidTarget(selectedFishId))
            {
                currentSelectedFish = null;
                currentSelectedDragon = null;
                currentSelectedBulbFish = null;
                currentSelectedCrocodile = null;

                Dictionary<int, FishBehavior> fishList = gameArea.GetFishBehavior;
                if (fishList.ContainsKey(selectedFishId))
                {
                    currentSelectedFish = fishList[selectedFishId];
                    bullet.selectedFishObj = currentSelectedFish.gameObject;
                }

                Dictionary<int, DragonBehavior> dragonList = gameArea.GetDragonBehavior;
                if (dragonList.ContainsKey(selectedFishId))
                {
                    currentSelectedDragon = dragonList[selectedFishId];
                    bullet.selectedFishObj = currentSelectedDragon.ActiveGragonPart().gameObject;
                }

                Dictionary<int, BulbFishBehavior> bulbFishList = gameArea.GetBulbFishBehavior;
                if (bulbFishList.ContainsKey(selectedFishId))
                {
                    currentSelectedBulbFish = bulbFishList[selectedFishId];
                    bullet.selectedFishObj = currentSelectedBulbFish.gameObject;
                }

                Dictionary<int, CrocodileBehavior> crocodileList = gameArea.GetCrocodileBehavior;
                if (crocodileList.ContainsKey(selectedFishId))
                {
                    currentSelectedCrocodile = crocodileList[selectedFishId];
                    bullet.selectedFishObj = currentSelectedCrocodile.gameObject;
                }
            }
        }

        private void OtherPlayerLoopLightning()
        {
        }

        /// <summary>
        /// Clears the loop flag and the beam target for another player's seat.
        /// </summary>
        public void OtherPlayerStopLightning()
        {
            otherFishC = false;
            lightningBase.ShotTarget(null, flipC);
        }

        /// <summary>
        /// Set when the local gun switches to the laser. The next switch to a gun below 4 then
        /// skips the model swap and its tween, so _isChangeWeapon is not cleared on that switch,
        /// and the flag is reset so later switches swap normally.
        /// </summary>
        private bool checkIsSuperWeapon;

        /// <summary>
        /// Applies a confirmed weapon change and releases control. For super weapons on the local
        /// gun it zeroes the interval and sends a shot request for the new type at once; other
        /// players' seats stop there. For types 1 to 3 it releases bets, swaps the model and
        /// re-enables keyboard switching when the scale tween completes, reloads the interval and
        /// resets the rotation.
        /// </summary>
        public void UpdateThisGunType(GunTypeChanged gunChanged)
        {
            HideFuncPanel();

            this.thisGunType = gunChanged.gunType;
            _isControlLocked = false;

            if (thisGunType > 3)
            {
                if (!_myOwnGun)
                {
                    return;
                }

                if (thisGunType == 5)
                {
                    checkIsSuperWeapon = true;
                }

                curShootInterval = 0;

                pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, thisGunType, transform.localEulerAngles.z, betValue, 0));
            }
            else
            {
                _isBetLocked = false;
                if (checkIsSuperWeapon == false)
                {
                    for (int i = 0; i < gunType.Length; i++)
                    {
                        gunType[i].SetActive(false);
                    }

                    LeanTween.cancel(tweenGunId);

                    currentGunType = gunType[thisGunType - 1];
                    currentGunType.SetActive(true);
                    tweenGunId = LeanTween.scale(currentGunType.transform.Find("Gun").gameObject, new Vector3(1f, 1f, 1f), 0.5f).setOnComplete(() =>
                    {
                        _isChangeWeapon = false;
                    }).id;
                }

                checkIsSuperWeapon = false;

                bulletShootInterval = gunInfoDict[thisGunType].shootingInterval;

                // Switching to the lock-on gun turns auto mode on, drops every selection and shows
                // the default picker; other players' seats hide all highlights.
                if (thisGunType == 3)
                {
                    isAutoShoot = true;

                    ResetAllSelected();
                    UpdateSelectedFishType(0);

                    if (_myOwnGun)
                    {
                        gun03SelectedMainObj.SetActive(true);
                    }

                    gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);

                    if (!_myOwnGun)
                    {
                        for (var i = 0; i < gun03SelectedObj.Length; i++)
                        {
                            gun03SelectedObj[i].obj.SetActive(false);
                        }
                    }
                }
                else
                {
                    if (_myOwnGun)
                    {
                        gun03SelectedMainObj.SetActive(false);
                    }

                    gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);

                    if (!_myOwnGun)
                    {
                        otherFishC = false;
                    }
                }

                // Any beam left from the previous weapon is cleared.
                lightningBase.ShotTarget(null, flipC);
            }
        }

        /// <summary>
        /// Destroys every bullet still alive and starts a new list.
        /// </summary>
        public void DisposeBullet()
        {
            foreach (Fish_BulletBehavior bullet in bulletList)
            {
                if (bullet != null)
                {
                    Destroy(bullet.gameObject);
                }
            }

            bulletList = new List<Fish_BulletBehavior>();
        }

        /// <summary>
        /// Drops one bullet from tracking without destroying it; a bullet not in the list is
        /// ignored.
        /// </summary>
        public void DisposeBullet(Fish_BulletBehavior bullet)
        {
            if (bulletList.Contains(bullet))
            {
                bulletList.Remove(bullet);
            }
        }
    }
}
