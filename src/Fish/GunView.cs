/*
 * Drives one seat's cannon in a multiplayer fish-shooting scene. The seat is either the local
 * player's gun, which reads mouse or touch input, aims, throttles fire requests and sends them to
 * the PoolView, or another player's gun, which only replays shots and bet changes it receives.
 * GunView owns the seat-level state: bet, the locks, auto-shoot and the fish lock-on. Firing is
 * handed to the nested GunTypeHandler, which picks the active GunSetProperties and then a
 * GunProperties sub-gun that spawns pooled bullets. Init (or the other-player Init) must run
 * before Update or any fire call, because they set the pool view, seat info and gun selection that
 * those paths read.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace MinoDex.Fish10
{
    public class GunView : MonoBehaviour
    {
        /// <summary>
        /// Holds -1 until an Init copies the seat id. RequestFire uses it as the key into
        /// pv.userDict to read the balance.
        /// </summary>
        private int _gunSeatNum = -1;

        /// <summary>
        /// Angle bookkeeping for GunMove messages. After each send, startingAngle takes the last
        /// endingAngle, so each message covers one span of rotation.
        /// </summary>
        float startingAngle, endingAngle;

        [Space(10f)]
        [SerializeField]
        GameObject canvas;

        public float gunRotateSpeed = 0.5f;

        /// <summary>
        /// Set by either Init and read later for the seat id, the starting gun type and the player
        /// id sent with each shot.
        /// </summary>
        SeatInfo thisSeatInfo;

        PoolView pv;

        /// <summary>
        /// True only after the own-player Init. It gates input in Update, sound effects,
        /// bet-indicator updates and cancelling the fish lock.
        /// </summary>
        bool _myOwnGun = false;

        float curPosition, curShootInterval, curMoveRate;

        Vector2 vectorToTouch;

        float shootAngle;

        bool _isControlLocked;

        /// <summary>
        /// Set when the seat id is above 2. Those seats are mirrored with a negative scale, and
        /// their bullets travel along the gun's negative up axis.
        /// </summary>
        bool flipC;

        /// <summary>
        /// Id of the fish the local player has locked onto, or -1 when there is none. It is passed
        /// to bullets so they can target that fish, and while in lock mode Update fires every frame
        /// only when it is not -1.
        /// </summary>
        int lockedFishId = -1;

        /// <summary>
        /// Remembers the type of the last locked fish so a replacement of the same type can be
        /// found after the fish dies or leaves the wall area. CancelLockFish keeps it. Only
        /// SetLockedFishMode(false) clears it back to -1.
        /// </summary>
        int lockedFishType = -1;

        /// <summary>
        /// The row index is the normal gun's sub-type, chosen from the exact bet amount in
        /// BetUpdatedChangeGunHandler. For example, a bet of 300 is found in row 1 and selects
        /// sub-type 1. A bet that is in no row falls back to sub-type 0.
        /// </summary>
        int[][] baseGunBetActivationMatrix = new int[3][]
        {
            new int[]{ 10, 20, 50, 100 },
            new int[]{ 150, 200, 300, 500 },
            new int[]{ 1000, 2000, 5000, 10000 }
        };

        bool _isBetLocked = false;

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
            set { _isControlLocked = value; }
        }

        int betValue = 0;

        public int BetValue
        {
            get { return betValue; }
        }

        [SerializeField]
        Fish_GameAreaBehavior gameArea;

        bool shootLocked = false;

        public bool ShootLocked
        {
            get { return shootLocked; }
            set { shootLocked = value; }
        }

        [SerializeField]
        Text betText;
        [SerializeField]
        Button minusBetButton;
        [SerializeField]
        Button plusBetButton;

        UnityAction minusBetAction;
        UnityAction plusBetAction;

        [SerializeField]
        BetPanelAmountIndicator amountIndicator;

        /// <summary>
        /// Callback registered from outside through RegisterActivateCustomizeActionCallback. It is
        /// called with false when the drill gun comes in and with true when a super weapon ends.
        /// </summary>
        System.Action<bool> setCustomizeControlActionActivate;
        public GunTypeHandler gunTypeHandler;
        /// <summary>
        /// Bullet count parsed in EquipSuperWeapon and applied on the next UpdateThisGunType, when
        /// the new gun set is selected.
        /// </summary>
        int pendingApplyBulletCount;

        [SerializeField]
        PlayerObjectActivation playerObjectActivationHandler;

        /// <summary>
        /// Auto-shoot fires continuously only after a press has picked an aim point, which sets
        /// autoShootTargetSelected. Turning the mode on or off clears that flag, so every
        /// activation needs a fresh press.
        /// </summary>
        bool isAutoShoot = false;
        bool autoShootTargetSelected = false;

        [SerializeField]
        RectTransform wallRect;
        [SerializeField]
        LockShootIndicator lockShootIndicator;

        /// <summary>
        /// Transform of the locked fish. Update aims at its position each frame, and CancelLockFish
        /// uses it to find the FishBehavior whose removal callback must be unsubscribed.
        /// </summary>
        Transform lockedFishTransform;
        bool isFishLockMode = false;

        [Header("LocalPlayerIndicators")]
        [SerializeField]
        ClickIndicator clickIndicator;
        [SerializeField]
        AutoShootLockIndicator autoShootLockIndicator;

        [SerializeField]
        Transform winIndicatorMarker;
        [SerializeField]
        Transform balanceBarCoinMarker;
        [SerializeField]
        Transform payOutCoinFlyDestinationMarker;

        #region EventHandler
        [SerializeField]
        EventTriggerHandler eventTriggerHandler;
        #endregion

        #region SFX Handler
        [SerializeField]
        SFXHandler sfxHandler;
        #endregion

        /// <summary>
        /// Falls back to a scene search for the game area when none is assigned in the inspector.
        /// It also prepares the sound controller before any Init can ask for sounds.
        /// </summary>
        private void Awake()
        {
            if (gameArea == null)
            {
                gameArea = FindObjectOfType<Fish_GameAreaBehavior>();
            }

            SetupSFXHandler();
        }

        /// <summary>
        /// Every frame the shot timer grows. Input is then handled only for an unlocked, own,
        /// selected gun: lock-on mode aims at the locked fish, and otherwise a held press aims at
        /// the pointer. The final check keeps firing for auto-shoot or an active fish lock;
        /// RequestFire enforces the shooting interval itself.
        /// </summary>
        private void Update()
        {
            // The timer advances before the lock checks. After a lock ends, the first shot can
            // therefore go out at once if the interval has already passed.
            curShootInterval += Time.deltaTime;

            if (shootLocked)
            {
                return;
            }

            if (!_myOwnGun)
            {
                return;
            }

            if (_isControlLocked)
            {
                return;
            }

            // GunLocked is true during the post-swap freeze and after a limited gun runs out of
            // bullets, so no input is read at those times.
            if (gunTypeHandler.currentSelectedGunSetProp.GunLocked)
            {
                return;
            }

            if (isFishLockMode)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // A zero-direction 2D raycast acts as a point test. It returns whatever
                    // collider lies under the click in world space.
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                    RaycastHit2D hitted2D = Physics2D.Raycast(ray.origin, Vector2.zero);

                    if (hitted2D.transform != null)
                    {
                        var fb = hitted2D.transform.GetComponentInParent<FishBehavior>();

                        if (fb != null)
                        {
                            // A fish can be locked only if it is alive and its screen position
                            // lies inside wallRect, so fish outside the play wall cannot be
                            // picked.
                            if (!fb.IsDeath && RectTransformUtility.RectangleContainsScreenPoint(wallRect, Camera.main.WorldToScreenPoint(fb.transform.position), Camera.main))
                            {
                                ExecuteLockFish(fb);
                            }
                        }
                    }
                }

                // The locked fish is followed every frame. Once it leaves the wall area the lock
                // is dropped and another fish of the same type is looked for.
                if (lockedFishTransform != null)
                {
                    if (RectTransformUtility.RectangleContainsScreenPoint(wallRect, Camera.main.WorldToScreenPoint(lockedFishTransform.position), Camera.main))
                    {
                        ProcessTouchInput(lockedFishTransform.position);
                    }
                    else
                    {
                        // Cancel first so the old fish's removal callback is unsubscribed before
                        // AttemptRelockFish may subscribe to a new fish.
                        CancelLockFish();
                        AttemptRelockFish(lockedFishType);
                    }
                }
                else
                {
                    // With nothing locked, this searches every frame for a fish of the remembered
                    // type. If lockedFishType is -1 and no fish has that type, the lock simply
                    // stays empty.
                    AttemptRelockFish(lockedFishType);
                }
            }
            else if (Input.GetMouseButton(0))
            {
                // Presses are ignored while the event system has a UI object selected, so pressing
                // buttons does not also aim and fire.
                if (EventSystem.current.currentSelectedGameObject == null)
                {
                    var touchPos = Camera.main.ScreenPointToRay(Input.mousePosition).origin;
                    ProcessTouchInput(touchPos);
                    RequestFire();

                    if (clickIndicator != null)
                    {
                        clickIndicator.DoClick(touchPos);
                    }

                    if (autoShootLockIndicator != null)
                    {
                        autoShootLockIndicator.SetPos(touchPos);
                    }

                    // In auto-shoot mode the first aimed press fixes the target. From then on the
                    // bottom check keeps firing toward the last aimed angle without further
                    // presses.
                    if (isAutoShoot)
                    {
                        autoShootLockIndicator.Lock();

                        if (!autoShootTargetSelected)
                        {
                            autoShootTargetSelected = true;
                        }
                    }
                }              
            }

            // Without parentheses, && binds tighter than ||. Firing continues when auto-shoot has
            // a target, or when lock mode has a locked fish id.
            if (isAutoShoot && autoShootTargetSelected || isFishLockMode && lockedFishId != -1)
            {
                RequestFire();
            }
        }

        /// <summary>
        /// Returns the seat to a blank state: no bet shown, auto-shoot off, buttons disabled,
        /// rotation zero, all locks cleared and every gun object hidden. Both the own-player Init
        /// and Remove call it.
        /// </summary>
        public void ResetGun()
        {
            betText.text = "";
            betValue = 0;

            isAutoShoot = false;
            SetButtonActivate(false);

            this.gameObject.transform.rotation = Quaternion.identity;

            UnlockGun();
            gunTypeHandler.DisableGuns();
        }

        /// <summary>
        /// Sets up the local player's gun. The two bet-button lambdas are stored so Remove can
        /// unregister the same delegates. Guns are initialised with OnGunDepleted, so running out
        /// of ammo locks this seat. The starting bet comes from the seat's previous bet and also
        /// picks the normal gun's sub-type through UpdateBetAmount.
        /// </summary>
        public void Init(List<GunInfo> gunInfoList, PoolView poolView, SeatInfo seatInfo)
        {
            playerObjectActivationHandler.PerformActivation(PlayerObjectActivation.PlayerType.Own);
            ResetGun();

            thisSeatInfo = seatInfo;

            pv = poolView;

            // Both buttons only request a step of -1 or +1. The new amount is not set here;
            // UpdateBetAmount is what writes betValue.
            minusBetAction = () =>
            {
                PlaySFX(SFXHandler.SFXType.DecreaseBet);
                ChangeBetAmount(-1);
            };
            minusBetButton.onClick.AddListener(minusBetAction);

            plusBetAction = () =>
            {
                PlaySFX(SFXHandler.SFXType.IncreaseBet);
                ChangeBetAmount(1);
            };
            plusBetButton.onClick.AddListener(plusBetAction);

            // Seat ids above 2 sit on the mirrored side of the table. The flag flips both the gun
            // scale and the bullet direction. This method never sets it back to false; Remove does
            // that.
            if (seatInfo.seatId > 2)
            {
                flipC = true;
            }

            // Must run before reading currentSelectedGunSetProp below, because InitGuns is what
            // selects the starting gun.
            gunTypeHandler.InitGuns(this, thisSeatInfo.gunType, gunInfoList, flipC, OnGunDepleted);

            int locaGunType = gunTypeHandler.currentSelectedGunSetProp.gunId;

            curPosition = 0f;
            curShootInterval = 0;
            curMoveRate = 0f;

            // Captures the current z angle as the base of the first GunMove span, before the
            // rotation is zeroed.
            startingAngle = transform.localEulerAngles.z;
            endingAngle = startingAngle;
            _gunSeatNum = thisSeatInfo.seatId;
            _myOwnGun = true;

            transform.localEulerAngles = new Vector3(0, 0, curPosition);

            if (locaGunType >= (int)Fish_WeaponType.DrillGun || locaGunType < 0)
            {
                _isControlLocked = false;
            }

            SetButtonActivate(true);

            canvas.SetActive(true);
            this.gameObject.SetActive(true);

            // int.Parse over ToString accepts any value whose text is an integer. Otherwise it
            // throws FormatException. When the currency string contains "HP", a previous bet below
            // 100 is raised to 100; for example, 50 becomes 100 and 150 stays 150.
            if(FishDataManager._currency.Contains("HP"))
            {
                if (int.Parse(seatInfo.previosBetValue.ToString())<100)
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

            if (flipC == true)
            {
                transform.localScale = new Vector3(-1, -1, 0);
            }

            {
                transform.localEulerAngles = Vector3.zero;

            }
        }

        /// <summary>
        /// Weapon change requests go to the pool view only for the local gun, and only while the
        /// bet is not locked by a super weapon or a depleted gun.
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

            pv.PlayerChangeWeapon();
        }

        /// <summary>
        /// Tears the seat down in an order that matters. The lock is cancelled while its fish
        /// subscription still exists, bullets are returned to their pools, and the button listeners
        /// added in Init are removed so a later Init does not add duplicates. Finally the objects
        /// are hidden and flipC is cleared for the next occupant.
        /// </summary>
        public void Remove()
        {
            if(myOwnGun)
            {
                CancelLockFish();
            }

            ResetGun();
            gunTypeHandler.DisposeAllBullets();

            // The stored delegates are compared by reference, so only these exact listeners come
            // off. Listeners added elsewhere stay.
            if (minusBetAction != null)
            {
                minusBetButton.onClick.RemoveListener(minusBetAction);
                minusBetAction = null;
            }
            if (plusBetAction != null)
            {
                plusBetButton.onClick.RemoveListener(plusBetAction);
                plusBetAction = null;
            }

            curPosition = 0f;
            curShootInterval = 0;
            curMoveRate = 0f;

            _gunSeatNum = 0;
            _myOwnGun = false;

            SetButtonActivate(false);

            canvas.SetActive(false);
            this.gameObject.SetActive(false);

            gunTypeHandler.DisableGuns();

            playerObjectActivationHandler.Reset();

            flipC = false;
        }

        /// <summary>
        /// Switching the mode always drops the chosen target, so a press is needed before auto fire
        /// resumes. Turning it off also clears the visual lock marker.
        /// </summary>
        public void SetAutoShoot(bool toActive)
        {
            if(isAutoShoot == toActive)
            {
                return;
            }

            isAutoShoot = toActive;
            autoShootTargetSelected = false;

            if(autoShootLockIndicator != null)
            {
                if(!isAutoShoot)
                {
                    autoShootLockIndicator.CancelLock();
                }
            }
        }

        /// <summary>
        /// Leaves auto-shoot enabled but forgets its target, which stops automatic firing until the
        /// player presses again. It does nothing when auto-shoot is off.
        /// </summary>
        void CancelAutoShoot()
        {
            if (!isAutoShoot)
            {
                return;
            }

            if(autoShootTargetSelected)
            {
                autoShootLockIndicator.CancelLock();
            }

            autoShootTargetSelected = false;
        }

        /// <summary>
        /// Blocked while the bet is locked, that is, while a super weapon is being equipped or a
        /// limited gun has run dry.
        /// </summary>
        public void ChangeBetAmount(int changeValue)
        {
            if(_isBetLocked)
            {
                return;
            }

            pv.PlayerChangeBetAmount(changeValue);
        }

        /// <summary>
        /// Used both for the local bet and for bets mirrored from other players' shots. The call to
        /// BetUpdatedChangeGunHandler means a bet change can switch the visible normal-gun
        /// sub-type.
        /// </summary>
        public void UpdateBetAmount(int betAmount)
        {
            betText.text = betAmount.ToString();
            betValue = betAmount;

            BetUpdatedChangeGunHandler(betAmount);

            if (myOwnGun)
            {
                amountIndicator.HandleBetAmountUpdated(betAmount);
            }
        }

        public void UnlockGun()
        {
            _isControlLocked = false;
            _isBetLocked = false;
            shootLocked = false;
        }

        /// <summary>
        /// Removes fish ids the game area no longer accepts as targets before reporting hits to the
        /// pool view. If none are valid, an empty array is still sent.
        /// </summary>
        public void HitUnit(double betAmount, int gunType, int[] fishHit, long shootId = 1)
        {
            List<int> validFishes = new List<int>();

            for (int i = 0; i < fishHit.Length; i++)
            {
                if (gameArea.IsValidTarget(fishHit[i]))
                {
                    validFishes.Add(fishHit[i]);
                }
            }

            pv.UpdateHitedFishes(validFishes.ToArray(), gunType, shootId);
        }

        /// <summary>
        /// Rotates the gun toward a world point. The angle between the direction and straight up is
        /// limited to 90, and its sign comes from the x offset. For example, an offset of (1, 1)
        /// gives 45 and sets z to -45. An offset of (-1, 1) sets z to +45. A point straight below,
        /// (0, -1), gives 180, is limited to 90 and sets z to -90.
        /// </summary>
        void ProcessTouchInput(Vector3 touchPos)
        {
            vectorToTouch.Set(touchPos.x - transform.transform.position.x, touchPos.y - transform.transform.position.y);
            shootAngle = Vector2.Angle(vectorToTouch.normalized, Vector2.up);

            if (shootAngle > 90)
            {
                shootAngle = 90;
            }

            transform.transform.localEulerAngles = new Vector3(0f, 0f, -(vectorToTouch.x < 0 ? -1 : 1) * shootAngle);
        }

        /// <summary>
        /// Fires through the normal throttled path but honours the control lock, which RequestFire
        /// does not check on its own.
        /// </summary>
        public void RequestFireSuperWeapon()
        {
            if (isControlLocked)
            {
                return;
            }
            RequestFire();
        }

        public void SetButtonActivate(bool isActive)
        {
            minusBetButton.interactable = isActive;
            plusBetButton.interactable = isActive;
        }

        /// <summary>
        /// Sends a GunMove only when curMoveRate is non-zero. It then resets the rate and moves the
        /// span start to the angle just reported.
        /// </summary>
        void UpdateOwnGunMove()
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
        /// Turns a fire wish into a GunShoot request for the pool view. It refuses when the seat's
        /// balance is below the bet, when the gun is locked, or when less time has passed than the
        /// selected sub-gun's shooting interval. No bullet is spawned here. Bullets are created in
        /// PressFireButton and ThisGunFireBullet, which take a GunShoot.
        /// </summary>
        void RequestFire()
        {
            // userDict is indexed by gunSeatNum. Calling this before Init, when the seat is -1,
            // depends on that key existing.
            if(pv.userDict[gunSeatNum].balance < betValue)
            {
                return;
            }

            if(gunTypeHandler.currentSelectedGunSetProp.GunLocked)
            {               
                return;
            }


            // For example, with an interval of 0.2 and a frame time of 0.05, held fire produces a
            // request every fourth frame. Resetting the timer to 0 below drops any remainder.
            if (curShootInterval >= gunTypeHandler.currentSelectedGunSetProp.selectedGunProperties.gunInfo.shootingInterval)
            {
                eventTriggerHandler.onFireRequested.Invoke();

                curShootInterval = 0;
                // The shot carries the gun's current local z angle, which is what
                // ThisGunFireBullet applies to remote copies of this gun.
                pv.UpdateOwnGunShoot(new GunShoot(thisSeatInfo.playerId, gunTypeHandler.currentSelectedGunSetProp.gunId, this.gameObject.transform.localEulerAngles.z, betValue));
            }
        }

        /// <summary>
        /// Spawns the local player's shot. lockedFishId is passed so bullets can target the locked
        /// fish, and then one bullet is deducted, which may fire the depletion callback. The shot
        /// sound comes from sfxHandler directly, not through PlaySFX, so it is not gated by
        /// myOwnGun.
        /// </summary>
        public void PressFireButton(GunShoot gunShoot)
        {
            gunTypeHandler.FireGunShoot(gunShoot, this, lockedFishId);
            gunTypeHandler.DeductBulletHandler(gunShoot.gunType);

            // Deduction does not change the selected set, so this still names the gun that just
            // fired.
            int gunId = gunTypeHandler.currentSelectedGunSetProp.gunId;

            if(gunId == (int)Fish_WeaponType.Normal)
            {
                sfxHandler.PlaySFX(SFXHandler.SFXType.NormalGunShoot);
            }
            else if(gunId == (int)Fish_WeaponType.MachineGun)
            {
                sfxHandler.PlaySFX(SFXHandler.SFXType.MachineGunShoot);
            }
            else if (gunId == (int)Fish_WeaponType.DrillGun)
            {
                sfxHandler.PlaySFX(SFXHandler.SFXType.DrillGunShoot);
            }
        }

        /// <summary>
        /// Registered only by the own-player Init. It locks bet and control until UpdateThisGunType
        /// or UnlockGun releases them, and drops any fish lock so bullets stop homing.
        /// </summary>
        void OnGunDepleted(int gunId)
        {
            _isBetLocked = true;
            _isControlLocked = true;

            if(myOwnGun)
            {
                CancelLockFish();
            }
        }

        /// <summary>
        /// Sets up a seat for another player. No bet listeners are added, the buttons are disabled,
        /// and no depletion callback is given, so that seat never locks itself when ammo runs out.
        /// The flip is applied here with an explicit scale in both branches.
        /// </summary>
        public void Init(List<GunInfo> gunInfoList, int playerGunSeat, SeatInfo seatInfo)
        {
            playerObjectActivationHandler.PerformActivation(PlayerObjectActivation.PlayerType.Other);

            thisSeatInfo = seatInfo;

            _myOwnGun = false;
            _gunSeatNum = thisSeatInfo.seatId;
            transform.localEulerAngles = new Vector3(0, 0, 0);

            gunTypeHandler.InitGuns(this, thisSeatInfo.gunType, gunInfoList, seatInfo.seatId > 2, null);
            UpdateBetAmount(int.Parse(seatInfo.previosBetValue.ToString()));

            SetButtonActivate(false);

            canvas.SetActive(true);
            this.gameObject.SetActive(true);

            if(seatInfo.seatId > 2)
            {
                flipC = true;
            }

            if(flipC == true)
            {
                transform.localScale = new Vector3(-1, -1, 1);
            }
            else
            {
                transform.localScale = new Vector3(1, 1, 1);

            }
        }

        public void UpdateThisGunPosition(GunMove gunMove)
        {
        }

        /// <summary>
        /// Replays a remote shot. It mirrors the shooter's bet and angle, then fires with -1, so
        /// remote bullets never target a locked fish. One bullet is deducted to keep the ammo count
        /// in step.
        /// </summary>
        public void ThisGunFireBullet(GunShoot gunShoot)
        {
            UpdateBetAmount(int.Parse(gunShoot._betValue.ToString()));
            transform.localEulerAngles = new Vector3(0, 0, gunShoot.shootAngle);

            gunTypeHandler.FireGunShoot(gunShoot, this, -1);
            gunTypeHandler.DeductBulletHandler(gunShoot.gunType);
        }

        /// <summary>
        /// Applies a confirmed gun change. Leaving any non-normal set first runs the super-weapon
        /// end steps. Entering a non-normal set on the local gun disables bet buttons and plays its
        /// switch-in sound. The new set is then selected with the bullet count saved by
        /// EquipSuperWeapon, and bet and control are unlocked.
        /// </summary>
        public void UpdateThisGunType(GunTypeChanged gunChanged)
        {
            if(gunTypeHandler.currentSelectedGunSetProp.gunId != (int)Fish_WeaponType.Normal)
            {
                OnSuperWeaponEnded(gunTypeHandler.currentSelectedGunSetProp.gunId);
            }

            if (gunChanged.gunType != (int)Fish_WeaponType.Normal && myOwnGun)
            {
                SetButtonActivate(false);

                if (gunChanged.gunType == (int)Fish_WeaponType.MachineGun)
                {
                    PlaySFX(SFXHandler.SFXType.MachineGunSwitchIn);
                }
                else if (gunChanged.gunType == (int)Fish_WeaponType.DrillGun)
                {
                    PlaySFX(SFXHandler.SFXType.DrillGunSwitchIn);
                    SetAllCustomizeControlActionActive(false);
                }
            }

            // Selecting a different gun id replaces the bullet count with pendingApplyBulletCount.
            // Selecting the same id adds it instead; see GunSetProperties.OnGunSelectedHandler.
            gunTypeHandler.SetSelectedGun(gunChanged.gunType, -1, pendingApplyBulletCount);

            _isControlLocked = false;
            _isBetLocked = false;
        }

        /// <summary>
        /// Cancels the local fish lock before bullets are returned, so no homing target outlives
        /// them.
        /// </summary>
        public void DisposeBullet()
        {
            if(myOwnGun)
            {
                CancelLockFish();
            }

            gunTypeHandler.DisposeAllBullets();
        }

        public void RegisterActivateCustomizeActionCallback(System.Action<bool> callback)
        {
            setCustomizeControlActionActivate = callback;
        }

        void SetAllCustomizeControlActionActive(bool toActivate)
        {
            if(setCustomizeControlActionActivate != null)
            {
                setCustomizeControlActionActivate(toActivate);
            }
        }

        /// <summary>
        /// Turning lock mode off also forgets the fish type, so no automatic relock happens
        /// afterwards.
        /// </summary>
        public void SetLockedFishMode(bool toActivate)
        {
            isFishLockMode = toActivate;

            if(!isFishLockMode)
            {
                CancelLockFish();

                lockedFishType = -1;
            }
        }

        /// <summary>
        /// Moves the lock to a new fish. The previous fish's removal callback is unsubscribed
        /// first, so a stale fish cannot later cancel the new lock. The new fish's callback is
        /// subscribed, so its removal triggers OnLockedFishDeath.
        /// </summary>
        void ExecuteLockFish(FishBehavior targetFish)
        {
            if (lockedFishTransform != null)
            {
                var previousFish = lockedFishTransform.GetComponentInParent<FishBehavior>();

                if (previousFish != null)
                {
                    previousFish.onRemovedCallback -= OnLockedFishDeath;
                }
            }

            lockedFishId = targetFish.fish.targetId;
            lockedFishTransform = targetFish.transform;
            targetFish.onRemovedCallback += OnLockedFishDeath;

            lockedFishType = targetFish.FishType;

            if(lockShootIndicator != null)
            {
                lockShootIndicator.Lock(targetFish.transform);
            }
        }

        /// <summary>
        /// Handles removal of the locked fish. The callback is unsubscribed at once, the lock is
        /// cancelled with the death flag (which may jump to a group sibling), and then a fish of
        /// the remembered type is searched for.
        /// </summary>
        void OnLockedFishDeath(FishBehavior fb)
        {
            fb.onRemovedCallback -= OnLockedFishDeath;
            CancelLockFish(true);

            if (lockedFishType != -1)
            {
                AttemptRelockFish(lockedFishType);
            }
        }

        /// <summary>
        /// Does nothing when no fish is locked. For a dead lightning-group fish, the lock moves to
        /// the first living sibling in its GroupBehavior and the method returns early, leaving
        /// bullet targets untouched. Otherwise the subscription is removed, the ids are cleared,
        /// every active bullet drops its target and the indicator is hidden.
        /// </summary>
        void CancelLockFish(bool causeByFishDeath = false)
        {
            if(lockedFishId == -1)
            {
                return;
            }

            // The death branch applies only when the fish transform still exists with a
            // FishBehavior above it. A destroyed fish skips straight to the normal clearing.
            if (causeByFishDeath && lockedFishTransform != null && lockedFishTransform.GetComponentInParent<FishBehavior>() != null)
            {
                var deathFishBehavior = lockedFishTransform.GetComponentInParent<FishBehavior>();

                if(deathFishBehavior.FishType == (int)TargetFishType.LightingGroupFish)
                {
                    var groupBehavior = deathFishBehavior.GetComponentInParent<GroupBehavior>();

                    if (groupBehavior != null)
                    {
                        //Search remaining lighting fishes
                        FishBehavior[] fishBehaviors = groupBehavior.transform.GetComponentsInChildren<FishBehavior>();

                        for (int i = 0; i < fishBehaviors.Length; i++)
                        {
                            if (!fishBehaviors[i].IsDeath && fishBehaviors[i] != deathFishBehavior)
                            {
                                ExecuteLockFish(fishBehaviors[i]);
                                return;
                            }
                        }
                    }
                }
            }

            // Removing a handler that is no longer subscribed is harmless for C# delegates, so
            // this is fine after OnLockedFishDeath has already unsubscribed.
            if (lockedFishTransform != null)
            {
                var lockedFish = lockedFishTransform.GetComponentInParent<FishBehavior>();

                if (lockedFish != null)
                {
                    lockedFish.onRemovedCallback -= OnLockedFishDeath;
                }
            }

            lockedFishId = -1;
            lockedFishTransform = null;

            gunTypeHandler.CancelTargetLockForAllBullets();

            if (lockShootIndicator != null)
            {
                lockShootIndicator.CancelLock();
            }
        }

        /// <summary>
        /// Takes the first living fish of the given type in the game area's collection that is not
        /// the current lock and whose screen position is inside wallRect. Which fish wins depends
        /// on the collection's enumeration order.
        /// </summary>
        void AttemptRelockFish(int targetFishType)
        {
            foreach (var fb in gameArea.GetFishBehavior)
            {
                if (!fb.Value.IsDeath && fb.Value.FishType == targetFishType)
                {
                    if (fb.Value.transform != lockedFishTransform)
                    {
                        if (RectTransformUtility.RectangleContainsScreenPoint(wallRect, Camera.main.WorldToScreenPoint(fb.Value.transform.position), Camera.main))
                        {
                            ExecuteLockFish(fb.Value);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the normal gun reacts to bet changes. The bet's row in the activation matrix picks
        /// the sub-type. The switch sound plays only when SetSelectedGun reports a change: going
        /// from 50 to 100 stays on row 0 and is silent, while going from 100 to 150 moves to row 1
        /// and plays the sound.
        /// </summary>
        void BetUpdatedChangeGunHandler(int betAmount)
        {
            int gunId = gunTypeHandler.currentSelectedGunSetProp.gunId;

            if(gunId != (int)Fish_WeaponType.Normal)
            {
                return;
            }

            int gunSubType = 0;

            for (int i = 0; i < baseGunBetActivationMatrix.Length; i++)
            {
                bool matchFound = false;
                for (int j = 0; j < baseGunBetActivationMatrix[i].Length; j++)
                {
                    if (baseGunBetActivationMatrix[i][j] == betAmount)
                    {
                        gunSubType = i;
                        matchFound = true;
                        break;
                    }
                }

                if(matchFound)
                {
                    break;
                }
            }

            if (gunTypeHandler.SetSelectedGun(gunId, gunSubType))
            {
                PlaySFX(SFXHandler.SFXType.NormalGunSwitch);
            }
        }

        /// <summary>
        /// Prepares the seat for a super weapon won from a dead fish. Bet and control stay locked
        /// until UpdateThisGunType runs. The bullet amount is read from the fish's special
        /// parameters, so a value that is not integer text makes the string cast or int.Parse
        /// throw. On the local gun, the auto-shoot target is dropped and the bet buttons are
        /// disabled.
        /// </summary>
        public void EquipSuperWeapon(TargetObject.TargetInfo deathFish)
        {
            int specialGunId = 1;

            _isBetLocked = true;
            _isControlLocked = true;

            pendingApplyBulletCount = int.Parse((string)deathFish.specialParam[(int)SpecialItemParameter.Amount]);

            if (myOwnGun)
            {
                CancelAutoShoot();
                SetButtonActivate(false);

                if (specialGunId == (int)Fish_WeaponType.DrillGun)
                {
                    SetAllCustomizeControlActionActive(false);
                }
           }
        }

        /// <summary>
        /// Restores the local controls after a super weapon: the auto-shoot target is dropped,
        /// buttons and customize actions are re-enabled, and the weapon's switch-out sound is
        /// followed by the normal switch sound. Remote seats are unaffected.
        /// </summary>
        public void OnSuperWeaponEnded(int gunType)
        {
            if (myOwnGun)
            {
                CancelAutoShoot();
                SetButtonActivate(true);
                SetAllCustomizeControlActionActive(true);

                if (gunType == (int)Fish_WeaponType.MachineGun)
                {
                    PlaySFX(SFXHandler.SFXType.MachineGunSwitchOut);
                }
                else if (gunType == (int)Fish_WeaponType.DrillGun)
                {
                    PlaySFX(SFXHandler.SFXType.DrillGunSwitchOut);
                }

                PlaySFX(SFXHandler.SFXType.NormalGunSwitch);
            }
        }

        /// <summary>
        /// Returns Vector3.zero when no marker is assigned, so callers receive the world origin
        /// rather than null. GetBalanceBarCoinPos follows the same rule.
        /// </summary>
        public Vector3 GetWinIndicatorPos()
        {
            if(winIndicatorMarker != null)
            {
                return winIndicatorMarker.position;
            }

            return Vector3.zero;
        }

        public Vector3 GetBalanceBarCoinPos()
        {
            if(balanceBarCoinMarker != null)
            {
                return balanceBarCoinMarker.position;
            }

            return Vector3.zero;
        }

        /// <summary>
        /// Unlike the position getters, this may return null when the marker is not assigned.
        /// </summary>
        public Transform GetPayoutCoinFlyDestinationMarker()
        {
            return payOutCoinFlyDestinationMarker;
        }

        #region SFX Area
        private void SetupSFXHandler()
        {
            sfxHandler.Setup();
        }

        /// <summary>
        /// Gates every sound requested through this helper to the local player's gun, so remote bet
        /// and switch events stay silent.
        /// </summary>
        void PlaySFX(SFXHandler.SFXType sfxType)
        {
            if (!myOwnGun)
            {
                return;
            }

            sfxHandler.PlaySFX(sfxType);            
        }
        #endregion

        /// <summary>
        /// Chooses among the seat's gun sets by gun id, sends fire and ammo calls to the selected
        /// set, and forwards depletion to GunView with the current gun id. It is serialized inline,
        /// so its arrays are filled in the inspector.
        /// </summary>
        [System.Serializable]
        public class GunTypeHandler
        {
            public GunSetProperties[] gunSetProperties;

            [SerializeField]
            Transform activeBulletParents;

            [HideInInspector]
            public GunSetProperties currentSelectedGunSetProp;

            /// <summary>
            /// Recorded on every selection but not read by any member shown here.
            /// </summary>
            GunSetProperties lastSelectedGunSetProp;

            System.Action<int> onGunDepletedCallback;

            bool inited = false;

            /// <summary>
            /// Pairs each server GunInfo with the first gun set whose gunId matches its type. The
            /// list is walked backwards so RemoveAt does not skip entries. If two infos share a
            /// type, the lower-indexed one is applied last and wins; for example, infos at indexes
            /// 0 and 2 with the same type leave index 0's data. Unmatched infos are only logged.
            /// currentSelectedGunSetProp is nulled first, so the starting selection counts as a
            /// same-gun selection: it adds the default count and does not fire SwapIn or start the
            /// freeze.
            /// </summary>
            public void InitGuns(MonoBehaviour mono, int initGunType, List<GunInfo> gunInfos, bool flipped, System.Action<int> onGunDepletedCallback)
            {
                List<GunInfo> temp = new List<GunInfo>(gunInfos);

                currentSelectedGunSetProp = null;

                this.onGunDepletedCallback = onGunDepletedCallback;

                for (int i = temp.Count - 1; i >= 0; i--)
                {
                    for (int j = 0; j < gunSetProperties.Length; j++)
                    {
                        if (temp[i].type == gunSetProperties[j].gunId)
                        {
                            gunSetProperties[j].InitGuns(mono, temp[i], flipped, activeBulletParents, OnWeaponDepleted);
                            temp.RemoveAt(i);
                            break;
                        }
                    }
                }

                // Hides every gun object before selecting one. Each matched set's InitGuns already
                // cleared its selected sub-gun, so the selection below activates a gun object
                // again.
                DisableGuns();

                SetSelectedGun(initGunType);

                if (temp.Count != 0)
                {
                    Debug.LogWarning("Remaining un assigned gun info count: " + temp.Count);
                }

                inited = true;
            }

            public void DisableGuns()
            {
                for (int i = 0; i < gunSetProperties.Length; i++)
                {
                    gunSetProperties[i].DisableGuns();
                }
            }

            public void CancelTargetLockForAllBullets()
            {
                for (int i = 0; i < gunSetProperties.Length; i++)
                {
                    gunSetProperties[i].CancelTargetLockForAllBullets();
                }
            }

            public void DisposeAllBullets()
            {
                for (int i = 0; i < gunSetProperties.Length; i++)
                {
                    gunSetProperties[i].DisposeAllBullets();
                }
            }

            public void DeductBulletHandler(int gunType)
            {
                if(currentSelectedGunSetProp != null)
                {
                    currentSelectedGunSetProp.DeductBulletHandler(gunType);
                }
            }

            /// <summary>
            /// Fires SwapOut on the old set when the id changes, then selects the matching set, or
            /// gunSetProperties[0] with an error log when the id is unknown. An empty array throws
            /// IndexOutOfRangeException. The bool returned is the set's own result: true when its
            /// sub-gun changed or it was swapped in.
            /// </summary>
            public bool SetSelectedGun(int gunId, int subType = -1, int bulletCount = -1)
            {
                if(currentSelectedGunSetProp != null)
                {
                    if(currentSelectedGunSetProp.gunId != gunId)
                    {
                        currentSelectedGunSetProp.OnGunUnselectedHandler();
                    }
                }


                // If more than one set had the same id, the loop keeps the last match.
                GunSetProperties targetGunSet = null;

                for (int i = 0; i < gunSetProperties.Length; i++)
                {
                    if (gunSetProperties[i].gunId == gunId)
                    {
                        targetGunSet = gunSetProperties[i];
                    }
                }

                if(targetGunSet == null)
                {
                    Debug.LogError(string.Format("Object:{0}, Function:{1}, variable:{2}, Error:{3}", "GunView", "GunTypeHandler.SetSelectedGun", "currentSelectedGunProp", "dint found corresponded id: " + gunId));

                    targetGunSet = gunSetProperties[0];
                }

                //swap
                bool toSwap = true;

                // toSwap stays true when nothing was selected or the id is unchanged, and becomes
                // false when switching to a different set. The set reads this as its internalSwap
                // flag, so false means a real swap-in with its event and freeze.
                if(currentSelectedGunSetProp != null)
                {
                    if (currentSelectedGunSetProp.gunId != targetGunSet.gunId)
                    {
                        toSwap = false;
                    }
                }

                lastSelectedGunSetProp = currentSelectedGunSetProp;

                currentSelectedGunSetProp = targetGunSet;

                return currentSelectedGunSetProp.OnGunSelectedHandler(toSwap, subType, bulletCount);
            }

            /// <summary>
            /// Drops the shot, with an error log, when its gun type differs from the selected set.
            /// A shot received during a gun change therefore produces no bullet.
            /// </summary>
            public void FireGunShoot(GunShoot gunShoot, GunView gunView, int specificFishId = -1)
            {
                if(currentSelectedGunSetProp == null)
                {
                    Debug.LogError(string.Format("Object:{0}, Function:{1}, variable:{2}, Error:{3}", "GunView", "GunTypeHandler.FireGunShoot", "currentSelectedGunProp", "trying to fire without having selected gun prop"));
                }

                if(currentSelectedGunSetProp.gunId != gunShoot.gunType)
                {
                    Debug.LogError(string.Format("Object:{0}, Function:{1}, variable:{2}, Error:{3}", "GunView", "GunTypeHandler.FireGunShoot", "currentSelectedGunProp", "mismatch with gun shoot id"));
                    return;
                }

                currentSelectedGunSetProp.OnGunFiredHandler(gunShoot, gunView, specificFishId);
            }


            /// <summary>
            /// Reports the id of the gun selected when the ammo ran out, not the id of the set that
            /// raised the event.
            /// </summary>
            void OnWeaponDepleted()
            {
                if (onGunDepletedCallback != null)
                {
                    onGunDepletedCallback(currentSelectedGunSetProp.gunId);
                }
            }

            /// <summary>
            /// One gun type with its sub-gun variants, ammo rule and lock state. gunLocked starts
            /// true, is cleared on selection, is set again during the post-swap freeze, and is set
            /// when bullets reach zero.
            /// </summary>
            [System.Serializable]
            public class GunSetProperties
            {
                public int gunId;

                /// <summary>
                /// Seconds the gun stays locked after a real swap-in. Zero skips the freeze.
                /// </summary>
                [SerializeField]
                float postSelectGunFreezeDuration = 1;

                public GunProperties[] gunProperties;

                [SerializeField]
                private UnityEventTrigger eventTrigger;

                [SerializeField]
                InternalEvent internalEvent;

                /// <summary>
                /// Ignored for Infinite guns. For Limited guns it is set or added on selection.
                /// OneUse forces it to 1.
                /// </summary>
                int bulletCount = -1;
                bool gunLocked = true;

                public bool GunLocked
                {
                    get { return gunLocked; }
                }

                [HideInInspector]
                public GunProperties selectedGunProperties;

                [SerializeField]
                BulletMechanism bulletMechanism;

                MonoBehaviour mono;

                System.Action ammoDepletedCallback;

                /// <summary>
                /// Keeps the MonoBehaviour so this plain serialized class can start its freeze
                /// coroutine. Every sub-gun gets the same GunInfo. The selected sub-gun is cleared
                /// so the next selection re-activates one.
                /// </summary>
                public void InitGuns(MonoBehaviour mono, GunInfo gunInfo, bool flipped, Transform bulletsParent, System.Action ammoDepletedCallback)
                {
                    this.mono = mono;

                    selectedGunProperties = null;
                    for (int i = 0; i < gunProperties.Length; i++)
                    {
                        gunProperties[i].InitGun(gunInfo, flipped, bulletsParent, OnBulletDisposed);
                    }

                    this.ammoDepletedCallback = ammoDepletedCallback;
                }

                public void DisableGuns()
                {
                    for (int i = 0; i < gunProperties.Length; i++)
                    {
                        gunProperties[i].DisableGun();
                    }
                }

                /// <summary>
                /// Counts a shot only for counted guns and only when the shot's gun id matches this
                /// set. For example, a OneUse gun set to 1 drops to 0 after one shot, locks, and
                /// calls the depleted callback.
                /// </summary>
                public void DeductBulletHandler(int gunId)
                {
                    if (bulletMechanism == BulletMechanism.Infinite)
                    {
                        return;
                    }

                    if (this.gunId != gunId)
                    {
                        return;
                    }

                    bulletCount--;

                    internalEvent.onBulletCountUpdated.Invoke(bulletCount);

                    // Reaching zero always locks the gun. The callback runs only for Limited and
                    // OneUse, which are the counted mechanisms, since Infinite has already
                    // returned above.
                    if (bulletCount <= 0)
                    {
                        gunLocked = true;
                        if (bulletMechanism == BulletMechanism.Limited || bulletMechanism == BulletMechanism.OneUse)
                        {
                            if (ammoDepletedCallback != null)
                            {
                                ammoDepletedCallback();
                            }
                        }
                    }
                }

                public void CancelTargetLockForAllBullets()
                {
                    for (int i = 0; i < gunProperties.Length; i++)
                    {
                        gunProperties[i].CancelTargetLockForAllBullets();
                    }
                }

                public void DisposeAllBullets()
                {
                    for (int i = 0; i < gunProperties.Length; i++)
                    {
                        gunProperties[i].DisposeAllBullets();
                    }
                }

                public void OnGunUnselectedHandler()
                {
                    TriggerEvent("SwapOut");
                }

                /// <summary>
                /// Sets the ammo count, picks the sub-gun (index 0 for -1, otherwise subType), and
                /// switches the visible sub-gun only if it differs. A real swap-in, when
                /// internalSwap is false, also fires SwapIn and may start the freeze. The result is
                /// true when the sub-gun changed or a swap-in happened. An out-of-range sub-type
                /// logs an error and returns false after the count has already been changed.
                /// </summary>
                public bool OnGunSelectedHandler(bool internalSwap, int subType = -1, int bulletCount = -1)
                {
                    GunProperties toSelectProp = null;

                    // On a same-gun selection the count is added. For example, 20 remaining plus
                    // 15 gives 35, and the default -1 added to 20 gives 19.
                    if (bulletMechanism == BulletMechanism.OneUse)
                    {
                        this.bulletCount = 1;
                    }
                    else if (!internalSwap)
                    {
                        this.bulletCount = bulletCount;
                    }
                    else
                    {
                        this.bulletCount += bulletCount;
                    }

                    if (subType == -1)
                    {
                        if (gunProperties.Length == 0)
                        {
                            Debug.LogError(string.Format("Object:{0}, Function:{1}, variable:{2}, Error:{3}", "GunSetProperties", "OnGunSelectedHandler", "gunProperties", "dont have any properties"));
                            return false;
                        }

                        toSelectProp = gunProperties[0];
                    }
                    else
                    {
                        if (gunProperties.Length <= subType)
                        {
                            Debug.LogError(string.Format("Object:{0}, Function:{1}, variable:{2}, Error:{3}", "GunSetProperties", "OnGunSelectedHandler", "gunProperties", "missing properties for index " + subType));
                            return false;
                        }

                        toSelectProp = gunProperties[subType];
                    }

                    bool executed = false;

                    if (selectedGunProperties != toSelectProp)
                    {
                        if (selectedGunProperties != null)
                        {
                            selectedGunProperties.DisableGun();
                        }

                        toSelectProp.OnGunSelectedHandler();

                        selectedGunProperties = toSelectProp;

                        executed = true;
                    }

                    // Unlocks first. The freeze below locks again at once and the coroutine
                    // releases it after the delay, so firing is refused for that time.
                    gunLocked = false;
                    if (!internalSwap)
                    {
                        TriggerEvent("SwapIn");

                        // The coroutine runs on the GunView. Unity stops coroutines when their
                        // GameObject is deactivated, so a freeze interrupted by Remove leaves the
                        // gun locked until the next selection clears it.
                        if (postSelectGunFreezeDuration != 0)
                        {
                            gunLocked = true;
                            mono.StartCoroutine(ExecutePostSwapFreeze());
                        }

                        executed = true;
                    }
                    

                    // The count is broadcast only for counted guns, even on a same-gun selection
                    // that changed nothing visible.
                    if (bulletMechanism == BulletMechanism.Limited || bulletMechanism == BulletMechanism.OneUse)
                    {
                        internalEvent.onBulletCountUpdated.Invoke(this.bulletCount);
                    }

                    return executed;
                }

                /// <summary>
                /// Refuses to fire while locked, which covers the freeze after a swap-in and
                /// depletion. This is checked again here because remote shots reach this method
                /// without passing through RequestFire.
                /// </summary>
                public void OnGunFiredHandler(GunShoot gunShoot, GunView gunView, int specificFishId = -1)
                {
                    if (gunLocked)
                    {
                        return;
                    }

                    if (selectedGunProperties == null)
                    {
                        Debug.LogError(string.Format("Object:{0}, Function:{1}, variable:{2}, Error:{3}", "GunSetProperties", "OnGunFiredHandler", "selectedGunProperties", "variable is null"));
                        return;
                    }

                    selectedGunProperties.OnGunFiredHandler(gunShoot, gunView, specificFishId);
                }

                void OnBulletDisposed(Fish_BulletBehavior targetBullet)
                {

                }

                IEnumerator ExecutePostSwapFreeze()
                {
                    yield return new WaitForSeconds(postSelectGunFreezeDuration);
                    gunLocked = false;
                }

                void TriggerEvent(string eventKey)
                {
                    if (eventTrigger != null)
                    {
                        eventTrigger.TriggerEvent(eventKey);
                    }
                }

                /// <summary>
                /// One visual sub-gun. It takes bullets and explosion effects from its own pools,
                /// places each bullet at the launcher, and hands the bullet callbacks that return
                /// bullets and explosions to those same pools.
                /// </summary>
                [System.Serializable]
                public class GunProperties
                {
                    public GameObject gunObject;
                    public Transform launcher;

                    [SerializeField]
                    UnityEventTrigger eventTriggerer;

                    public ObjectPool bulletPooling;
                    public ObjectPool explosionPooling;

                    [HideInInspector]
                    public GunInfo gunInfo;
                    [HideInInspector]
                    bool flipped;

                    Transform bulletParent;

                    System.Action<Fish_BulletBehavior> onBulletDisposedCallback;

                    /// <summary>
                    /// Stores the gun info, flip state, bullet parent and disposal callback.
                    /// Nothing is activated here; OnGunSelectedHandler shows the gun later.
                    /// </summary>
                    public void InitGun(GunInfo gunInfo, bool flipped, Transform bulletParent, System.Action<Fish_BulletBehavior> onBulletDisposedCallback)
                    {
                        this.gunInfo = gunInfo;
                        this.flipped = flipped;
                        this.bulletParent = bulletParent;
                        this.onBulletDisposedCallback = onBulletDisposedCallback;
                    }

                    public void OnGunSelectedHandler()
                    {
                        if (gunObject != null)
                        {
                            gunObject.SetActive(true);
                        }

                        TriggerEvent("Selected");
                    }

                    public void DisposeAllBullets()
                    {
                        bulletPooling.DisposeAll();
                        explosionPooling.DisposeAll();
                    }

                    public void CancelTargetLockForAllBullets()
                    {
                        var allBullets = bulletPooling.GetAllActivatedObjects();

                        for (int i = 0; i < allBullets.Count; i++)
                        {
                            allBullets[i].GetComponent<Fish_BulletBehavior>().CancelTargetFish();
                        }
                    }

                    public void DisableGun()
                    {
                        if (gunObject != null)
                        {
                            gunObject.SetActive(false);
                        }
                    }

                    /// <summary>
                    /// Each shot takes one pooled bullet, parents it under the shared bullet
                    /// parent, starts it at the launcher and copies the gun object's local
                    /// rotation. The bullet's direction is the gun's up axis, reversed on flipped
                    /// seats. The bullet is given the pool's Acquire as its explosion factory and
                    /// this sub-gun's dispose methods, so it can return itself and its explosion to
                    /// the right pools.
                    /// </summary>
                    public void OnGunFiredHandler(GunShoot gunShoot, GunView gunView, int specificFishId = -1)
                    {
                        TriggerEvent("Fire");

                        GameObject bullet = bulletPooling.Acquire();
                        bullet.transform.SetParent(bulletParent);
                        bullet.transform.position = launcher.position;
                        bullet.transform.localRotation = gunObject.transform.localRotation;

                        var behavior = bullet.GetComponent<Fish_BulletBehavior>();

                        if (!flipped)
                        {
                            behavior.Setup(gunView, gunObject.transform.up, 1, gunShoot._shootId, specificFishId, explosionPooling.Acquire, DisposeBullet, DisposeExplosion, BulletDisposed);
                        }
                        else
                        {
                            behavior.Setup(gunView, -gunObject.transform.up, 1, gunShoot._shootId, specificFishId, explosionPooling.Acquire, DisposeBullet, DisposeExplosion, BulletDisposed);
                        }
                        
                    }

                    void DisposeBullet(Fish_BulletBehavior targetBullet)
                    {
                        bulletPooling.Dispose(targetBullet.gameObject);
                    }

                    void DisposeExplosion(NetBehavior targetNet)
                    {
                        explosionPooling.Dispose(targetNet.gameObject);
                    }

                    void BulletDisposed(Fish_BulletBehavior targetBullet)
                    {
                        if(onBulletDisposedCallback != null)
                        {
                            onBulletDisposedCallback(targetBullet);
                        }
                    }

                    void TriggerEvent(string key)
                    {
                        if (eventTriggerer != null)
                        {
                            eventTriggerer.TriggerEvent(key);
                        }
                    }
                }

                [System.Serializable]
                public class InternalEvent
                {
                    public IntEvent onBulletCountUpdated;
                }

                enum BulletMechanism
                {
                    Infinite,
                    Limited,
                    OneUse
                }
            }
        }

        /// <summary>
        /// Switches seat-specific objects on or off depending on whether the seat belongs to the
        /// local player or another player, plus two general lists that are always shown or hidden
        /// on activation.
        /// </summary>
        [System.Serializable]
        public class PlayerObjectActivation
        {
            [SerializeField]
            ActivationProperties[] activationProperties;
            [SerializeField]
            GameObject[] generalObjectsToActive;
            [SerializeField]
            GameObject[] generalObjectsToDeactive;


            /// <summary>
            /// Entries are processed in array order. An object listed under both player types ends
            /// in whichever state its later entry sets.
            /// </summary>
            public void PerformActivation(PlayerType targetPlayerType)
            {
                for (int i = 0; i < activationProperties.Length; i++)
                {
                    if (activationProperties[i].playerType == targetPlayerType)
                    {
                        SetPropertiesObjectActivation(activationProperties[i], true);
                    }
                    else
                    {
                        SetPropertiesObjectActivation(activationProperties[i], false);
                    }
                }

                for (int i = 0; i < generalObjectsToActive.Length; i++)
                {
                    generalObjectsToActive[i].SetActive(true); ;
                }

                for (int i = 0; i < generalObjectsToDeactive.Length; i++)
                {
                    generalObjectsToDeactive[i].SetActive(false);
                }
            }

            /// <summary>
            /// Undoes only the two general lists. Per-type objects keep whatever state the last
            /// PerformActivation gave them.
            /// </summary>
            public void Reset()
            {
                for (int i = 0; i < generalObjectsToActive.Length; i++)
                {
                    generalObjectsToActive[i].SetActive(false); ;
                }

                for (int i = 0; i < generalObjectsToDeactive.Length; i++)
                {
                    generalObjectsToDeactive[i].SetActive(true);
                }
            }

            void SetPropertiesObjectActivation(ActivationProperties targetProp, bool toActive)
            {
                for (int i = 0; i < targetProp.objectsToActive.Length; i++)
                {
                    targetProp.objectsToActive[i].SetActive(toActive);
                }
            }

            /// <summary>
            /// Groups the objects that are shown for one player type and hidden for the other type.
            /// </summary>
            [System.Serializable]
            public class ActivationProperties
            {
                public PlayerType playerType;
                public GameObject[] objectsToActive;
            }

            public enum PlayerType
            {
                Own,
                Other
            }
        }

        /// <summary>
        /// onFireRequested is invoked once for each fire request that RequestFire accepts, before
        /// the GunShoot is sent.
        /// </summary>
        [System.Serializable]
        public class EventTriggerHandler
        {
            public UnityEvent onFireRequested;
        }

        /// <summary>
        /// Maps each sound enum value to its call on the scene's FishSfxController. GunView decides
        /// whether a sound should play; this class only plays it.
        /// </summary>
        [System.Serializable]
        public class SFXHandler
        {
            public enum SFXType
            {
                IncreaseBet,
                DecreaseBet,
                NormalGunShoot,
                NormalGunSwitch,
                MachineGunShoot,
                MachineGunSwitchIn,
                MachineGunSwitchOut,
                DrillGunShoot,
                DrillGunSwitchIn,
                DrillGunSwitchOut
            }

            [SerializeField]
            FishSfxController sfxController;

            /// <summary>
            /// Uses the inspector reference when set and otherwise searches the scene once. If
            /// neither finds a controller, PlaySFX stays silent.
            /// </summary>
            public void Setup()
            {
                if (sfxController == null)
                {
                    sfxController = FindObjectOfType<FishSfxController>();
                }
            }

            /// <summary>
            /// Returns silently when no controller exists, so callers never need to check for one.
            /// </summary>
            public void PlaySFX(SFXType sfxType)
            {
                if(sfxController == null)
                {
                    return;
                }

                switch (sfxType)
                {
                    case SFXType.IncreaseBet:
                        sfxController.PlayIncreaseBet();
                        break;
                    case SFXType.DecreaseBet:
                        sfxController.PlayDecreaseBet();
                        break;
                    case SFXType.NormalGunShoot:
                        sfxController.PlayGun1Shoot();
                        break;
                    case SFXType.NormalGunSwitch:
                        sfxController.PlayGun1Switch();
                        break;
                    case SFXType.MachineGunShoot:
                        sfxController.PlayGun2Shoot();
                        break;
                    case SFXType.MachineGunSwitchIn:
                        sfxController.PlayGun2SwitchIn();
                        break;
                    case SFXType.MachineGunSwitchOut:
                        sfxController.PlayGun2SwitchOut();
                        break;
                    case SFXType.DrillGunShoot:
                        sfxController.PlayGun3Shoot();
                        break;
                    case SFXType.DrillGunSwitchIn:
                        sfxController.PlayGun3SwitchIn();
                        break;
                    case SFXType.DrillGunSwitchOut:
                        sfxController.PlayGun3SwitchOut();
                        break;

                    default:
                        break;
                }
            }
        }
    }
}
