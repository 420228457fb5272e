/*
 * Drives one seat's cannon in a multiplayer fish-shooting scene. For the local seat, Update reads
 * keyboard and mouse each frame to aim, switch weapons and ask PoolView for shots. Bullets, bombs
 * and super-weapon effects are spawned only when PressFireButton or ThisGunFireBullet receives a
 * GunShoot carrying a shoot id. Other seats are replayed from those messages and from
 * OtherPlayerLightning. Three shared flags (_isControlLocked, _isBetLocked, shootLocked) gate
 * input, while curShootInterval paces fire against bulletShootInterval. Either Init overload must
 * run before Update, because it sets gunInfoDict, thisSeatInfo and the gun type; only the PoolView
 * overload sets pv. LeanTween delayed calls sequence the bomb, free-weapon and win-display
 * timings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace MinoDex.Fish4
{
    public class GunView : MonoBehaviour
    {
        /// <summary>
        /// Seat id used as the key into pv.userDict for balance checks; -1 until Init copies
        /// seatInfo.seatId, and Remove sets it to 0.
        /// </summary>
        private int _gunSeatNum = -1;

        /// <summary>
        /// Bullets spawned by this gun. Init and Remove replace the list, Remove first destroys any
        /// bullets still alive, and DisposeBullet drops single entries.
        /// </summary>
        private List<Fish_BulletBehavior> bulletList = new List<Fish_BulletBehavior> ();
        
        /// <summary>
        /// Minimum seconds between accepted shots, read from gunInfoDict's shootingInterval for the
        /// current gun type and compared against curShootInterval.
        /// </summary>
        private float bulletShootInterval;
        /// <summary>
        /// Multiplier applied to replayed shoot angles and bullet directions. Every assignment here
        /// sets it to 1; mirrored seats are handled through flipC instead.
        /// </summary>
        private int flipValue = 1;
        /// <summary>
        /// Seconds left before an equipped, unfired drill fires by itself; reset to 30 whenever the
        /// drill is equipped or fired.
        /// </summary>
        private float drillCount = 30.0f;
        /// <summary>
        /// Same countdown as drillCount, for the laser.
        /// </summary>
        private float laserCount = 30.0f;

        [Space (10), SerializeField] private GameObject canvas;
        [SerializeField] private Text betText;
        [SerializeField] private Button minusBetButton;
        [SerializeField] private Button plusBetButton;
        /// <summary>
        /// Buttons wired to RequestFireSuperWeapon; shown only while a drill or laser type (4 or 5)
        /// is held and hidden again by bullet shots or a switch to types 1 to 3.
        /// </summary>
        [SerializeField] private Button[] shotButton;
        /// <summary>
        /// Bullet prefabs: index gunType minus one for types 1 and 2, and index 2 for fire-storm
        /// and fish-bomb bullets.
        /// </summary>
        [Space (10), SerializeField] private GameObject[] bulletPrefs;
        /// <summary>
        /// Weapon visuals, only one active at a time: index type minus one for types 1 to 3, 3 for
        /// the drill, 4 for the laser (also used as the bomb type), 5 for the fire storm.
        /// </summary>
        [Space (10), SerializeField] private GameObject[] gunType;
        /// <summary>
        /// Its Button gets ChangeWeapon as a click listener in Init, removed again in Remove.
        /// </summary>
        [SerializeField] private GameObject weaponBase;
        [SerializeField] private Fish_LightningEffect lightningBase;
        [SerializeField] private Fish_DrillEffect drillBase;
        [SerializeField] private Fish_LaserEffect laserBase;

        /// <summary>
        /// Visual of the weapon now held. For the local seat, its transform.up is the bullet
        /// direction, and its "Gun" child gets the scale-pop tween on every switch.
        /// </summary>
        private GameObject currentGunType;

        public Transform launcher;

        /// <summary>
        /// True only after the PoolView Init overload; the seat-number overload and Remove set it
        /// false. Nearly every input and request path checks it.
        /// </summary>
        private bool _myOwnGun;

        /// <summary>
        /// Start and end of the rotation span reported by UpdateOwnGunMove; each report moves the
        /// end into the start.
        /// </summary>
        private float startingAngle;
        private float endingAngle;

        /// <summary>
        /// Numeric weapon type of this seat: below 3 fires bullets, 4 is the drill, 5 the laser,
        /// and it is also compared against HashUtil.WeaponTypes values for lightning and fire
        /// storm.
        /// </summary>
        private int thisGunType;
        /// <summary>
        /// Degrees per second added or removed by the arrow keys, scaled by Time.deltaTime in
        /// Update.
        /// </summary>
        public float gunRotateSpeed = 0.5f;

        /// <summary>
        /// GunInfo keyed by its type; built with Add, so two entries with the same type throw while
        /// Init runs.
        /// </summary>
        private Dictionary<int, GunInfo> gunInfoDict;

        private SeatInfo thisSeatInfo;

        /// <summary>
        /// Relay for every request this gun makes (shots, bets, weapon changes, hits). The bomb
        /// triggers look it up in the scene when it is still null, which happens for seats set up
        /// through the seat-number Init.
        /// </summary>
        private PoolView pv;

        public int gunSeatNum { get { return _gunSeatNum; } }
        public bool myOwnGun { get { return _myOwnGun; } }

        [SerializeField] private Fish_LightningClickView lcv;

        private float curPosition;
        /// <summary>
        /// Seconds since the last accepted shot; Update adds deltaTime every frame, including while
        /// locked, and each accepted shot sets it back to 0.
        /// </summary>
        private float curShootInterval;
        private float curMoveRate;

        /// <summary>
        /// Pairs of target code and marker object for lightning targeting; only the marker whose
        /// code matches selectedFish is shown, and the last entry doubles as the marker for codes
        /// 100–199.
        /// </summary>
        [SerializeField] FishType[] gun03SelectedObj;
        [SerializeField] GameObject gun03SelectedBtn;

        /// <summary>
        /// Scratch values shared by ProcessTouchInput, LightningShoot and OtherPlayerLoopLightning;
        /// each call overwrites them before use.
        /// </summary>
        private Vector2 vectorToTouch;
        private float shootAngle;

        /// <summary>
        /// Flipped by ToggleAutoShot. While true, bullet guns fire every frame the interval allows,
        /// and the lightning beam stays on without a key or button held.
        /// </summary>
        private bool isAutoShoot;

        /// <summary>
        /// Serializable so the pairs can be filled in the Unity inspector.
        /// </summary>
        [System.Serializable]
        public class FishType
        {
            public int type;
            public GameObject obj;
        }

        /// <summary>
        /// _isControlLocked stops aiming, firing and super-weapon requests in Update; _isBetLocked
        /// makes ChangeBetAmount and ChangeWeapon return at once. Bombs, special fish, the free
        /// weapon and drill or laser equip set them, and UnlockGun, ResetGunAfterSpecial and the
        /// delayed bomb callbacks clear them.
        /// </summary>
        private bool _isControlLocked;
        private bool _isBetLocked;

        public bool isControlLocked { get { return _isControlLocked; } }
        public bool isBetLocked { get { return _isBetLocked; } }

        /// <summary>
        /// True while a drill or laser is equipped but not yet fired; Update then counts drillCount
        /// or laserCount down and fires at zero.
        /// </summary>
        private bool drillC;
        private bool laserC;

        /// <summary>
        /// Shoot id of the latest confirmed shot, kept so LightningShoot can tag its immediate hits
        /// with it.
        /// </summary>
        private long bulletShotId;

        /// <summary>
        /// Set for seats with seatId above 2. Those seats fire along the negative up vector, add
        /// 180 degrees to the lightning rotation and mirror the boss bomb effect.
        /// </summary>
        private bool flipC;

        /// <summary>
        /// Target code picked for the lightning gun: -1 for none, 100–199 for the multi-part
        /// creatures, 300 for gold, 301 for silver or obstacle, any other value for a plain fish
        /// type.
        /// </summary>
        private int selectedFish = -1;

        private int betValue;
        public int BetValue { get { return betValue; } }

        /// <summary>
        /// Looked up once in Awake. It supplies the live creature dictionaries and IsValidTarget,
        /// which every targeting method and HitUnit rely on.
        /// </summary>
        private Fish_GameAreaBehavior gameArea;
        private void Awake ()
        {
            gameArea = FindObjectOfType<Fish_GameAreaBehavior> ();
        }

        /// <summary>
        /// fishPos is indexed from type 14, so fishType 14 gives fishPos[0] and 16 gives
        /// fishPos[2]; callers must pass values from 14 to 13 plus fishPos.Length.
        /// </summary>
        public Transform GetFishMovePos (int fishType)
        {
            return fishPos[fishType - 14].transform;
        }

        /// <summary>
        /// The public field and ShootLocked are the same flag. While it is set, Update skips every
        /// input and replay branch and only hides a lightning beam.
        /// </summary>
        public bool shootLocked; // 네트워크 용

        public GameObject lightingPos;

        /// <summary>
        /// Set when a key press requests a weapon change, so holding or repeating the key sends one
        /// request per switch. It is cleared only when the new gun's scale tween completes in
        /// UpdateThisGunType or EnableFreeWeapon.
        /// </summary>
        private bool _isChangeWeapon;
        public bool ShootLocked // 네트워크 용
        {
            get
            {
                return shootLocked;
            }
            set
            {
                shootLocked = value;
            }
        }

        /// <summary>
        /// Seconds left to keep replaying another seat's lightning; OtherPlayerLightning sets it
        /// back to 2 on each message, and Update counts it down.
        /// </summary>
        private float loopTime = 2.0f;

        /// <summary>
        /// Id of the current gun scale-pop tween, cancelled before a new one starts so two pops
        /// never run at once.
        /// </summary>
        private int tweenGunId;

        /// <summary>
        /// Runs every frame in a fixed order. It resets the lightning gun's rotation, advances the
        /// shot timer, and for the local seat refreshes targeting, handles rotation, weapon-change
        /// and fire input, and counts down drill and laser. Other seats only get their lightning
        /// replay. A final block handles click-to-target for the lightning gun even while shooting
        /// is locked.
        /// </summary>
        private void Update ()
        {
            // The lightning gun is held upright every frame; its aim is shown by rotating
            // lightningBase instead of the gun.
            if (thisGunType == (int)HashUtil.WeaponTypes.WIKI_BALL)
            {
                transform.transform.localEulerAngles = new Vector3 (0.0f, 0.0f, 0.0f);
            }

            curShootInterval += Time.deltaTime;

            if (!shootLocked)
            {
                if (_myOwnGun)
                {
                    // Runs even while control is locked, so the target marker brightness and the
                    // bound target stay current during bombs and specials.
                    GetFishType ();
                    if (!_isControlLocked)
                    {
                        // Left rotation only applies to types below 3 and increases z. Unity
                        // reports z in 0–360, so the gun may turn while z is below 90 or at least
                        // 260; at 89.9 a step can overshoot a little past 90 and then stops. If
                        // both directions are held, left wins because the right-hand check is an
                        // else branch.
                        if ((Input.GetKey (KeyCode.LeftArrow) || Input.GetKey (KeyCode.A)) && thisGunType < 3)
                        {
                            float a = transform.localEulerAngles.z;
                            if (a < 90.0f || (a < 360.0f && a >= 260.0f))
                            {
                                a += Time.deltaTime * gunRotateSpeed;
                                transform.localEulerAngles = new Vector3 (0.0f, 0.0f, a);
                            }
                        }
                        else if (Input.GetKey (KeyCode.RightArrow) || Input.GetKey (KeyCode.D))
                        {
                            if (thisGunType < 3)
                            {
                                float a = transform.localEulerAngles.z;
                                // Right rotation decreases z while it is below 100 or at least
                                // 270. The 100 bound lets a gun that overshot past 90, say at 95,
                                // still turn back, just as the 260 bound does for the left key.
                                if (a < 100.0f || (a < 360.0f && a >= 270.0f))
                                {
                                    a -= Time.deltaTime * gunRotateSpeed;
                                    transform.localEulerAngles = new Vector3 (0.0f, 0.0f, a);
                                }
                            }
                        }

                        if (!_isChangeWeapon)
                        {
                            // Up and Down both send the same request; which weapon comes next is
                            // decided by pv.PlayerChangeWeapon, not by the key.
                            if (Input.GetKeyDown (KeyCode.UpArrow) || Input.GetKeyDown (KeyCode.W))
                            {
                                ChangeWeapon ();
                                _isChangeWeapon = true;
                            }
                            else if (Input.GetKeyDown (KeyCode.DownArrow) || Input.GetKeyDown (KeyCode.S))
                            {
                                ChangeWeapon ();
                                _isChangeWeapon = true;
                            }
                        }

                        // Space is ignored in auto mode, because the auto branch below already
                        // fires every allowed frame.
                        if (Input.GetKey (KeyCode.Space) && !isAutoShoot)
                        {
                            if (thisGunType < 3)
                            {
                                RequestFire ();
                            }

                            if (thisGunType == (int)HashUtil.WeaponTypes.WIKI_BALL)
                            {
                                LightningShoot ();
                            }

                            // Space fires an equipped laser or drill at once instead of waiting
                            // for its 30-second countdown; the beam is hidden first and the
                            // countdown is reset so it will not fire a second time.
                            if (laserC == true)
                            {
                                CancelLightningShoot ();
                                laserC = false;
                                laserCount = 30.0f;
                                RequestFireSuperWeapon();
                            }

                            if (drillC == true)
                            {
                                CancelLightningShoot ();
                                drillC = false;
                                drillCount = 30.0f;

                                RequestFireSuperWeapon();
                            }
                        }
                        else if (Input.GetMouseButton (0))
                        {
                            // A selected UI element means the press belongs to a button, so the
                            // gun does not aim or fire, and any lightning beam is hidden.
                            if (EventSystem.current.currentSelectedGameObject == null) // UI Touch Detection!
                            {
                                // Only the x and y of the ray origin are used by ProcessTouchInput
                                // to find the aim direction.
                                Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
                                ProcessTouchInput (ray.origin);

                                if (thisGunType < 3)
                                {
                                    RequestFire ();
                                }

                                if (thisGunType == (int)HashUtil.WeaponTypes.WIKI_BALL)
                                {
                                    LightningShoot ();
                                }
                            }
                            else
                            {
                                CancelLightningShoot ();
                            }
                        }
                        else
                        {
                            // With no key or button held, the lightning beam stays on only in auto
                            // mode.
                            if (thisGunType == (int)HashUtil.WeaponTypes.WIKI_BALL)
                            {
                                if (isAutoShoot)
                                {
                                    LightningShoot ();
                                }
                                else
                                {
                                    CancelLightningShoot ();
                                }
                            }
                        }

                        // RequestFire enforces balance and interval itself, so calling it every
                        // frame yields one shot per interval. The fire storm fires this way
                        // whenever control is unlocked, with no input needed.
                        if (isAutoShoot && thisGunType < 3)
                        {
                            RequestFire ();
                        }
                        else if (thisGunType == (int)HashUtil.WeaponTypes.FIRE_STORM)
                        {
                            RequestFire ();
                        }
                    }

                    // The countdowns run even while control is locked. At zero the flag and count
                    // reset anyway; RequestFireSuperWeapon then sends nothing if control is still
                    // locked.
                    if (laserC == true)
                    {
                        CancelLightningShoot ();
                        // Subtracts Time.fixedDeltaTime once per Update call, starting from 30.
                        laserCount -= Time.fixedDeltaTime;
                        if (laserCount <= 0.0f)
                        {
                            laserC = false;
                            laserCount = 30.0f;

                            RequestFireSuperWeapon();
                        }
                    }

                    if (drillC == true)
                    {
                        CancelLightningShoot ();
                        drillCount -= Time.fixedDeltaTime;
                        if (drillCount <= 0.0f)
                        {
                            drillC = false;
                            drillCount = 30.0f;

                            RequestFireSuperWeapon();
                        }

                    }
                }
                else
                {
                    // Another seat's lightning is redrawn each frame until loopTime runs out,
                    // which happens about 2 seconds after the last OtherPlayerLightning message.
                    if (otherFishC)
                    {
                        loopTime -= Time.deltaTime;
                        if (loopTime > 0.0f)
                        {
                            OtherPlayerLoopLightning ();
                        }
                        else
                        {
                            otherFishC = false;
                            OtherPlayerStopLightning ();
                        }
                    }
                }
            }
            else
            {
                if (thisGunType == (int)HashUtil.WeaponTypes.WIKI_BALL)
                {
                    CancelLightningShoot ();
                }
            }

            // Click-to-target for the lightning gun. It casts through all 2D colliders along the
            // cursor ray up to 10000 units and handles every hit tagged "Fish", so the last
            // qualifying hit in the result array becomes the selection. Gold maps to 300, silver
            // and obstacle to 301, plain fish only above multi_color_supreme keep their own
            // FishType, and multi-part creatures found on a parent map to codes 101–107.
            if (_myOwnGun && Input.GetMouseButtonDown(0))
            {
                if (thisGunType == (int)HashUtil.WeaponTypes.WIKI_BALL)
                {
                    Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
                    foreach (RaycastHit2D hit in Physics2D.RaycastAll (ray.origin, ray.direction, 10000))
                    {
                        if (hit.collider != null)
                        {
                            if (hit.collider.tag == "Fish")
                            {
                                if (hit.collider.gameObject.GetComponent<FishBehavior>() != null)
                                {
                                    if (hit.collider.gameObject.GetComponent<FishBehavior>().fish.specialType == (int)eSpecialFish.Gold)
                                    {
                                        ResetAllSelected ();
                                        currentSelectedFish = hit.collider.gameObject.GetComponent<FishBehavior>();
                                        UpdateClickSelectedFishType (300, currentSelectedFish.fish.targetId);
                                    }
                                    else if (hit.collider.gameObject.GetComponent<FishBehavior>().fish.specialType == (int)eSpecialFish.Silver)
                                    {
                                        ResetAllSelected ();
                                        currentSelectedFish = hit.collider.gameObject.GetComponent<FishBehavior>();
                                        UpdateClickSelectedFishType (301, currentSelectedFish.fish.targetId);
                                    }
                                    else if (hit.collider.gameObject.GetComponent<FishBehavior>().fish.specialType == (int)eSpecialFish.Obstacle)
                                    {
                                        ResetAllSelected ();
                                        currentSelectedFish = hit.collider.gameObject.GetComponent<FishBehavior>();
                                        UpdateClickSelectedFishType (301, currentSelectedFish.fish.targetId);
                                    }
                                    else
                                    {
                                        // Plain fish at or below multi_color_supreme are not
                                        // selectable by click, and the previous selection stays.
                                        if (hit.collider.gameObject.GetComponent<FishBehavior>().FishType > (int)HashUtil.FishTypes.multi_color_supreme)
                                        {
                                            ResetAllSelected ();
                                            currentSelectedFish = hit.collider.gameObject.GetComponent<FishBehavior>();
                                            UpdateClickSelectedFishType (currentSelectedFish.FishType, currentSelectedFish.fish.targetId);
                                        }
                                    }
                                }
                                else if (hit.collider.gameObject.GetComponentInParent<BulbFishBehavior>() != null)
                                {
                                    ResetAllSelected ();
                                    currentSelectedBulbFish = hit.collider.gameObject.GetComponentInParent<BulbFishBehavior>();
                                    UpdateClickSelectedFishType (104, currentSelectedBulbFish.fish.targetId);
                                }
                                else if (hit.collider.gameObject.GetComponentInParent<CrabBehavior>() != null)
                                {
                                    ResetAllSelected ();
                                    currentSelectedCrab = hit.collider.gameObject.GetComponentInParent<CrabBehavior>();
                                    UpdateClickSelectedFishType (101, currentSelectedCrab.fish.targetId);
                                }
                                else if (hit.collider.gameObject.GetComponentInParent<CrocodileBehavior>() != null)
                                {
                                    ResetAllSelected ();
                                    currentSelectedCrocodile = hit.collider.gameObject.GetComponentInParent<CrocodileBehavior>();
                                    UpdateClickSelectedFishType (105, currentSelectedCrocodile.fish.targetId);
                                }
                                else if (hit.collider.gameObject.GetComponentInParent<DragonBehavior>() != null)
                                {
                                    ResetAllSelected ();
                                    currentSelectedDragon = hit.collider.gameObject.GetComponentInParent<DragonBehavior>();
                                    UpdateClickSelectedFishType (102, currentSelectedDragon.fish.targetId);
                                }
                                else if (hit.collider.gameObject.GetComponentInParent<TacoBehavior>() != null)
                                {
                                    ResetAllSelected ();
                                    currentSelectedTaco = hit.collider.gameObject.GetComponentInParent<TacoBehavior>();
                                    UpdateClickSelectedFishType (103, currentSelectedTaco.fish.targetId);
                                }
                                else if (hit.collider.gameObject.GetComponentInParent<Dragon2Behavior>() != null)
                                {
                                    ResetAllSelected ();
                                    currentSelectedDragon2 = hit.collider.gameObject.GetComponentInParent<Dragon2Behavior>();
                                    UpdateClickSelectedFishType (107, currentSelectedDragon2.fish.targetId);
                                }
                                else if (hit.collider.gameObject.GetComponentInParent<TurtleBehavior>() != null)
                                {
                                    ResetAllSelected ();
                                    currentSelectedTurtle = hit.collider.gameObject.GetComponentInParent<TurtleBehavior>();
                                    UpdateClickSelectedFishType (106, currentSelectedTurtle.fish.targetId);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the seat to a neutral state: empty bet, auto off, bet buttons disabled, rotation
        /// zeroed, drill and laser effects cancelled, all locks cleared and every weapon visual
        /// hidden. Init and Remove both start with it.
        /// </summary>
        public void ResetGun ()
        {
            betText.text = "";
            betValue = 0;
            isAutoShoot = false;
            SetButtonActivate (false);

            this.gameObject.transform.rotation = Quaternion.identity;
            drillBase.CancelWeapon ();
            laserBase.CancelWeapon ();

            UnlockGun ();

            for (int i = 0; i < gunType.Length; i++)
            {
                gunType[i].SetActive (false);
            }
        }

        private void OnMinusBetClicked ()
        {
            ChangeBetAmount (-1);
        }

        private void OnPlusBetClicked ()
        {
            ChangeBetAmount (1);
        }

        /// <summary>
        /// Sets up the local player's seat. It resets the gun, wires the bet, shot and weapon
        /// buttons, fills gunInfoDict and shows the visual for the seat's gun type. Every call adds
        /// listeners, so Remove must run before a second Init or each click would be handled twice.
        /// </summary>
        public void Init (List<GunInfo> gunInfoList, PoolView poolView, SeatInfo seatInfo)
        {
            ResetGun ();
            thisSeatInfo = seatInfo;
            pv = poolView;
            bulletList = new List<Fish_BulletBehavior> ();
            gunInfoDict = new Dictionary<int, GunInfo> ();

            minusBetButton.onClick.AddListener (OnMinusBetClicked);
            plusBetButton.onClick.AddListener (OnPlusBetClicked);

            foreach (Button button in shotButton)
            {
                button.onClick.AddListener (RequestFireSuperWeapon);
                button.gameObject.SetActive (false);
            }

            for (int i = 0; i < gunInfoList.Count; i++)
            {
                gunInfoDict.Add (gunInfoList[i].type, gunInfoList[i]);
            }

            curPosition = 0.0f;
            curShootInterval = 0.0f;
            curMoveRate = 0.0f;

            // Captured before the rotation is forced to curPosition, which is 0, so the first move
            // report starts from the gun's old angle.
            startingAngle = transform.localEulerAngles.z;
            endingAngle = startingAngle;

            _gunSeatNum = thisSeatInfo.seatId;
            _myOwnGun = true;

            thisGunType = thisSeatInfo.gunType;

            transform.localEulerAngles = new Vector3 (0.0f, 0.0f, curPosition);

            foreach (GameObject gunGame in gunType)
            {
                gunGame.SetActive (false);
            }
            // Types up to 3 take their fire interval from gunInfoDict, which must contain that
            // type, and show gunType[type - 1]. The "Gun" child starts at scale 2 and shrinks to 1
            // over 0.5 seconds.
            if (thisGunType < 4 && thisGunType >= 0)
            {
                bulletShootInterval = gunInfoDict[thisGunType].shootingInterval;

                LeanTween.cancel(tweenGunId);
                currentGunType = gunType[thisGunType - 1];
                currentGunType.SetActive (true);

                currentGunType.transform.Find("Gun").transform.localScale = new Vector3 (2, 2, 2);
                tweenGunId = LeanTween.scale(currentGunType.transform.Find("Gun").gameObject, new Vector3 (1, 1, 1), 0.5f).id; 
            }
            else
            {
                // Types 4 and 5 go through EquipDrill or EquipLaserGun, which lock control.
                // Control is unlocked again here so the shot buttons and Space can fire at once,
                // while the bet stays locked.
                if (thisGunType == 4)
                {
                    EquipDrill ();
                }
                else if (thisGunType == 5)
                {
                    EquipLaserGun ();
                }

                foreach (Button button in shotButton)
                {
                    button.gameObject.SetActive (true);
                }
                _isControlLocked = false;
            }
            SetButtonActivate (true);
            canvas.SetActive (true);
            this.gameObject.SetActive (true);

            weaponBase.GetComponent<Button>().onClick.AddListener(ChangeWeapon);

            // The stored bet goes through ToString and int.Parse, so a value whose text is not a
            // whole number, such as "12.5", throws here.
            UpdateBetAmount(int.Parse(seatInfo.previosBetValue.ToString()));
            fireStormTotalWinTxt.gameObject.SetActive(false);
            superTotalWinTxt.gameObject.SetActive(false);

            // Seats 3 and above are mirrored for the rest of the session; Remove clears the flag.
            if (seatInfo.seatId > 2)
            {
                flipC = true;
            }
        }

        /// <summary>
        /// Only asks PoolView for a change. The actual switch arrives later through
        /// UpdateThisGunType, and the request is dropped while the bet is locked or for another
        /// player's seat.
        /// </summary>
        public void ChangeWeapon ()
        {
            if (_isBetLocked)
            {
                return;
            }

            if(!_myOwnGun)
            {
                return;
            }

            pv.PlayerChangeWeapon();
        }
        
        /// <summary>
        /// Inverse of the PoolView Init: resets the gun, destroys the bullets still alive, unhooks
        /// every listener added there, clears counters and ownership, and hides the seat.
        /// </summary>
        public void Remove ()
        {
            ResetGun();

            foreach (var bullet in bulletList)
            {
                if (bullet != null)
                {
                    Destroy(bullet.gameObject);
                }
            }

            bulletList = new List<Fish_BulletBehavior>();
            gunInfoDict = new Dictionary<int, GunInfo>();

            minusBetButton.onClick.RemoveListener (OnMinusBetClicked);
            plusBetButton.onClick.RemoveListener (OnPlusBetClicked);

            foreach (Button button in shotButton)
            {
                button.onClick.RemoveListener (RequestFireSuperWeapon);
                button.gameObject.SetActive (false);
            }

            weaponBase.GetComponent<Button>().onClick.RemoveListener(ChangeWeapon);

            curPosition = 0.0f;
            curShootInterval = 0.0f;
            curMoveRate = 0.0f;

            _gunSeatNum = 0;
            _myOwnGun = false;

            SetButtonActivate (false);
            canvas.SetActive (false);
            this.gameObject.SetActive (false);

            for (int i = 0; i < gunType.Length; i++)
            {
                gunType[i].SetActive (false);
            }
            LeanTween.cancel(tweenGunId);

            flipC = false;
        }

        /// <summary>
        /// Returns the new state so the caller can update its toggle display.
        /// </summary>
        public bool ToggleAutoShot ()
        {
            isAutoShoot = !isAutoShoot;
            return isAutoShoot;
        }

        /// <summary>
        /// Sends the step, +1 or -1 from the buttons, to PoolView; the shown bet changes only when
        /// UpdateBetAmount is called back.
        /// </summary>
        public void ChangeBetAmount (int changeValue)
        {
            if (_isBetLocked)
            {
                return;
            }

            pv.PlayerChangeBetAmount(changeValue);
        }

        /// <summary>
        /// Writes the bet into the main label and every power-up bet label, and stores it for the
        /// GunShoot messages this gun builds.
        /// </summary>
        public void UpdateBetAmount (int betAmount)
        {
            betText.text = betAmount.ToString ();
            betValue = betAmount;

            for(int i = 0; i < powerUpBetAmount.Length; i++)
            {
                powerUpBetAmount[i].text = betAmount.ToString();
            }
        }
        
        /// <summary>
        /// Reports a special-fish shot for the local seat, using fishType as the gun type, and
        /// locks control, bet and shooting. They are released later by UnlockGun or
        /// ResetGunAfterSpecial; other seats ignore the call.
        /// </summary>
        public void SendSpecialFish (int fishType)
        {
            if (_myOwnGun)
            {
                pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, fishType, transform.transform.localEulerAngles.z, betValue));
                _isControlLocked = true;
                _isBetLocked = true;
                shootLocked = true;
            }
        }

        public GameObject boomEffect;
        public Sprite boomAreaSprite;

        /// <summary>
        /// Stored by the Pre*Explose methods and read when the explosion is triggered. boomPattern
        /// is both the name of the Animator state played and the factor for the unlock delay.
        /// </summary>
        private Vector3 boomPos;
        private int boomPattern;

        /// <summary>
        /// The local seat sends a shot tagged with bossType and waits for PressFireButton to
        /// trigger the explosion. Other seats trigger it at once with bossType + 200 and no shoot
        /// id. Both routes reach the same index: own bossType 101 gives 101 - 101 = 0, and a
        /// replayed 101 becomes 301, giving 301 - 301 = 0.
        /// </summary>
        public void PreBossBombExplose(Vector3 position, int pattern, int bossType)
        {
            this.boomPos = position;
            this.boomPattern = pattern;

            int type = 0;
            if (_myOwnGun)
            {
                pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, bossType, transform.transform.localEulerAngles.z, betValue));
            }
            else
            {
                type = bossType + 200;
                TriggerBossBombExplosion(-1, type);
            }
        }

        /// <summary>
        /// Plays the boss bomb effect and locks the seat for its duration. The panel index is gunId
        /// - 301 above 300 and gunId - 101 between 101 and 299, otherwise 0. With the default gunId
        /// of -1 the power-up panel is skipped, but effect 0 is still spawned.
        /// </summary>
        public void TriggerBossBombExplosion(long shootId, int gunId = -1)
        {
            _isControlLocked = true;
            _isBetLocked = true;
            shootLocked = true;

            currentGunType = gunType[4];
            if (pv == null)
            {
                pv = GameObject.FindObjectOfType<PoolView>();
            }
            
            int tempInt = 0;
            if (gunId > 300)
            {
                tempInt = (gunId - 301);
            }
            else if(gunId > 100 && gunId < 300)
            {
                tempInt = (gunId - 101);
            }

            if(gunId != -1)
            {
                powerUpPic[tempInt].SetActive(true);
                powerUpPic[tempInt].GetComponentInChildren<Text>().text = betValue.ToString();
                // fireStormTotalWin doubles as the power-up total, so this zeroes it before
                // AddPowerUpWin starts adding to it.
                fireStormTotalWin = 0.0f;
                spcialPayTotalTxt.text = fireStormTotalWin.ToString();
                spcialPayTotalTxt.gameObject.SetActive(true);
            }

            FishSfxController fsc = FindObjectOfType<FishSfxController>();
            if (fsc != null)
            {
                fsc.PlaySpecialFish();
            }

            // The effect is created under fishHolder, placed at the world position stored by
            // PreBossBombExplose, then tweened to fishHolder's local origin over 1.5 seconds. Its
            // Animator is disabled until the move ends, so the pattern animation, for example
            // state "2" for pattern 2, does not start early.
            GameObject boom = Instantiate(pv.bossBoomEffect[tempInt], pv.fishHolder.gameObject.transform);
            boom.transform.position = this.boomPos;

            if (flipC == true)
            {
                boom.transform.localScale = new Vector3(-1, -1, 1);
            }

            // The spawned behaviour gets this gun, the type and the shoot id, and reports hits
            // through this view.
            BombBossBehavior tBehavior = boom.GetComponentInChildren<BombBossBehavior>();
            tBehavior.gv = this;
            tBehavior.thisGunType = gunId;
            tBehavior.bulletId = shootId;
            tBehavior.isOwnGun = _myOwnGun;
            tBehavior.boomCount = 0;
            tBehavior.UpdateText();
            boom.GetComponent<Animator>().enabled = false;

            LeanTween.moveLocal(boom, Vector3.zero, 1.5f).setOnComplete(delegate
            {
                boom.GetComponent<Animator>().enabled = true;
                boom.GetComponent<Animator>().Play(this.boomPattern.ToString ());

            });
            
            // Control, bet and shooting unlock after boomPattern × 3 seconds, 6 seconds for
            // pattern 2. The power-up panels and total hide 4 seconds after that.
            LeanTween.delayedCall(this.gameObject, this.boomPattern * 3f, delegate
            {

                _isControlLocked = false;
                _isBetLocked = false;
                shootLocked = false;

                LeanTween.delayedCall(this.gameObject, 4, delegate
                {
                    for (int i = 0; i < this.powerUpPic.Length; i++)
                    {
                        this.powerUpPic[i].SetActive(false);
                    }
                    spcialPayTotalTxt.gameObject.SetActive(false);

                });
            });
        }

        /// <summary>
        /// Same hand-off as PreBossBombExplose for the normal fish bomb: the local seat sends a
        /// FISH_BOMB shot, other seats explode at once with shoot id -1.
        /// </summary>
        public void PreBombExplose(Vector3 position, int pattern)
        {
            this.boomPos = position;
            this.boomPattern = pattern;
            if (_myOwnGun)
            {
                pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, (int)HashUtil.WeaponTypes.FISH_BOMB, transform.transform.localEulerAngles.z, betValue));
            }
            else
            {
                TriggerBombExplosion(-1);
            }
        }

        /// <summary>
        /// Adds to the shared fireStormTotalWin and shows it on the power-up total. The
        /// "###,###,###,##0" format groups thousands and drops decimals, so 1234567 prints as
        /// "1,234,567" under a culture that uses commas, and 0 still prints as "0".
        /// </summary>
        public void AddPowerUpWin(double number)
        {
            fireStormTotalWin = fireStormTotalWin + number;
            spcialPayTotalTxt.text = fireStormTotalWin.ToString("###,###,###,##0");
        }

        /// <summary>
        /// Running total for drill, laser and bomb wins, zeroed by FireDrill, FireLaser,
        /// TriggerBombExplosion and ResetGunAfterSpecial.
        /// </summary>
        public void AddSuperWin(double number)
        {
            superTotalWin = superTotalWin + number;
            superTotalWinTxt.text = superTotalWin.ToString("###,###,###,##0");
        }

        /// <summary>
        /// Normal fish-bomb counterpart of TriggerBossBombExplosion. It uses super-weapon panel 2
        /// and superTotalWin, swaps the area sprite, unlocks after boomPattern × 1.5 seconds, 3
        /// seconds for pattern 2, and hides the panels 3 seconds later.
        /// </summary>
        public void TriggerBombExplosion (long shootId)
        {
            _isControlLocked = true;
            _isBetLocked = true;
            shootLocked = true;
            currentGunType = gunType[4];
            if (pv == null)
            {
                pv = GameObject.FindObjectOfType<PoolView>();
            }

            superWeaponPic[2].SetActive(true);
            superWeaponPic[2].GetComponentInChildren<Text>().text = betValue.ToString();
            superTotalWin =  0.0f;
            superTotalWinTxt.text = superTotalWin.ToString();
            superTotalWinTxt.gameObject.SetActive(true);

            GameObject boom = Instantiate (boomEffect, pv.fishHolder.gameObject.transform);
            boom.transform.position = this.boomPos;
            boom.transform.Find("Area").GetComponent<SpriteRenderer>().sprite = boomAreaSprite;
           
            BombCrabBehavior tBehavior = boom.GetComponentInChildren<BombCrabBehavior> ();
            tBehavior.gv = this;
            tBehavior.thisGunType = (int)HashUtil.WeaponTypes.FISH_BOMB;
            tBehavior.bulletId = shootId;
            tBehavior.isOwnGun = _myOwnGun;
            tBehavior.boomCount = 0;
            tBehavior.UpdateText ();
            boom.GetComponent<Animator> ().enabled = false;

            LeanTween.moveLocal (boom, Vector3.zero, 1.5f).setOnComplete (delegate
            {
                boom.GetComponent<Animator> ().enabled = true;
                boom.GetComponent<Animator> ().Play (this.boomPattern.ToString ());
            });
            LeanTween.delayedCall (this.gameObject, this.boomPattern * 1.5f, delegate
            {

                _isControlLocked = false;
                _isBetLocked = false;
                shootLocked = false;

                LeanTween.delayedCall(this.gameObject, 3f, delegate
               {
                   for (int i = 0; i < this.superWeaponPic.Length; i++)
                   {
                       this.superWeaponPic[i].SetActive(false);
                   }
                   superTotalWinTxt.gameObject.SetActive(false);
               });
            });
        }

        /// <summary>
        /// Locks control and bet, starts the 30-second auto-fire countdown, shows visual 4 with the
        /// scale pop and readies the laser effect. Only the local seat asks PoolView for the next
        /// gun, 1 second later.
        /// </summary>
        public void EquipLaserGun ()
        {
            _isControlLocked = true;
            _isBetLocked = true;

            laserCount = 30.0f;
            laserC = true;
            foreach (GameObject gunGame in gunType)
            {
                gunGame.SetActive (false);
            }
            LeanTween.cancel(tweenGunId);
            currentGunType = gunType[4];
            currentGunType.SetActive (true);

            currentGunType.transform.Find("Gun").transform.localScale = new Vector3 (2, 2, 2);
            tweenGunId = LeanTween.scale(currentGunType.transform.Find("Gun").gameObject, new Vector3 (1, 1, 1), 0.5f).id; 

            laserBase.EquipWeapon ();

            if (!_myOwnGun)
            {
                return;
            }

            LeanTween.delayedCall(this.gameObject, 1.0f, delegate
            {
                pv.CheckNextGun();
            });
        }

        /// <summary>
        /// Shows laser panel 1 with the current bet and a zeroed win total, and hides every
        /// super-weapon panel 3 seconds later.
        /// </summary>
        public void FireLaser ()
        {
            superWeaponPic[1].SetActive(true);
            superWeaponPic[1].GetComponentInChildren<Text>().text = betValue.ToString();
            superTotalWin = 0.0f;
            superTotalWinTxt.text = superTotalWin.ToString();

            superTotalWinTxt.gameObject.SetActive(true);
            LeanTween.delayedCall(this.gameObject, 3, delegate
            {
                for (int i = 0; i < this.superWeaponPic.Length; i++)
                {
                    this.superWeaponPic[i].SetActive(false);
                }
                superTotalWinTxt.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Same as EquipLaserGun but with visual 3 and the drill countdown. The drill sound and the
        /// next-gun request run only for the local seat.
        /// </summary>
        public void EquipDrill ()
        {
            _isControlLocked = true;
            _isBetLocked = true;

            drillCount = 30.0f;
            drillC = true;

            foreach (GameObject gunGame in gunType)
            {
                gunGame.SetActive(false);
            }

            LeanTween.cancel(tweenGunId);
            currentGunType = gunType[3];
            currentGunType.SetActive(true);

            currentGunType.transform.Find("Gun").transform.localScale = new Vector3(2, 2, 2);
            tweenGunId = LeanTween.scale(currentGunType.transform.Find("Gun").gameObject, new Vector3(1, 1, 1), 0.5f).id;

            if (!_myOwnGun)
            {
                return;
            }

            FishSfxController fsc = FindObjectOfType<FishSfxController>();
            if(fsc != null)
            {
                fsc.PlayDrill(0);
            }

            LeanTween.delayedCall(this.gameObject, 1.0f, delegate
            {
                pv.CheckNextGun();
            });
        }

        /// <summary>
        /// Shows drill panel 0 with the bet and a zeroed win total. Nothing here hides it;
        /// SuperWeaponFinish or ResetGunAfterSpecial later do that.
        /// </summary>
        public void FireDrill ()
        {
            superWeaponPic[0].SetActive(true);
            superWeaponPic[0].GetComponentInChildren<Text>().text = betValue.ToString();
            superTotalWin = 0.0f;
            superTotalWinTxt.text = superTotalWin.ToString();

            superTotalWinTxt.gameObject.SetActive(true);
        }

        /// <summary>
        /// Clears all three locks at once; ResetGun calls it.
        /// </summary>
        public void UnlockGun ()
        {
            _isControlLocked = false;
            _isBetLocked = false;
            shootLocked = false;
        }

        /// <summary>
        /// Keeps only ids that gameArea still accepts as live targets and forwards them to PoolView
        /// with the gun type and shoot id. For hits [5, 9] where only 9 is live, [9] is sent; an
        /// empty array is still sent.
        /// </summary>
        public void HitUnit (double betAmount, int gunType, int[] fishHit, long shootId = 1)
        {
            List<int> sendToHit = new List<int>();

            for (int i = 0; i < fishHit.Length; i++)
            {
                if (gameArea.IsValidTarget(fishHit[i]))
                {
                    sendToHit.Add(fishHit[i]);
                }
            }
            pv.UpdateHitedFishes(sendToHit.ToArray (), gunType, shootId);
        }

        /// <summary>
        /// Aims bullet guns toward the touch point. The angle from up lies in 0–180 and is capped
        /// at 90, and a negative sign is used when the touch lies to the right. A touch at (-1, 1)
        /// from the gun gives z = 45; one at (1, -1) gives 135, capped to 90, so z = -90.
        /// </summary>
        private void ProcessTouchInput (Vector3 touchPos)
        {
            if (thisGunType == (int)HashUtil.WeaponTypes.WIKI_BALL)
            {
                return;
            }

            vectorToTouch.Set (touchPos.x - transform.transform.position.x, touchPos.y - transform.transform.position.y);
            shootAngle = Vector2.Angle (vectorToTouch.normalized, Vector2.up);
            if (shootAngle > 90.0f)
            {
                shootAngle = 90.0f;
            }

            transform.transform.localEulerAngles = new Vector3 (0.0f, 0.0f, ((vectorToTouch.x < 0.0f) ? 1 : -1) * shootAngle);

        }
        
        /// <summary>
        /// Shows the first special-fish panel with the current bet and hides the win text until
        /// OnFinishSpecialFish.
        /// </summary>
        public void OnInSpecialFish()
        {
            specialFishWinBase.SetActive(true);
            specialFishBetTxt.text = betValue.ToString();
            specialWinTxt.gameObject.SetActive(false);
        }

        /// <summary>
        /// Counts the win up from 0 to total over 1.5 seconds, for example 500 halfway through a
        /// total of 1000. The seat is reset through ResetGunAfterSpecial 3 seconds after the call.
        /// </summary>
        public void OnFinishSpecialFish(int total)
        {
            specialFishWinBase.SetActive(true);
            specialFishBetTxt.text = betValue.ToString();
            specialWinTxt.gameObject.SetActive(true);
            specialWinTxt.text = total.ToString("0");
            LeanTween.value(this.gameObject, 0, 1, 1.5f).setOnUpdate(delegate (float t)
            {
                specialWinTxt.text = ((double)total * t).ToString("###,###,###,##0");
            }).setOnComplete(delegate ()
            {
                specialWinTxt.text = total.ToString("###,###,###,##0");
            });

            LeanTween.delayedCall(this.gameObject, 3f, ResetGunAfterSpecial);
            
        }

        /// <summary>
        /// Same as OnInSpecialFish for the second special-fish panel.
        /// </summary>
        public void OnInSpecialFish2()
        {
            specialFishWinBase2.SetActive(true);
            specialFishBetTxt2.text = betValue.ToString();
            specialWinTxt2.gameObject.SetActive(false);
        }

        /// <summary>
        /// Same count-up and 3-second reset as OnFinishSpecialFish, using the second panel.
        /// </summary>
        public void OnFinishSpecialFish2(int total)
        {
            specialFishWinBase2.SetActive(true);
            specialFishBetTxt2.text = betValue.ToString();
            specialWinTxt2.gameObject.SetActive(true);
            specialWinTxt2.text = total.ToString("0");
            LeanTween.value(this.gameObject, 0, 1, 1.5f).setOnUpdate(delegate (float t)
            {
                specialWinTxt2.text = ((double)total * t).ToString("###,###,###,##0");
            }).setOnComplete(delegate ()
            {
                specialWinTxt2.text = total.ToString("###,###,###,##0");
            });

            LeanTween.delayedCall(this.gameObject, 3f, ResetGunAfterSpecial);
        }

        public GameObject specialFishWinBase;
        public Text specialFishBetTxt;
        public Text specialWinTxt;
        public GameObject specialFishWinBase2;
        public Text specialFishBetTxt2;
        public Text specialWinTxt2;

        public Sprite[] swFishSprite;
        public GameObject fireStormSWappearPrefab;
        public GameObject fireStormBase;
        public Text fireStormTimerTxt;
        public Text fireStormTotalWinTxt;
        public Text fireStormTotalWinResultTxt;
        /// <summary>
        /// Free-weapon win total, also used as the power-up total by AddPowerUpWin and
        /// TriggerBossBombExplosion.
        /// </summary>
        private double fireStormTotalWin;

        /// <summary>
        /// Starts the free weapon. It hides the beam, locks control, bet and shooting, and zeroes
        /// the total. It then shows the appear prefab under PoolView for 3 seconds and flies it
        /// onto the gun over 1 second before EnableFreeWeapon runs, 4 seconds in all.
        /// </summary>
        public void AppearFreeWeapon ()
        {
            lightningBase.ShotTarget(null, flipC);
            _isControlLocked = true;
            _isBetLocked = true;
            shootLocked = true;
            Debug.Log("shootLocked:4");
            fireStormTotalWin = 0.0f;

            GameObject tempObj = Instantiate(fireStormSWappearPrefab, pv.transform);
            LeanTween.delayedCall(tempObj, 3, delegate
             {
                LeanTween.move(tempObj, this.gameObject.transform.position, 1.0f).setOnComplete(delegate ()
                 {
                     EnableFreeWeapon();
                     Destroy(tempObj);
                 });

             });
        }

        /// <summary>
        /// Wins are counted only while the seat holds the fire storm; other calls are ignored.
        /// </summary>
        public void AddFreeWeaponWin (double number)
        {
            if (thisGunType != (int)HashUtil.WeaponTypes.FIRE_STORM)
            {
                return;
            }

            fireStormTotalWin = fireStormTotalWin + number;
            fireStormTotalWinTxt.text = fireStormTotalWin.ToString("###,###,###,##0");
        }

        /// <summary>
        /// Shows the fire-storm visual and uses type 1's shootingInterval as its fire rate, so
        /// gunInfoDict must contain type 1. After 3 seconds control and shooting unlock while the
        /// bet stays locked, and the timer text counts from 28 down to 0 over 30 seconds, truncated
        /// to whole numbers.
        /// </summary>
        public void EnableFreeWeapon ()
        {
            fireStormBase.SetActive(true);
            foreach (GameObject gunGame in gunType)
            {
                gunGame.SetActive(false);
            }
            LeanTween.cancel(tweenGunId);
            currentGunType = gunType[5];
            currentGunType.SetActive(true);

            currentGunType.transform.Find("Gun").transform.localScale = new Vector3(2, 2, 2);
            tweenGunId = LeanTween.scale(currentGunType.transform.Find("Gun").gameObject, new Vector3(1, 1, 1), 0.5f).setOnComplete(delegate ()
             {
                 _isChangeWeapon = false;
             }).id;

            bulletShootInterval = gunInfoDict[1].shootingInterval;

            fireStormTimerTxt.text = "0";
            LeanTween.delayedCall(fireStormBase, 3, delegate
            {
                _isControlLocked = false;
                shootLocked = false;

                LeanTween.value(fireStormTimerTxt.gameObject, 28, 0, 30).setOnUpdate(delegate (float t)
                {
                    fireStormTimerTxt.text = ((int)t).ToString();
                }).setOnComplete(delegate ()
                {
                });
            });
        }

        /// <summary>
        /// Plays the "end" animation, counts the free-weapon total up over 1.5 seconds and resets
        /// the seat 3 seconds after the call; UpdateThisGunType calls it when leaving the fire
        /// storm.
        /// </summary>
        public void DisplayFreeResult ()
        {
            fireStormBase.GetComponentInChildren<Animator>().Play("end");
            fireStormTotalWinResultTxt.text = "0";
            LeanTween.value(fireStormTotalWinResultTxt.gameObject, 0, 1, 1.5f).setOnUpdate(delegate (float t)
            {
                fireStormTotalWinResultTxt.text = (fireStormTotalWin * t).ToString("###,###,###,##0");
            }).setOnComplete(delegate ()
            {
                fireStormTotalWinResultTxt.text = fireStormTotalWin.ToString("###,###,###,##0");
            });
            LeanTween.delayedCall(fireStormBase, 3, delegate
            {
                ResetGunAfterSpecial();
            });
        }

        /// <summary>
        /// Common exit after specials, bombs and the free weapon. It hides the special and
        /// fire-storm panels, clears all locks and zeroes both totals and their labels; the timer
        /// label shows "0" because it reuses the zeroed total.
        /// </summary>
        public void ResetGunAfterSpecial()
        {
            specialFishWinBase.SetActive(false);
            specialFishWinBase2.SetActive(false);

            fireStormBase.SetActive(false);
            _isControlLocked = false;
            _isBetLocked = false;
            shootLocked = false;

            superTotalWin = 0.0f;
            superTotalWinTxt.text = superTotalWin.ToString();

            fireStormTotalWin = 0.0f;
            fireStormTimerTxt.text = fireStormTotalWin.ToString();
            fireStormTotalWinResultTxt.text = fireStormTotalWin.ToString("###,###,###,##0");
            fireStormTotalWinTxt.text = fireStormTotalWin.ToString("###,###,###,##0");
        }

        /// <summary>
        /// Goes through RequestFire, so the same balance and interval checks apply, and does
        /// nothing while control is locked.
        /// </summary>
        public void RequestFireSuperWeapon ()
        {
            if (!isControlLocked)
            {
                RequestFire();
            }
        }

        /// <summary>
        /// Locks control first, so a second call before the effect finishes returns at once. The
        /// laser's FireWeapon takes the shoot id before the owner flag, the reverse of the drill's
        /// order.
        /// </summary>
        public void FireSuperWeapon (GunShoot gunShoot, long shootId)
        {
            if (_isControlLocked)
            {
                return;
            }

            _isControlLocked = true;


            if (gunShoot.gunType == 4)
            {
                drillC = false;
                drillCount = 30.0f;
                drillBase.FireWeapon (gunShoot, myOwnGun, shootId, flipC);
            }

            if (gunShoot.gunType == 5)
            {
                laserC = false;
                laserCount = 30.0f;
                laserBase.FireWeapon (gunShoot, shootId, myOwnGun, flipC);
            }
        }

        /// <summary>
        /// Hides the super-weapon panels after 3 seconds. The local seat asks PoolView for the next
        /// gun at once, without waiting for that delay.
        /// </summary>
        public void SuperWeaponFinish()
        {
            LeanTween.delayedCall(this.gameObject, 3.0f, delegate
            {
                for (int i = 0; i < this.superWeaponPic.Length; i++)
                {
                    this.superWeaponPic[i].SetActive(false);
                }

                superTotalWinTxt.gameObject.SetActive(false);
            });

            if (!_myOwnGun)
            {
                return;
            }

            pv.CheckNextGun();
        }


        /// <summary>
        /// Indexed by the boss-bomb index computed in TriggerBossBombExplosion.
        /// </summary>
        public GameObject[] powerUpPic;
        public GameObject[] fishPos;

        public Text spcialPayTotalTxt;
        public Text[] powerUpBetAmount;

        /// <summary>
        /// Index 0 is the drill, 1 the laser and 2 the fish bomb.
        /// </summary>
        public GameObject[] superWeaponPic;
        public Text superTotalWinTxt;
        private double superTotalWin = 0;

        /// <summary>
        /// Marker now shown for the lightning selection; GetFishType dims it to grey (73) or sets
        /// it to full white depending on whether a live target of that code exists.
        /// </summary>
        private GameObject selectedObj;
        /// <summary>
        /// Fires the local lightning gun. It needs enough balance, a selected code with a live
        /// target and an aimable transform; otherwise the beam is cleared or nothing happens. Stale
        /// creature selections are dropped first, the beam is aimed, and when the interval allows
        /// the shot is sent and a hit is applied at once.
        /// </summary>
        public void LightningShoot ()
        {
            if (pv.userDict[gunSeatNum].balance < betValue)
            {
                lightningBase.ShotTarget(null, flipC);
                return;
            }

            if (currentSelectedDragon != null && !gameArea.IsValidTarget(currentSelectedDragon.fish.targetId))
            {
                currentSelectedDragon = null;
            }

            if (currentSelectedTaco != null && !gameArea.IsValidTarget(currentSelectedTaco.fish.targetId))
            {
                currentSelectedTaco = null;
            }

            if (currentSelectedCrab != null && !gameArea.IsValidTarget(currentSelectedCrab.fish.targetId))
            {
                currentSelectedCrab = null;
            }

            if (currentSelectedBulbFish != null && !gameArea.IsValidTarget(currentSelectedBulbFish.fish.targetId))
            {
                currentSelectedBulbFish = null;
            }

            if (currentSelectedCrocodile != null && !gameArea.IsValidTarget(currentSelectedCrocodile.fish.targetId))
            {
                currentSelectedCrocodile = null;
            }

            if (currentSelectedDragon2 != null && !gameArea.IsValidTarget(currentSelectedDragon2.fish.targetId))
            {
                currentSelectedDragon2 = null;
            }

            if (currentSelectedTurtle != null && !gameArea.IsValidTarget(currentSelectedTurtle.fish.targetId))
            {
                currentSelectedTurtle = null;
            }

            // currentSelectedFish is not rechecked against IsValidTarget here; GetFishType clears
            // it each frame when its id is no longer valid.
            bool isTargeted = (currentSelectedFish != null || currentSelectedDragon != null || currentSelectedTaco != null || currentSelectedCrab != null
                || currentSelectedBulbFish != null || currentSelectedCrocodile != null || currentSelectedDragon2 != null || currentSelectedTurtle != null);

            if (selectedFishC == false || isTargeted == false)
            {
                lightningBase.ShotTarget(null, flipC);
                return;
            }

            // The beam aims at the last non-null selection in this order, so a turtle overrides
            // every earlier kind.
            if (isTargeted)
            {
                Transform dir = null;
                if (currentSelectedFish != null)
                    dir = currentSelectedFish.transform;

                if (currentSelectedDragon != null)
                    dir = currentSelectedDragon.ActiveGragonPart ();

                if (currentSelectedTaco != null)
                {
                    if (tempValue != currentSelectedTaco.fish.targetId)
                        tempValue = currentSelectedTaco.fish.targetId;
                    dir = currentSelectedTaco.GetTarget ();
                }

                if (currentSelectedCrab != null)
                {
                    if (tempValue != currentSelectedCrab.fish.targetId)
                        tempValue = currentSelectedCrab.fish.targetId;
                    dir = currentSelectedCrab.transform;
                }

                if (currentSelectedBulbFish != null)
                {
                    if (tempValue != currentSelectedBulbFish.fish.targetId)
                        tempValue = currentSelectedBulbFish.fish.targetId;

                    dir = currentSelectedBulbFish.transform;
                }

                if (currentSelectedCrocodile != null)
                {
                    if (tempValue != currentSelectedCrocodile.fish.targetId)
                        tempValue = currentSelectedCrocodile.fish.targetId;
                    dir = currentSelectedCrocodile.transform;
                }

                if (currentSelectedDragon2 != null)
                {
                    dir = currentSelectedDragon2.ActiveGragonPart ();
                }

                if (currentSelectedTurtle != null)
                {
                    if (tempValue != currentSelectedTurtle.fish.targetId)
                        tempValue = currentSelectedTurtle.fish.targetId;
                    dir = currentSelectedTurtle.transform;
                }


                if (dir == null)
                {
                    return;
                }

                lightningBase.ShotTarget (dir, flipC);

                vectorToTouch = dir.position - transform.position;
                shootAngle = Vector2.Angle (vectorToTouch.normalized, Vector2.up);
                lightningBase.gameObject.SetActive(true);

                UpdateImageInLightning();
                
                // Unflipped seats clamp the angle to at least 90. A target up and to the right is
                // reported as -90, and one at (1, -1) gives -135. Flipped seats subtract 180, so a
                // target at (-1, -1) gives 135 - 180 = -45.
                if (!flipC)
                {
                    if (shootAngle < 90.0f)
                    {
                        shootAngle = 90.0f;
                    }

                    lightningBase.transform.localEulerAngles = new Vector3(0.0f, 0.0f, ((vectorToTouch.x < 0.0f) ? 1 : -1) * shootAngle);
                }
                else
                {
                    lightningBase.transform.localEulerAngles = new Vector3(0.0f, 0.0f, ((vectorToTouch.x < 0.0f) ? 1 : -1) * shootAngle - 180.0f);
                }

                // The hit is sent with the previous confirmed shoot id right away rather than
                // waiting for a reply. The hit goes to the first non-null selection in this order,
                // starting with a plain fish.
                if (curShootInterval >= bulletShootInterval)
                {
                    pv.UpdateOwnGunShoot (new GunShoot (thisSeatInfo.playerId, thisGunType, transform.transform.localEulerAngles.z, betValue));
                    curShootInterval = 0.0f;

                    // 칼같은 타이밍에 불규칙하게 물고기가 터지게하기 위해서 선처리
                    if (currentSelectedFish != null)
                    {
                        HitUnit (betValue, (int)HashUtil.WeaponTypes.WIKI_BALL, new int[] { currentSelectedFish.fish.targetId }, bulletShotId);
                        currentSelectedFish.HitFishEffect ();
                    }
                    else if (currentSelectedDragon != null)
                    {
                        HitUnit (betValue, (int)HashUtil.WeaponTypes.WIKI_BALL, new int[] { currentSelectedDragon.fish.targetId }, bulletShotId);
                        currentSelectedDragon.HitFishEffect ();
                    }
                    else if (currentSelectedTaco != null)
                    {
                        HitUnit (betValue, (int)HashUtil.WeaponTypes.WIKI_BALL, new int[] { currentSelectedTaco.fish.targetId }, bulletShotId);
                        currentSelectedTaco.HitFishEffect ();
                    }
                    else if (currentSelectedCrab != null)
                    {
                        HitUnit (betValue, (int)HashUtil.WeaponTypes.WIKI_BALL, new int[] { currentSelectedCrab.fish.targetId }, bulletShotId);
                        currentSelectedCrab.HitFishEffect ();
                    }
                    else if (currentSelectedBulbFish != null)
                    {
                        HitUnit (betValue, (int)HashUtil.WeaponTypes.WIKI_BALL, new int[] { currentSelectedBulbFish.fish.targetId }, bulletShotId);
                        currentSelectedBulbFish.HitFishEffect ();
                    }
                    else if (currentSelectedCrocodile != null)
                    {
                        HitUnit (betValue, (int)HashUtil.WeaponTypes.WIKI_BALL, new int[] { currentSelectedCrocodile.fish.targetId }, bulletShotId);
                        currentSelectedCrocodile.HitFishEffect ();
                    }
                    else if (currentSelectedDragon2 != null)
                    {
                        HitUnit (betValue, (int)HashUtil.WeaponTypes.WIKI_BALL, new int[] { currentSelectedDragon2.fish.targetId }, bulletShotId);
                        currentSelectedDragon2.HitFishEffect ();
                    }
                    else if (currentSelectedTurtle != null)
                    {
                        HitUnit (betValue, (int)HashUtil.WeaponTypes.WIKI_BALL, new int[] { currentSelectedTurtle.fish.targetId }, bulletShotId);
                        currentSelectedTurtle.HitFishEffect ();
                    }

                    RequestFire ();
                }
            }
        }

        public void CancelLightningShoot ()
        {
            lightningBase.ShotTarget(null, flipC);
            lightningBase.gameObject.SetActive(false);
        }

        /// <summary>
        /// selectedFishId is the target id the lightning is bound to: 0 after a menu pick so
        /// GetFishType rebinds it, or a clicked id. selectedFishC says whether the selected code
        /// has a live target.
        /// </summary>
        private int tempValue;
        private int selectedFishId = 0;
        private bool selectedFishC = false;

        /// <summary>
        /// Current lightning targets, one field per creature kind; LightningShoot, GetFishType and
        /// OtherPlayerLoopLightning fill or clear them, and ResetAllSelected empties all of them.
        /// </summary>
        private FishBehavior currentSelectedFish;
        private DragonBehavior currentSelectedDragon;
        private TacoBehavior currentSelectedTaco;
        private CrabBehavior currentSelectedCrab;
        private CrocodileBehavior currentSelectedCrocodile;
        private BulbFishBehavior currentSelectedBulbFish;
        private Dragon2Behavior currentSelectedDragon2;
        private TurtleBehavior currentSelectedTurtle;

        /// <summary>
        /// Refreshes the lightning selection every frame from gameArea.GetFishType, a map of target
        /// id to type code. It dims or brightens the marker, picks a concrete code for the 100–199
        /// group, and rebinds the creature fields when the bound id is no longer a valid target.
        /// </summary>
        public void GetFishType ()
        {
            Dictionary<int, int> fishContainer = gameArea.GetFishType;

            // Scans codes 101 to 107 in order, and each one present overwrites selectedFish. With
            // a crab (101) and a dragon (102) both alive, 102 is kept, and the next frame stays in
            // this branch because 102 is still in range.
            if (selectedFish >= 100 && selectedFish < 200)
            {
                selectedObj.GetComponent<Image>().color = new Color32(73, 73, 73, 255);
                selectedFishC = false;
                currentSelectedFish = null;

                int[] container = { 101, 102, 103, 104, 105, 106, 107 };
                for (int i = 0; i < container.Length; i++)
                {
                    if (fishContainer.ContainsValue(container[i]))
                    {
                        if (selectedObj != null)
                        {
                            selectedObj.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                        }
                        selectedFishC = true;
                        selectedFish = container[i];
                    }
                }
            }
            else if (selectedFish == 300)
            {
                selectedObj.GetComponent<Image>().color = new Color32(73, 73, 73, 255);
                selectedFishC = false;
                currentSelectedFish = null;
                var pairs = gameArea.GetFishBehavior;
                foreach (var pair in pairs.Values)
                {
                    if (pair.fish.specialType == (int)eSpecialFish.Gold)
                    {
                        selectedObj.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                        selectedFishC = true;
                        selectedFishId = pair.fish.targetId;
                        currentSelectedFish = pair;
                    }
                }
            }
            else if (selectedFish == 301)
            {
                selectedObj.GetComponent<Image>().color = new Color32(73, 73, 73, 255);
                selectedFishC = false;
                currentSelectedFish = null;
                var pairs = gameArea.GetFishBehavior;
                foreach (var pair in pairs.Values)
                {
                    if (pair.fish.specialType == (int)eSpecialFish.Silver || pair.fish.specialType == (int)eSpecialFish.Obstacle)
                    {
                        selectedObj.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                        selectedFishC = true;
                        selectedFishId = pair.fish.targetId;
                        currentSelectedFish = pair;
                    }
                }
            }
            else
            {
                if (selectedObj != null)
                {
                    selectedObj.GetComponent<Image>().color = new Color32(73, 73, 73, 255);
                }

                // Plain type codes only brighten the marker when a live target of that code
                // exists; the id is bound by the block below.
                if (fishContainer.ContainsValue(selectedFish))
                {
                    if (selectedObj != null)
                    {
                        selectedObj.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                    }
                    selectedFishC = true;
                }
            }
            
            // When the bound id is gone, or still 0 after a menu pick, the first id carrying the
            // selected code is bound to its creature dictionary. Multi-part creatures return on
            // their first match, while plain fish keep scanning, so later ids overwrite
            // currentSelectedFish.
            if (selectedFishC && !gameArea.IsValidTarget(selectedFishId))
            {
                currentSelectedFish = null;
                currentSelectedDragon = null;
                currentSelectedCrab = null;
                currentSelectedBulbFish = null;
                currentSelectedCrocodile = null;
                currentSelectedDragon2 = null;
                currentSelectedTurtle = null;

                var pairs = fishContainer.Keys;
                foreach (var pair in pairs)
                {
                    if (fishContainer[pair].Equals(selectedFish))
                    {
                        selectedFishId = pair;
                        if (gameArea.GetFishBehavior.ContainsKey(selectedFishId))
                        {
                            currentSelectedFish = gameArea.GetFishBehavior[selectedFishId];
                        }
                        if (gameArea.GetDragonBehavior.ContainsKey(selectedFishId))
                        {
                            currentSelectedDragon = gameArea.GetDragonBehavior[selectedFishId];
                            return;
                        }
                        if (gameArea.GetTacoBehavior.ContainsKey(selectedFishId))
                        {
                            currentSelectedTaco = gameArea.GetTacoBehavior[selectedFishId];
                            return;
                        }
                        if (gameArea.GetCrabBehavior.ContainsKey(selectedFishId))
                        {
                            currentSelectedCrab = gameArea.GetCrabBehavior[selectedFishId];
                            return;
                        }
                        if (gameArea.GetBulbFishBehavior.ContainsKey(selectedFishId))
                        {
                            currentSelectedBulbFish = gameArea.GetBulbFishBehavior[selectedFishId];
                            return;
                        }
                        if (gameArea.GetCrocodileBehavior.ContainsKey(selectedFishId))
                        {
                            currentSelectedCrocodile = gameArea.GetCrocodileBehavior[selectedFishId];
                            return;
                        }
                        if (gameArea.GetDragon2Behavior.ContainsKey(selectedFishId))
                        {
                            currentSelectedDragon2 = gameArea.GetDragon2Behavior[selectedFishId];
                            return;
                        }
                        if (gameArea.GetTurtleBehavior.ContainsKey(selectedFishId))
                        {
                            currentSelectedTurtle = gameArea.GetTurtleBehavior[selectedFishId];
                            return;
                        }
                    }
                }
            }
        }

        public void CheckAndResetDragonSelected ()
        {
        }

        /// <summary>
        /// Clears every creature selection; click-to-target calls it before storing a new one so
        /// only one kind stays set.
        /// </summary>
        public void ResetAllSelected()
        {
            currentSelectedFish = null;
            currentSelectedDragon = null;
            currentSelectedTaco = null;
            currentSelectedCrab = null;
            currentSelectedBulbFish = null;
            currentSelectedCrocodile = null;
            currentSelectedDragon2 = null;
            currentSelectedTurtle = null;
        }

        /// <summary>
        /// Menu pick of a target code. It clears the bound id so GetFishType rebinds on the next
        /// frame and shows the matching marker. For any code from 100 to 199 the last entry's
        /// marker is also shown and becomes selectedObj.
        /// </summary>
        public void UpdateSelectedFishType (int value)
        {
            selectedFish = value;
            selectedFishId = 0;
            bool isValid = false;
            foreach (FishType fish in gun03SelectedObj)
            {
                fish.obj.SetActive(false);
                if (fish.type == value)
                {
                    fish.obj.SetActive(true);
                    selectedObj = fish.obj;
                }
            }

            if (!isValid && (value >= 100 && value < 200))
            {
                gun03SelectedObj[gun03SelectedObj.Length - 1].obj.SetActive (true);
                selectedObj = gun03SelectedObj[gun03SelectedObj.Length - 1].obj;
            }
        }

        /// <summary>
        /// Click pick: keeps the clicked id, so GetFishType leaves the binding alone while that
        /// target stays valid.
        /// </summary>
        public void UpdateClickSelectedFishType(int value, int id)
        {
            selectedFish = value;
            selectedFishId = id;
            UpdateImageInLightning();
        }

        /// <summary>
        /// Shows only the marker matching selectedFish; if none matches, every marker is hidden and
        /// selectedObj keeps its previous object.
        /// </summary>
        public void UpdateImageInLightning()
        {
            foreach (FishType fish in gun03SelectedObj)
            {
                fish.obj.SetActive(false);
                if (fish.type == selectedFish)
                {
                    fish.obj.SetActive(true);
                    selectedObj = fish.obj;
                }
            }
        }

        public void RequestLightningList ()
        {
            if (myOwnGun)
            {
                lcv.Show ();
            }
        }

        /// <summary>
        /// Enables or disables only the two bet buttons; the PoolView Init turns them on and the
        /// other-seat Init turns them off.
        /// </summary>
        public void SetButtonActivate (bool isActive)
        {
            minusBetButton.interactable = isActive;
            plusBetButton.interactable = isActive;
        }

        /// <summary>
        /// Reports the rotation since the last report, only when curMoveRate is non-zero, then
        /// makes the reported end the next start.
        /// </summary>
        private void UpdateOwnGunMove ()
        {
            if (curMoveRate != 0.0f)
            {
                endingAngle = transform.transform.localEulerAngles.z;

                pv.UpdateOwnGunMove (new GunMove (gunSeatNum, curMoveRate, startingAngle, endingAngle));

                curMoveRate = 0.0f;
                startingAngle = endingAngle;
            }
        }

        /// <summary>
        /// Requests a shot for the local seat if the balance covers the bet and the interval has
        /// passed. At 60 frames per second and a 0.3-second interval, the timer reaches 0.3 after
        /// about 18 frames. The bullet itself is spawned only when PressFireButton receives the
        /// confirmed shot.
        /// </summary>
        private void RequestFire ()
        {
            if (pv.userDict[gunSeatNum].balance < betValue)
            {
                return;
            }

            if (curShootInterval >= bulletShootInterval)
            {
                curShootInterval = 0.0f;

                pv.UpdateOwnGunShoot (new GunShoot (thisSeatInfo.playerId, thisGunType, transform.transform.localEulerAngles.z, betValue));
            }
        }

        /// <summary>
        /// Handles the confirmed shot for the local seat. It checks in order the normal fish bomb,
        /// boss bombs (above 100), the fire storm, bullet guns chosen by this gun's own type,
        /// lightning, and types above 3. The first three return early.
        /// </summary>
        public void PressFireButton (GunShoot gunShoot)
        {
            if (gunShoot.gunType == (int)eFishBomb.Normal)
            {
                TriggerBombExplosion(gunShoot._shootId);
                return;
            }

            if(gunShoot.gunType > 100)
            {
                TriggerBossBombExplosion(gunShoot._shootId, gunShoot.gunType);
                return;
            }

            if (gunShoot.gunType == (int)HashUtil.WeaponTypes.FIRE_STORM)
            {
                Fish_BulletBehavior blt = Instantiate(bulletPrefs[2], launcher.position, transform.transform.localRotation).GetComponent<Fish_BulletBehavior>();
                if (!flipC)
                {
                    blt.Init(this, currentGunType.transform.up, flipValue, gunShoot._shootId);
                }
                else
                {
                    blt.Init(this, -currentGunType.transform.up, flipValue, gunShoot._shootId);
                }

                bulletShotId = gunShoot._shootId;

                bulletList.Add (blt);
                

                foreach (GameObject gunGame in gunType)
                {
                    if (gunGame.activeInHierarchy == true)
                    {
                        gunGame.GetComponentInChildren<Animator> ().Play ("fire", -1, 0.0f);
                    }
                }
                return;
            }

            if (thisGunType < 3)
            {
                // Type 2 fires two bullets 0.4 units left and right of the launcher. They take ids
                // shootId + 1 and + 2, so shoot id 50 gives 51 and 52, and bulletShotId keeps 51.
                if (thisGunType == 2)
                {
                    Vector3 gunpos = launcher.position;
                    GameObject blt1 = Instantiate(bulletPrefs[thisGunType - 1], new Vector3(gunpos.x - 0.4f, gunpos.y, gunpos.z), transform.transform.localRotation);
                    GameObject blt2 = Instantiate(bulletPrefs[thisGunType - 1], new Vector3(gunpos.x + 0.4f, gunpos.y, gunpos.z), transform.transform.localRotation);
                    Fish_BulletBehavior blts1 = blt1.GetComponent<Fish_BulletBehavior>();
                    Fish_BulletBehavior blts2 = blt2.GetComponent<Fish_BulletBehavior>();
                    if (!flipC)
                    {
                        blts1.Init(this, currentGunType.transform.up, flipValue, gunShoot._shootId + 1);
                        blts2.Init(this, currentGunType.transform.up, flipValue, gunShoot._shootId + 2);
                    }
                    else
                    {
                        blts1.Init(this, -currentGunType.transform.up, flipValue, gunShoot._shootId + 1);
                        blts2.Init(this, -currentGunType.transform.up, flipValue, gunShoot._shootId + 2);
                    }
                    bulletShotId = gunShoot._shootId + 1;
                    bulletList.Add(blts1);
                    bulletList.Add(blts2);
                }
                else // 1
                {
                    Fish_BulletBehavior blt = Instantiate (bulletPrefs[thisGunType - 1], launcher.position, transform.transform.localRotation).GetComponent<Fish_BulletBehavior> ();
                    if (!flipC)
                    {
                        blt.Init(this, currentGunType.transform.up, flipValue, gunShoot._shootId);
                    }
                    else
                    {
                        blt.Init(this, -currentGunType.transform.up, flipValue, gunShoot._shootId);
                    }
                    bulletShotId = gunShoot._shootId;
                    bulletList.Add (blt);
                }

                // Restarts the "fire" animation from its first frame on whichever visual is
                // active.
                foreach (GameObject gunGame in gunType)
                {
                    if (gunGame.activeInHierarchy == true)
                    {
                        gunGame.GetComponentInChildren<Animator> ().Play ("fire", -1, 0.0f);
                    }
                }
            }

            if (gunShoot.gunType == (int)HashUtil.WeaponTypes.WIKI_BALL)
            {
                bulletShotId = gunShoot._shootId;
            }

            // The super weapon is fired from this gun's own type, angle and bet rather than the
            // incoming values; FireSuperWeapon ignores it if control is already locked.
            if (gunShoot.gunType > 3)
            {
                bulletShotId = gunShoot._shootId;
                FireSuperWeapon (new GunShoot (thisSeatInfo.playerId, thisGunType, this.transform.localEulerAngles.z, betValue), gunShoot._shootId);
            }
        }

        /// <summary>
        /// Sets up another player's seat. It fills the gun data, shows the visual for the seat's
        /// type or equips drill or laser, copies the stored bet and disables the bet buttons. It
        /// adds no listeners, does not reset the gun and leaves pv unassigned.
        /// </summary>
        public void Init (List<GunInfo> gunInfoList, int playerGunSeat, SeatInfo seatInfo)
        {
            thisSeatInfo = seatInfo;

            bulletList = new List<Fish_BulletBehavior> ();
            gunInfoDict = new Dictionary<int, GunInfo> ();
            for (int i = 0; i < gunInfoList.Count; i++)
            {
                gunInfoDict.Add (gunInfoList[i].type, gunInfoList[i]);
            }
            flipValue = 1;  // OTHER PLAYER THE INDEX SHOLD BE 1
            _myOwnGun = false;
            _gunSeatNum = thisSeatInfo.seatId;

            thisGunType = thisSeatInfo.gunType;

            foreach (GameObject gunGame in gunType)
            {
                gunGame.SetActive (false);
            }
            // Types up to 3 take their interval from gunInfoDict and show gunType[type - 1],
            // without the scale pop used for the local seat.
            if (thisGunType < 4)
            {
                bulletShootInterval = gunInfoDict[thisGunType].shootingInterval;
                currentGunType = gunType[thisGunType - 1];
                currentGunType.SetActive (true);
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

            // Same int.Parse conversion as the PoolView Init; a stored bet that is not a whole
            // number throws.
            UpdateBetAmount(int.Parse(seatInfo.previosBetValue.ToString()));

            SetButtonActivate (false);
            canvas.SetActive (true);
            this.gameObject.SetActive (true);

            if (seatInfo.seatId > 2)
            {
                flipC = true;
            }

        }

        public void UpdateThisGunPosition (GunMove gunMove)
        {
        }

        /// <summary>
        /// Replays another seat's shot. It copies the shot's bet to the labels, turns the gun to
        /// the shot angle and spawns its bullets, or fires its fish bomb or super weapon. The bet
        /// goes through double.ToString and int.Parse, so a fractional bet throws.
        /// </summary>
        public void ThisGunFireBullet (GunShoot gunShoot)
        {
            double shootAmount = gunShoot._betValue;
            UpdateBetAmount (int.Parse (shootAmount.ToString ()));

            if (gunShoot.gunType < 3)
            {
                if (gunShoot.gunType == 2)
                {
                    // For type 2, bullets are spawned only on every second message: with messages
                    // 1 to 4, the pair appears on 2 and 4. Each pair uses ids shootId + 1 and + 2
                    // like the local seat.
                    countOtherplayer++;

                    if(countOtherplayer >= 2)
                    {
                        countOtherplayer = 0;

                        Vector3 gunpos = launcher.position;
                        transform.transform.localEulerAngles = new Vector3(0.0f, 0.0f, gunShoot.shootAngle * flipValue);

                        GameObject blt1 = Instantiate(bulletPrefs[gunShoot.gunType - 1], new Vector3(gunpos.x - 0.4f, gunpos.y, gunpos.z), transform.transform.localRotation);
                        GameObject blt2 = Instantiate(bulletPrefs[gunShoot.gunType - 1], new Vector3(gunpos.x + 0.4f, gunpos.y, gunpos.z), transform.transform.localRotation);
                        Fish_BulletBehavior blts1 = blt1.GetComponent<Fish_BulletBehavior>();
                        Fish_BulletBehavior blts2 = blt2.GetComponent<Fish_BulletBehavior>();
                        if (!flipC)
                        {
                            blts1.Init(this, transform.transform.up * flipValue, flipValue, gunShoot._shootId + 1);
                            blts2.Init(this, transform.transform.up * flipValue, flipValue, gunShoot._shootId + 2);
                        }
                        else
                        {
                            blts1.Init(this, -transform.transform.up * flipValue, flipValue, gunShoot._shootId + 1);
                            blts2.Init(this, -transform.transform.up * flipValue, flipValue, gunShoot._shootId + 2);
                        }
                        bulletList.Add(blts1);
                        bulletList.Add(blts2);
                    }

                }
                else// gun1 
                {
                    transform.transform.localEulerAngles = new Vector3 (0.0f, 0.0f, gunShoot.shootAngle * flipValue);
                    Fish_BulletBehavior blt = Instantiate (bulletPrefs[gunShoot.gunType - 1], launcher.position, transform.transform.localRotation).GetComponent<Fish_BulletBehavior> ();
                    if (!flipC)
                    {
                        blt.Init(this, transform.transform.up * flipValue, flipValue, gunShoot._shootId);
                    }
                    else
                    {
                        blt.Init(this, -transform.transform.up * flipValue, flipValue, gunShoot._shootId);
                    }
                    bulletList.Add (blt);
                }
                foreach (Button button in shotButton)
                {
                    button.gameObject.SetActive (false);
                }
            }

            // Fish-bomb shots spawn bullet prefab 2 and return, so they never reach the
            // super-weapon branch below.
            if (gunShoot.gunType == (int)HashUtil.WeaponTypes.FISH_BOMB)
            {
                transform.transform.localEulerAngles = new Vector3 (0.0f, 0.0f, gunShoot.shootAngle * flipValue);
                Fish_BulletBehavior blt = Instantiate (bulletPrefs[2], launcher.position, transform.transform.localRotation).GetComponent<Fish_BulletBehavior> ();
                if (!flipC)
                {
                    blt.Init(this, transform.transform.up * flipValue, flipValue, gunShoot._shootId);
                }
                else
                {
                    blt.Init(this, -transform.transform.up * flipValue, flipValue, gunShoot._shootId);
                }
                bulletList.Add(blt);

                foreach (Button button in shotButton)
                {
                    button.gameObject.SetActive(false);
                }
                return;
            }

            if (gunShoot.gunType > 3)
            {
                transform.transform.localEulerAngles = new Vector3 (0.0f, 0.0f, gunShoot.shootAngle * flipValue);
                if (gunShoot.gunType == 4)
                {
                    drillC = false;
                    drillCount = 30.0f;
                    drillBase.FireWeapon (gunShoot, myOwnGun, gunShoot._shootId, flipC);
                }

                if (gunShoot.gunType == 5)
                {
                    laserC = false;
                    laserCount = 30.0f;
                    laserBase.FireWeapon (gunShoot, gunShoot._shootId, myOwnGun, flipC);
                }
            }
        }

        /// <summary>
        /// Replay state for another seat's lightning: whether it is running and which target id it
        /// follows.
        /// </summary>
        private bool otherFishC;
        private int otherFishId;

        /// <summary>
        /// Called for each lightning message from another seat. It renews the 2-second replay
        /// window and target id; if this seat no longer holds the lightning gun, the replay stops
        /// and the beam is cleared.
        /// </summary>
        public void OtherPlayerLightning (int fishId)
        {
            if (thisGunType == (int)HashUtil.WeaponTypes.WIKI_BALL)
            {
                loopTime = 2.0f;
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

        public int countOtherplayer = 0;

        /// <summary>
        /// Redraws another seat's lightning each frame. It resolves otherFishId across six creature
        /// dictionaries, aims the beam the same way as LightningShoot and plays hit effects on the
        /// shared interval. An invalid id, or one found in none of those six, ends the replay.
        /// </summary>
        private void OtherPlayerLoopLightning ()
        {
            if (gameArea.IsValidTarget (otherFishId))
            {
                currentSelectedFish = null;
                currentSelectedDragon = null;
                currentSelectedTaco = null;
                currentSelectedCrab = null;
                currentSelectedBulbFish = null;
                currentSelectedCrocodile = null;

                if (gameArea.GetFishBehavior.ContainsKey (otherFishId))
                {
                    currentSelectedFish = gameArea.GetFishBehavior[otherFishId];
                }
                if (gameArea.GetDragonBehavior.ContainsKey (otherFishId))
                {
                    currentSelectedDragon = gameArea.GetDragonBehavior[otherFishId];
                }
                if (gameArea.GetTacoBehavior.ContainsKey (otherFishId))
                {
                    currentSelectedTaco = gameArea.GetTacoBehavior[otherFishId];
                }
                if (gameArea.GetCrabBehavior.ContainsKey (otherFishId))
                {
                    currentSelectedCrab = gameArea.GetCrabBehavior[otherFishId];
                }
                if (gameArea.GetBulbFishBehavior.ContainsKey (otherFishId))
                {
                    currentSelectedBulbFish = gameArea.GetBulbFishBehavior[otherFishId];
                }
                if (gameArea.GetCrocodileBehavior.ContainsKey (otherFishId))
                {
                    currentSelectedCrocodile = gameArea.GetCrocodileBehavior[otherFishId];
                }
            }
            else
            {
                otherFishC = false;
                currentSelectedFish = null;
                lightningBase.ShotTarget (null, flipC);
                return;
            }

            if (currentSelectedFish == null && currentSelectedDragon == null && currentSelectedTaco == null
                && currentSelectedCrab == null && currentSelectedCrocodile == null && currentSelectedBulbFish == null)
            {
                otherFishC = false;
                lightningBase.ShotTarget (null, flipC);
                return;
            }

            Transform dir = null;
            if (currentSelectedFish != null)
                dir = currentSelectedFish.transform;

            if (currentSelectedDragon != null)
                dir = currentSelectedDragon.ActiveGragonPart ();

            if (currentSelectedTaco != null)
                dir = currentSelectedTaco.GetTarget ();

            if (currentSelectedCrab != null)
                dir = currentSelectedCrab.transform;

            if (currentSelectedBulbFish != null)
                dir = currentSelectedBulbFish.transform;

            if (currentSelectedCrocodile != null)
                dir = currentSelectedCrocodile.transform;

            lightningBase.ShotTarget (dir, flipC);
            vectorToTouch = dir.position - transform.position;
            shootAngle = Vector2.Angle (vectorToTouch.normalized, Vector2.up);
            lightningBase.gameObject.SetActive(true);

            if (!flipC)
            {
                if (shootAngle < 90.0f)
                {
                    shootAngle = 90.0f;
                }

                lightningBase.transform.localEulerAngles = new Vector3(0.0f, 0.0f, ((vectorToTouch.x < 0.0f) ? 1 : -1) * shootAngle);
            }
            else
            {
                lightningBase.transform.localEulerAngles = new Vector3(0.0f, 0.0f, ((vectorToTouch.x < 0.0f) ? 1 : -1) * shootAngle - 180.0f);
            }
            

            // Only visual hit effects play here; nothing is sent to PoolView, and the local shot
            // timer is shared.
            if (curShootInterval >= bulletShootInterval)
            {
                curShootInterval = 0.0f;


                if (currentSelectedFish != null)
                {
                    currentSelectedFish.HitFishEffect ();
                }
                if (currentSelectedDragon != null)
                {
                    currentSelectedDragon.HitFishEffect ();
                }
                if (currentSelectedTaco != null)
                {
                    currentSelectedTaco.HitFishEffect ();
                }
                if (currentSelectedCrab != null)
                {
                    currentSelectedCrab.HitFishEffect ();
                }

                if (currentSelectedCrocodile != null)
                {
                    currentSelectedCrocodile.HitFishEffect ();
                }

                if (currentSelectedBulbFish != null)
                {
                    currentSelectedBulbFish.HitFishEffect ();
                }
            }
        }

        /// <summary>
        /// Ends the replay and clears the beam; Update calls it when loopTime runs out.
        /// </summary>
        public void OtherPlayerStopLightning ()
        {
            otherFishC = false;
            lightningBase.ShotTarget (null, flipC);
        }

        /// <summary>
        /// Applies a confirmed weapon change. Leaving the fire storm shows its result first. For
        /// types above 3, the local seat either starts the free weapon or shows the shot buttons;
        /// other seats return early without changing their visual. Types up to 3 unlock the bet,
        /// swap the visual with the scale pop and take the new interval.
        /// </summary>
        public void UpdateThisGunType (GunTypeChanged gunChanged)
        {
            if (thisGunType == (int)HashUtil.WeaponTypes.FIRE_STORM)
            {
                DisplayFreeResult();
            }
            thisGunType = gunChanged.gunType;
            _isControlLocked = false;
            
            if (thisGunType > 3)
            {
                if (!_myOwnGun)
                    return;

                if (thisGunType == (int)HashUtil.WeaponTypes.FIRE_STORM)
                {
                    AppearFreeWeapon();
                    return;
                }

                foreach (Button button in shotButton)
                {
                    button.gameObject.SetActive (true);
                }

                return;
            }
            

            _isBetLocked = false;
            foreach (Button button in shotButton)
            {
                button.gameObject.SetActive (false);
            }

            foreach (GameObject gunGame in gunType)
            {
                gunGame.SetActive (false);
            }

            LeanTween.cancel(tweenGunId);
            currentGunType = gunType[thisGunType - 1];
            currentGunType.SetActive (true);

            currentGunType.transform.Find("Gun").transform.localScale = new Vector3 (2, 2, 2);
            // Clearing _isChangeWeapon when the pop ends lets the change keys send the next
            // request.
            tweenGunId = LeanTween.scale(currentGunType.transform.Find("Gun").gameObject, new Vector3 (1, 1, 1), 0.5f).setOnComplete(delegate ()
              {
                  _isChangeWeapon = false;
              }).id;

            bulletShootInterval = gunInfoDict[thisGunType].shootingInterval;

            // The lightning gun is set upright. Other seats hide every target marker, since only
            // the local seat picks targets.
            if (thisGunType == (int)HashUtil.WeaponTypes.WIKI_BALL)
            {
                transform.transform.localEulerAngles = new Vector3 (0.0f, 0.0f, 0.0f);
                if (_myOwnGun == false)
                {
                    foreach (FishType fish in gun03SelectedObj)
                    {
                        fish.obj.SetActive(false);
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

        /// <summary>
        /// Forgets all tracked bullets without destroying their objects.
        /// </summary>
        public void DisposeBullet ()
        {
            bulletList = new List<Fish_BulletBehavior> ();
        }

        /// <summary>
        /// Drops one bullet from tracking; a bullet not in the list is ignored.
        /// </summary>
        public void DisposeBullet (Fish_BulletBehavior bullet)
        {
            if (bulletList.Contains (bullet))
            {
                bulletList.Remove (bullet);
            }
        }
    }
}
