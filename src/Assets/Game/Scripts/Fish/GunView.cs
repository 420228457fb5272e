/*
 * Drives one seat's gun in a multi-seat fish-shooting scene. It holds the gun's type, bet, aim
 * angle and locks, turns local keyboard and mouse input into shot, bet and weapon-change requests
 * sent through the PoolView, and draws shots and effects from GunShoot data passed to
 * PressFireButton or ThisGunFireBullet. The local player's gun is set up by the PoolView overload
 * of Init, and other players' guns by the seat-number overload. Update reads input only when
 * _myOwnGun is true; otherwise it only mirrors another player's lightning beam. Three flags,
 * _isControlLocked, _isBetLocked and shootLocked, gate input; the equip, special-fish, bomb and
 * free-weapon sequences set and clear them, mostly through LeanTween delayed calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static MinoDex.Fish.FishDataManager;

namespace MinoDex.Fish
{
    public class GunView : MonoBehaviour
    {
        #region Private Variables

        /// <summary>
        /// Stays -1 until an Init overload copies the seat id; Remove sets it to 0, not back to -1.
        /// It is also the key into pv.userDict for balance checks.
        /// </summary>
        private int _gunSeatNum = -1;
        /// <summary>
        /// Minimum seconds between shot requests, read from gunInfoDict for the current type.
        /// curShootInterval must reach it before RequestFire or LightningShoot send a shot.
        /// </summary>
        private float bulletShootInterval;
        
        [Space(10)]

        [SerializeField]
        private GameObject canvas;

        [SerializeField]
        private Text betText;

        [SerializeField]
        private Button minusBetButton;

        [SerializeField]
        private Button plusBetButton;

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
        /// The model now shown; its up vector sets the direction of bullets spawned in
        /// PressFireButton.
        /// </summary>
        private GameObject currentGunType;
        /// <summary>
        /// Degrees per second added or removed while a rotate key is held; at 0.5 and 60 frames per
        /// second each frame turns the gun by about 0.008 degrees.
        /// </summary>
        public float gunRotateSpeed = 0.5f;

        [SerializeField]
        private Transform launcher;

        /// <summary>
        /// True only for the gun set up by the PoolView overload of Init; it decides whether Update
        /// reads input and whether requests go to pv.
        /// </summary>
        private bool _myOwnGun;
        
        /// <summary>
        /// Angles bracketing an aim movement for UpdateOwnGunMove; after each report the end angle
        /// becomes the next start.
        /// </summary>
        private float startingAngle;
        private float endingAngle;

        private int thisGunType;
        /// <summary>
        /// Multiplier on replayed angles and directions; it is only ever set to 1 in this class.
        /// </summary>
        private int flipValue = 1;

        /// <summary>
        /// Shooting settings keyed by gun type; Dictionary indexing throws if a type is missing.
        /// </summary>
        private Dictionary<int, GunInfo> gunInfoDict;
        private SeatInfo thisSeatInfo;

        /// <summary>
        /// Bullets spawned by this gun, so DisposeBullet and Remove can destroy those still alive;
        /// entries may already be destroyed, hence the null checks there.
        /// </summary>
        private List<Fish_BulletBehavior> bulletList = new List<Fish_BulletBehavior>();

        private PoolView pv;

        [SerializeField]
        private Fish_LightningClickView lcv;

        private float curPosition;
        /// <summary>
        /// Seconds since the last shot request; Update adds deltaTime every frame, and a sent shot
        /// resets it to 0.
        /// </summary>
        private float curShootInterval;
        /// <summary>
        /// Nonzero means an aim change is waiting to be reported by UpdateOwnGunMove; Init and
        /// Remove zero it.
        /// </summary>
        private float curMoveRate;

        public int gunSeatNum { get { return _gunSeatNum; } }

        public bool myOwnGun { get { return _myOwnGun; } }

        public bool isControlLocked { get { return _isControlLocked; } }

        public bool isBetLocked { get { return _isBetLocked; } }

        public int BetValue { get { return betValue; } }

        public bool ShootLocked { get { return shootLocked; } set { shootLocked = value; } }

        /// <summary>
        /// Lightning target mode. -1 means none. A fish type means chase that type, and 100–199 is
        /// the group of large special fish; dynamite and boom have their own choose values.
        /// UpdateSelectedFishType or a click sets it, and GetFishType reads it every frame.
        /// </summary>
        private int selectedFish = -1;

        /// <summary>
        /// Countdowns started at 30 when a drill or laser is equipped; Update fires the weapon when
        /// one reaches 0.
        /// </summary>
        private float drillCount = 30f;
        private float laserCount = 30f;

        /// <summary>
        /// Pairs a selectable target type with its indicator object in the lightning selection UI.
        /// </summary>
        [System.Serializable]
        public class FishType
        {
            public int type;
            public GameObject obj;
        }

        /// <summary>
        /// Indicators shown for the current lightning target mode; the last element doubles as the
        /// indicator for the 100–199 group.
        /// </summary>
        [SerializeField]
        private FishType[] gun03SelectedObj;

        [SerializeField]
        private GameObject gun03SelectedBtn;

        private Vector2 vectorToTouch;
        private float shootAngle;

        private bool _isBetLocked;
        private int betValue;

        /// <summary>
        /// Source of live targets: IsValidTarget and the per-kind behaviour dictionaries keyed by
        /// target id.
        /// </summary>
        private Fish_GameAreaBehavior gameArea;
        /// <summary>
        /// While true, Update skips all input and keeps the lightning beam cancelled.
        /// </summary>
        private bool shootLocked;

        public GameObject lightingPos;
        public GameObject votexPos;

        /// <summary>
        /// Set when a change-weapon key is pressed, so holding or repeating the key sends one
        /// request. It is cleared when the next gun model's scale tween completes.
        /// </summary>
        private bool _isChangeWeapon;

        public GameObject boomEffect;
        public Sprite boomAreaSprite;
        /// <summary>
        /// Stored by PreBombExplose for TriggerBombExplosion, which may run later once a shoot id
        /// arrives.
        /// </summary>
        private Vector3 boomPos;
        private int boomPattern;

        public GameObject specialFishWinBase;
        public Text specialFishBetTxt;
        public Text specialWinTxt;

        public GameObject specialFishWinBase2;
        public Text specialFishBetTxt2;
        public Text specialWinTxt2;

        /// <summary>
        /// Current lightning target, one field per behaviour kind because each kind is a different
        /// component type; ResetAllSelected clears all six.
        /// </summary>
        private FishBehavior currentSelectedFish;
        private DragonBehavior currentSelectedDragon;
        private TacoBehavior currentSelectedTaco;
        private CrabBehavior currentSelectedCrab;
        private CrocodileBehavior currentSelectedCrocodile;
        private BulbFishBehavior currentSelectedBulbFish;

        /// <summary>
        /// Holds the target id of the last special target aimed at in LightningShoot.
        /// </summary>
        private int tempValue;

        public Sprite[] swFishSprite;

        public GameObject fireStormSWappearPrefab;
        public GameObject fireStormBase;
        public Text fireStormTimerTxt;
        public Text fireStormTotalWinTxt;
        public Text fireStormTotalWinResultTxt;
        /// <summary>
        /// Running total of wins during the free weapon; AddFreeWeaponWin adds to it, and it is
        /// zeroed when the weapon starts and ends.
        /// </summary>
        private double fireStormTotalWin;

        /// <summary>
        /// Indicator for the current target mode. GetFishType greys it (73,73,73) when no matching
        /// target is on the field and turns it white when one is.
        /// </summary>
        private GameObject selectedObj;

        /// <summary>
        /// True while this gun mirrors another player's beam at otherFishId; loopTime is the
        /// seconds left before the mirror stops unless OtherPlayerLightning refreshes it.
        /// </summary>
        private bool otherFishC;
        private int otherFishId;
        private float loopTime = 2f;

        /// <summary>
        /// Id of the model pop-in scale tween, cancelled before another starts so two tweens never
        /// drive the same scale.
        /// </summary>
        private int tweenGunId;
        #endregion

        /// <summary>
        /// Runs before Init. The lookup expects one Fish_GameAreaBehavior in the scene, and
        /// gun03SelectedBtn must carry a Button or the listener line throws.
        /// </summary>
        void Awake()
        {
            gameArea = FindObjectOfType<Fish_GameAreaBehavior>();

            gun03SelectedBtn.GetComponent<Button>().onClick.AddListener(RequestLightningList);
        }

        void Update()
        {
            // A lightning gun's body never turns; its beam is aimed separately, so the body is
            // forced upright every frame.
            if (thisGunType == (int)Fish_GunType.Lightning)
            {
                this.transform.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0);
            }

            // Grows every frame, locked or not, so a shot is ready at once after a lock lifts if
            // the interval has already passed.
            curShootInterval += Time.deltaTime;

            if (!shootLocked)
            {
                if (_myOwnGun)
                {
                    // Refreshes the lightning target selection every frame the gun may shoot, even
                    // when the equipped gun is not lightning.
                    GetFishType();
                    if (!_isControlLocked)
                    {
                        if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
                        {
                            if (thisGunType < (int)Fish_GunType.Lightning)
                            {
                                float curZ = transform.localEulerAngles.z;

                                // localEulerAngles.z reads back in [0, 360), so this test allows
                                // counterclockwise turning while below 90 or at 260 and above, up
                                // to about +90 degrees. The step is taken after the test, so the
                                // last step can pass 90 by one frame's turn: 89.99 plus 0.01 gives
                                // 90.00, and further left turns then stop.
                                if ((curZ < 90) || (curZ < 360 && curZ >= 260))
                                {
                                    curZ += (Time.deltaTime * gunRotateSpeed);

                                    transform.localEulerAngles = new Vector3(0.0f, 0.0f, curZ);
                                }
                            }
                        }
                        else if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
                        {
                            if (thisGunType < (int)Fish_GunType.Lightning)
                            {
                                float curZ = transform.localEulerAngles.z;

                                // Mirror limit for clockwise turning: allowed while below 100 or
                                // at 270 and above, so the gun stops near 270 (−90). Going below 0
                                // reads back as just under 360.
                                if (curZ < 100 || (curZ < 360 && curZ >= 270))
                                {
                                    curZ -= (Time.deltaTime * gunRotateSpeed);

                                    transform.localEulerAngles = new Vector3(0.0f, 0.0f, curZ);
                                }
                            }
                        }

                        if (!_isChangeWeapon)
                        {
                            // Both change-weapon blocks test _isChangeWeapon, so one frame sends
                            // at most one request even if up and down are pressed together.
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

                        // Holding Space fires the current weapon unless auto-shoot is on. A
                        // pending drill or laser fires at once instead of waiting for its
                        // countdown, which restarts at 30.
                        if (Input.GetKey(KeyCode.Space) && !isAutoShoot)
                        {
                            if (thisGunType < (int)Fish_GunType.Lightning)
                            {
                                RequestFire();
                            }
                            if (thisGunType == (int)Fish_GunType.Lightning)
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
                        else
                        {
                            // Mouse aiming only counts when no UI element is selected in the
                            // EventSystem; a click on UI drops the beam instead.
                            if (Input.GetMouseButton(0))
                            {
                                if (EventSystem.current.currentSelectedGameObject == null)
                                {
                                    // The ray origin is used as the world point under the cursor,
                                    // and the gun turns toward it before firing.
                                    ProcessTouchInput(Camera.main.ScreenPointToRay(Input.mousePosition).origin);

                                    if (thisGunType < (int)Fish_GunType.Lightning)
                                    {
                                        RequestFire();
                                    }
                                    if (thisGunType == (int)Fish_GunType.Lightning)
                                    {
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
                                // With no button held, a lightning gun keeps firing only under
                                // auto-shoot.
                                if (thisGunType == (int)Fish_GunType.Lightning)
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
                            }
                        }

                        // Auto-shoot for ordinary guns, and the free weapon regardless of
                        // auto-shoot, request a shot every frame; RequestFire's balance and
                        // interval checks throttle them.
                        if (isAutoShoot && thisGunType < (int)Fish_GunType.Lightning)
                        {
                            RequestFire();
                        }
                        else if (thisGunType == (int)Fish_GunType.FireStorm)
                        {
                            RequestFire();
                        }
                    }

                    // The countdowns run outside the control-lock check and drop by
                    // Time.fixedDeltaTime once per rendered frame; with a fixed step of 0.02 the
                    // 30 lasts 1500 frames. On expiry RequestFireSuperWeapon still does nothing
                    // while control is locked, and the counter restarts at 30 either way.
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
                else
                {
                    // Other seats only mirror a beam; loopTime counts down the 2 seconds granted
                    // by the last OtherPlayerLightning call.
                    if (otherFishC)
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
                // Any shoot lock drops a visible lightning beam.
                if (thisGunType == (int)Fish_GunType.Lightning)
                {
                    CancelLightningShoot();
                }
            }

            if (_myOwnGun)
            {
                // Clicking with a lightning gun picks a target directly. Every raycast hit tagged
                // Fish is examined and the loop never breaks, so the last qualifying hit wins.
                if (Input.GetMouseButtonDown(0) && thisGunType == (int)Fish_GunType.Lightning)
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit2D[] hit = Physics2D.RaycastAll(ray.origin, ray.direction, 10000f);
                    for (int i = 0; i < hit.Length; i++)
                    {
                        RaycastHit2D touch = hit[i];

                        if (touch.collider != null)
                        {
                            if (touch.collider.tag == "Fish")
                            {
                                if (touch.collider.gameObject.GetComponent<FishBehavior>() != null)
                                {
                                    // Dynamite and boom fish are selected under the fixed modes
                                    // 300 and 301; other plain fish only when their type is above
                                    // 9.
                                    if (touch.collider.gameObject.GetComponent<FishBehavior>().fish.specialType == (int)SpecialType.Dynamite)
                                    {
                                        ResetAllSelected();
                                        currentSelectedFish = touch.collider.gameObject.GetComponent<FishBehavior>();
                                        UpdateClickSelectedFishType(300, currentSelectedFish.fish.targetId);
                                    }
                                    else if (touch.collider.gameObject.GetComponent<FishBehavior>().fish.specialType == (int)SpecialType.Boom)
                                    {
                                        ResetAllSelected();
                                        currentSelectedFish = touch.collider.gameObject.GetComponent<FishBehavior>();
                                        UpdateClickSelectedFishType(301, currentSelectedFish.fish.targetId);
                                    }
                                    else
                                    {
                                        if (touch.collider.gameObject.GetComponent<FishBehavior>().FishType > 9)
                                        {
                                            ResetAllSelected();
                                            currentSelectedFish = touch.collider.gameObject.GetComponent<FishBehavior>();
                                            UpdateClickSelectedFishType(currentSelectedFish.FishType, currentSelectedFish.fish.targetId);
                                        }
                                    }
                                }
                                else if (touch.collider.gameObject.GetComponentInParent<BulbFishBehavior>() != null)
                                {
                                    ResetAllSelected();
                                    currentSelectedBulbFish = touch.collider.gameObject.GetComponentInParent<BulbFishBehavior>();
                                    UpdateClickSelectedFishType((int)FishDataManager.FishType.BulbFish, currentSelectedBulbFish.fish.targetId);
                                }
                                else if (touch.collider.gameObject.GetComponentInParent<CrabBehavior>() != null)
                                { 
                                    ResetAllSelected();
                                    currentSelectedCrab = touch.collider.gameObject.GetComponentInParent<CrabBehavior>();
                                    UpdateClickSelectedFishType((int)FishDataManager.FishType.Crab, currentSelectedCrab.fish.targetId);
                                }
                                else if (touch.collider.gameObject.GetComponentInParent<CrocodileBehavior>() != null)
                                {
                                    ResetAllSelected();
                                    currentSelectedCrocodile = touch.collider.gameObject.GetComponentInParent<CrocodileBehavior>();
                                    UpdateClickSelectedFishType((int)FishDataManager.FishType.Crocodile, currentSelectedCrocodile.fish.targetId);
                                }
                                else if (touch.collider.gameObject.GetComponentInParent<DragonBehavior>() != null)
                                {
                                    ResetAllSelected();
                                    currentSelectedDragon = touch.collider.gameObject.GetComponentInParent<DragonBehavior>();
                                    UpdateClickSelectedFishType((int)FishDataManager.FishType.Dragon, currentSelectedDragon.fish.targetId);
                                }
                                else if (touch.collider.gameObject.GetComponentInParent<TacoBehavior>() != null)
                                {
                                    ResetAllSelected();
                                    currentSelectedTaco = touch.collider.gameObject.GetComponentInParent<TacoBehavior>();
                                    UpdateClickSelectedFishType((int)FishDataManager.FishType.Taco, currentSelectedTaco.fish.targetId);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the gun to a neutral state without touching listeners or seat data: both drill
        /// and laser effects are cancelled and all three locks cleared.
        /// </summary>
        public void ResetGun()
        {
            betText.text = "";
            betValue = 0;
            isAutoShoot = false;
            SetButtonActivate(false);
            gameObject.transform.rotation = Quaternion.identity;
            drillBase.CancelWeapon();
            laserBase.CancelWeapon();
            UnlockGun();

            for (int i = 0; i < gunType.Length; i++)
            {
                gunType[i].SetActive(false);
            }
        }

        /// <summary>
        /// Sets up the local player's gun. Each call adds the bet and shot-button listeners again,
        /// so it must be paired with Remove before a second Init.
        /// </summary>
        public void Init(List<GunInfo> gunInfoList, PoolView poolView, SeatInfo seatInfo)
        {
            // ResetGun first sets the rotation to identity, so startingAngle read below is 0.
            ResetGun();

            thisSeatInfo = seatInfo;
            pv = poolView;

            bulletList = new List<Fish_BulletBehavior>();
            gunInfoDict = new Dictionary<int, GunInfo>();

            //add button event
            minusBetButton.onClick.AddListener(DecreaseBetAmount);
            plusBetButton.onClick.AddListener(IncreaseBetAmount);

            foreach (Button button in shotButton)
            {
                button.onClick.AddListener(RequestFireSuperWeapon);

                button.gameObject.SetActive(false);
            }

            for (int i = 0; i < gunInfoList.Count; i++)
            {
                // Dictionary.Add throws on a repeated type, so gunInfoList must hold one entry per
                // gun type.
                gunInfoDict.Add(gunInfoList[i].type, gunInfoList[i]);
            }

            curPosition = 0f;
            curShootInterval = 0f;
            curMoveRate = 0f;

            startingAngle = this.transform.localEulerAngles.z;
            endingAngle = startingAngle;

            _gunSeatNum = thisSeatInfo.seatId;
            _myOwnGun = true;

	        thisGunType = thisSeatInfo.gunType;

            this.transform.localEulerAngles = new Vector3( 0.0f, 0.0f, curPosition) ;

            foreach (GameObject gun in gunType)
            {
                gun.SetActive(false);
            }

            // Types below Drill take their shooting interval from gunInfoDict and show model type
            // minus one, which pops in from scale 2 to 1 over 0.5 seconds; type 1 shows
            // gunType[0].
            if (thisGunType < (int)Fish_GunType.Drill && thisGunType >= 0)
            {	
                bulletShootInterval = gunInfoDict[thisGunType].shootingInterval;
                LeanTween.cancel(tweenGunId);
                currentGunType = gunType[thisGunType - 1];
                currentGunType.SetActive(true);

                currentGunType.transform.Find("Gun").transform.localScale = new Vector3(2, 2, 2);
                tweenGunId = LeanTween.scale(currentGunType.transform.Find("Gun").gameObject, new Vector3(1, 1, 1), 0.5f).id;
            }
            else
            {
                // The drill and laser equip methods lock control and bet. Control is unlocked
                // again here so the shot buttons and countdown can fire, while the bet stays
                // locked.
                if (thisGunType == (int)Fish_GunType.Drill)
                {
                    EquipDrill();
                }
                else if (thisGunType == (int)Fish_GunType.Laser)
                {
                    EquipLaserGun();
                }

                foreach (Button button in shotButton)
                {
                    button.gameObject.SetActive(true);
                }
                _isControlLocked = false;

            }

            SetButtonActivate(true);
            canvas.SetActive(true);
            this.gameObject.SetActive(true);

            // Removing before adding keeps exactly one ChangeWeapon listener across repeated Init
            // calls.
            weaponBase.GetComponent<Button>().onClick.RemoveListener(ChangeWeapon);
            weaponBase.GetComponent<Button>().onClick.AddListener(ChangeWeapon);

            // With a currency code containing "HP" the starting bet is at least 100: a previous
            // bet of 50 becomes 100, and 250 stays 250. The previous bet is turned to text and
            // parsed, so its text must be a whole number.
            if (FishDataManager._currency.Contains("HP"))
            {
                if (int.Parse(seatInfo.previosBetValue.ToString()) < 100)
                { 
                    UpdateBetAmount(100);
                }
                else
                {
                    UpdateBetAmount(int.Parse(seatInfo.previosBetValue.ToString()));
                }
            }
            else
            {
                UpdateBetAmount(int.Parse(seatInfo.previosBetValue.ToString()));
            }

            // Seats above 2 are the top row (flipC); there bullet directions are negated and beam
            // angles turned by 180 degrees.
            if (seatInfo.seatId > 2)
            {
                flipC = true;
            }
        }

        /// <summary>
        /// Only asks pv for a change; the model itself is swapped only by UpdateThisGunType or the
        /// equip methods.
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

            lcv.Hide();
            pv.PlayerChangeWeapon();
        }

        /// <summary>
        /// Undoes Init: destroys live bullets, removes the listeners Init added and hides the gun.
        /// The ChangeWeapon listener on weaponBase stays for the next Init to replace.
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

            //remove button event
            minusBetButton.onClick.RemoveListener(DecreaseBetAmount);
            plusBetButton.onClick.RemoveListener(IncreaseBetAmount);

            foreach (Button button in shotButton)
            {
                button.onClick.RemoveListener(RequestFireSuperWeapon);

                button.gameObject.SetActive(false);
            }

            curPosition = 0f;
            curShootInterval = 0f;
            curMoveRate = 0f;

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

        public void ToggleAutoShot()
        {
            isAutoShoot = !isAutoShoot;
        }

        /// <summary>
        /// Sends a relative step (−1 or +1) to pv; the shown amount changes only when
        /// UpdateBetAmount is called with the new value.
        /// </summary>
        public void ChangeBetAmount(int changeValue)
        {
            if (_isBetLocked)
            {
                return;
            }

            pv.PlayerChangeBetAmount(changeValue);
        }

        private void DecreaseBetAmount()
        {
            ChangeBetAmount(-1);
        }

        private void IncreaseBetAmount()
        {
            ChangeBetAmount(1);
        }

        public void UpdateBetAmount(int betAmount)
        {
            betText.text = betAmount.ToString();

            betValue = betAmount;
        }

        /// <summary>
        /// Sends a shot whose gun-type slot carries the special fish type, then locks control, bet
        /// and shooting. Nothing here unlocks them, so ResetGunAfterSpecial or UnlockGun must
        /// follow.
        /// </summary>
        public void SendSpecialFish(int fishType)
        {
            if (_myOwnGun)
            {
                pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, fishType, this.transform.localEulerAngles.z, betValue));
                _isControlLocked = true;
                _isBetLocked = true;
                shootLocked = true;
            }
        }

        /// <summary>
        /// The local gun only sends a bomb-crab shot; its explosion runs when PressFireButton
        /// receives a bomb-crab GunShoot and passes on the shoot id. Other seats explode at once
        /// with id -1.
        /// </summary>
        public void PreBombExplose(Vector3 position, int pattern)
        {
            Debug.Log("Boom Pattern : " + pattern);
            boomPos = position;
            boomPattern = pattern;
            if (_myOwnGun)
            {
                pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, (int)Fish_GunType.BombCrab, this.transform.localEulerAngles.z, betValue));
            }
            else
            {
                TriggerBombExplosion(-1);
            }
        }
        
        /// <summary>
        /// Spawns the explosion under the fish holder at the stored position and slides it to the
        /// holder's origin over 1.5 seconds with its Animator off. It then plays the animator state
        /// named by the pattern number. The locks lift pattern × 1.5 seconds after this call:
        /// pattern 3 unlocks after 4.5 seconds, pattern 1 just as the animation starts.
        /// </summary>
        public void TriggerBombExplosion(long shootId)
        {
            _isControlLocked = true;
            _isBetLocked = true;
            shootLocked = true;

            currentGunType = gunType[4];

            // The other-seat Init never assigns pv, so it is looked up here on first use.
            if (pv == null)
            {
                pv = FindObjectOfType<PoolView>();
            }

            GameObject be = Instantiate(boomEffect, pv.fishHolder.gameObject.transform);
            be.transform.position = boomPos;
            be.transform.Find("Area").GetComponent<SpriteRenderer>().sprite = boomAreaSprite;
            BombCrabBehavior bb = be.GetComponentInChildren<BombCrabBehavior>();
            bb.gv = this;
            bb.thisGunType = (int)Fish_GunType.BombCrab;
            bb.bulletId = shootId;
            bb.isOwnGun = _myOwnGun;
            bb.boomCount = 0;
            bb.UpdateText();

            // The Animator is off so the explosion does not play while the object is still moving.
            be.GetComponent<Animator>().enabled = false;

            LeanTween.moveLocal(be, Vector3.zero, 1.5f).setOnComplete(()=>{
                be.GetComponent<Animator>().enabled = true;
                be.GetComponent<Animator>().Play(boomPattern.ToString());
            });

            LeanTween.delayedCall(this.gameObject, boomPattern * 1.5f, () =>
            {
                _isControlLocked = false;
                _isBetLocked = false;
                shootLocked = false;
            });
        }

        /// <summary>
        /// Locks control and bet, starts the 30 countdown and shows model element 4 with the pop-in
        /// tween; for the local gun, pv.CheckNextGun runs one second later.
        /// </summary>
        public void EquipLaserGun()
        {
            Debug.LogWarning("this seat "+ thisSeatInfo.seatId + "  Equip Laser Gun");

            _isControlLocked = true;
            _isBetLocked = true;

            laserCount = 30;
            laserC = true;

            foreach (GameObject gun in gunType)
            {
                gun.SetActive(false);
            }

            LeanTween.cancel(tweenGunId);
            currentGunType = gunType[4];
            currentGunType.SetActive(true);
            currentGunType.transform.Find("Gun").transform.localScale = new Vector3(2, 2, 2);
            tweenGunId = LeanTween.scale(currentGunType.transform.Find("Gun").gameObject, new Vector3(1, 1, 1), 0.5f).id;

            laserBase.EquipWeapon();

            if (_myOwnGun)
            {
                LeanTween.delayedCall(this.gameObject, 1, () =>
                { 
                    pv.CheckNextGun();
                });
            }
        }

        /// <summary>
        /// Same sequence as EquipLaserGun with model element 3; drillBase is only used when firing
        /// or cancelling.
        /// </summary>
        public void EquipDrill()
        {
            Debug.LogWarning("this seat " + thisSeatInfo.seatId + "  Equip Drill");
            _isControlLocked = true;
            _isBetLocked = true;

            drillCount = 30;
            drillC = true;

            foreach (GameObject gun in gunType)
            {
                gun.SetActive(false);
            }

            LeanTween.cancel(tweenGunId);
            currentGunType = gunType[3];
            currentGunType.SetActive(true);
            currentGunType.transform.Find("Gun").transform.localScale = new Vector3(2, 2, 2);
            tweenGunId = LeanTween.scale(currentGunType.transform.Find("Gun").gameObject, new Vector3(1, 1, 1), 0.5f).id;

            if (_myOwnGun)
            {
                LeanTween.delayedCall(this.gameObject, 1, () =>
                {
                    pv.CheckNextGun();
                });
            }
        }

        public void UnlockGun()
        {
            _isControlLocked = false;
            _isBetLocked = false;
            shootLocked = false;
        }

        /// <summary>
        /// Drops target ids the game area no longer accepts and forwards the rest, possibly none,
        /// to pv with the gun type and shoot id. Hits {5, 9} with only 9 still valid send {9}.
        /// </summary>
        public void HitUnit(double betAmount, int gunType, int[] fishHit, long shootId = 1)
        {
            var validFishHit = new List<int>();
            
            for (int i = 0; i < fishHit.Length; i++)
            {
                if (gameArea.IsValidTarget(fishHit[i]))
                {
                    validFishHit.Add(fishHit[i]);
                }
            }

            pv.UpdateHitedFishes(validFishHit.ToArray(), gunType, shootId);
        }

        /// <summary>
        /// Shows the special-fish panel with the current bet and hides the win until
        /// OnFinishSpecialFish.
        /// </summary>
        public void OnInSpecialFish()
        {
            specialFishWinBase.SetActive(true);
            specialFishBetTxt.text = betValue.ToString();
            specialWinTxt.gameObject.SetActive(false);
        }

        /// <summary>
        /// Counts the win up from 0 to total over 1.5 seconds, then sets the exact value; 1234567
        /// shows as 1,234,567 and 0 as 0. ResetGunAfterSpecial runs three seconds after the call
        /// and also unlocks the gun.
        /// </summary>
        public void OnFinishSpecialFish(int total)
        { 
            specialFishWinBase.SetActive(true);
            specialFishBetTxt.text = betValue.ToString();
            specialWinTxt.gameObject.SetActive(true);
            specialWinTxt.text = total.ToString("0");

            LeanTween.value(this.gameObject, 0.0f, 1.0f, 1.5f).setOnUpdate((t) =>
             {
                 specialWinTxt.text = ((double)total * t).ToString("###,###,###,##0");
             }).setOnComplete(() =>
             {
                 specialWinTxt.text = total.ToString("###,###,###,##0");
             });

            LeanTween.delayedCall(this.gameObject, 3f, ResetGunAfterSpecial);
        }
        /// <summary>
        /// Same as OnInSpecialFish, on the second panel.
        /// </summary>
        public void OnInSpecialFish2()
        {
            specialFishWinBase2.SetActive(true);
            specialFishBetTxt2.text = betValue.ToString();
            specialWinTxt2.gameObject.SetActive(false);
        }

        /// <summary>
        /// Same count-up and delayed reset as OnFinishSpecialFish, on the second panel.
        /// </summary>
        public void OnFinishSpecialFish2(int total)
        {
            specialFishWinBase2.SetActive(true);
            specialFishBetTxt2.text = betValue.ToString();
            specialWinTxt2.gameObject.SetActive(true);
            specialWinTxt2.text = total.ToString("0");

            LeanTween.value(this.gameObject, 0.0f, 1.0f, 1.5f).setOnUpdate((t) =>
            {
                specialWinTxt2.text = ((double)total * t).ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                specialWinTxt2.text = total.ToString("###,###,###,##0");
            });

            LeanTween.delayedCall(this.gameObject, 3f, ResetGunAfterSpecial);
        }

        /// <summary>
        /// Starts the free weapon: clears any beam, locks all input, zeroes the running total and
        /// spawns the intro object under pv. After 3 seconds it flies to the gun in 1 second, then
        /// EnableFreeWeapon runs and the intro plays "end". The intro is destroyed 6 seconds after
        /// the call, leaving the end animation about 2 seconds.
        /// </summary>
        public void AppearFreeWeapon()
        {
            lightningBase.ShotTarget(null, flipC);

            _isControlLocked = true;
            _isBetLocked = true;
            shootLocked = true;

            fireStormTotalWin = 0;

            GameObject swa = Instantiate(fireStormSWappearPrefab, pv.transform);

            LeanTween.delayedCall(swa, 3f, ()=> {
                LeanTween.move(swa, this.gameObject.transform.position, 1f).setOnComplete(()=> {
                    EnableFreeWeapon();
                    swa.GetComponent<Animator>().Play("end");
                });
            });

            LeanTween.delayedCall(swa, 6, () =>
            {
                Destroy(swa);
            });
        }

        /// <summary>
        /// Wins count only while the gun type is FireStorm.
        /// </summary>
        public void AddFreeWeaponWin(double number)
        {
            if(thisGunType != (int)Fish_GunType.FireStorm)
            {
                return;
            }

            fireStormTotalWin += number;
            fireStormTotalWinTxt.text = fireStormTotalWin.ToString("###,###,###,##0");
        }

        /// <summary>
        /// Shows the free-weapon model (element 5) and its timer. The shooting interval comes from
        /// gun type 1's entry, so gunInfoDict must contain type 1. Control and shooting unlock
        /// three seconds later while the bet stays locked.
        /// </summary>
        public void EnableFreeWeapon()
        {
            fireStormBase.SetActive(true);

            foreach (GameObject gun in gunType)
            {
                gun.SetActive(false);
            }

            LeanTween.cancel(tweenGunId);

            currentGunType = gunType[5];
            currentGunType.SetActive(true);
            currentGunType.transform.Find("Gun").transform.localScale = new Vector3(2, 2, 2);
            tweenGunId = LeanTween.scale(currentGunType.transform.Find("Gun").gameObject, new Vector3(1, 1, 1), 0.5f).setOnComplete(()=> {
                _isChangeWeapon = false;
            }).id;

            bulletShootInterval = gunInfoDict[1].shootingInterval;
            
            fireStormTimerTxt.text = "0";

            LeanTween.delayedCall(fireStormBase, 3, ()=> {
                _isControlLocked = false;
                shootLocked = false;

                // The timer runs from 31 to 0 over 30 seconds and (int) truncates. So 31 shows
                // only at the start, each later number for about 0.97 seconds, and 0 only when the
                // tween ends.
                LeanTween.value(fireStormTimerTxt.gameObject, 31.0f, 0.0f, 30f).setOnUpdate((t)=> {
                    fireStormTimerTxt.text = ((int)t).ToString();
                }).setOnComplete(()=> { 
                    
                });
            });
        }

        /// <summary>
        /// Plays the panel's end animation and counts the total up over 1.5 seconds. Three seconds
        /// later ResetGunAfterSpecial hides the panel and zeroes the total.
        /// </summary>
        public void DisplayFreeResult()
        {
            fireStormBase.GetComponentInChildren<Animator>().Play("end");
            fireStormTotalWinResultTxt.text = "0";

            LeanTween.value(fireStormTotalWinResultTxt.gameObject, 0.0f, 1f, 1.5f).setOnUpdate((t)=> {
                fireStormTotalWinResultTxt.text = (fireStormTotalWin * t).ToString("###,###,###,##0");
            }).setOnComplete(()=> {
                fireStormTotalWinResultTxt.text = fireStormTotalWin.ToString("###,###,###,##0");
            });

            LeanTween.delayedCall(fireStormBase, 3f, ()=> { 
                ResetGunAfterSpecial();
            });
        }

        /// <summary>
        /// Common exit for the special-fish panels and the free weapon: hides all three panels,
        /// clears every lock and resets the free-weapon texts to 0.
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
        /// Shot buttons and the drill and laser countdowns call this. It fires only when control is
        /// unlocked, and RequestFire still applies the balance and interval checks.
        /// </summary>
        public void RequestFireSuperWeapon()
        {
            if (!isControlLocked)
            {
                RequestFire();
            }
        }

        /// <summary>
        /// Locking control first makes a second call a no-op until something unlocks it, so a drill
        /// or laser fires once; the fired weapon's countdown is cleared.
        /// </summary>
        public void FireSuperWeapon(GunShoot gunShoot, long shootId)
        {
            if (_isControlLocked)
            {
                return;
            }
            _isControlLocked = true;

            if (gunShoot.gunType == (int)Fish_GunType.Drill)
            {
                drillC = false;
                drillCount = 30;
                drillBase.FireWeapon(gunShoot, myOwnGun, shootId, flipC);
            }

            if (gunShoot.gunType == (int)Fish_GunType.Laser)
            {
                laserC = false;
                laserCount = 30;
                laserBase.FireWeapon(gunShoot, shootId, myOwnGun, flipC);
            }
        }

        /// <summary>
        /// Only the local gun asks pv for the next gun once a super weapon ends.
        /// </summary>
        public void SuperWeaponFinish()
        {
            if (!_myOwnGun)
                return;

            pv.CheckNextGun();
        }

        /// <summary>
        /// Aims the lightning beam at the selected target and, once per shooting interval, sends a
        /// shot and reports the hit. Too little balance, no selection flag or no live selection
        /// clears the beam target and stops.
        /// </summary>
        public void LightningShoot()
        {
            //HaveMoney
            if (pv.userDict[gunSeatNum].balance < betValue)
            {
                lightningBase.ShotTarget(null, flipC);
                return;
            }

            // Selections whose targets are no longer valid are dropped before aiming.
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

            bool tempCheck = (currentSelectedFish != null || currentSelectedDragon != null || currentSelectedTaco != null || currentSelectedCrab != null || currentSelectedBulbFish != null || currentSelectedCrocodile != null);

            // selectedFishC comes from GetFishType; false means no target of the chosen mode is on
            // the field.
            if (!selectedFishC || !tempCheck)
            {
                lightningBase.ShotTarget(null, flipC);
                return;
            }
            
            if (tempCheck)
            {
                Transform temptarget = null;

                // Each later check overwrites temptarget, so the beam aims at the last non-null
                // selection in this order (crocodile last). The hit report below takes the first
                // non-null one (plain fish first).
                if (currentSelectedFish != null)
                {
                    temptarget = currentSelectedFish.transform;
                }

                if (currentSelectedDragon != null)
                {
                    // Dragons and tacos supply their own aim point instead of the root transform.
                    temptarget = currentSelectedDragon.ActiveGragonPart();
                }
                
                if (currentSelectedTaco != null)
                {
                    if (tempValue != currentSelectedTaco.fish.targetId)
                    {
                        tempValue = currentSelectedTaco.fish.targetId;
                    }

                    temptarget = currentSelectedTaco.GetTarget();
                }

                if (currentSelectedCrab != null)
                {
                    if (tempValue != currentSelectedCrab.fish.targetId)
                    {
                        tempValue = currentSelectedCrab.fish.targetId;
                    }
                    temptarget = currentSelectedCrab.transform;
                }

                if (currentSelectedBulbFish != null)
                {
                    if (tempValue != currentSelectedBulbFish.fish.targetId)
                    {
                        tempValue = currentSelectedBulbFish.fish.targetId;
                    }
                    temptarget = currentSelectedBulbFish.transform;
                }

                if (currentSelectedCrocodile != null)
                {
                    if (tempValue != currentSelectedCrocodile.fish.targetId)
                    {
                        tempValue = currentSelectedCrocodile.fish.targetId;
                    }
                    temptarget = currentSelectedCrocodile.transform;
                }

                if (temptarget == null)
                {
                    return;
                }

                lightningBase.ShotTarget(temptarget, flipC);

                // The angle from straight up to the target is 0–180 degrees. Bottom seats raise it
                // to at least 90 and sign it by side: a target at (1, 1) from the gun gives 45,
                // then 90, then −90. Top seats subtract 180: a target at (1, −1) gives 135, then
                // −135 − 180 = −315.
                vectorToTouch.Set(temptarget.position.x - this.transform.position.x, temptarget.position.y - this.transform.position.y);
                shootAngle = Vector2.Angle(this.vectorToTouch.normalized, Vector2.up);

                lightningBase.gameObject.SetActive(true);

                if (!flipC)
                {
                    if (shootAngle < 90)
                    {
                        shootAngle = 90;
                    }
                    lightningBase.transform.localEulerAngles = new Vector3(0, 0, (vectorToTouch.x < 0 ? 1 : -1) * shootAngle);
                }
                else
                {
                    lightningBase.transform.localEulerAngles = new Vector3(0, 0, (vectorToTouch.x < 0 ? 1 : -1) * shootAngle - 180);
                }


                // The hit carries bulletShotId, the id last stored by PressFireButton, rather than
                // an id for the shot sent on the next line.
                if (curShootInterval >= bulletShootInterval)
                {
                    pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, thisGunType, this.transform.localEulerAngles.z, betValue));
                    curShootInterval = 0.0f;
                    
                    if (currentSelectedFish != null)
                    {
                        HitUnit(betValue, (int)(Fish_GunType.Lightning), new int[1] { currentSelectedFish.fish.targetId }, bulletShotId);
                        currentSelectedFish.HitFishEffect();
                    }
                    else if (currentSelectedDragon != null)
                    {
                        HitUnit(betValue, (int)(Fish_GunType.Lightning), new int[1] { currentSelectedDragon.fish.targetId }, bulletShotId);
                        currentSelectedDragon.HitFishEffect();
                    }
                    else if (currentSelectedTaco != null)
                    {
                        HitUnit(betValue, (int)(Fish_GunType.Lightning), new int[1] { currentSelectedTaco.fish.targetId }, bulletShotId);
                        currentSelectedTaco.HitFishEffect();
                    }
                    else if (currentSelectedCrab != null)
                    {
                        HitUnit(betValue, (int)Fish_GunType.Lightning, new int[1] { currentSelectedCrab.fish.targetId }, bulletShotId);
                        currentSelectedCrab.HitFishEffect();
                    }
                    else if (currentSelectedBulbFish != null)
                    {
                        HitUnit(betValue, (int)Fish_GunType.Lightning, new int[1] { currentSelectedBulbFish.fish.targetId }, bulletShotId);
                        currentSelectedBulbFish.HitFishEffect();
                    }
                    else if (currentSelectedCrocodile != null)
                    {
                        HitUnit(betValue, (int)Fish_GunType.Lightning, new int[1] { currentSelectedCrocodile.fish.targetId }, bulletShotId);
                        currentSelectedCrocodile.HitFishEffect();
                    }
                    RequestFire();
                }
            }
        }

        /// <summary>
        /// Clears the beam target and hides the beam object.
        /// </summary>
        public void CancelLightningShoot()
        {
            lightningBase.ShotTarget(null, flipC);
            lightningBase.gameObject.SetActive(false);
        }

        private int selectedFishId = 0;
        private bool selectedFishC = false;
        /// <summary>
        /// Re-evaluates the lightning target every frame from selectedFish. It greys or whitens the
        /// indicator depending on whether a matching target is on the field, and sets
        /// selectedFishC. If the kept id is no longer valid, it clears all selections and picks a
        /// new target of the selected type.
        /// </summary>
        public void GetFishType()
        {
            // Maps each live target id to its fish type.
            Dictionary<int, int> tempFishTypeInfoDict = gameArea.GetFishType;

            // Group mode tries each of 101–105 in order, and the last one present on the field
            // becomes selectedFish: with a crab and a bulb fish present it becomes 104. That value
            // stays inside 100–199, so this branch runs again next frame. selectedObj must be set,
            // as UpdateSelectedFishType does for this range.
            if (selectedFish >= 100 && selectedFish < 200)
            {
                selectedObj.GetComponent<Image>().color = new Color32(73, 73, 73, 255);
                selectedFishC = false;
                currentSelectedFish = null;

                //Crab = 101, Dragon = 102, Taco = 103, BulbFish = 104, Crocodile = 105
                int[] tempAllSpecialFish = { 101, 102, 103, 104, 105 };

                for (int i = 0; i < tempAllSpecialFish.Length; i++)
                {
                    if (tempFishTypeInfoDict.ContainsValue(tempAllSpecialFish[i]))
                    {
                        if (selectedObj != null)
                        {
                            selectedObj.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                        }
                        selectedFishC = true;
                        selectedFish = tempAllSpecialFish[i];
                    }
                }
            }
            else if (selectedFish == (int)FishDataManager.FishType.DynamiteChoosen)
            {
                selectedObj.GetComponent<Image>().color = new Color32(73, 73, 73, 255);
                selectedFishC = false;
                currentSelectedFish = null;

                // The last dynamite fish in the dictionary's enumeration becomes the target and
                // its id is kept, so the lookup below is skipped while that id stays valid.
                foreach (FishBehavior tfb in gameArea.GetFishBehavior.Values)
                {
                    if (tfb.fish.specialType == (int)SpecialType.Dynamite)
                    {
                        selectedObj.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                        selectedFishC = true;

                        selectedFishId = tfb.fish.targetId;
                        currentSelectedFish = tfb;
                    }
                }
            }
            else if (selectedFish == (int)FishDataManager.FishType.BoomChoosen)
            {
                selectedObj.GetComponent<Image>().color = new Color32(73, 73, 73, 255);
                selectedFishC = false;
                currentSelectedFish = null;

                foreach (FishBehavior tfb in gameArea.GetFishBehavior.Values)
                {
                    if (tfb.fish.specialType == (int)SpecialType.Boom)
                    {
                        selectedObj.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                        selectedFishC = true;
                        selectedFishId = tfb.fish.targetId;

                        currentSelectedFish = tfb;
                    }
                }
            }
            else
            {
                if (selectedObj != null)
                {
                    selectedObj.GetComponent<Image>().color = new Color32(73, 73, 73, 255);
                }

                if (tempFishTypeInfoDict.ContainsValue(selectedFish))
                {
                    if (selectedObj != null)
                    {
                        selectedObj.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    }
                    selectedFishC = true;
                }
            }

            if (selectedFishC)
            {
                // Runs when the kept id died or was reset by UpdateSelectedFishType. For a large
                // special fish, the first key of the selected type found in its dictionary ends
                // the search. For ordinary fish the loop runs on, so the last matching key wins.
                if (!gameArea.IsValidTarget(selectedFishId))
                {
                    currentSelectedFish = null;
                    currentSelectedDragon = null;
                    currentSelectedTaco = null;
                    currentSelectedCrab = null;
                    currentSelectedBulbFish = null;
                    currentSelectedCrocodile = null;
                    foreach (int key in tempFishTypeInfoDict.Keys)
                    {
                        if (tempFishTypeInfoDict[key].Equals(selectedFish))
                        {
                            selectedFishId = key;

                            Dictionary<int, FishBehavior> tempFishBehaviorDict = gameArea.GetFishBehavior;
                            if (tempFishBehaviorDict.ContainsKey(selectedFishId))
                            {
                                currentSelectedFish = tempFishBehaviorDict[selectedFishId];
                            }
                            Dictionary<int, DragonBehavior> tempDragonBehaviorDict = gameArea.GetDragonBehavior;
                            if (tempDragonBehaviorDict.ContainsKey(selectedFishId))
                            {
                                currentSelectedDragon = tempDragonBehaviorDict[selectedFishId];
                                return;
                            }
                            Dictionary<int, TacoBehavior> tempTacoBehaviorDict = gameArea.GetTacoBehavior;
                            if (tempTacoBehaviorDict.ContainsKey(selectedFishId))
                            {
                                currentSelectedTaco = tempTacoBehaviorDict[selectedFishId];
                                return;
                            }
                            Dictionary<int, CrabBehavior> tempCrabBehaviorDict = gameArea.GetCrabBehavior;
                            if (tempCrabBehaviorDict.ContainsKey(selectedFishId))
                            {
                                currentSelectedCrab = tempCrabBehaviorDict[selectedFishId];
                                return;
                            }

                            Dictionary<int, BulbFishBehavior> tempBBBehaviorDict = gameArea.GetBulbFishBehavior;
                            if (tempBBBehaviorDict.ContainsKey(selectedFishId))
                            {
                                currentSelectedBulbFish = tempBBBehaviorDict[selectedFishId];
                                return;
                            }

                            Dictionary<int, CrocodileBehavior> tempCrocodileBehaviorDict = gameArea.GetCrocodileBehavior;
                            if (tempCrocodileBehaviorDict.ContainsKey(selectedFishId))
                            {
                                currentSelectedCrocodile = tempCrocodileBehaviorDict[selectedFishId];
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Falls back from a specific dragon choice to the group mode.
        /// </summary>
        public void CheckAndResetDragonSelected()
        {
            if (selectedFish == (int)FishDataManager.FishType.Dragon)
            {
                UpdateSelectedFishType(100);
            }
        }

        /// <summary>
        /// Clears only the selections; selectedFish and selectedFishId are kept, so GetFishType may
        /// select again.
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
        /// Sets a target mode from the list. selectedFishId becomes 0, so GetFishType looks up a
        /// fresh target whenever IsValidTarget rejects it. Only the matching indicator stays
        /// visible; for 100–199 the last indicator is also shown and becomes selectedObj, even if
        /// another entry matched.
        /// </summary>
        public void UpdateSelectedFishType(int value)
        {
            selectedFish = value;
            selectedFishId = 0;
            foreach(FishType ft in gun03SelectedObj)
            {
                ft.obj.SetActive(false);

                if (ft.type == value)
                {
                    ft.obj.SetActive(true);
                    selectedObj = ft.obj;
                }
            }

            if (value >= 100 && value < 200)
            {
                gun03SelectedObj[gun03SelectedObj.Length-1].obj.SetActive(true);
                selectedObj = gun03SelectedObj[gun03SelectedObj.Length - 1].obj;
            }
        }

        /// <summary>
        /// Click variant: keeps the clicked id so GetFishType leaves it selected while it is valid.
        /// The group indicator appears only when no entry matches the value.
        /// </summary>
        public void UpdateClickSelectedFishType(int value, int id)
        {
            selectedFish = value;
            selectedFishId = id;
            bool check = false;
            foreach (FishType ft in gun03SelectedObj)
            {
                ft.obj.SetActive(false);

                if (ft.type == value)
                {
                    check = true;
                    ft.obj.SetActive(true);
                    selectedObj = ft.obj;
                }
            }

            if (!check)
            {
                if (value >= 100 && value < 200)
                {
                    gun03SelectedObj[gun03SelectedObj.Length - 1].obj.SetActive(true);
                    selectedObj = gun03SelectedObj[gun03SelectedObj.Length - 1].obj;
                }
            }
        }

        public void RequestLightningList()
        {
            if (myOwnGun)
                lcv.Show();
        }

        /// <summary>
        /// Only the bet buttons follow this; the shot buttons are shown and hidden elsewhere.
        /// </summary>
        public void SetButtonActivate(bool isActive)
        {
            minusBetButton.interactable = isActive;
            plusBetButton.interactable = isActive;
        }

        /// <summary>
        /// Reports a pending aim change as a start and end angle pair, then makes the end the new
        /// start so reports chain. With start 10 and the gun now at 25, it sends (10, 25), and the
        /// next report starts at 25.
        /// </summary>
        private void UpdateOwnGunMove()
        {
			if (curMoveRate != 0)
			{
                endingAngle = this.transform.localEulerAngles.z;

                pv.UpdateOwnGunMove(new GunMove(gunSeatNum, curMoveRate, startingAngle, endingAngle));

                curMoveRate = 0f;

                startingAngle = endingAngle;
			}
        }

        /// <summary>
        /// Only requests a shot; no bullet is spawned until PressFireButton gets the GunShoot. With
        /// an interval of 0.3 seconds at 60 frames per second, the timer passes 0.3 on the 18th
        /// frame (0.3006).
        /// </summary>
        private void RequestFire()
        {
            if (pv.userDict[gunSeatNum].balance < betValue)
            {
                return;
            }

            if (curShootInterval >= bulletShootInterval)
            {
                curShootInterval = 0.0f;
                
                pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, thisGunType, this.transform.localEulerAngles.z, betValue));
            }
        }

        /// <summary>
        /// Draws the local gun's shot from a GunShoot. A bomb crab explodes; the free weapon spawns
        /// a bullet from element 2; ordinary guns spawn their own prefab; a drill or laser fires.
        /// The paths store the shoot id in bulletShotId for later hit reports, except the bomb
        /// path, which passes it on directly.
        /// </summary>
        public void PressFireButton(GunShoot gunShoot)
        {
            if(gunShoot.gunType == (int)Fish_GunType.BombCrab)
            {
                TriggerBombExplosion(gunShoot._shootId);

                return;
            }

            if (gunShoot.gunType == (int)Fish_GunType.FireStorm)
            {
                GameObject testFreeWeapon = Instantiate<GameObject>(bulletPrefs[2], launcher.position, transform.localRotation);
                Fish_BulletBehavior testFreeWeaponBehavior = testFreeWeapon.GetComponent<Fish_BulletBehavior>();

                if (!flipC)
                {
                    // Top seats shoot along the negated up vector of the model.
                    testFreeWeaponBehavior.Init(this, currentGunType.transform.up, flipValue, gunShoot._shootId);
                }
                else
                {
                    testFreeWeaponBehavior.Init(this, -currentGunType.transform.up, flipValue, gunShoot._shootId);
                }

                bulletShotId = gunShoot._shootId;
                bulletList.Add(testFreeWeaponBehavior);

                foreach (GameObject gun in gunType)
                {
                    if (gun.activeInHierarchy)
                    { 
                        // Restarts the fire animation from its first frame on every active model.
                        gun.GetComponentInChildren<Animator>().Play("fire", -1, 0);
                    }
                }

                return;
            }


            // This branch goes by the gun currently equipped, not the type in gunShoot.
            if (thisGunType < (int)Fish_GunType.Lightning)
            {
                GameObject bullet = Instantiate<GameObject>(bulletPrefs[thisGunType - 1], launcher.position, transform.localRotation);
                Fish_BulletBehavior bulletBehavior = bullet.GetComponent<Fish_BulletBehavior>();
               
                if (!flipC)
                {
                    bulletBehavior.Init(this, currentGunType.transform.up, flipValue, gunShoot._shootId);
                }
                else
                {
                    bulletBehavior.Init(this, -currentGunType.transform.up, flipValue, gunShoot._shootId);
                }

                bulletShotId = gunShoot._shootId;
                bulletList.Add(bulletBehavior);

                foreach (GameObject gun in gunType)
                {
                    if (gun.activeInHierarchy)
                    {
                        gun.GetComponentInChildren<Animator>().Play("fire", -1, 0);
                    }
                }
            }

            if (gunShoot.gunType == (int)Fish_GunType.Lightning)
            {
                bulletShotId = gunShoot._shootId;
            }

            if (gunShoot.gunType > (int)Fish_GunType.Lightning)
            {
                bulletShotId = gunShoot._shootId;
                // The super weapon gets a GunShoot rebuilt from the gun's current type, angle and
                // bet, together with the received shoot id.
                FireSuperWeapon(new GunShoot(thisSeatInfo.playerId, thisGunType, base.transform.localEulerAngles.z, betValue), gunShoot._shootId);
            }
        }


        /// <summary>
        /// Sets up another player's gun: no listeners, no pv, bet buttons disabled. _myOwnGun is
        /// cleared before the equip calls so they skip pv.CheckNextGun, as this overload never
        /// assigns pv.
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

	        thisGunType = thisSeatInfo.gunType;

            _myOwnGun = false;
            _gunSeatNum = thisSeatInfo.seatId;

            foreach (GameObject gun in gunType)
            {
                gun.SetActive(false);
            }


            // Ordinary guns show their model directly, without the pop-in tween.
            if (thisGunType < (int)Fish_GunType.Drill)
            {
                bulletShootInterval = gunInfoDict[thisGunType].shootingInterval;
                currentGunType = gunType[thisGunType - 1];
                currentGunType.SetActive(true);
            }
            else
            {
                if (thisGunType == (int)Fish_GunType.Drill)
                {
                    EquipDrill();
                }
                if (thisGunType == (int)Fish_GunType.Laser)
                {
                    EquipLaserGun();
                }
            }

            // The previous bet is parsed from its text form, so that text must be a whole number.
            UpdateBetAmount(int.Parse(seatInfo.previosBetValue.ToString()));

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
        /// Turns the gun toward a world point, clamped to 90 degrees either side of up. A point at
        /// (−2, 0) gives +90 and (1, 1) gives −45. A point straight below gives 180, clamped to 90,
        /// then −90 because x is not negative.
        /// </summary>
        private void ProcessTouchInput(Vector3 touchPos)
        {
            if (thisGunType == (int)Fish_GunType.Lightning)
            {
                return;
            }

            vectorToTouch.Set(touchPos.x - this.transform.position.x, touchPos.y - this.transform.position.y);
            shootAngle = Vector2.Angle(this.vectorToTouch.normalized, Vector2.up);

            if(shootAngle > 90)
            {
                shootAngle = 90;
            }

            this.transform.localEulerAngles = new Vector3(0, 0, (vectorToTouch.x < 0 ? 1 : -1) * shootAngle);
        }

        private bool isAutoShoot = false;

        private bool _isControlLocked = false;

        /// <summary>
        /// True while an equipped drill waits to be fired; Update counts drillCount down only while
        /// it is set.
        /// </summary>
        private bool drillC = false;

        private bool laserC = false;

        /// <summary>
        /// Shoot id of the last shot drawn by PressFireButton, used by LightningShoot's hit
        /// reports.
        /// </summary>
        private long bulletShotId = 0;

        private bool flipC = false; //For player at the top

        /// <summary>
        /// Replays a shot described by a GunShoot on this gun. The bet display follows the shot's
        /// bet, the gun turns to its angle, and a bullet, bomb-crab bullet or super weapon is
        /// produced. Lightning shots produce nothing here.
        /// </summary>
        public void ThisGunFireBullet(GunShoot gunShoot)
        {
            double tempBet = gunShoot._betValue;
            UpdateBetAmount(int.Parse(tempBet.ToString()));
            if (gunShoot.gunType < (int)Fish_GunType.Lightning)
            {
                //motion
                gameObject.transform.localEulerAngles = new Vector3(0, 0, gunShoot.shootAngle * flipValue);

                // Rotation is set before Instantiate, so the spawn rotation and up vector already
                // use the new angle.
                GameObject bullet = Instantiate<GameObject>(bulletPrefs[gunShoot.gunType-1], launcher.position, gameObject.transform.localRotation);
                Fish_BulletBehavior bulletBehavior = bullet.GetComponent<Fish_BulletBehavior>();

                if (!flipC)
                {
                    bulletBehavior.Init(this, gameObject.transform.up * flipValue, flipValue, gunShoot._shootId);
                }
                else
                {
                    bulletBehavior.Init(this, -gameObject.transform.up * flipValue, flipValue, gunShoot._shootId);
                }
                
                bulletList.Add(bulletBehavior);

                foreach (Button button in shotButton)
                {
                    button.gameObject.SetActive(false);
                }
            }

            // A bomb-crab shot replays as a bullet from element 2 and returns, so the super-weapon
            // block below cannot also run.
            if (gunShoot.gunType == (int)Fish_GunType.BombCrab)
            {
                //motion
                gameObject.transform.localEulerAngles = new Vector3(0, 0, gunShoot.shootAngle * flipValue);

                GameObject bullet= Instantiate<GameObject>(bulletPrefs[2], launcher.position, gameObject.transform.localRotation);
                Fish_BulletBehavior bulletBehavior = bullet.GetComponent<Fish_BulletBehavior>();

                if (!flipC)
                {
                    bulletBehavior.Init(this, gameObject.transform.up * flipValue, flipValue, gunShoot._shootId);
                }
                else
                {
                    bulletBehavior.Init(this, -gameObject.transform.up * flipValue, flipValue, gunShoot._shootId);
                }

                bulletList.Add(bulletBehavior);

                foreach (Button button in shotButton)
                {
                    button.gameObject.SetActive(false);
                }

                return;
            }

            if (gunShoot.gunType > (int)Fish_GunType.Lightning)
            {
                gameObject.transform.localEulerAngles = new Vector3(0, 0, gunShoot.shootAngle * flipValue);

                if (gunShoot.gunType == (int)Fish_GunType.Drill)
                {
                    drillC = false;
                    drillCount = 30;
                    drillBase.FireWeapon(gunShoot, myOwnGun, gunShoot._shootId, flipC);
                }
                if (gunShoot.gunType == (int)Fish_GunType.Laser)
                {
                    laserC = false;
                    laserCount = 30;
                    laserBase.FireWeapon(gunShoot, gunShoot._shootId, myOwnGun, flipC);
                }
            }
        }

        #region BB On Off
        /// <summary>
        /// Each call restarts the 2-second window, so the mirrored beam lasts while calls keep
        /// arriving less than 2 seconds apart. A gun that is not lightning stops the mirror
        /// instead.
        /// </summary>
        public void OtherPlayerLightning(int fishId)
        {
            if (thisGunType == (int)Fish_GunType.Lightning)
            {
                loopTime = 2f;

                otherFishId = fishId;
                
                if (!otherFishC)
                {
                    otherFishC = true;
                }
            }
            else
            { 
                otherFishC = false; 
                currentSelectedFish = null;

                lightningBase.ShotTarget(null, flipC);
            }
        }

        /// <summary>
        /// Update calls this every frame during the window. Unlike LightningShoot it sends nothing
        /// and reports no hit; it only aims the beam and plays hit effects once per shooting
        /// interval.
        /// </summary>
        private void OtherPlayerLoopLightning()
        {
            if (gameArea.IsValidTarget(otherFishId))
            {
                currentSelectedFish = null;
                currentSelectedDragon = null;
                currentSelectedTaco = null;
                currentSelectedCrab = null;
                currentSelectedBulbFish = null;
                currentSelectedCrocodile = null;

                // The id is looked up in every dictionary without stopping, and the beam aims at
                // the last kind found.
                Dictionary<int, FishBehavior> tempFishBehaviorDict = gameArea.GetFishBehavior;
                if (tempFishBehaviorDict.ContainsKey(otherFishId))
                {
                    currentSelectedFish = tempFishBehaviorDict[otherFishId];
                }
                Dictionary<int, DragonBehavior> tempDragonBehaviorDict = gameArea.GetDragonBehavior;
                if (tempDragonBehaviorDict.ContainsKey(otherFishId))
                {
                    currentSelectedDragon = tempDragonBehaviorDict[otherFishId];
                }
                Dictionary<int, TacoBehavior> tempTacoBehaviorDict = gameArea.GetTacoBehavior;
                if (tempTacoBehaviorDict.ContainsKey(otherFishId))
                {
                    currentSelectedTaco = tempTacoBehaviorDict[otherFishId];
                }
                Dictionary<int, CrabBehavior> tempCrabBehaviorDict = gameArea.GetCrabBehavior;
                if (tempCrabBehaviorDict.ContainsKey(otherFishId))
                {
                    currentSelectedCrab = tempCrabBehaviorDict[otherFishId];
                }
                Dictionary<int, BulbFishBehavior> tempBBBehaviorDict = gameArea.GetBulbFishBehavior;
                if (tempBBBehaviorDict.ContainsKey(otherFishId))
                {
                    currentSelectedBulbFish = tempBBBehaviorDict[otherFishId];
                }
                Dictionary<int, CrocodileBehavior> tempCrocodileBehaviorDict = gameArea.GetCrocodileBehavior;
                if (tempCrocodileBehaviorDict.ContainsKey(otherFishId))
                {
                    currentSelectedCrocodile = tempCrocodileBehaviorDict[otherFishId];
                }
            }
            else
            {
                otherFishC = false;

                currentSelectedFish = null;
                lightningBase.ShotTarget(null, flipC);
                return;   
            }

            if (currentSelectedFish != null || currentSelectedDragon != null || currentSelectedTaco != null || currentSelectedCrab != null || currentSelectedCrocodile != null || currentSelectedBulbFish != null)
            {
                Transform tempTransform = null;

                if (currentSelectedFish != null)
                {
                    tempTransform = currentSelectedFish.transform;
                }
                if (currentSelectedDragon != null)
                {
                    tempTransform = currentSelectedDragon.ActiveGragonPart();
                }
                if (currentSelectedTaco != null)
                {
                    tempTransform = currentSelectedTaco.GetTarget();
                }
                if (currentSelectedCrab != null)
                {
                    tempTransform = currentSelectedCrab.transform;
                }
                if (currentSelectedBulbFish != null)
                {
                    tempTransform = currentSelectedBulbFish.transform;
                }
                if (currentSelectedCrocodile != null)
                {
                    tempTransform = currentSelectedCrocodile.transform;
                }
                lightningBase.ShotTarget(tempTransform, flipC);

                vectorToTouch.Set(tempTransform.position.x - this.transform.position.x,
                    tempTransform.position.y - this.transform.position.y);
                shootAngle = Vector2.Angle(this.vectorToTouch.normalized,
                    Vector2.up);
                lightningBase.gameObject.SetActive(true);

                if (!flipC)
                {
                    if (shootAngle < 90)
                    {
                        shootAngle = 90;
                    }
                    lightningBase.transform.localEulerAngles = new Vector3(0,
                        0,
                        (vectorToTouch.x < 0 ? 1 : -1) * shootAngle);
                }
                else
                {
                    lightningBase.transform.localEulerAngles = new Vector3(0,
                        0,
                        (vectorToTouch.x < 0 ? 1 : -1) * shootAngle - 180);
                }

                if (curShootInterval >= bulletShootInterval)
                {
                    curShootInterval = 0.0f;

                    if (currentSelectedFish != null)
                    {
                        currentSelectedFish.HitFishEffect();
                    }
                    if (currentSelectedDragon != null)
                    {
                        currentSelectedDragon.HitFishEffect();
                    }
                    if (currentSelectedTaco != null)
                    {
                        currentSelectedTaco.HitFishEffect();
                    }
                    if (currentSelectedCrab != null)
                    {
                        currentSelectedCrab.HitFishEffect();
                    }
                    if (currentSelectedCrocodile != null)
                    {
                        currentSelectedCrocodile.HitFishEffect();
                    }
                    if (currentSelectedBulbFish != null)
                    {
                        currentSelectedBulbFish.HitFishEffect();
                    }
                }
            }
            else
            {
                otherFishC = false;
                lightningBase.ShotTarget(null, flipC);
            }
        }

        public void OtherPlayerStopLightning()
        {
            otherFishC = false;

            lightningBase.ShotTarget(null, flipC);
        }
        #endregion

        /// <summary>
        /// Applies a new gun type. Leaving the free weapon shows its result first, which is why the
        /// old type is tested before it is replaced. Super types leave the model alone: the local
        /// gun starts the free weapon or shows shot buttons. Other types unlock the bet, swap the
        /// model with the pop-in tween, whose end clears _isChangeWeapon, and reload the shooting
        /// interval.
        /// </summary>
        public void UpdateThisGunType(GunTypeChanged gunChanged)
        {
            if (thisGunType == (int)Fish_GunType.FireStorm)
            {
                DisplayFreeResult();
            }

            thisGunType = gunChanged.gunType;
            _isControlLocked = false;

            if (thisGunType > (int)Fish_GunType.Lightning)
            {
                if (_myOwnGun)
                {
                    switch (thisGunType)
                    {
                        case (int)Fish_GunType.FireStorm:
                            AppearFreeWeapon();
                            break;

                        default:
                            foreach (Button button in shotButton)
                            {
                                button.gameObject.SetActive(true);
                            }
                            break;
                    }
                }
            }
            else
            {
                _isBetLocked = false;
                foreach (Button button in shotButton)
                {
                    button.gameObject.SetActive(false);
                }

                foreach (GameObject gun in gunType)
                {
                    gun.SetActive(false);
                }

                LeanTween.cancel(tweenGunId);
                currentGunType = gunType[thisGunType - 1];
                currentGunType.SetActive(true);
                currentGunType.transform.Find("Gun").transform.localScale = new Vector3(2, 2, 2);
                tweenGunId = LeanTween.scale(currentGunType.transform.Find("Gun").gameObject, new Vector3(1, 1, 1), 0.5f).setOnComplete(() => {
                    _isChangeWeapon = false;
                }).id;


                bulletShootInterval = gunInfoDict[thisGunType].shootingInterval;

                if (thisGunType == (int)Fish_GunType.Lightning)
                {
                    base.gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
                    
                    // Other seats hide the target indicators, which only the local player uses.
                    if (!_myOwnGun)
                    {
                        foreach (FishType ft in gun03SelectedObj)
                        {
                            ft.obj.SetActive(false);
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
        }

        /// <summary>
        /// Destroys every bullet still tracked; destroyed entries compare equal to null and are
        /// skipped.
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
        /// Only stops tracking the bullet; it does not destroy it.
        /// </summary>
        public void DisposeBullet(Fish_BulletBehavior bullet)
        {
            if (bulletList.Contains(bullet))
            {
                bulletList.Remove(bullet);
            }
        }

        /// <summary>
        /// Names the laser gun type value as the super weapon type.
        /// </summary>
        public enum WeaponType
        {
            SUPER_WEAPON_GUN = Fish_GunType.Laser,
        }
    }
}
