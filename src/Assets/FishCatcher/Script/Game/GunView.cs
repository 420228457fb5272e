/*
 * Runs one seat's cannon in the fish game. For the local player it reads keyboard, mouse and
 * auto-fire input, turns the barrel, picks lock-on targets, and reports shots, bet changes and
 * weapon switches to the PoolView `pv`, which holds seat balances. Bullets are created only in
 * PressFireButton, ThisGunFireBullet and OtherPlayerLightning, each from a GunShoot or id handed
 * in from outside, and they are tracked in bulletList. Init must run before input is handled,
 * because it fills pv, the seat data, gunInfoDict and the active gun model; Remove undoes it.
 * Three lock flags (control, bet and shoot) are shared by the input loop and the bomb, drill,
 * laser and free-weapon sequences, and timed LeanTween callbacks clear them again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MinoDex.Fish5
{
    /// <summary>
    /// A MonoBehaviour on one gun seat. The same component serves the local player (after the
    /// three-argument Init with a PoolView, where _myOwnGun is true) and other players (after the
    /// Init taking a seat number, where _myOwnGun is false and the bet buttons stay hidden).
    /// </summary>
    public class GunView : MonoBehaviour
    {
        /// <summary>
        /// Stays -1 until an Init copies seatInfo.seatId, and becomes 0 after Remove. RequestFire
        /// and LightningShoot use it as the key into pv.userDict, so it must be a seat id there
        /// before any shot is requested.
        /// </summary>
        public int gunSeatNum
        {
            get { return _gunSeatNum; }
        }

        public bool myOwnGun
        {
            get { return _myOwnGun; }
        }

        public bool isControlLocked
        {
            get { return _isControlLocked; }
        }

        public bool isBetLocked
        {
            get { return _isBetLocked; }
        }


        public int BetValue
        {
            get { return betValue; }
        }


        /// <summary>
        /// Unlike the other lock flags, this one can also be set from outside. While true, Update
        /// skips every input branch and only cancels the lightning for gun type 3.
        /// </summary>
        public bool ShootLocked
        {
            get { return shootLocked; }
            set { shootLocked = value; }
        }



        /// <summary>
        /// Copied from gunInfoDict[type].shootingInterval when a gun type 3 or lower (or the free
        /// weapon) is equipped. RequestFire and LightningShoot only send a shot once
        /// curShootInterval has reached this value.
        /// </summary>
        private float bulletShootInterval; // 子弹發射間隔
        [Space(10)]
        [SerializeField]
        private GameObject canvas;

        [SerializeField]
        private Text betText;

        [SerializeField]
        private Button minusBetButton;

        [SerializeField]
        private Button plusBetButton;

        /// <summary>
        /// Init wires each button to RequestFireSuperWeapon and Remove detaches it. The buttons are
        /// shown only while a gun type above 3 is held, and hidden again when the type drops back
        /// to 3 or lower.
        /// </summary>
        [SerializeField]
        private Button[] shotButton;

        [Space(10)]
        [SerializeField]
        private GameObject[] bulletPrefs;

        [Space(10)]
        [SerializeField]
        private GameObject[] gunType;

        // 1 long tail gun
        // 2 sting ray gun
        // 3 stone fish gun
        // 4 drill
        // 5 laser
        // 6 bombcrab
        [SerializeField] private GameObject weaponBase;
        [SerializeField]
        private Fish_LightningEffect lightningBase;

        [SerializeField]
        private Fish_DrillEffect drillBase;

        [SerializeField]
        private Fish_LaserEffect laserBase;

        /// <summary>
        /// The active model. Its transform.up, negated for flipped seats, is the direction handed
        /// to each new own-gun bullet.
        /// </summary>
        private GameObject currentGunType;


        private int _gunSeatNum = -1;

        /// <summary>
        /// Bullets spawned by this gun. RequestFire refuses to shoot once it holds 20 entries.
        /// Entries are removed only by the DisposeBullet overloads, and Remove or the parameterless
        /// DisposeBullet also destroys them.
        /// </summary>
        private List<Fish_BulletBehavior> bulletList = new List<Fish_BulletBehavior>();

        [SerializeField]
        private Transform launcher;

        public Fish_BottomFeaturesController panel;

        private bool _myOwnGun;
        /// <summary>
        /// Start and end of the current barrel swing, both in degrees. UpdateOwnGunMove reports the
        /// span and then moves the start up to the end.
        /// </summary>
        private float startingAngle;
        private float endingAngle;
        /// <summary>
        /// The equipped gun type. Values 1 to 2 fire hand-aimed bullets, 3 fires the lock-on
        /// lightning, 4 is the drill, 5 the laser and 9 the free weapon. Codes 6, 12 and those
        /// above 100 appear only inside GunShoot values and are never stored here.
        /// </summary>
        private int thisGunType;

        /// <summary>
        /// Keyed by GunInfo.type. Dictionary.Add throws an ArgumentException if gunInfoList holds
        /// the same type twice, and a lookup for a type that is missing throws a
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<int, GunInfo> gunInfoDict;

        private SeatInfo thisSeatInfo;

        private PoolView pv;

        [SerializeField]
        private float curPosition;

        /// <summary>
        /// Seconds since the last shot that was sent. Update adds Time.deltaTime every frame
        /// whether or not the gun can fire, and a shot resets it to 0.
        /// </summary>
        private float curShootInterval;
        private float curMoveRate;

        private Vector2 vectorToTouch;
        private float shootAngle;

        /// <summary>
        /// Stays 1 in both Init methods. It multiplies received angles and directions in the
        /// other-player paths.
        /// </summary>
        private int flipValue = 1;
        private bool isAutoShoot = false;
        private bool _isControlLocked = false;
        /// <summary>
        /// Set while a drill or laser is equipped but not yet fired. Update then counts the
        /// matching counter down and fires on its own when the counter runs out.
        /// </summary>
        private bool drillC = false;
        private bool laserC = false;
        /// <summary>
        /// Starts at 30. Each frame while drillC or laserC is set, Update subtracts
        /// Time.fixedDeltaTime from the counter. Equip, firing and the automatic fire all put it
        /// back to 30.
        /// </summary>
        private float drillCount = 30f;
        private float laserCount = 30f;

        /// <summary>
        /// The shoot id of the most recent bullet or super weapon this gun produced.
        /// </summary>
        private long bulletShotId = 0;

        /// <summary>
        /// Set by both Init methods when seatId is above 2, and cleared by Remove. When set, bullet
        /// directions are negated, the boss bomb effect gets a (-1,-1,1) scale, and the lightning
        /// base is turned by an extra -180 degrees.
        /// </summary>
        private bool flipC = false;
        /// <summary>
        /// Blocks ChangeWeapon and ChangeBetAmount. Equip, bomb and free-weapon sequences set it.
        /// UnlockGun, ResetGunAfterSpecial, the bomb timers and a switch back to type 3 or lower
        /// clear it.
        /// </summary>
        private bool _isBetLocked = false;
        private int betValue;

        private Fish_GameAreaBehavior gameArea;

        private bool shootLocked = false;
        public GameObject lightingPos;
        public GameObject votexPos;
        public float gunRotateSpeed = 0.5f;
        private bool _isChangeWeapon = false;
        public GameObject boomEffect;
        /// <summary>
        /// Position and animation pattern stored by PreBombExplose or PreBossBombExplose. The
        /// matching Trigger method reads them later, so the Pre call has to come first on this same
        /// gun.
        /// </summary>
        private Vector3 boomPos;
        private int boomPattern;

        public GameObject specialFishWinBase;
        public Text specialFishBetTxt;
        public Text specialWinTxt;
        public GameObject specialFishWinBase2;
        public Text specialFishBetTxt2;
        public Text specialWinTxt2;

        private FishBehavior currentSelectedFish;
        private DragonBehavior currentSelectedDragon;
        private TacoBehavior currentSelectedTaco;
        private CrabBehavior currentSelectedCrab;
        private CrocodileBehavior currentSelectedCrocodile;
        private BulbFishBehavior currentSelectedBulbFish;
        int tempValue;
        /// <summary>
        /// Selection code for lock-on. -1 means none. 100 to 199 means search by special type, and
        /// 300 or 301 mean the first or second kind of special fish (specialType 7 or 8). Any other
        /// value is matched against the type values in gameArea.GetFishType.
        /// </summary>
        private int selectedFish = -1;
        private int selectedFishId = 0;
        /// <summary>
        /// True when GetFishType found a live target for selectedFish this frame. LightningShoot
        /// only aims and fires while this is true.
        /// </summary>
        private bool selectedFishC = false;
        public GameObject fireStormSWappearPrefab;
        public GameObject fireStormBase;
        public Text fireStormTimerTxt;
        public Text fireStormTotalWinTxt;
        public Text fireStormTotalWinResultTxt;
        /// <summary>
        /// Running total of free-weapon wins. AddFreeWeaponWin adds to it, and DisplayFreeResult
        /// shows it with a count-up animation.
        /// </summary>
        private double fireStormTotalWin = 0;

        public GameObject[] powerUpPic;
        public Text spcialPayTotalTxt;
        /// <summary>
        /// Seconds left in the other-player lightning loop. Update decrements it while otherFishC
        /// is set and stops the lightning at zero.
        /// </summary>
        private float loopTime=2;
        public FishSfxController sfxController;
        public GameObject stunExp;
        public GameObject unableShootMsg;

        /// <summary>
        /// Kept so Remove can detach exactly the delegates Init attached. Each Init should be
        /// paired with a Remove: a second Init overwrites these fields, and only the delegates
        /// stored here can be removed later.
        /// </summary>
        private UnityEngine.Events.UnityAction minusBetAction;
        private UnityEngine.Events.UnityAction plusBetAction;

        /// <summary>
        /// Caches the game area that every target check and target lookup in this class goes
        /// through. Awake runs before Init, so the area is ready when input starts.
        /// </summary>
        void Awake()
        {
            gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
        }

        /// <summary>
        /// The per-frame loop for this gun. It handles target clicks, then (unless shootLocked is
        /// set) rotation, weapon switching, firing and the drill and laser countdowns for the own
        /// gun, or the lightning timer for another seat.
        /// </summary>
        void Update()
        {
            curShootInterval += Time.deltaTime;
            if (_myOwnGun)
            {
                // A click while holding gun type 3 picks a lock-on target under the cursor. This
                // runs before the shootLocked check, so a target can be chosen even while shooting
                // is locked.
                if (Input.GetMouseButtonDown(0))
                {
                    if (thisGunType == 3)
                    {
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                        // RaycastAll returns every collider along the ray. Each "Fish"-tagged hit
                        // calls ResetAllSelected and then selects itself, so when fish overlap,
                        // the last hit processed is the one that stays selected.
                        RaycastHit2D[] hit = Physics2D.RaycastAll(ray.origin, ray.direction, 10000f);
                        foreach (RaycastHit2D rHit in hit)
                        {
                            if (rHit.collider != null)
                            {
                                if (rHit.collider.tag == "Fish")
                                {
                                    Debug.Log("123" + rHit.collider.gameObject.GetComponentInParent<DragonBehavior>());
                                    if (rHit.collider.gameObject.GetComponent<FishBehavior>() != null)
                                    {
                                        // Special types 7 and 8 are stored as codes 300 and 301,
                                        // which makes GetFishType re-find that kind of fish every
                                        // frame. Plain fish store their own FishType. Bulb fish,
                                        // crabs, crocodiles and dragons use 103, 101, 104 and 102.
                                        if (rHit.collider.gameObject.GetComponent<FishBehavior>().fish.specialType == 7)
                                        {
                                            ResetAllSelected();
                                            currentSelectedFish = rHit.collider.gameObject.GetComponent<FishBehavior>();
                                            UpdateClickSelectedFishType(300, currentSelectedFish.fish.targetId);
                                        }
                                        else if (rHit.collider.gameObject.GetComponent<FishBehavior>().fish.specialType == 8)
                                        {
                                            ResetAllSelected();
                                            currentSelectedFish = rHit.collider.gameObject.GetComponent<FishBehavior>();
                                            UpdateClickSelectedFishType(301, currentSelectedFish.fish.targetId);
                                        }
                                        else
                                        {
                                            ResetAllSelected();
                                            currentSelectedFish = rHit.collider.gameObject.GetComponent<FishBehavior>();
                                            UpdateClickSelectedFishType(currentSelectedFish.FishType, currentSelectedFish.fish.targetId);
                                        }
                                    }
                                    else if (rHit.collider.gameObject.GetComponent<BulbFishBehavior>() != null)
                                    {
                                        ResetAllSelected();
                                        currentSelectedBulbFish = rHit.collider.gameObject.GetComponentInParent<BulbFishBehavior>();
                                        UpdateClickSelectedFishType(103, currentSelectedBulbFish.fish.targetId);
                                    }
                                    else if (rHit.collider.gameObject.GetComponent<CrabBehavior>() != null)
                                    {
                                        ResetAllSelected();
                                        currentSelectedCrab = rHit.collider.gameObject.GetComponentInParent<CrabBehavior>();
                                        UpdateClickSelectedFishType(101, currentSelectedCrab.fish.targetId);
                                    }
                                    else if (rHit.collider.gameObject.GetComponent<CrocodileBehavior>() != null)
                                    {
                                        ResetAllSelected();
                                        currentSelectedCrocodile = rHit.collider.gameObject.GetComponentInParent<CrocodileBehavior>();
                                        UpdateClickSelectedFishType(104, currentSelectedCrocodile.fish.targetId);
                                    }
                                    else if (rHit.collider.gameObject.GetComponentInParent<DragonBehavior>() != null)
                                    {
                                        ResetAllSelected();
                                        currentSelectedDragon = rHit.collider.gameObject.GetComponentInParent<DragonBehavior>();
                                        UpdateClickSelectedFishType(102, currentSelectedDragon.fish.targetId);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (!shootLocked)
            {
                // 處理自己按壓下的遊戲畫面的滑動觸控狀態
                if (_myOwnGun)
                {
                    // Runs every frame for the own gun, even while control is locked, so the
                    // lock-on target is kept up to date before any shot is attempted.
                    GetFishType();
                    if (!_isControlLocked)
                    {
                        if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
                        {
                            if (thisGunType<3)
                            {
                                // localEulerAngles.z is read back in the range 0 to 360, so a
                                // negative tilt shows up as 260 to 360. Left rotation adds
                                // gunRotateSpeed degrees per second while z is below 90 or at
                                // least 260. Right rotation subtracts while z is below 100 or at
                                // least 270. Example: at z=350, pressing right lowers z until it
                                // drops under 270 and rotation stops.
                                float ang = transform.localEulerAngles.z;
                                if (ang<90 || (ang<360 && ang>=260))
                                {
                                    
                                    ang += Time.deltaTime * gunRotateSpeed;
                                    this.transform.localEulerAngles = new Vector3(0, 0, ang);
                                }
                            }
                        }
                        else if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
                        {
                            if (thisGunType < 3)
                            {
                                float ang = transform.localEulerAngles.z;
                                if (ang<100 || (ang<360 && ang>=270))
                                {
                                    ang-=Time.deltaTime * gunRotateSpeed;
                                    this.transform.localEulerAngles=new Vector3(0,0,ang);
                                }
                            }
                        }

                        // Up and down both call ChangeWeapon. The flag is cleared at the start of
                        // every frame so that holding both keys switches only once in that frame.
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
                            if (Input.GetKeyDown(KeyCode.DownArrow)  || Input.GetKeyDown(KeyCode.S))
                            {
                                ChangeWeapon();
                                _isChangeWeapon = true;
                            }
                        }

                        // Space takes priority over the mouse. It also fires a pending drill or
                        // laser at once, resetting its countdown. Those shots go through
                        // RequestFireSuperWeapon, which does nothing while control is locked.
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
                            // The mouse only aims and fires when the EventSystem has no selected
                            // UI object, so pressing the bet or weapon buttons does not also
                            // shoot. Over UI, the lightning is cancelled instead.
                            if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null)
                            {
                                if (thisGunType < 3)
                                {
                                    ProcessTouchInput(Camera.main.ScreenPointToRay(Input.mousePosition).origin);
                                    RequestFire();
                                }

                                if (thisGunType == 3 )
                                {
                                    LightningShoot();
                                }
                            }
                            else
                            {
                                CancelLightningShoot();
                            }
                        }
                        else if(thisGunType==3)
                        {
                            if(isAutoShoot)
                            {
                                LightningShoot();
                            }
                            else
                            {
                                CancelLightningShoot();
                            }
                        }

                        // Auto mode calls RequestFire every frame for types 1 and 2, and type 9
                        // always does. The shot interval and the 20-bullet cap inside RequestFire
                        // keep this from firing every frame.
                        if (isAutoShoot && thisGunType < 3)
                        {
                            RequestFire();
                        }
                        else if (thisGunType == 9)
                        {
                            RequestFire();
                        }
                    }
                    

                    // These countdowns run outside the control-lock block, so they continue while
                    // EquipDrill or EquipLaserGun holds the lock. When a counter reaches zero the
                    // flag is cleared and RequestFireSuperWeapon is tried once.
                    if (laserC)
                    {
                        CancelLightningShoot();
                        laserCount -= Time.fixedDeltaTime;
                        if (laserCount <= 0)
                        {
                            laserC = false;
                            laserCount = 30f;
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
                            drillCount = 30f;
                            RequestFireSuperWeapon();
                        }
                    }
                }
                else if(otherFishC)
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
            else
            { 
                // With shooting locked, a type 3 gun drops its lightning each frame so no beam
                // lingers during a lock.
                if (thisGunType == 3)
                {
                    CancelLightningShoot();
                }
            }
        }

        /// <summary>
        /// Puts the seat into an empty, unlocked state: no bet, auto fire off, bet buttons hidden,
        /// barrel straight, drill and laser cancelled, and all gun models hidden. Init calls it
        /// first, and Remove calls it too.
        /// </summary>
        public void ResetGun()
        {
            betText.text = "";
            betValue = 0;

            isAutoShoot = false;
            SetButtonActivate(false);


            this.gameObject.transform.rotation = Quaternion.identity;
            
            drillBase.CancelWeapon();
            laserBase.CancelWeapon();
            UnlockGun();

            foreach (GameObject item in gunType)
            {
                item.SetActive(false);
            }
        }

        /// <summary>
        /// Sets up the local player's gun: it stores the pool view and seat, rebuilds the type
        /// table, wires the buttons, shows the model for seatInfo.gunType, and shows the bet from
        /// seatInfo.previosBetValue.
        /// </summary>
        public void Init(List<GunInfo> gunInfoList, PoolView poolView, SeatInfo seatInfo)
        {
            ResetGun();

            thisSeatInfo = seatInfo;

            pv = poolView;

            bulletList = new List<Fish_BulletBehavior>();
            gunInfoDict = new Dictionary<int, GunInfo>();

            minusBetAction = () => ChangeBetAmount(-1);
            plusBetAction = () => ChangeBetAmount(1);
            minusBetButton.onClick.AddListener(minusBetAction);
            plusBetButton.onClick.AddListener(plusBetAction);

            foreach (Button item in shotButton)
            {
                item.onClick.AddListener(this.RequestFireSuperWeapon);
                item.gameObject.SetActive(false);
            }

            for (int i = 0; i < gunInfoList.Count; i++)
            {
                gunInfoDict.Add(gunInfoList[i].type, gunInfoList[i]);
            }

            curPosition = 0;
            curShootInterval = 0;
            curMoveRate = 0;

            // The barrel is then forced to curPosition (0), so the swing start recorded here is
            // the angle the barrel had before Init.
            startingAngle = transform.localEulerAngles.z;
            endingAngle = startingAngle;
            _gunSeatNum = thisSeatInfo.seatId;
            _myOwnGun = true;
            thisGunType = thisSeatInfo.gunType;
            transform.localEulerAngles = new Vector3(0, 0, curPosition);

            foreach (GameObject item in gunType)
            {
                item.SetActive(false);
            }

            // Types up to 3 take their interval from gunInfoDict and show model slot type-1, for
            // example type 2 shows gunType[1]. Types 4 and 5 go through EquipDrill or
            // EquipLaserGun and reveal the super-weapon buttons.
            if (thisGunType < 4 && thisGunType >= 0)
            {
                bulletShootInterval = gunInfoDict[thisGunType].shootingInterval;
                LeanTween.cancel(tweenGunId);

                currentGunType = gunType[thisGunType - 1];
                currentGunType.SetActive(true);
            }
            else
            {
                if (thisGunType == 4)
                {
                    EquipDrill();
                }
                else if (thisGunType == 5)
                {
                    EquipLaserGun();
                }
                foreach (Button item in shotButton)
                {
                    item.gameObject.SetActive(true);
                }

                _isControlLocked = false;
            }

            if (panel != null)
            {
                panel.UpdateWeaponImage(thisGunType);
                panel.UpdateAutoImage(isAutoShoot);
            }

            SetButtonActivate(true);

            canvas.SetActive(true);
            this.gameObject.SetActive(true);
            // The listener is removed before it is added, so calling Init again leaves exactly one
            // ChangeWeapon listener on the weapon button.
            weaponBase.GetComponent<Button>().onClick.RemoveListener(ChangeWeapon);
            weaponBase.GetComponent<Button>().onClick.AddListener(ChangeWeapon);


            // previosBetValue is turned into text and parsed, so a value whose text is not a whole
            // number throws a FormatException here.
            UpdateBetAmount(int.Parse(seatInfo.previosBetValue + ""));

            if (seatInfo.seatId > 2)
            {
                flipC = true;
            }
        }

        /// <summary>
        /// Asks the pool view to switch weapons. It does nothing while the bet is locked or on
        /// another player's gun. The switch itself arrives later through UpdateThisGunType.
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

            if (sfxController != null)
                sfxController.PlayGun();

            pv.PlayerChangeWeapon();
        }

        /// <summary>
        /// Unlike ChangeWeapon, this checks no lock. When gun type 1 is held it requests two
        /// switches in a row, and for any other type it requests one.
        /// </summary>
        public void ChangeLockWeapon()
        {
            if (thisGunType == 1)
            {
                pv.PlayerChangeWeapon();
                pv.PlayerChangeWeapon();
            }
            else
            {
                pv.PlayerChangeWeapon();
                
            }

            if (sfxController != null)
                sfxController.PlayGun();
        }

        /// <summary>
        /// Tears the seat down: it resets, destroys every live bullet, empties the tables, detaches
        /// the stored button delegates, hides the gun and canvas, and marks the gun as not owned.
        /// </summary>
        public void Remove()
        {
            ResetGun();

            foreach (Fish_BulletBehavior item in bulletList)
            {
                if (item != null)
                {
                    Destroy(item.gameObject);
                }
            }

            bulletList = new List<Fish_BulletBehavior>();
            gunInfoDict = new Dictionary<int, GunInfo>();

            if (minusBetAction != null)
                minusBetButton.onClick.RemoveListener(minusBetAction);
            if (plusBetAction != null)
                plusBetButton.onClick.RemoveListener(plusBetAction);

            foreach (Button item in shotButton)
            {
                item.onClick.RemoveListener(this.RequestFireSuperWeapon);
                item.gameObject.SetActive(false);
            }

            curPosition = 0;
            curShootInterval = 0;
            curMoveRate = 0;

            _gunSeatNum = 0;
            _myOwnGun = false;

            SetButtonActivate(false);
            canvas.SetActive(false);
            this.gameObject.SetActive(false);

            for (int i = 0; i < gunType.Length; i++)
            {
                gunType[i].SetActive(false);
            }

            LeanTween.cancel(tweenGunId);

            flipC = false;
        }

        /// <summary>
        /// Flips auto fire and returns the new state so the caller can update its display.
        /// </summary>
        public bool ToggleAutoShot()
        {
            isAutoShoot = !isAutoShoot;

            return isAutoShoot;
        }

        /// <summary>
        /// Bet changes go to the pool view, which decides the new amount. The displayed value
        /// changes only when UpdateBetAmount is called back. Nothing happens while the bet is
        /// locked.
        /// </summary>
        public void ChangeBetAmount(int changeValue)
        {
            if (_isBetLocked)
            {
                return;
            }

            if (sfxController != null)
                sfxController.PlayPoint();

            pv.PlayerChangeBetAmount(changeValue);
        }

        /// <summary>
        /// Updates both the label and betValue. Every later GunShoot from this gun carries
        /// betValue, and RequestFire and LightningShoot compare it against the balance.
        /// </summary>
        public void UpdateBetAmount(int betAmount)
        {
            betText.text = betAmount + "";
            betValue = betAmount;
        }

        /// <summary>
        /// Reports fishType in the gun-type slot of a GunShoot, with the current barrel angle and
        /// bet. Only the own gun reports. Other seats ignore the call.
        /// </summary>
        public void SendSpecialFish(int fishType)
        {
            if (_myOwnGun)
            {
                pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, fishType,
                    transform.transform.localEulerAngles.z,
                    betValue));
            }
        }
        /// <summary>
        /// Stores the effect position and pattern, then either reports bossType as a shot for the
        /// own gun or starts the effect at once for another seat. For another seat there is no
        /// shoot id, so -1 is used.
        /// </summary>
        public void PreBossBombExplose(Vector3 position, int pattern, int bossType)
        {
            boomPos = position;
            boomPattern = pattern;
            int a = 0;
            if (_myOwnGun)
            {
                pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId,
                    bossType,
                    transform.transform.localEulerAngles.z,
                    betValue));
            }
            else
            {
                // Adding 200 moves another seat's code into the above-300 range that
                // TriggerBossBombExplosion maps back. Example: bossType 101 becomes 301 and uses
                // effect index 0, the same index the own gun gets when 101 arrives through
                // PressFireButton.
                a = bossType + 200;
                TriggerBossBombExplosion(-1, a);
            }
        }

        /// <summary>
        /// Reports code 12 as a shot from the own gun. The effect itself starts in
        /// TriggerStunExplosion when PressFireButton receives that code.
        /// </summary>
        public void PreStunExplose()
        {
            if (_myOwnGun)
            {
                pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId,
                    12,
                    transform.transform.localEulerAngles.z,
                    betValue));
            }
           
        }

        /// <summary>
        /// Spawns the stun effect under the fish holder and gives its NetBehavior this gun, the
        /// code and the shoot id. The object is destroyed after 10 seconds.
        /// </summary>
        public void TriggerStunExplosion(long shootId, int gunId)
        {
            GameObject gg=Instantiate(stunExp, pv.fishHolder.gameObject.transform);
            NetBehavior be = gg.GetComponentInChildren<NetBehavior>(true);
            be.gv = this;
            be.thisGunType = gunId;
            be.bulletId = shootId;
            Destroy(gg,10f);
        }


        /// <summary>
        /// Locks control, bet and shooting, then plays the boss bomb effect chosen by gunId. If pv
        /// is still unset, as can happen on a gun that never ran the local Init, it is found in the
        /// scene first.
        /// </summary>
        public void TriggerBossBombExplosion(long shootId, int gunId = -1)
        {
            _isControlLocked = true;
            _isBetLocked = true;
            shootLocked = true;
            currentGunType = gunType[4];
            if (pv == null)
            {
                pv = FindObjectOfType<PoolView>();
            }
            int a = 0;
            // The effect index is gunId-301 above 300 and gunId-101 between 101 and 299. Any other
            // value, including 300 and the default -1, gives 0. Example: 302 gives 1, and 103
            // gives 2.
            if (gunId > 300)
            {
                a = gunId - 301;
            }else if (gunId > 100 && gunId < 300)
            {
                a = gunId - 101;
            }
            if (sfxController != null)
                sfxController.PlaySpecialFish();
            GameObject gg = Instantiate(pv.bossBoomEffect[a], pv.fishHolder.gameObject.transform);
            gg.transform.position = boomPos;
            if (flipC)
            {
                gg.transform.localScale = new Vector3(-1, -1, 1);
            }
            BombBossBehavior be = gg.GetComponentInChildren<BombBossBehavior>();
            be.gv = this;
            be.thisGunType = gunId;
            be.bulletId = shootId;
            be.isOwnGun = _myOwnGun;
            be.boomCount = 0;
            be.UpdateText();
            gg.GetComponent<Animator>().enabled = false;
            // The effect starts at the stored boomPos with its Animator paused. It glides to local
            // zero under the fish holder over 1.5 seconds, then plays the state named by the
            // pattern number, for example "2".
            LeanTween.moveLocal(gg, Vector3.zero, 1.5f).setOnComplete(()=> {
                gg.GetComponent<Animator>().enabled = true;
                gg.GetComponent<Animator>().Play(boomPattern + "");
            });
            // The locks are released after boomPattern×3 seconds, which is 6 seconds for pattern
            // 2. This timer starts together with the glide, not when the animation starts.
            LeanTween.delayedCall(gameObject, boomPattern * 3, ()=> {
                _isControlLocked = false;
                _isBetLocked = false;
                shootLocked = false;
            });
        }

        /// <summary>
        /// Same flow as PreBossBombExplose, but with the fixed code 6. PressFireButton routes code
        /// 6 to TriggerBombExplosion.
        /// </summary>
        public void PreBombExplose(Vector3 position,int pattern)
        {
            boomPos = position;
            boomPattern = pattern;
            if (_myOwnGun)
            {
                pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId,
                    6,
                    transform.transform.localEulerAngles.z,
                    betValue));
            }
            else
            {
                TriggerBombExplosion(-1);
            }
        }

        /// <summary>
        /// Same sequence as the boss bomb, using boomEffect and BombCrabBehavior with code 6. The
        /// locks clear after boomPattern×1.5 seconds, which is 3 seconds for pattern 2.
        /// </summary>
        public void TriggerBombExplosion(long shootId)
        {
            _isControlLocked = true;
            _isBetLocked = true;
            shootLocked = true;
            currentGunType = gunType[4];
            if (pv == null)
            {
                pv = FindObjectOfType<PoolView>();
            }

            GameObject gg = Instantiate(boomEffect, pv.fishHolder.gameObject.transform);
            gg.transform.position = boomPos;
            BombCrabBehavior be = gg.GetComponentInChildren<BombCrabBehavior>();
            be.gv = this;
            be.thisGunType = 6;
            be.bulletId = shootId;
            be.isOwnGun = _myOwnGun;
            be.boomCount = 0;
            be.UpdateText();
            gg.GetComponent<Animator>().enabled = false;
            LeanTween.moveLocal(gg, Vector3.zero, 1.5f).setOnComplete(()=> {
                gg.GetComponent<Animator>().enabled = true;
                gg.GetComponent<Animator>().Play(boomPattern + "");
            });
            LeanTween.delayedCall(gameObject, boomPattern * 1.5f, ()=> {
                _isControlLocked = false;
                _isBetLocked = false;
                shootLocked = false;
            });
        }

        /// <summary>
        /// Locks control and bet, arms the laser countdown at 30 and shows model slot 4. For the
        /// own gun it asks the pool view to check the next gun after 1 second. Other seats only
        /// show the model.
        /// </summary>
        public void EquipLaserGun()
        {
            Debug.LogWarning("this seat " + thisSeatInfo.seatId + "  Equip Laser Gun");
            _isControlLocked = true;
            _isBetLocked = true;
            laserCount = 30f;
            laserC = true;
            foreach (GameObject item in gunType)
            {
                    item.SetActive(false);
            }

            LeanTween.cancel(tweenGunId);

            currentGunType = gunType[4];
            currentGunType.SetActive(true);

            laserBase.EquipWeapon();

            if (!_myOwnGun)
            {
                return;
            }

            LeanTween.delayedCall(this.gameObject, 1, () => { pv.CheckNextGun(); });
        }

        /// <summary>
        /// Same as EquipLaserGun for the drill, showing model slot 3. It arms drillC, so Update
        /// fires the drill on its own when the drill countdown runs out.
        /// </summary>
        public void EquipDrill()
        {
            Debug.LogWarning("this seat " + thisSeatInfo.seatId + "  Equip Drill");
            _isControlLocked = true;
            _isBetLocked = true;
            drillCount = 30f;
            drillC = true;
            foreach (GameObject item in gunType)
            {
                    item.SetActive(false);
            }

            LeanTween.cancel(tweenGunId);

            currentGunType = gunType[3];
            currentGunType.SetActive(true);

            if (!_myOwnGun)
            {
                return;
            }

            LeanTween.delayedCall(this.gameObject, 1, () => { pv.CheckNextGun(); });
        }

        /// <summary>
        /// Clears all three locks at once. ResetGun relies on it to leave a fresh seat free to act.
        /// </summary>
        public void UnlockGun()
        {
            _isControlLocked = false;
            _isBetLocked = false;
            shootLocked = false;
        }

        /// <summary>
        /// Drops any fish id that gameArea no longer accepts as a valid target, for example a fish
        /// that already left, before reporting the hits under the given shoot id.
        /// </summary>
        public void HitUnit(double betAmount, int gunType, int[] fishHit, long shootId = 1)
        {
            // 過濾不存在的魚 
            List<int> filterList = new List<int>();
    
            for (int i = 0; i < fishHit.Length; i++)
            {
                if (gameArea.IsValidTarget(fishHit[i]))
                {
                    filterList.Add(fishHit[i]);
                }
            }

            pv.UpdateHitedFishes(filterList.ToArray(), gunType, shootId);
        }

        /// <summary>
        /// Ignores the shootId it is passed and takes a fresh id from the pool view by reporting a
        /// shot with the current gun type, angle and bet. The valid hits are then filed under that
        /// new id.
        /// </summary>
        public void HitSlashUnit(double betAmount, int gunType, int[] fishHit, long shootId = 1)
        {
            shootId = pv.UpdateOwnSlashGunShoot(new GunShoot(thisSeatInfo.playerId, thisGunType
                , transform.transform.localEulerAngles.z
                , betValue));

            // 過濾不存在的魚
            List<int> filterList = new List<int>();
 
            for (int i = 0; i < fishHit.Length; i++)
            {
                if (gameArea.IsValidTarget(fishHit[i]))
                {
                    filterList.Add(fishHit[i]);
                }
            }

            pv.UpdateHitedFishes(filterList.ToArray(), gunType, shootId);
        }

        /// <summary>
        /// Points the barrel at a world position. Vector2.Angle gives the unsigned angle from
        /// straight up, capped at 90. The sign is positive when the target is left of the gun.
        /// Example: an offset of (-1,1) gives 45, so z=+45. An offset of (2,-1) gives about 117,
        /// capped to 90, so z=-90.
        /// </summary>
        private void ProcessTouchInput(Vector3 touchPos)
        {
            // 伸縮向量
            vectorToTouch.Set(touchPos.x - transform.transform.position.x,
                touchPos.y - transform.transform.position.y);
            shootAngle = Vector2.Angle(vectorToTouch.normalized, Vector2.up);

            if (shootAngle > 90f)
            {
                shootAngle = 90f;
            }

            transform.transform.localEulerAngles =
                new Vector3(0, 0, ((vectorToTouch.x < 0 ? 1 : -1)) * shootAngle);
        }


        /// <summary>
        /// Shows the first special-fish panel with the current bet and hides its win text.
        /// </summary>
        public void OnInSpecialFish()
        {
            specialFishWinBase.SetActive(true);
            specialFishBetTxt.text = betValue + "";
            specialWinTxt.gameObject.SetActive(false);
        }

        /// <summary>
        /// total is not shown here. The panel is just closed and the locks cleared by
        /// ResetGunAfterSpecial after 3 seconds.
        /// </summary>
        public void OnFinishSpecialFish(int total)
        {
            LeanTween.delayedCall(gameObject, 3, ResetGunAfterSpecial);
        }

        public void OnInSpecialFish2()
        {
        }

        /// <summary>
        /// Shows the second panel and counts the win up from 0 over 1.5 seconds. The format groups
        /// digits with separators and always prints at least "0". Example: total 12000 at t=0.25
        /// shows "3,000", and the last callback writes "12,000". The panel is reset after 3
        /// seconds.
        /// </summary>
        public void OnFinishSpecialFish2(int total)
        {
            specialFishWinBase2.SetActive(true);
            specialFishBetTxt2.text = betValue + "";
            specialWinTxt2.gameObject.SetActive(true);
            specialWinTxt2.text = total.ToString("0");
            LeanTween.value(gameObject, 0, 1, 1.5f).setOnUpdate((float t) =>
            {
                specialWinTxt2.text = ((double)total * t).ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                specialWinTxt2.text = total.ToString("###,###,###,##0");
            });
            LeanTween.delayedCall(gameObject, 3, ResetGunAfterSpecial);
        }

        /// <summary>
        /// Starts the free weapon: it clears the lightning, locks everything and zeroes the total.
        /// The intro object waits 3 seconds, flies to the gun in 1 second, then calls
        /// EnableFreeWeapon and plays "end". It is destroyed at the 6-second mark.
        /// </summary>
        public void AppearFreeWeapon()
        {
            Debug.Log("AppearFreeWeapon");
            lightningBase.ShotTarget(null, flipC);
            _isControlLocked = true;
            _isBetLocked = true;
            shootLocked = true;
            fireStormTotalWin = 0;
            GameObject gg = Instantiate(fireStormSWappearPrefab, pv.transform);
            LeanTween.delayedCall(gg, 3, () => {
                LeanTween.move(gg, gameObject.transform.position, 1).setOnComplete(()=> {
                    EnableFreeWeapon();
                    gg.GetComponent<Animator>().Play("end");
                });
            });
            LeanTween.delayedCall(gg, 6, ()=> {
                Destroy(gg);
            });
        }

        /// <summary>
        /// Wins are added only while gun type 9 is held, so late wins that arrive after the switch
        /// back are ignored.
        /// </summary>
        public void AddFreeWeaponWin(double number)
        {
            if (thisGunType != 9)
                return;
            fireStormTotalWin += number;
            fireStormTotalWinTxt.text = fireStormTotalWin.ToString("###,###,###,##0");
        }
        /// <summary>
        /// Shows the free-weapon panel and model slot 5 and borrows the shot interval of gun type
        /// 1. After 3 more seconds it releases control and shooting, while the bet stays locked,
        /// and starts the countdown display.
        /// </summary>
        public void EnableFreeWeapon()
        {
            
            fireStormBase.SetActive(true);
            foreach (GameObject item in gunType)
            {
                item.SetActive(false);
            }

            LeanTween.cancel(tweenGunId);

            currentGunType = gunType[5];
            currentGunType.SetActive(true);

            // Throws KeyNotFoundException if the table holds no entry for type 1.
            bulletShootInterval = gunInfoDict[1].shootingInterval;
            fireStormTimerTxt.text = "0";
            LeanTween.delayedCall(fireStormBase, 3, () => {
                    _isControlLocked = false;
                    shootLocked = false;
                    // Tweens from 31 down to 0 over 30 seconds and shows the value truncated to a
                    // whole number. Example: t=30.6 shows "30", and values just above 0 show "0".
                    LeanTween.value(fireStormTimerTxt.gameObject, 31, 0, 30).setOnUpdate((float t) =>
                    {
                        fireStormTimerTxt.text = ((int)t).ToString();
                    }).setOnComplete(() =>
                    {
                    });
            });

        }

        /// <summary>
        /// Plays the panel's end animation, counts the total up over 1.5 seconds, and clears
        /// everything through ResetGunAfterSpecial after 3 seconds. UpdateThisGunType calls it when
        /// the gun leaves type 9.
        /// </summary>
        public void DisplayFreeResult()
        {
            fireStormBase.GetComponentInChildren<Animator>().Play("end");
            fireStormTotalWinResultTxt.text = "0";
            LeanTween.value(fireStormTotalWinResultTxt.gameObject, 0, 1, 1.5f).setOnUpdate((float t) =>
            {
                fireStormTotalWinResultTxt.text = (fireStormTotalWin * t).ToString("###,###,###,##0");
            }).setOnComplete(()=> {
                fireStormTotalWinResultTxt.text = fireStormTotalWin.ToString("###,###,###,##0");
            });

            LeanTween.delayedCall(fireStormBase, 3, () => {
                ResetGunAfterSpecial();
            });
        }

        /// <summary>
        /// Hides every special panel, clears all three locks and zeroes the free-weapon total and
        /// its three labels, so the next special round starts from 0.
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
        /// The target of the super-weapon buttons and of the drill and laser auto-fire. It does
        /// nothing while control is locked. Otherwise RequestFire sends the shot with the current
        /// gun type.
        /// </summary>
        public void RequestFireSuperWeapon()
        {
            if (!isControlLocked)
            {
                RequestFire();
            }
        }

        /// <summary>
        /// Ignored while control is locked. For a drill (4) or laser (5) it clears the pending flag
        /// and resets the countdown, so Update will not fire again, then starts the effect with
        /// this gun's ownership and flip.
        /// </summary>
        public void FireSuperWeapon(GunShoot gunShoot, long shootId)
        {
            if (_isControlLocked)
            {
                return;
            }
            if (gunShoot.gunType == 4)
            {
                drillC = false;
                drillCount = 30f;
                drillBase.FireWeapon(gunShoot, myOwnGun, shootId, flipC);
            }

            if (gunShoot.gunType == 5)
            {
                laserC = false;
                laserCount = 30f;
                laserBase.FireWeapon(gunShoot, shootId, myOwnGun, flipC);
            }
        }

        /// <summary>
        /// The pool view is asked to check the next gun only from the own seat. Other seats just
        /// return.
        /// </summary>
        public void SuperWeaponFinish()
        {
            if (!_myOwnGun)
            {
                return;
            }

            pv.CheckNextGun();
        }

        //每次按下去發射
        public void LightningShoot()
        {
            // No lightning is sent when the seat's balance in pv.userDict is below the current
            // bet.
            if (pv.userDict[gunSeatNum].balance < betValue)
            {
                return;
            }
            // Each kept selection is dropped once gameArea stops accepting its id, so the beam
            // never aims at a fish that is gone.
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
                    currentSelectedBulbFish = null;
                }
            }

            if (currentSelectedCrocodile != null)
            {
                if (!gameArea.IsValidTarget(currentSelectedCrocodile.fish.targetId))
                {
                    currentSelectedCrocodile = null;
                }
            }

            // catchC is true if any selection survived. Nothing happens unless GetFishType also
            // found a match this frame.
            var catchC = currentSelectedFish != null || currentSelectedDragon != null || currentSelectedTaco != null ||
                         currentSelectedCrab != null || currentSelectedBulbFish != null || currentSelectedCrocodile != null;
            if (selectedFishC && catchC)
            {
                if (catchC)
                {
                    {
                        // Each non-null selection in turn overwrites shootTarget, so when several
                        // are set, the last one in this order is used for aiming. Dragons aim at
                        // their active part, and a taco uses its own GetTarget.
                        Transform shootTarget = null;
                        if (currentSelectedFish != null)
                        {
                            shootTarget = currentSelectedFish.transform;
                            currentSelectedFish.EnableLockIcon();
                        }

                        if (currentSelectedDragon != null)
                        {
                            shootTarget = currentSelectedDragon.ActiveGragonPart();
                            currentSelectedDragon.EnableLockIcon();
                        }

                        if (currentSelectedTaco != null)
                        {
                            if (tempValue != currentSelectedTaco.fish.targetId)
                            {
                                tempValue = currentSelectedTaco.fish.targetId;
                            }

                            shootTarget = currentSelectedTaco.GetTarget();
                        }
                        if (currentSelectedCrab != null)
                        {
                            if (tempValue != currentSelectedCrab.fish.targetId)
                            {
                                tempValue = currentSelectedCrab.fish.targetId;
                            }

                            shootTarget = currentSelectedCrab.transform;
                            currentSelectedCrab.EnableLockIcon();
                        }

                        if (currentSelectedBulbFish != null)
                        {
                            if (tempValue != currentSelectedBulbFish.fish.targetId)
                            {
                                tempValue = currentSelectedBulbFish.fish.targetId;
                            }

                            shootTarget = currentSelectedBulbFish.transform;
                            currentSelectedBulbFish.EnableLockIcon();
                        }
                        if (currentSelectedCrocodile != null)
                        {
                            if (tempValue != currentSelectedCrocodile.fish.targetId)
                            {
                                tempValue = currentSelectedCrocodile.fish.targetId;
                            }

                            shootTarget = currentSelectedCrocodile.transform;
                            currentSelectedCrocodile.EnableLockIcon();
                        }
                        if (shootTarget == null)
                        {
                            return;
                        }
                        // Uses the same signed, 90-capped angle as ProcessTouchInput, so the
                        // barrel tracks the locked target every frame even when no shot is sent.
                        vectorToTouch = shootTarget.position - transform.position;
                        shootAngle = Vector2.Angle(vectorToTouch.normalized, Vector2.up);



                        if (shootAngle > 90f)
                        {
                            shootAngle = 90f;
                        }

                        transform.transform.localEulerAngles =
                            new Vector3(0, 0, ((vectorToTouch.x < 0 ? 1 : -1)) * shootAngle);

                        // shootAngle is already at most 90, so on an unflipped seat this step
                        // makes it exactly 90, and the lightning base turns to +90 or -90 by side.
                        // On a flipped seat the base takes the signed angle minus 180.
                        if (!flipC)
                        {
                            if (shootAngle < 90)
                            {
                                shootAngle = 90;
                            }
                            lightningBase.transform.localEulerAngles = new Vector3(0, 0, ((vectorToTouch.x < 0 ? 1 : -1)) * shootAngle);
                        }
                        else
                        { 
                            lightningBase.transform.localEulerAngles = 
                                new Vector3(0, 0, ((vectorToTouch.x < 0 ? 1 : -1)) * shootAngle - 180);
                        }
                    }
                    // Throttled by the shot interval. The shot names the first selection found in
                    // the order fish, dragon, taco, crab, bulb fish, crocodile, and only one shot
                    // is sent per interval.
                    if (curShootInterval >= bulletShootInterval)
                    {
                        curShootInterval = 0;
                        if (currentSelectedFish != null)
                        {
                            pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, thisGunType
                                , transform.transform.localEulerAngles.z
                                , betValue, currentSelectedFish.fish.targetId));
                            return;
                        }

                        if (currentSelectedDragon != null)
                        {
                            pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, thisGunType
                                , transform.transform.localEulerAngles.z
                                , betValue, currentSelectedDragon.fish.targetId));
                            return;
                        }

                        if (currentSelectedTaco != null)
                        {
                            pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, thisGunType
                                , transform.transform.localEulerAngles.z
                                , betValue, currentSelectedTaco.fish.targetId));
                            return;
                        }
                        if (currentSelectedCrab != null)
                        {
                            pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, thisGunType
                                , transform.transform.localEulerAngles.z
                                , betValue, currentSelectedCrab.fish.targetId));
                            return;
                        }

                        if (currentSelectedBulbFish != null)
                        {
                            pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, thisGunType
                                , transform.transform.localEulerAngles.z
                                , betValue, currentSelectedBulbFish.fish.targetId));
                            return;
                        }

                        if (currentSelectedCrocodile != null)
                        {
                            pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, thisGunType
                                , transform.transform.localEulerAngles.z
                                , betValue, currentSelectedCrocodile.fish.targetId));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the lightning target and hides the beam. Update calls it every frame whenever the
        /// gun is not lightning-firing.
        /// </summary>
        public void CancelLightningShoot()
        {
            lightningBase.ShotTarget(null,flipC);
            lightningBase.gameObject.SetActive(false);
        }

        /// <summary>
        /// Reports a swing only when curMoveRate is non-zero. After reporting, the rate is cleared
        /// and the end angle becomes the next start, so consecutive reports cover adjacent spans.
        /// </summary>
        private void UpdateOwnGunMove()
        {
            if (curMoveRate != 0)
            {
                endingAngle = transform.transform.localEulerAngles.z;
                pv.UpdateOwnGunMove(new GunMove(gunSeatNum, curMoveRate, startingAngle, endingAngle));
                curMoveRate = 0;
                startingAngle = endingAngle;
            }
        }
        /// <summary>
        /// Re-checks every frame whether a target exists for selectedFish, using gameArea's
        /// id-to-type map. If the stored id has gone stale, it replaces the id with a live id of
        /// the same type.
        /// </summary>
        public void GetFishType()
        {
            Dictionary<int, int> pairs = gameArea.GetFishType;
            // Codes 100 to 199 scan the special codes in order and keep the last one present.
            // Example: if live types include 102 and 104, selectedFish becomes 104, and the next
            // frame scans again from that code.
            if (selectedFish >= 100 && selectedFish < 200 )
            {
                selectedFishC = false;
                currentSelectedFish = null;
                int[] checkSpecialFish = { 101, 102, 103, 104, 105 };
                for (int i = 0; i < checkSpecialFish.Length; i++)
                {
                    if (pairs.ContainsValue(checkSpecialFish[i]))
                    {
                        selectedFishC = true;
                        selectedFish = checkSpecialFish[i];
                    }
                }
            }
            else if (selectedFish == 300)
            {
                selectedFishC = false;
                currentSelectedFish = null;
                var fishBehaviors = gameArea.GetFishBehavior;
                foreach (var item in fishBehaviors.Values)
                {
                    if (item.fish.specialType == 7)
                    {
                        selectedFishC = true;
                        selectedFishId = item.fish.targetId;
                        currentSelectedFish = item;
                    }
                }
            }
            else if (selectedFish == 301)
            {
                selectedFishC = false;
                currentSelectedFish = null;
                var fishBehaviors = gameArea.GetFishBehavior;
                foreach (var item in fishBehaviors.Values)
                {
                    if (item.fish.specialType == 8)
                    {
                        selectedFishC = true;
                        selectedFishId = item.fish.targetId;
                        currentSelectedFish = item;
                    }
                }
            }
            else if (pairs.ContainsValue(selectedFish))
            {
                selectedFishC = true;
            }
            else
            {
                selectedFishC = false;
            }

            // When the stored id is no longer valid, all selections are cleared and the id map is
            // searched for any id of the selected type.
            if (selectedFishC)
            {
                if (!gameArea.IsValidTarget(selectedFishId))
                {
                    currentSelectedFish = null;
                    currentSelectedDragon = null;
                    currentSelectedCrab = null;
                    currentSelectedBulbFish = null;
                    currentSelectedCrocodile = null;
                    // A plain-fish match is stored but the loop keeps going, so a later plain fish
                    // of the same type replaces it. A dragon, taco, crab, bulb fish or crocodile
                    // match ends the method at once.
                    foreach (int id in pairs.Keys)
                    {
                        if (pairs[id].Equals(selectedFish))
                        {
                            selectedFishId = id;
                            var fishList = gameArea.GetFishBehavior;
                            if (fishList.ContainsKey(selectedFishId))
                            {
                                currentSelectedFish = fishList[selectedFishId];
                            }

                            var dragonList = gameArea.GetDragonBehavior;
                            if (dragonList.ContainsKey(selectedFishId))
                            {
                                currentSelectedDragon = dragonList[selectedFishId];
                                return;
                            }


                            var tacoList = gameArea.GetTacoBehavior;
                            if (tacoList.ContainsKey(selectedFishId))
                            {
                                currentSelectedTaco = tacoList[selectedFishId];
                                return;
                            }

                            var crabList = gameArea.GetCrabBehavior;
                            if (crabList.ContainsKey(selectedFishId))
                            {
                                currentSelectedCrab = crabList[selectedFishId];
                                return;
                            }
                            var bulbList = gameArea.GetBulbFishBehavior;
                            if (bulbList.ContainsKey(selectedFishId))
                            {
                                currentSelectedBulbFish = bulbList[selectedFishId];
                                return;
                            }

                            var newCrocoList = gameArea.GetCrocodileBehavior;
                            if (newCrocoList.ContainsKey(selectedFishId))
                            {
                                currentSelectedCrocodile = newCrocoList[selectedFishId];
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves a dragon selection (102) back to 100, so GetFishType goes back to scanning the 101
        /// to 105 codes.
        /// </summary>
        public void CheckAndResetDragonSelected()
        {
            if (selectedFish == 102)
            {
                UpdateSelectedFishType(100);
            }
        }
        /// <summary>
        /// Clears every selection reference but keeps the selection code, so GetFishType can pick a
        /// new target of the same kind.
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
        /// Sets a code without an id. The id is cleared to 0 for GetFishType to re-check.
        /// </summary>
        public void UpdateSelectedFishType(int value)
        {
            selectedFish = value;
            selectedFishId = 0;
        }
        /// <summary>
        /// Used by click selection, which knows the exact fish id as well as the code.
        /// </summary>
        public void UpdateClickSelectedFishType(int value,int id)
        {
            selectedFish = value;
            selectedFishId = id;
        }

        /// <summary>
        /// Sets both interactable and active on the two bet buttons. The other-player Init passes
        /// false, so other seats never show them.
        /// </summary>
        public void SetButtonActivate(bool isActive)
        {
            minusBetButton.interactable = isActive;
            plusBetButton.interactable = isActive;

            minusBetButton.gameObject.SetActive(isActive);
            plusBetButton.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Only reports the shot to the pool view and creates no bullet. It refuses when the
        /// balance is below the bet, and when 20 bullets are live it shows unableShootMsg instead.
        /// The shot interval throttles every call that passes these checks.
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
            unableShootMsg.SetActive(false);
            if (curShootInterval >= bulletShootInterval)
            {
                curShootInterval = 0;
                pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, thisGunType
                    , transform.transform.localEulerAngles.z
                    , betValue));
            }
        }

        /// <summary>
        /// Turns a shot for this gun into its effect. Codes 6, above 100 and 12 start the bomb,
        /// boss bomb or stun. Code 9 spawns a free-weapon bullet. Then the held type decides
        /// between a plain bullet, a lock-on bullet or a super weapon.
        /// </summary>
        public void PressFireButton(GunShoot gunShoot)
        {
            if (gunShoot.gunType == 6)
            {
                TriggerBombExplosion(gunShoot._shootId);
                return;
            }
            if(gunShoot.gunType > 100)
            {
                TriggerBossBombExplosion(gunShoot._shootId, gunShoot.gunType);
                return;
            }
            if(gunShoot.gunType == 12)
            {
                TriggerStunExplosion(gunShoot._shootId, gunShoot.gunType);
                return;
            }
            // Free-weapon shots reuse bullet prefab slot 2, fly along the model's up vector
            // (negated on flipped seats), and play "fire" on every active model.
            if (gunShoot.gunType == 9)
            {
                GameObject bulletBehavior = Instantiate(bulletPrefs[2], launcher.position, transform.localRotation);
                Fish_BulletBehavior bullet = bulletBehavior.GetComponent<Fish_BulletBehavior>();

                if (!flipC)
                {
                    bullet.Init(this, currentGunType.transform.up, flipValue, gunShoot._shootId);
                }
                else
                {
                    bullet.Init(this, -currentGunType.transform.up, flipValue, gunShoot._shootId);
                }

                bulletShotId = gunShoot._shootId;

                bulletList.Add(bullet);
                foreach (GameObject item in gunType)
                {
                    if (item.activeInHierarchy)
                    {
                        item.GetComponentInChildren<Animator>().Play("fire", -1, 0);
                    }
                }
                return;
            }

            // This branch checks the held gun type, not gunShoot.gunType, so the prefab is chosen
            // from the held type. Example: held type 2 uses bulletPrefs[1].
            if (thisGunType < 3)
            {
                GameObject bulletBehavior = Instantiate(bulletPrefs[thisGunType - 1], launcher.position, transform.localRotation);
                if (pv.sfxController != null && myOwnGun)
                    pv.sfxController.PlayShoot();
                Fish_BulletBehavior bullet = bulletBehavior.GetComponent<Fish_BulletBehavior>();

                if (!flipC)
                {
                    bullet.Init(this, currentGunType.transform.up, flipValue, gunShoot._shootId);
                }
                else
                {
                    bullet.Init(this, -currentGunType.transform.up, flipValue, gunShoot._shootId);
                }

                bulletShotId = gunShoot._shootId;

                bulletList.Add(bullet);
                foreach (GameObject item in gunType)
                {
                    if (item.activeInHierarchy)
                    {
                        item.GetComponentInChildren<Animator>().Play("fire", -1, 0);
                    }
                }
            }

            // A lock-on bullet is spawned only while gameArea still accepts the target id. The
            // behaviour lists are searched, and a later list overrides an earlier match for
            // selectedFishObj.
            if (gunShoot.gunType == 3 && gameArea.IsValidTarget(gunShoot.fishId))
            {
                GameObject bulletBehavior = Instantiate(bulletPrefs[gunShoot.gunType - 1], launcher.position, transform.localRotation);
                if (pv.sfxController != null && myOwnGun)
                    pv.sfxController.PlayShoot();
                Fish_BulletBehavior bullet = bulletBehavior.GetComponent<Fish_BulletBehavior>();

                currentSelectedFish = null;
                currentSelectedDragon = null;
                currentSelectedBulbFish = null;
                currentSelectedCrocodile = null;
                currentSelectedCrab = null;

                var fishList = gameArea.GetFishBehavior;
                if (fishList.ContainsKey(gunShoot.fishId))
                {
                    currentSelectedFish = fishList[gunShoot.fishId];
                    bullet.selectedFishObj = currentSelectedFish.gameObject;

                    // The barrel is turned toward the target before bullet.Init reads the model's
                    // up vector, so the bullet starts along the aimed line, not along the rotation
                    // it was spawned with.
                    ProcessTouchInput(currentSelectedFish.gameObject.transform.position);
                }

                var dragonList = gameArea.GetDragonBehavior;
                if (dragonList.ContainsKey(gunShoot.fishId))
                {
                    currentSelectedDragon = dragonList[gunShoot.fishId];
                    bullet.selectedFishObj = currentSelectedDragon.ActiveGragonPart().gameObject;

                    ProcessTouchInput(currentSelectedDragon.ActiveGragonPart().position);
                }

                var bulbList = gameArea.GetBulbFishBehavior;
                if (bulbList.ContainsKey(gunShoot.fishId))
                {
                    currentSelectedBulbFish = bulbList[gunShoot.fishId];
                    bullet.selectedFishObj = currentSelectedBulbFish.gameObject;

                    ProcessTouchInput(currentSelectedBulbFish.gameObject.transform.position);
                }
                var crocoList = gameArea.GetCrocodileBehavior;
                if (crocoList.ContainsKey(gunShoot.fishId))
                {
                    currentSelectedCrocodile = crocoList[gunShoot.fishId];
                    bullet.selectedFishObj = currentSelectedCrocodile.gameObject;

                    ProcessTouchInput(currentSelectedCrocodile.gameObject.transform.position);
                   
                }

                var crabList = gameArea.GetCrabBehavior;
                if (crabList.ContainsKey(gunShoot.fishId))
                {
                    currentSelectedCrab = crabList[gunShoot.fishId];
                    bullet.selectedFishObj = currentSelectedCrab.gameObject;

                    ProcessTouchInput(currentSelectedCrab.gameObject.transform.position);
                }

                if (!flipC)
                {
                    bullet.Init(this, currentGunType.transform.up, flipValue, gunShoot._shootId);
                }
                else
                {
                    bullet.Init(this, -currentGunType.transform.up, flipValue, gunShoot._shootId);
                }

                bulletShotId = gunShoot._shootId;

                bulletList.Add(bullet);
                foreach (GameObject item in gunType)
                {
                    if (item.activeInHierarchy)
                    {
                        item.GetComponentInChildren<Animator>().Play("fire", -1, 0);
                    }
                }
            }

            // For a drill or laser the shot is rebuilt from this gun's type, angle and bet.
            // FireSuperWeapon still skips it while control is locked.
            if (gunShoot.gunType > 3)
            {
                bulletShotId = gunShoot._shootId;
                FireSuperWeapon(new GunShoot(thisSeatInfo.playerId,
                    thisGunType,
                    gameObject.transform.localEulerAngles.z,
                    betValue
                ), gunShoot._shootId);
            }
        }

        // 只接收玩家資訊， 但尚未設定角度位置之類的資訊
        public void Init(List<GunInfo> gunInfoList, int playerGunSeat, SeatInfo seatInfo)
        {
            // Sets up another player's seat. It adds no button listeners, leaves _myOwnGun false
            // and hides the bet buttons. Unlike the local Init, it neither resets the gun first
            // nor sets pv.
            thisSeatInfo = seatInfo;

            bulletList = new List<Fish_BulletBehavior>();
            gunInfoDict = new Dictionary<int, GunInfo>();

            for (int i = 0; i < gunInfoList.Count; i++)
            {
                gunInfoDict.Add(gunInfoList[i].type, gunInfoList[i]);
            }
            flipValue = 1;
            _myOwnGun = false;
            _gunSeatNum = seatInfo.seatId;
            thisGunType = seatInfo.gunType;

            foreach (GameObject item in gunType)
            {
                item.SetActive(false);
            }

            // Type 4 or 5 goes through the equip methods. Those return early on another seat, so
            // they do not ask for the next gun there.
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


            UpdateBetAmount(int.Parse(seatInfo.previosBetValue + ""));
            SetButtonActivate(false);

            canvas.SetActive(true);
            this.gameObject.SetActive(true);

            if (seatInfo.seatId > 2)
            {
                flipC = true;
            }
        }

        public void UpdateThisGunPosition(GunMove gunMove)
        {
        }

        /// <summary>
        /// Replays another seat's shot: it shows that seat's bet, turns the barrel to the received
        /// angle, and spawns a bullet for types below 3. Code 6 stops after the bet update. Type 3
        /// only rotates, and types above 3 also start the drill or laser.
        /// </summary>
        public void ThisGunFireBullet(GunShoot gunShoot)
        {
            UpdateBetAmount(int.Parse(gunShoot._betValue + ""));
            if (gunShoot.gunType < 3)
            {
                this.gameObject.transform.localEulerAngles = new Vector3(0, 0, gunShoot.shootAngle * flipValue);

                GameObject bulletBehavior = Instantiate(bulletPrefs[gunShoot.gunType - 1], launcher.position
                    , this.gameObject.transform.localRotation);
                Fish_BulletBehavior bullet = bulletBehavior.GetComponent<Fish_BulletBehavior>();

                if (!flipC)
                {
                    bullet.Init(this, this.gameObject.transform.up * flipValue, flipValue, gunShoot._shootId);
                }
                else
                {
                    bullet.Init(this, -this.gameObject.transform.up * flipValue, flipValue,
                        gunShoot._shootId);
                }

                bulletList.Add(bullet);

                foreach (Button item in shotButton)
                {
                    item.gameObject.SetActive(false);
                }
            }

            // A bomb shot carries only the bet here. Its effect comes through PreBombExplose on
            // this seat.
            if (gunShoot.gunType == 6)
            {
                return;
            }

            if (gunShoot.gunType == 3)
            {
                this.gameObject.transform.localEulerAngles = new Vector3(0, 0,
                    gunShoot.shootAngle * flipValue);
            }

            if (gunShoot.gunType > 3)
            {
                this.gameObject.transform.localEulerAngles = new Vector3(0, 0,
                    (gunShoot.shootAngle) * flipValue);

                if (gunShoot.gunType == 4)
                {
                    drillC = false;
                    drillCount = 30f;
                    drillBase.FireWeapon(gunShoot, myOwnGun, gunShoot._shootId, flipC);
                }

                if (gunShoot.gunType == 5)
                {
                    laserC = false;
                    laserCount = 30f;
                    laserBase.FireWeapon(gunShoot, gunShoot._shootId, myOwnGun, flipC);
                }
            }
        }

        /// <summary>
        /// otherFishC, when set, makes Update run the other-player lightning timer. tweenGunId is
        /// the id handed to LeanTween.cancel whenever the gun model changes.
        /// </summary>
        bool otherFishC = false;
        int otherFishId = 0;
        int tweenGunId = 0;
        /// <summary>
        /// Shows a lock-on shot from another seat: it spawns a prefab slot 2 bullet along the
        /// barrel, plays "fire", and, if the fish id is still valid, links the bullet to whichever
        /// behaviour owns that id.
        /// </summary>
        public void OtherPlayerLightning(int fishId)
        {
            selectedFishId = fishId;
            GameObject bulletBehavior = Instantiate(bulletPrefs[2], launcher.position, this.gameObject.transform.localRotation);
            Fish_BulletBehavior bullet = bulletBehavior.GetComponent<Fish_BulletBehavior>();

            if (!flipC)
            {
                bullet.Init(this, this.gameObject.transform.up * flipValue, flipValue, fishId);
            }
            else
            {
                bullet.Init(this, -this.gameObject.transform.up * flipValue, flipValue, fishId);
            }

            bulletList.Add(bullet);
            foreach (GameObject item in gunType)
            {
                if (item.activeInHierarchy)
                {
                    item.GetComponentInChildren<Animator>().Play("fire", -1, 0);
                }
            }

            Dictionary<int, int> pairs = gameArea.GetFishType;

            // If gameArea has dropped the id, the bullet still flies but keeps no selectedFishObj.
            if (gameArea.IsValidTarget(selectedFishId))
            {
                currentSelectedFish = null;
                currentSelectedDragon = null;
                currentSelectedBulbFish = null;
                currentSelectedCrocodile = null;

                var fishList = gameArea.GetFishBehavior;
                if (fishList.ContainsKey(selectedFishId))
                {
                    currentSelectedFish = fishList[selectedFishId];
                    bullet.selectedFishObj = currentSelectedFish.gameObject;
                }

                var dragonList = gameArea.GetDragonBehavior;
                if (dragonList.ContainsKey(selectedFishId))
                {
                    currentSelectedDragon = dragonList[selectedFishId];
                    bullet.selectedFishObj = currentSelectedDragon.ActiveGragonPart().gameObject;
                }

                var crabList = gameArea.GetCrabBehavior;
                if (crabList.ContainsKey(selectedFishId))
                {
                    currentSelectedCrab = crabList[selectedFishId];
                    bullet.selectedFishObj = currentSelectedCrab.gameObject;
                }

                var bulbList = gameArea.GetBulbFishBehavior;
                if (bulbList.ContainsKey(selectedFishId))
                {
                    currentSelectedBulbFish = bulbList[selectedFishId];
                    bullet.selectedFishObj = currentSelectedBulbFish.gameObject;
                }

                var newCrocoList = gameArea.GetCrocodileBehavior;
                if (newCrocoList.ContainsKey(selectedFishId))
                {
                    currentSelectedCrocodile = newCrocoList[selectedFishId];
                    bullet.selectedFishObj = currentSelectedCrocodile.gameObject;
                }
            }
        }

        private void OtherPlayerLoopLightning()
        {
        }
        /// <summary>
        /// Clears the flag and the lightning target without hiding the beam object.
        /// </summary>
        public void OtherPlayerStopLightning()
        {
            otherFishC = false;
            lightningBase.ShotTarget(null, flipC);
        }
        /// <summary>
        /// Applies a gun switch. Leaving type 9 first shows the free-weapon result. Then control is
        /// unlocked and either the super-weapon buttons or the new cannon model are shown.
        /// </summary>
        public void UpdateThisGunType(GunTypeChanged gunChanged)
        {
            
            if (thisGunType == 9)
            {
                DisplayFreeResult();
            }

            
            thisGunType = gunChanged.gunType;
            _isControlLocked = false;
            // Types above 3 change nothing more on another seat. Type 9 starts the free-weapon
            // intro and skips the buttons.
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
                foreach (Button item in shotButton)
                {
                    item.gameObject.SetActive(true);
                }
            }
            else
            {
                // Going back to type 3 or lower also clears the bet lock, hides the super-weapon
                // buttons, shows model slot type-1 and takes that type's interval. Type 3 also
                // straightens the barrel to 0.
                _isBetLocked = false;
                foreach (Button item in shotButton)
                {
                    item.gameObject.SetActive(false);
                }

                foreach (GameObject item in gunType)
                {
                    item.SetActive(false);
                }

                currentGunType = gunType[thisGunType - 1];
                currentGunType.SetActive(true);
                bulletShootInterval = gunInfoDict[thisGunType].shootingInterval;

                if (thisGunType == 3)
                {
                    this.gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
                }
                else
                {
                    if (!_myOwnGun)
                    {
                        otherFishC = false;
                    }
                }
                lightningBase.ShotTarget(null,flipC);
            }

            if (panel != null && _myOwnGun)
            {
                panel.UpdateWeaponImage(thisGunType);
            }
        }

        /// <summary>
        /// Destroys every tracked bullet that still exists and starts an empty list, so
        /// RequestFire's 20-bullet cap starts from 0.
        /// </summary>
        public void DisposeBullet()
        {
            foreach (Fish_BulletBehavior item in bulletList)
            {
                if (item != null)
                {
                    Destroy(item.gameObject);
                }
            }

            bulletList = new List<Fish_BulletBehavior>();
        }

        /// <summary>
        /// Only removes the bullet from the list without destroying it. A bullet must be removed
        /// here when it ends, or it keeps counting toward the 20-bullet cap.
        /// </summary>
        public void DisposeBullet(Fish_BulletBehavior bullet)
        {
            if (bulletList.Contains(bullet))
            {
                bulletList.Remove(bullet);
            }
        }

        /// <summary>
        /// A serializable pairing of a type number with a GameObject, so the pair can be set in the
        /// Unity inspector.
        /// </summary>
        [System.Serializable]
        public class FishType
        {
            public int type;
            public GameObject obj;
        }
    }
}
