/*
 * Runs one seat's cannon in a multiplayer fish-shooting game. For the local player's gun it reads
 * keyboard, mouse and UI input and turns it into shot, bet and weapon-change requests sent through
 * the PoolView. For any seat it replays shots that come back as bullets, bombs, stun nets, drill
 * or laser fire, or a free-weapon round. The two Init overloads set the object up as the player's
 * own gun or as another seat's gun, and Remove and ResetGun tear it down. Bomb sequences, super
 * weapons and the free-weapon round share three lock flags (_isControlLocked, _isBetLocked,
 * shootLocked), and each sequence sets them and later clears them through a delayed LeanTween
 * call, UnlockGun or ResetGunAfterSpecial. Target selection (selectedFish, selectedFishId and the
 * currentSelected* references) is set by clicks or UpdateSelectedFishType and checked again every
 * frame by GetFishType.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace MinoDex.Fish9
{
    /// <summary>
    /// One instance per seat; the same component serves both the local player's gun and the guns of
    /// other seats, and _myOwnGun chooses between the two paths.
    /// </summary>
    public class GunView : MonoBehaviour
    {
        #region SerializeVariables

        /// <summary>
        /// Root of this gun's UI; Init shows it and Remove hides it.
        /// </summary>
        [SerializeField]
        [Space(10)]
        private GameObject canvas;
        [SerializeField]
        private Text betText;
        [SerializeField]
        private Button minusBetButton, plusBetButton;
        /// <summary>
        /// Super-weapon fire buttons. Each Init that adds their RequestFireSuperWeapon listener
        /// must be paired with a Remove, because every AddListener call adds one more handler.
        /// </summary>
        [SerializeField]
        private Button[] shotButton;

        [Space(10)]
        [SerializeField]
        private GameObject[] bulletPrefs;
        [Space(10)]
        [SerializeField]
        private GameObject[] gunType;
        [SerializeField]
        private GameObject weaponBase;
        [SerializeField]
        private Fish_LightningEffect lightningBase;
        [SerializeField]
        private Fish_DrillEffect drillBase;
        [SerializeField]
        private Fish_LaserEffect laserBase;

        /// <summary>
        /// The model that is currently shown; PressFireButton takes bullet directions from its
        /// transform.up.
        /// </summary>
        private GameObject currentGunType;
        [SerializeField]
        private Transform launcher;

        public Fish_BottomFeaturesController panel;
        #endregion

        #region HiddenVariables
        /// <summary>
        /// Minimum number of seconds between two shot requests, taken from the shootingInterval in
        /// gunInfoDict for the current type.
        /// </summary>
        private float bulletShootInterval;
        /// <summary>
        /// Stays −1 until Init copies the seat id; Remove sets it to 0.
        /// </summary>
        private int _gunSeatNum = -1;
        private bool _myOwnGun;
        private float startingAngle;
        private float endingAngle;
        private int thisGunType;
        /// <summary>
        /// Keyed by GunInfo.type. Dictionary.Add throws if the list passed to Init repeats a type.
        /// </summary>
        private Dictionary<int, GunInfo> gunInfoDict;
        /// <summary>
        /// Bullets that are still alive for this gun. RequestFire refuses to send once it holds 20,
        /// DisposeBullet(bullet) removes one entry, and DisposeBullet() destroys them all.
        /// </summary>
        private List<Fish_BulletBehavior> bulletList = new List<Fish_BulletBehavior>();
        private SeatInfo thisSeatInfo;
        private PoolView pv;

        [SerializeField]
        private float curPosition;
        /// <summary>
        /// Seconds since the last shot request; Update adds to it every frame, and RequestFire
        /// compares it with bulletShootInterval.
        /// </summary>
        private float curShootInterval;
        /// <summary>
        /// UpdateOwnGunMove reports a move only while this is nonzero, and clears it after sending.
        /// </summary>
        private float curMoveRate;

        private Vector2 vectorToTouch;
        private float shootAngle;
        private bool isAutoShoot;

        private bool _isControlLocked;
        /// <summary>
        /// Armed by EquipDrill and EquipLaserGun and cleared when the weapon fires. While one is
        /// set, Update counts drillCount or laserCount down and requests the shot when it reaches
        /// zero.
        /// </summary>
        private bool drillC;
        private bool laserC;
        /// <summary>
        /// Shoot id of the last shot this gun replayed.
        /// </summary>
        private long bulletShotId;

        /// <summary>
        /// Set for seats with id above 2. It reverses bullet directions and mirrors the boss-bomb
        /// effect.
        /// </summary>
        private bool flipC;
        private bool _isBetLocked;

        private int betValue;
        /// <summary>
        /// Multiplies the shot angles in ThisGunFireBullet and is passed to every bullet's Init;
        /// both Init overloads leave it at 1.
        /// </summary>
        private int flipValue = 1;

        private Fish_GameAreaBehavior gameArea;

        /// <summary>
        /// When true, Update skips all input handling; for gun type 3 it only cancels the
        /// lightning.
        /// </summary>
        private bool shootLocked;

        /// <summary>
        /// Seconds left before a pending drill or laser fires on its own; reset to 30 each time the
        /// weapon is armed or fired.
        /// </summary>
        private float drillCount = 30;
        private float laserCount = 30;

        /// <summary>
        /// Degrees per second for keyboard rotation, since it is multiplied by Time.deltaTime
        /// before being added to the z angle.
        /// </summary>
        public float gunRotateSpeed = 0.5f;
        public GameObject lightingPos, votexPos;

        /// <summary>
        /// Stops a held up/down key from cycling weapons: one ChangeWeapon per press, and the next
        /// is allowed only after all four keys are released.
        /// </summary>
        private bool _isChangeWeapon;

        /// <summary>
        /// For other seats, otherFishC keeps the lightning loop running in Update until loopTime
        /// runs out.
        /// </summary>
        private bool otherFishC;
        private int otherFishId;

        /// <summary>
        /// Serializable pair of a fish type number and its GameObject, so it can be filled in the
        /// Inspector.
        /// </summary>
        [System.Serializable]
        public class FishType
        {
            public int type;
            public GameObject obj;
        }

        #endregion
        #region FreeWeaponVariables
        public GameObject boomEffect;
        /// <summary>
        /// Stored by PreBombExplose and PreBossBombExplose, then read by the Trigger methods. The
        /// pattern is both the Animator state name that gets played and a multiplier for how long
        /// controls stay locked.
        /// </summary>
        private Vector3 boomPos;
        private int boomPattern;
        #endregion

        #region SpecialFishVariables
        public GameObject specialFishWinBase;
        public Text specialFishBetTxt;
        public Text specialWinTxt;

        public GameObject specialFishWinBase2;
        public Text specialFishBetTxt2;
        public Text specialWinTxt2;

        /// <summary>
        /// −1 means no target. Other values are a fish type, 100–199 for special fish (101 crab,
        /// 102 dragon, 103 bulb fish, 104 crocodile), and 300 or 301 for fish whose specialType is
        /// 7 or 8.
        /// </summary>
        private int selectedFish = -1;

        private FishBehavior currentSelectedFish;
        private DragonBehavior currentSelectedDragon;
        private TacoBehavior currentSelectedTaco;
        private CrabBehavior currentSelectedCrab;
        private CrocodileBehavior currentSelectedCrocodile;
        private BulbFishBehavior currentSelectedBulbFish;

        private int tempValue;
        private int selectedFishId;
        private bool selectedFishC;

        /// <summary>
        /// Seconds the lightning loop runs for another seat; Update decrements it while otherFishC
        /// is set.
        /// </summary>
        float loopTime = 2;

        #endregion
        #region SpecialFish 2 Variables
        public GameObject fireStormSWappearPrefab;
        public GameObject fireStormBase;
        public Text fireStormTimerTxt;
        public Text fireStormTotalWinTxt;
        public Text fireStormTotalWinResultTxt;

        /// <summary>
        /// Running total for the free-weapon round; AddFreeWeaponWin adds to it, and
        /// ResetGunAfterSpecial sets it back to 0.
        /// </summary>
        private double fireStormTotalWin = 0;
        #endregion

        public GameObject[] powerUpPic;
        public Text spcialPayTotalTxt;

        public FishSfxController sfxController;

        public GameObject stunExp;
        /// <summary>
        /// Slash behavior borrowed from pv.sb while the gun is type 3. Its gv back-reference is
        /// cleared whenever this gun gives it up.
        /// </summary>
        public Fish_SlashBehavior sb;

        /// <summary>
        /// Shown while RequestFire is held back by the 20-bullet cap, and hidden on the next
        /// attempt that is under the cap.
        /// </summary>
        public GameObject unableShootMsg;


        #region Getter / Setter
        public int gunSeatNum { get { return _gunSeatNum; } }

        public bool myOwnGun { get { return _myOwnGun; } }
        public bool isControlLocked { get { return _isControlLocked; } }

        public bool isBetLocked { get { return _isBetLocked; } }

        public int BetValue { get { return betValue; } }

        /// <summary>
        /// The only lock that outside code can both read and set.
        /// </summary>
        public bool ShootLocked { get { return shootLocked; } set { shootLocked = value; } }

        #endregion

        void Awake()
        {
            // Looked up once here; GetFishType, HitUnit and HitSlashUnit depend on it.
            gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
        }

        void Update()
        {
            // Keeps counting while locked, so the first request after an unlock can go out at
            // once.
            curShootInterval += Time.deltaTime;
            // Click-to-target works only for the player's own gun while it is the type-3 slash
            // weapon. RaycastAll returns every collider under the pointer, and each "Fish"-tagged
            // hit replaces the selection, so with overlapping fish the last hit in the array wins.
            if (_myOwnGun && Input.GetMouseButtonDown(0) && thisGunType == 3)
            {
                Ray ray1 = Camera.main.ScreenPointToRay(Input.mousePosition);
                var ray2d = Physics2D.RaycastAll(ray1.origin, ray1.direction, 10000);
                foreach (RaycastHit2D hit in ray2d)
                {
                    if (hit.collider != null)
                    {
                        if (hit.collider.tag == "Fish")
                        {
                            if (hit.collider.gameObject.GetComponent<FishBehavior>() != null)
                            {
                                // Fish with specialType 7 or 8 are stored as codes 300 and 301,
                                // which GetFishType resolves by scanning for that special type
                                // instead of by fish type.
                                if (hit.collider.gameObject.GetComponent<FishBehavior>().fish.specialType == 7)
                                {
                                    ResetAllSelected();
                                    currentSelectedFish = hit.collider.gameObject.GetComponent<FishBehavior>();
                                    UpdateClickSelectedFishType(300, currentSelectedFish.fish.targetId);
                                }
                                else if (hit.collider.gameObject.GetComponent<FishBehavior>().fish.specialType == 8)
                                {
                                    ResetAllSelected();
                                    currentSelectedFish = hit.collider.gameObject.GetComponent<FishBehavior>();
                                    UpdateClickSelectedFishType(301, currentSelectedFish.fish.targetId);
                                }
                                else
                                {
                                    ResetAllSelected();
                                    currentSelectedFish = hit.collider.gameObject.GetComponent<FishBehavior>();
                                    UpdateClickSelectedFishType(currentSelectedFish.FishType, currentSelectedFish.fish.targetId);
                                }
                            }
                            else if (hit.collider.gameObject.GetComponent<BulbFishBehavior>() != null)
                            {
                                ResetAllSelected();
                                currentSelectedBulbFish = hit.collider.gameObject.GetComponentInParent<BulbFishBehavior>();
                                UpdateClickSelectedFishType(103, currentSelectedBulbFish.fish.targetId);
                            }
                            else if (hit.collider.gameObject.GetComponent<CrabBehavior>() != null)
                            {
                                ResetAllSelected();
                                currentSelectedCrab = hit.collider.gameObject.GetComponentInParent<CrabBehavior>();
                                UpdateClickSelectedFishType(101, currentSelectedCrab.fish.targetId);
                            }
                            else if (hit.collider.gameObject.GetComponent<CrocodileBehavior>() != null)
                            {
                                ResetAllSelected();
                                currentSelectedCrocodile = hit.collider.gameObject.GetComponentInParent<CrocodileBehavior>();
                                UpdateClickSelectedFishType(104, currentSelectedCrocodile.fish.targetId);
                            }
                            else if (hit.collider.gameObject.GetComponentInParent<DragonBehavior>() != null)
                            {
                                ResetAllSelected();
                                currentSelectedDragon = hit.collider.gameObject.GetComponentInParent<DragonBehavior>();
                                UpdateClickSelectedFishType(102, currentSelectedDragon.fish.targetId);
                            }
                        }
                    }
                }
            }
            // All input and the super-weapon countdowns run only while shootLocked is false.
            if (!shootLocked)
            {
                if (_myOwnGun)
                {
                    // Re-resolves the target every frame before any input is handled, so a shot or
                    // slash always uses a target that still exists.
                    GetFishType();
                    if (!_isControlLocked)
                    {
                        // rotate keyboard
                        if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
                        {
                            // Keyboard aiming applies only to types below 3. Left adds to z while
                            // it is under 90 or in [260, 360), so it stops just past 90. Eulers
                            // are read back in 0–360, so turning right from 0 wraps to about 359
                            // and keeps going until z drops below 270. Either stop can overshoot
                            // by one frame's step.
                            if (thisGunType < 3) //rotate guntype ==  1 and 2
                            {
                                float zAngle = this.transform.localEulerAngles.z;
                                if (zAngle < 90 || (zAngle < 360 && zAngle >= 260))
                                {
                                    zAngle += Time.deltaTime * gunRotateSpeed;
                                    transform.localEulerAngles = new Vector3(0, 0, zAngle);
                                }
                            }
                        }
                        else if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
                        {
                            if (thisGunType < 3) //rotate guntype ==  1 and 2
                            {
                                float zAngle = this.transform.localEulerAngles.z;
                                if (zAngle < 100 || (zAngle < 360 && zAngle >= 270))
                                {
                                    zAngle -= Time.deltaTime * gunRotateSpeed;
                                    transform.localEulerAngles = new Vector3(0, 0, zAngle);
                                }
                            }
                        }

                        // Up and down both call the same ChangeWeapon, so the key only triggers
                        // the change and does not choose a direction.
                        if (_isChangeWeapon)
                        {
                            if (!Input.GetKey(KeyCode.UpArrow) && !Input.GetKey(KeyCode.W) && !Input.GetKey(KeyCode.DownArrow) && !Input.GetKey(KeyCode.S))
                                _isChangeWeapon = false;
                        }
                        else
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

                        // shot bullet
                        if (Input.GetKey(KeyCode.Space) && (!isAutoShoot))
                        {
                            if (thisGunType < 3)
                            {
                                RequestFire();
                            }

                            if (thisGunType == 3)
                            {
                                if (sb == null)
                                {
                                    sb = pv.sb;
                                }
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
                        else if (Input.GetMouseButton(0)) //my own gun
                        {
                            // Mouse fire is ignored while the EventSystem has a selected UI
                            // object, so clicks on the bet or weapon buttons do not also shoot.
                            if (EventSystem.current.currentSelectedGameObject == null)
                            {
                                if (thisGunType < 3) //rotate guntype ==  1 and 2
                                {
                                    Ray ray1 = Camera.main.ScreenPointToRay(Input.mousePosition);
                                    ProcessTouchInput(ray1.origin);
                                    RequestFire();
                                }

                                if (thisGunType == 3) //lightning
                                {
                                    LightningShoot();
                                }
                            }
                            else
                            {
                                CancelLightningShoot();
                            }
                        }
                        else if (thisGunType == 3) //lightning
                        {
                            if (isAutoShoot)
                            {
                                LightningShoot();
                            }
                            else
                            {
                                CancelLightningShoot();
                            }
                        }

                        // Auto mode sends a request every frame, and RequestFire's interval and
                        // bullet checks keep the rate in check.
                        if (isAutoShoot && thisGunType < 3)
                        {
                            RequestFire();
                        }

                        // The free weapon (type 9) fires every frame without any input.
                        if (thisGunType == 9)
                        {
                            RequestFire();
                        }
                    }

                    // These countdowns run outside the control-lock check, because arming a drill
                    // or laser locks controls. At zero they call RequestFireSuperWeapon, which
                    // sends a request only while controls are unlocked.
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
                else if(otherFishC)
                {
                    loopTime -= Time.deltaTime;
                    if(loopTime > 0)
                    {
                        OtherPlayerLoopLightning();
                    }
                    else
                    {
                        otherFishC = false;
                        OtherPlayerStopLightning();
                    }
                }
            } else
            {
                if(thisGunType == 3)
                    CancelLightningShoot();
            }
        }

        #region Gun
        /// <summary>
        /// Returns the gun to a neutral state: no bet, no auto-shoot, hidden bet buttons and
        /// models, zero rotation, cancelled drill and laser, and all locks cleared. Init and Remove
        /// both call it first, so nothing carries over from an earlier occupant.
        /// </summary>
        public void ResetGun()
        {
            betText.gameObject.SetActive(false);
            betText.text = "";
            betValue = 0;
            isAutoShoot = false;

            SetButtonActivate(false);

            gameObject.transform.rotation = Quaternion.identity;
            drillBase.CancelWeapon();
            laserBase.CancelWeapon();
            UnlockGun();
            foreach (var g in gunType)
            {
                g.SetActive(false);
            }
        }

        /// <summary>
        /// The bet buttons only ask the server for a change of −1 or +1 through ChangeBetAmount.
        /// </summary>
        private void DecreaseBet()
        {
            ChangeBetAmount(-1);
        }

        private void IncreaseBet()
        {
            ChangeBetAmount(1);
        }

        /// <summary>
        /// Sets up the local player's own gun. ResetGun runs first, then listeners are added, then
        /// the seat's gun type picks a model or super weapon, and finally the bet, seat flip and UI
        /// are applied.
        /// </summary>
        public void Init(List<GunInfo> gunInfoList, PoolView poolView, SeatInfo seatInfo)
        {
            ResetGun();
            thisSeatInfo = seatInfo; // Player In Seat Info
            pv = poolView;
            bulletList = new List<Fish_BulletBehavior>();
            gunInfoDict = new Dictionary<int, GunInfo>();

            minusBetButton.onClick.AddListener(DecreaseBet);
            plusBetButton.onClick.AddListener(IncreaseBet);

            foreach (var k in shotButton)
            {
                k.onClick.AddListener(RequestFireSuperWeapon);
                k.gameObject.SetActive(false);
            }

            //Gun Info
            for (int i = 0; i < gunInfoList.Count; i++)
            {
                gunInfoDict.Add(gunInfoList[i].type, gunInfoList[i]);
            }
            curPosition = 0f;
            curShootInterval = 0f;
            curMoveRate = 0f;
            startingAngle = transform.localEulerAngles.z;
            endingAngle = startingAngle;
            _gunSeatNum = thisSeatInfo.seatId;
            _myOwnGun = true;
            thisGunType = thisSeatInfo.gunType;
            transform.localEulerAngles = new Vector3(0f, 0f, curPosition);

            foreach (var g in gunType)
            {
                g.SetActive(false);
            }

          
            // Regular guns take their model and shot interval from their type; type 3 also borrows
            // the pool view's slash behavior.
            if (thisGunType < 4 && thisGunType >= 0)
            {
                bulletShootInterval = gunInfoDict[thisGunType].shootingInterval;
                LeanTween.cancel(tweenGunId);
                currentGunType = gunType[thisGunType - 1];
                currentGunType.SetActive(true);
                if (thisGunType == 3)
                {
                    sb = pv.sb;
                }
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
                foreach (var k in shotButton)
                {
                    k.gameObject.SetActive(true);
                }
                _isControlLocked = false;
            }


            if (panel != null)

            {
                panel.UpdateWeaponImage(thisGunType);
                panel.UpdateAutoImage(false);
            }
            SetButtonActivate(true);
            canvas.SetActive(true);
            gameObject.SetActive(true);
            weaponBase.GetComponent<Button>().onClick.AddListener(ChangeWeapon);

            //Init Bet
            UpdateBetAmount(int.Parse(seatInfo.previosBetValue.ToString()));


            // Seats with id above 2 are mirrored, and flipC stays set until Remove.
            if(seatInfo.seatId > 2)
            {
                flipC = true;
            }
        }

        /// <summary>
        /// Does nothing while the bet is locked or for another seat's gun. It only plays a sound
        /// and asks the pool view; thisGunType changes only in Init and UpdateThisGunType.
        /// </summary>
        public void ChangeWeapon()
        {
            if (_isBetLocked)
                return;
            if (!_myOwnGun)
                return;
            if (sfxController != null)
                sfxController.PlayGun();
            pv.PlayerChangeWeapon();
        }

        /// <summary>
        /// Skips the lock and ownership checks of ChangeWeapon. From type 1 it asks for two
        /// changes, from any other type it asks for one.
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
        /// Undoes Init: destroys live bullets, removes every listener Init added, hides the gun and
        /// its UI, gives back the slash behavior and clears the flip. Calling it without a matching
        /// Init is harmless for the listeners, since RemoveListener on a missing handler does
        /// nothing.
        /// </summary>
        public void Remove()
        {
            ResetGun();
            foreach (Fish_BulletBehavior b in bulletList)
            {
                if (b != null)
                {
                    Destroy(b.gameObject);
                }
            }
            bulletList = new List<Fish_BulletBehavior>();
            gunInfoDict = new Dictionary<int, GunInfo>();

            minusBetButton.onClick.RemoveListener(DecreaseBet);
            plusBetButton.onClick.RemoveListener(IncreaseBet);
            weaponBase.GetComponent<Button>().onClick.RemoveListener(ChangeWeapon);
            foreach (var k in shotButton)
            {
                k.onClick.RemoveListener(RequestFireSuperWeapon);
                k.gameObject.SetActive(false);
            }
            curPosition = 0f;
            curShootInterval = 0f;
            curMoveRate = 0f;
            _gunSeatNum = 0;
            _myOwnGun = false;

            SetButtonActivate(false);
            canvas.SetActive(false);
            gameObject.SetActive(false);

            foreach (GameObject gun in gunType)
            {
                gun.SetActive(false);
            }

            if (sb != null)
            {
                sb.gv = null;
                sb = null;
            }

            LeanTween.cancel(tweenGunId);
            flipC = false;
        }

        /// <summary>
        /// Returns the new state so the caller can update its auto button.
        /// </summary>
        public bool ToggleAutoShot()
        {
            isAutoShoot = !isAutoShoot;
            return isAutoShoot;
        }

        /// <summary>
        /// Only sends the change request; the shown bet changes when UpdateBetAmount is called with
        /// the result.
        /// </summary>
        public void ChangeBetAmount(int changeValue)
        {
            if (_isBetLocked)
                return;
            if (sfxController != null)
                sfxController.PlayPoint();

            pv.PlayerChangeBetAmount(changeValue);
        }

        /// <summary>
        /// Takes the amount as given and does no range check; both Init overloads and
        /// ThisGunFireBullet use it.
        /// </summary>
        public void UpdateBetAmount(int betAmount)
        {
            betText.gameObject.SetActive(true);
            betText.text = betAmount.ToString();
            betValue = betAmount;
        }

        /// <summary>
        /// Sends a shot whose gun-type field carries the fish type, with the current angle and bet.
        /// Other seats send nothing.
        /// </summary>
        public void SendSpecialFish(int fishType)
        {
            if (_myOwnGun)
            {
                pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, fishType, transform.transform.localEulerAngles.z, betValue));
            }
        }

        /// <summary>
        /// Position and pattern are stored before the request so the later Trigger call can use
        /// them. The own gun sends bossType as the gun type; other seats play at once with shoot id
        /// −1 and gun id bossType+200. For boss 102 both paths reach effect index 1: 102−101 on the
        /// own path, and 302−301 on the other.
        /// </summary>
        public void PreBossBombExplose(Vector3 position, int pattern, int bossType)
        {
            boomPos = position;
            boomPattern = pattern;

            int gunType = 0;
            if (_myOwnGun)
            {
                pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, bossType, transform.transform.localEulerAngles.z, betValue));

            }
            else
            {
                gunType = bossType + 200;
                TriggerBossBombExplosion(-1, gunType);
            }
        }

        /// <summary>
        /// Sends gun type 12 for the own gun only; PressFireButton turns that reply into
        /// TriggerStunExplosion.
        /// </summary>
        public void PreStunExplose()
        {
            if (_myOwnGun)
            {
                pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, 12, transform.transform.localEulerAngles.z, betValue));

            }
        }

        /// <summary>
        /// The stun effect is parented to the fish holder, gets this gun, the gun id and the shoot
        /// id, and is destroyed after 10 seconds whatever state it is in.
        /// </summary>
        public void TriggerStunExplosion(long shootId, int gunId)
        {
            GameObject go = Instantiate<GameObject>(stunExp, pv.fishHolder.gameObject.transform);

            NetBehavior stun = go.GetComponentInChildren<NetBehavior>(true);
            stun.gv = this;
            stun.thisGunType = gunId;
            stun.bulletId = shootId;

            Destroy(go, 10.0f);
        }

        /// <summary>
        /// Locks control, bet and shooting until the delayed unlock below. pv is looked up if
        /// missing, because the Init for other seats never sets it.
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
            int boomIndex = 0;
            // Ids above 300 and ids from 101 to 299 map to effect indexes counting from 0. An id
            // of 100 or less, or exactly 300, leaves index 0.
            if (gunId > 300)
            {
                boomIndex = gunId - 301;
            }
            else if (gunId > 100 && gunId < 300) // is dragon or blufish
            {
                boomIndex = gunId - 101;
            }

            if (sfxController != null)
                sfxController.PlaySpecialFish();

            GameObject boom = Instantiate<GameObject>(pv.bossBoomEffect[boomIndex], pv.fishHolder.gameObject.transform);
            boom.transform.position = boomPos;
            if (flipC)
            {
                boom.transform.localScale = new Vector3(-1, -1, 1);
            }

            BombBossBehavior bb = boom.GetComponentInChildren<BombBossBehavior>();
            bb.gv = this;
            bb.thisGunType = gunId;
            bb.bulletId = shootId;
            bb.isOwnGun = _myOwnGun;
            bb.boomCount = 0;
            bb.UpdateText();

            // The Animator stays off while the effect tweens over 1.5 seconds to the fish holder's
            // local origin, then plays the state named after boomPattern.
            boom.GetComponent<Animator>().enabled = false;
            LeanTween.moveLocal(boom, Vector3.zero, 1.5f).setOnComplete(() =>
            {
                boom.GetComponent<Animator>().enabled = true;
                boom.GetComponent<Animator>().Play(boomPattern.ToString()); //0liner 1,2,3 tower 4,5,6 square
            });

            // Controls unlock after a delay based on boomPattern
            LeanTween.delayedCall(gameObject, boomPattern * 3f, () =>
            {
                _isControlLocked = false;
                _isBetLocked = false;
                shootLocked = false;
            });
        }

        /// <summary>
        /// Uses the same flow as PreBossBombExplose, with fixed gun type 6 and the crab bomb
        /// effect.
        /// </summary>
        public void PreBombExplose(Vector3 position, int pattern)
        {
            boomPos = position;
            boomPattern = pattern;

            if (_myOwnGun)
            {
                pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, 6, transform.transform.localEulerAngles.z, betValue));
            }
            else
            {
                TriggerBombExplosion(-1);
            }
        }

        /// <summary>
        /// Mirrors TriggerBossBombExplosion but uses the single boomEffect prefab, is not mirrored
        /// for flipped seats, and unlocks after boomPattern × 1.5 seconds, for example 6 seconds
        /// for pattern 4.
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
            GameObject boom = Instantiate<GameObject>(boomEffect, pv.fishHolder.gameObject.transform);
            boom.transform.position = boomPos;
            BombCrabBehavior bb = boom.GetComponentInChildren<BombCrabBehavior>();
            bb.gv = this;
            bb.thisGunType = 6;
            bb.bulletId = shootId;
            bb.isOwnGun = _myOwnGun;
            bb.boomCount = 0;
            bb.UpdateText();

            boom.GetComponent<Animator>().enabled = false;
            LeanTween.moveLocal(boom, Vector3.zero, 1.5f).setOnComplete(() =>
            {
                boom.GetComponent<Animator>().enabled = true;
                boom.GetComponent<Animator>().Play(boomPattern.ToString()); //0liner 1,2,3 tower 4,5,6 square
            });

            LeanTween.delayedCall(gameObject, boomPattern * 1.5f, () =>
            {
                _isControlLocked = false;
                _isBetLocked = false;
                shootLocked = false;
            });
        }

        /// <summary>
        /// Locks control and bet, arms the 30-second auto-fire countdown, shows model 4 and equips
        /// the laser. For the own gun, one second later it asks the pool view to CheckNextGun.
        /// </summary>
        public void EquipLaserGun()
        {
            Debug.LogWarning("this seat " + thisSeatInfo.seatId + "  Equip Laser Gun");

            _isControlLocked = true;
            _isBetLocked = true;
            laserCount = 30;
            laserC = true;
            foreach (var g in gunType)
            {
                g.SetActive(false);
            }

            LeanTween.cancel(tweenGunId);
            currentGunType = gunType[4];
            currentGunType.SetActive(true);
            
            laserBase.EquipWeapon();

            if (!_myOwnGun)
                return;
            LeanTween.delayedCall(gameObject, 1, () =>
            {
                pv.CheckNextGun();
            });
        }

        /// <summary>
        /// Same as EquipLaserGun, but shows model 3 and makes no call on drillBase; the drill only
        /// acts when FireSuperWeapon or ThisGunFireBullet fires it.
        /// </summary>
        public void EquipDrill()
        {
            Debug.LogWarning("this seat " + thisSeatInfo.seatId + "  Equip Drill");
            _isControlLocked = true;
            _isBetLocked = true;
            drillCount = 30;
            drillC = true;
            foreach (var g in gunType)
            {
                g.SetActive(false);
            }

            LeanTween.cancel(tweenGunId);
            currentGunType = gunType[3];
            currentGunType.SetActive(true);           

            if (!_myOwnGun)
                return;            
            LeanTween.delayedCall(gameObject, 1, () =>
            {
                pv.CheckNextGun();
            });
        }

        /// <summary>
        /// Clears all three locks at once.
        /// </summary>
        public void UnlockGun()
        {
            _isControlLocked = false;
            _isBetLocked = false;
            shootLocked = false;
        }

        /// <summary>
        /// Drops any id that the game area no longer treats as a valid target before reporting the
        /// hit list; an empty or fully stale list is still reported as an empty array.
        /// </summary>
        public void HitUnit(double betAmount, int gunType, int[] fishHit, long shootId = 1)
        {
            List<int> validated = new List<int>();
            for (int i = 0; i < fishHit.Length; i++)
            {
                if (gameArea.IsValidTarget(fishHit[i]))
                {
                    validated.Add(fishHit[i]);
                }
            }

            pv.UpdateHitedFishes(validated.ToArray(), gunType, shootId);
        }

        /// <summary>
        /// For the own gun only. It first requests a fresh shoot id from the pool view, so the
        /// shootId argument is replaced, then reports the valid hits under that id.
        /// </summary>
        public void HitSlashUnit(double betAmount, int gunType, int[] fishHit, long shootId = 1)
        {
            if (!myOwnGun)
                return;
           shootId = pv.UpdateOwnSlashGunShoot(new GunShoot(thisSeatInfo.playerId, thisGunType, transform.transform.localEulerAngles.z, betValue));

            List<int> validated = new List<int>();
            for (int i = 0; i < fishHit.Length; i++)
            {
                if (gameArea.IsValidTarget(fishHit[i]))
                {
                    validated.Add(fishHit[i]);
                }
            }

            pv.UpdateHitedFishes(validated.ToArray(), gunType, shootId);
        }

        /// <summary>
        /// Aims at the pointer. Vector2.Angle gives an unsigned angle from straight up, clamped to
        /// 90, and the sign comes from the side. A pointer at offset (−1, 1) gives 45 and z = 45;
        /// at (1, −1) the angle is 135, clamped to 90, so z = −90.
        /// </summary>
        private void ProcessTouchInput(Vector3 touchPos)
        {
            vectorToTouch.Set(
                touchPos.x - transform.transform.position.x,
                touchPos.y - transform.transform.position.y
            );

            shootAngle = Vector2.Angle(vectorToTouch.normalized, Vector2.up);

            if (shootAngle > 90)
                shootAngle = 90;

            transform.transform.localEulerAngles = new Vector3(
                0,
                0,
                ((vectorToTouch.x < 0) ? 1 : -1) * shootAngle
            );
        }
        #endregion
        #region FreeWeapon and SpecialFish
        /// <summary>
        /// Shows the special-fish panel with the current bet and hides the win text until a result
        /// comes.
        /// </summary>
        public void OnInSpecialFish()
        {
            specialFishWinBase.SetActive(true);
            specialFishBetTxt.text = betValue.ToString();
            specialWinTxt.gameObject.SetActive(false);
        }

        /// <summary>
        /// Schedules the return to normal after 3 seconds.
        /// </summary>
        public void OnFinishSpecialFish(int total)
        {
            LeanTween.delayedCall(gameObject, 3, ResetGunAfterSpecial);
        }

        public void OnInSpecialFish2()
        {
        }

        /// <summary>
        /// Shows the second special-fish panel and counts the win up from 0 over 1.5 seconds; for a
        /// total of 5000 it shows "2,500" halfway. It then sets the exact total, and the panel
        /// closes 3 seconds after the call.
        /// </summary>
        public void OnFinishSpecialFish2(int total)
        {
            specialFishWinBase2.SetActive(true);
            specialFishBetTxt2.text = betValue.ToString();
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
        /// Starts the free-weapon round. It clears any lightning target, locks everything and
        /// zeroes the running total. The intro object waits 3 seconds, moves to the gun over 1
        /// second, then calls EnableFreeWeapon and plays "end", and it is destroyed at 6 seconds.
        /// </summary>
        public void AppearFreeWeapon()
        {
            Debug.Log("AppearFreeWeapon");

            lightningBase.ShotTarget(null, flipC);
            
            _isControlLocked = true;
            _isBetLocked = true;
            shootLocked = true;
            fireStormTotalWin = 0;

            GameObject appearBG = Instantiate<GameObject>(fireStormSWappearPrefab, pv.transform);
            LeanTween.delayedCall(appearBG, 3.0f, () =>
            {
                LeanTween.move(appearBG, gameObject.transform.position, 1).setOnComplete(() =>
                     {
                         EnableFreeWeapon();
                         appearBG.GetComponent<Animator>().Play("end");
                     });
            });

            LeanTween.delayedCall(appearBG, 6.0f, () =>
            {
                Destroy(appearBG);

            });
        }

        /// <summary>
        /// Wins count toward the displayed total only while the gun is type 9.
        /// </summary>
        public void AddFreeWeaponWin(double number)
        {
            if (thisGunType != 9)
                return;

            fireStormTotalWin += number;
            fireStormTotalWinTxt.text = fireStormTotalWin.ToString("###,###,###,##0");
        }

        /// <summary>
        /// Shows the free-weapon model and uses gun type 1's shooting interval, so gunInfoDict must
        /// contain type 1. Three seconds later it unlocks control and shooting (the bet stays
        /// locked) and counts the timer text from 31 down to 0 over 30 seconds, shown as whole
        /// numbers.
        /// </summary>
        public void EnableFreeWeapon()
        {
            fireStormBase.SetActive(true);
            foreach (var g in gunType)
            {
                g.SetActive(false);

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
                LeanTween.value(fireStormTimerTxt.gameObject, 31, 0, 30).setOnUpdate((float t) =>
                {
                    fireStormTimerTxt.text = ((int)t).ToString();
                }).setOnComplete(() => {
                    });
            });
        }

        /// <summary>
        /// Plays the closing animation, counts the accumulated win up over 1.5 seconds, and returns
        /// the gun to normal after 3 seconds.
        /// </summary>
        public void DisplayFreeResult()
        {
            fireStormBase.GetComponentInChildren<Animator>().Play("end");

            fireStormTotalWinResultTxt.text = "0";
            LeanTween.value(fireStormTotalWinResultTxt.gameObject, 0, 1, 1.5f).setOnUpdate((float t) =>
           {
               fireStormTotalWinResultTxt.text = (fireStormTotalWin * t).ToString("###,###,###,##0");
           }).setOnComplete(() =>
           {
               fireStormTotalWinResultTxt.text = fireStormTotalWin.ToString("###,###,###,##0");
           });

            LeanTween.delayedCall(fireStormBase, 3,() =>
            {
                ResetGunAfterSpecial();
            });


            
        }

        /// <summary>
        /// Common exit for special-fish and free-weapon rounds: hides all three panels, clears
        /// every lock and zeroes the free-weapon total and its texts.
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
        /// Respects the control lock; RequestFire then applies the balance, bullet-cap and interval
        /// checks.
        /// </summary>
        public void RequestFireSuperWeapon()
        {
            if (!isControlLocked)
            {
                RequestFire();
            }
        }

        /// <summary>
        /// Ignored while controls are locked. Otherwise the shot's gun type chooses the drill or
        /// the laser, clears its pending flag so Update's countdown stops, and fires it. The two
        /// FireWeapon calls take myOwnGun and shootId in different orders.
        /// </summary>
        public void FireSuperWeapon(GunShoot gunShoot, long shootId)
        {
            if (_isControlLocked)
                return;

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
        /// Only the own gun asks the pool view for its next gun once a super weapon finishes.
        /// </summary>
        public void SuperWeaponFinish()
        {

            if (!_myOwnGun)
                return;
            pv.CheckNextGun();
        }
        #endregion
        #region Lightning
        /// <summary>
        /// Passes this gun, the bet and the type to the slash behavior on every call before
        /// starting it; without one, nothing happens.
        /// </summary>
        public void LightningShoot()
        {
                    
            if (sb != null)
            {
                sb.SetValue(this, betValue, thisGunType);
                sb.StartCutting();
            }
        }

        /// <summary>
        /// Clears the lightning target before hiding the lightning object.
        /// </summary>
        public void CancelLightningShoot()
        {
            
            lightningBase.ShotTarget(null, flipC);

            lightningBase.gameObject.SetActive(false);
        }

        #endregion
        #region SetSelectFish
        public void GetFishType()
        {
            // fishDict maps target id to fish type: ids are copied into selectedFishId, and types
            // are compared with selectedFish.
            Dictionary<int, int> fishDict = gameArea.GetFishType;
            // For a special code, every type in the list that is on the field is tested without
            // stopping, so the last one found wins; with a crab (101) and a bulb fish (103)
            // present, selectedFish becomes 103. If none is present, selectedFishC becomes false
            // and selectedFish is left as it was.
            if (selectedFish >= 100 && selectedFish < 200) // Special Fish
            {
                selectedFishC = false;
                currentSelectedFish = null;
                int[] specialFish = { 101, 102, 103, 104 ,105 }; // 101 crab , 102 dragon , 103 bulb, 104 crocodile, 300 fireStorm1,301 fireStorm 2

                for (int i = 0; i < specialFish.Length; i++)
                {
                    if (fishDict.ContainsValue(specialFish[i]))
                    {
                        selectedFishC = true;
                        selectedFish = specialFish[i];
                    }
                }
            }
            else if (selectedFish == 300)
            {
                selectedFishC = false;
                currentSelectedFish = null;
                foreach (var f in gameArea.GetFishBehavior.Values)
                {
                    if (f.fish.specialType == 7)
                    {
                        selectedFishC = true;
                        selectedFishId = f.fish.targetId;
                        currentSelectedFish = f;
                    }
                }
            }
            else if (selectedFish == 301)
            {
                selectedFishC = false;
                currentSelectedFish = null;
                foreach (var f in gameArea.GetFishBehavior.Values)
                {
                    if (f.fish.specialType == 8)
                    {
                        selectedFishC = true;
                        selectedFishId = f.fish.targetId;
                        currentSelectedFish = f;
                    }
                }
            }
            else if (fishDict.ContainsValue(selectedFish)) //fish
            {
                selectedFishC = true;
            }

            if (selectedFishC)
            {
                // A new target is looked up only when the current id is no longer valid, so a live
                // target stays selected.
                if (!gameArea.IsValidTarget(selectedFishId))
                {

                    currentSelectedFish = null;
                    currentSelectedDragon = null;
                    currentSelectedCrab = null;
                    currentSelectedBulbFish = null;
                    currentSelectedCrocodile = null;

                    // A match in the ordinary fish dictionary does not stop the loop, so for
                    // ordinary fish the last matching id wins. A match in any of the other
                    // dictionaries ends the search at that id.
                    foreach (var fish in fishDict.Keys)
                    {
                        if (fishDict[fish].Equals(selectedFish))
                        {
                            selectedFishId = fish;
                            var fDict = gameArea.GetFishBehavior;
                            if (fDict.ContainsKey(selectedFishId))
                            {
                                currentSelectedFish = fDict[selectedFishId];
                            }
                            var dDict = gameArea.GetDragonBehavior;
                            if (dDict.ContainsKey(selectedFishId))
                            {
                                currentSelectedDragon = dDict[selectedFishId];
                                break;
                            }

                            var tDict = gameArea.GetTacoBehavior;
                            if (tDict.ContainsKey(selectedFishId))
                            {
                                currentSelectedTaco = tDict[selectedFishId];
                                break;
                            }

                            var cDict = gameArea.GetCrabBehavior;
                            if (cDict.ContainsKey(selectedFishId))
                            {
                                currentSelectedCrab = cDict[selectedFishId];
                                break;
                            }

                            var bDict = gameArea.GetBulbFishBehavior;
                            if (bDict.ContainsKey(selectedFishId))
                            {
                                currentSelectedBulbFish = bDict[selectedFishId];
                                break;
                            }

                            var crDict = gameArea.GetCrocodileBehavior;
                            if (crDict.ContainsKey(selectedFishId))
                            {
                                currentSelectedCrocodile = crDict[selectedFishId];
                                break;
                            }
                        }
                    }
                }
            }



        }

        /// <summary>
        /// Moving from the dragon to code 100 lets GetFishType pick whichever other special fish is
        /// present.
        /// </summary>
        public void CheckAndResetDragonSelected()
        {
            if (selectedFish == 102)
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
            currentSelectedCrocodile = null;
        }

        /// <summary>
        /// Setting the id to 0 makes GetFishType search for a new id by type whenever IsValidTarget
        /// rejects 0.
        /// </summary>
        public void UpdateSelectedFishType(int value)
        {
            selectedFish = value;
            selectedFishId = 0;
        }

        /// <summary>
        /// A click keeps the exact fish that was clicked, so GetFishType searches again only after
        /// that fish stops being a valid target.
        /// </summary>
        public void UpdateClickSelectedFishType(int value, int id)
        {
            selectedFish = value;
            selectedFishId = id;
        }


        /// <summary>
        /// Hides the bet buttons as well as disabling them; the Init for other seats passes false.
        /// </summary>
        public void SetButtonActivate(bool isActive)
        {
            minusBetButton.interactable = isActive;
            plusBetButton.interactable = isActive;
            minusBetButton.gameObject.SetActive(isActive);
            plusBetButton.gameObject.SetActive(isActive);
        }
        #endregion
        #region Update Gun Movement and Bullets for both own and others

        /// <summary>
        /// Reports the rotation from startingAngle to the current angle, then makes the current
        /// angle the new start so reports chain together without gaps.
        /// </summary>
        private void UpdateOwnGunMove()
        {
            if (curMoveRate != 0)
            {
                endingAngle = transform.transform.localEulerAngles.z;
                pv.UpdateOwnGunMove(new GunMove(gunSeatNum, curMoveRate, startingAngle, endingAngle));
                curMoveRate = 0f;
                startingAngle = endingAngle;
            }
        }

        /// <summary>
        /// Checks run in order: this seat's balance in pv.userDict must cover the bet, fewer than
        /// 20 bullets may be alive, and the interval must have passed. With a 0.2-second interval
        /// at 60 fps this sends about every 13th frame. It only sends the request; the bullet
        /// appears when the shot comes back.
        /// </summary>
        private void RequestFire()
        {
            if (pv.userDict[gunSeatNum].balance < betValue)
            {
                return;
            }

            if(bulletList.Count >= 20)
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
                curShootInterval = 0f;
                pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, thisGunType, transform.transform.localEulerAngles.z, betValue));
            }
        }

        /// <summary>
        /// Replays a shot for this gun by its gun type. Crab bomb (6), boss bombs (above 100) and
        /// stun (12) each return early, and the free weapon (9) fires bullet prefab 2 without a
        /// sound. Any other shot fires a regular bullet when this gun's own type is below 3, using
        /// the prefab for that type rather than the shot's.
        /// </summary>
        public void PressFireButton(GunShoot gunShoot)
        {
            if (gunShoot.gunType == 6)
            {

                TriggerBombExplosion(gunShoot._shootId);

                return;
            }

            if (gunShoot.gunType > 100)
            {
                TriggerBossBombExplosion(gunShoot._shootId, gunShoot.gunType);
                return;
            }

            if (gunShoot.gunType == 12)
            {
                TriggerStunExplosion(gunShoot._shootId, gunShoot.gunType);
                return;
            }


            if(gunShoot.gunType == 9)
            {
                Fish_BulletBehavior b = Instantiate(bulletPrefs[2], launcher.position, transform.localRotation).GetComponent<Fish_BulletBehavior>();
                // Flipped seats send bullets along the reversed up vector of the model.
                if (!flipC)
                {
                    b.Init(this, currentGunType.transform.up, flipValue, gunShoot._shootId);
                }
                else
                {
                    b.Init(this, -currentGunType.transform.up, flipValue, gunShoot._shootId);
                }

                bulletShotId = gunShoot._shootId;
                bulletList.Add(b);

                foreach (var g in gunType)
                {
                    // Restarts the "fire" animation from its start on every active model, so rapid
                    // shots each replay it.
                    if (g.activeInHierarchy)
                    {
                        g.GetComponentInChildren<Animator>().Play("fire", -1, 0.0f);
                    }
                }

                return;
            }
            else if (thisGunType < 3)
            {
                GameObject go = Instantiate(bulletPrefs[thisGunType - 1], launcher.position, transform.localRotation);
                if (pv.sfxController != null && myOwnGun)
                {
                    pv.sfxController.PlayShoot();
                }
                Fish_BulletBehavior b = go.GetComponent<Fish_BulletBehavior>();
                if (!flipC)
                {
                    b.Init(this, currentGunType.transform.up, flipValue, gunShoot._shootId);
                }
                else
                {
                    b.Init(this, -currentGunType.transform.up, flipValue, gunShoot._shootId);
                }

                bulletShotId = gunShoot._shootId;
                bulletList.Add(b);

                foreach (var g in gunType)
                {
                    if (g.activeInHierarchy)
                    {
                        g.GetComponentInChildren<Animator>().Play("fire", -1, 0.0f);
                    }
                }
            }

            if (gunShoot.gunType == 3)
            {
                gameArea.IsValidTarget(gunShoot.fishId);
            }

            // For super weapons, a new GunShoot is built from this gun's current type and angle,
            // and only the shoot id of the incoming shot is kept.
            if (gunShoot.gunType > 3)
            {

                bulletShotId = gunShoot._shootId;
                FireSuperWeapon(new GunShoot(thisSeatInfo.playerId, thisGunType, transform.localEulerAngles.z, betValue), gunShoot._shootId);
            }
        }
        #endregion
        #region Other Gun Init and Update
        /// <summary>
        /// Sets up another seat's gun. No listeners are added and pv is not set, the bet buttons
        /// are hidden, and any borrowed slash behavior is released.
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
            // Cleared before EquipDrill or EquipLaserGun, so those return early and do not
            // schedule CheckNextGun for this seat.
            _myOwnGun = false;
            _gunSeatNum = thisSeatInfo.seatId;
            thisGunType = thisSeatInfo.gunType;
            foreach (var g in gunType)
            {
                g.SetActive(false);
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

            //Bet
            UpdateBetAmount(int.Parse(seatInfo.previosBetValue.ToString()));

            if(sb != null)
            {
                sb.gv = null;
                sb = null;
            }

            SetButtonActivate(false);
            canvas.SetActive(true);
            gameObject.SetActive(true);

            if (seatInfo.seatId > 2)
            {
                flipC = true;
            }
        }

        public void UpdateThisGunPosition(GunMove gunMove)
        {
        }

        /// <summary>
        /// Replays another seat's shot. The bet display takes the shot's bet first; a bet whose
        /// text is not a whole number makes int.Parse throw.
        /// </summary>
        public void ThisGunFireBullet(GunShoot gunShoot)
        {
            double tempBetValue = gunShoot._betValue;
            UpdateBetAmount(int.Parse(tempBetValue.ToString()));

            if (gunShoot.gunType < 3)
            {
                // The gun is turned to the sent angle, and the bullet leaves along this object's
                // up vector, reversed for flipped seats.
                gameObject.transform.localEulerAngles = new Vector3(0f, 0f, gunShoot.shootAngle * flipValue);

                Fish_BulletBehavior bullet = Instantiate(
                    bulletPrefs[gunShoot.gunType - 1],
                    launcher.position,
                    gameObject.transform.localRotation
                ).GetComponent<Fish_BulletBehavior>();

                if (!flipC)
                {
                    bullet.Init(this, gameObject.transform.up * flipValue, flipValue, gunShoot._shootId);
                }
                else
                {
                    bullet.Init(this, -gameObject.transform.up * flipValue, flipValue, gunShoot._shootId);
                }
                bulletList.Add(bullet);
                foreach (var k in shotButton)
                {
                    k.gameObject.SetActive(false);
                }
            }

            // Type 6 uses bullet prefab index 5 and returns before the super-weapon handling
            // below.
            if (gunShoot.gunType == 6)
            {

                gameObject.transform.localEulerAngles = new Vector3(0f, 0f, gunShoot.shootAngle * flipValue);
           

                Fish_BulletBehavior bullet = Instantiate(
                    bulletPrefs[gunShoot.gunType - 1],
                    launcher.position,
                    gameObject.transform.localRotation
                ).GetComponent<Fish_BulletBehavior>();

                if (!flipC)
                {
                    bullet.Init(this, gameObject.transform.up * flipValue, flipValue, gunShoot._shootId);
                }
                else
                {
                    bullet.Init(this, -gameObject.transform.up * flipValue, flipValue, gunShoot._shootId);
                }
                bulletList.Add(bullet);
                foreach (var k in shotButton)
                {
                    k.gameObject.SetActive(false);
                }
                return;
            }

            if (gunShoot.gunType == 3)
            {
                gameObject.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            }

            // Drill and laser shots are aimed, their pending flags are cleared so no countdown
            // fires them again, and they are fired with the shot's own id.
            if (gunShoot.gunType > 3)
            {
                gameObject.transform.localEulerAngles = new Vector3(0f, 0f, gunShoot.shootAngle * flipValue);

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

        public void OtherPlayerLightning(int fishId)
        {
        }

        private void OtherPlayerLoopLightning()
        {
        }

        /// <summary>
        /// Ends the lightning loop for another seat and clears its target.
        /// </summary>
        public void OtherPlayerStopLightning()
        {
            otherFishC = false;
            lightningBase.ShotTarget(null, flipC);
        }

        int tweenGunId;
        /// <summary>
        /// Applies a server gun change. Leaving type 9 first shows the free-weapon result. Controls
        /// unlock, but the bet unlocks only when moving to a regular gun.
        /// </summary>
        public void UpdateThisGunType(GunTypeChanged gunChanged)
        {
            if(thisGunType == 9)
            {//call fire storm 
                DisplayFreeResult();
            }

            thisGunType = gunChanged.gunType;
            _isControlLocked = false;

            // For types above 3, other seats change nothing more here. Type 9 on the own gun
            // starts the free-weapon intro and skips the panel update; other types show the shot
            // buttons.
            if (thisGunType > 3)
            {
                if (!_myOwnGun)
                    return;

                if(thisGunType == 9) //Free Weapon
                {
                    AppearFreeWeapon();
                    return;
                }
                else
                {
                    foreach (var k in shotButton)
                    {
                        k.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                // Moving to a regular gun shows its model, sets its interval and gives back any
                // slash behavior. Only the own gun takes it again for type 3, and the gun's
                // rotation returns to 0 for type 3.
                _isBetLocked = false;
                foreach (var k in shotButton)
                {
                    k.gameObject.SetActive(false);
                }

                foreach (var g in gunType)
                {
                    g.SetActive(false);
                }

                currentGunType = gunType[thisGunType - 1];
                currentGunType.SetActive(true);

                bulletShootInterval = gunInfoDict[thisGunType].shootingInterval;

                if (sb != null)
                {
                    sb.gv = null;
                    sb = null;
                }
                if (thisGunType == 3)
                {
                    if (myOwnGun)
                    {
                        sb = pv.sb;
                        sb.gv = this;
                    }

                    transform.localEulerAngles = new Vector3(0, 0, 0);
                }
                else if(!_myOwnGun)
                {
                    otherFishC = false;
                }
                lightningBase.ShotTarget(null, flipC);
            }


            if (panel != null && _myOwnGun)
            {
                panel.UpdateWeaponImage(thisGunType);
            }
        }

        /// <summary>
        /// Destroys every bullet still tracked and starts a new list.
        /// </summary>
        public void DisposeBullet()
        {
            foreach (Fish_BulletBehavior b in bulletList)
            {
                if (b != null)
                {
                    Destroy(b.gameObject);
                }
            }

            bulletList = new List<Fish_BulletBehavior>();
        }

        /// <summary>
        /// Stops tracking one bullet without destroying it; a bullet that is not in the list is
        /// ignored.
        /// </summary>
        public void DisposeBullet(Fish_BulletBehavior bullet)
        {
            if (bulletList.Contains(bullet)) {
                bulletList.Remove(bullet);
            }
        }

        #endregion

    }
}
