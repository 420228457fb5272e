/*
 * Runs a timed tap-to-attack bonus round where the player beats a series of enemies, and each hit
 * adds a random slice of a bonus total read from the spin manager's slot data. EnterBonusMode
 * fades the panel in and shows a transition and then an instruction popup. Dismissing the popup
 * with InstructionAnimation(true) calls SetupBonusGame, which resets the shared counters and
 * starts timeCountDown repeating every second. Clicks on enemy colliders call Attack, which adds
 * damage to winAmount and, at a share threshold or a time mark, kills the enemy, tops winAmount up
 * and brings in the next one, while timeCountDown drives the clock, idle auto-attacks and enemy
 * attacks that stun the player. After the last enemy, GameOver hands off to EndBonusGame, and
 * ExitBonusMode parks the panel for the next round.
 */
using System.Collections;
using System.Collections.Generic;
using ValbeTia.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;


public class Room2100BonusGame : SM_BaseBonusManager, ILanguageManager
{
    //Game Attribute
    [System.Serializable]
    public class Character
    {
        /// <summary>
        /// attack[1] doubles as the idle sprite and damage[0] as the hit or death frame, so attack
        /// needs at least two entries and damage at least one.
        /// </summary>
        public GameObject characterObj;
        public Sprite[] attack;
        public Sprite[] attack2;
        public Sprite[] walking;
        public Sprite[] damage;
        public GameObject collider;
        /// <summary>
        /// Counts down once per countdown tick while this enemy is on stage; reaching 0 makes it
        /// attack, after which it is reset to maxattackTime.
        /// </summary>
        public float attackTime;
        public float maxattackTime = 1;
    }

    public Character mainCharacter;
    public Character[] enemy;
    [Header("Attribute")]
    public int currentEnemyNum;
    public float walkingAniSp = 0.2f;
    public float seconds;
    /// <summary>
    /// Total the whole round pays out; damage ranges, kill thresholds and top-ups are all fractions
    /// of it.
    /// </summary>
    public int serverAmount; //server
    public int winAmount; //server
    public float totalseconds = 60;

    //Effect
    public float dmgTime = 1;
    /// <summary>
    /// Damage settings are fractions of serverAmount, so with 10000 a normal hit lands near 40 to
    /// 60 and a critical near 250 to 350.
    /// </summary>
    public float critDmg = 0.03f;
    public float critVariance = 0.005f;
    public float critChance = 0.1f;
    public float norDmg = 0.005f;
    public float norVariance = 0.001f;
    [Header("AutoAttack")]
    public float autoTimer;
    /// <summary>
    /// Measured in countdown ticks, and only ticks where the player's button is interactable count
    /// toward it.
    /// </summary>
    public float autoTimerMax = 5;
    //Game Object
    public GameObject coinAmountObj;
    public GameObject winAmountObj;
    public GameObject finishWinObj;
    public GameObject bonusTransition;

    //text
    [Header("Text")]
    public float popUpWinAmount = 0.3f;

    [Header("Timer")]
    public GameObject timerObj;

    [Header("AttackEffect")]
    public GameObject[] attackEffect;



    //else
    public float animationSpeed = 0.1f;
    public float movingTime = 5f;
    public bool attackDelay = false;
    public float attackDelayTime = 0.2f;

    [Header("ChangeLanguage")]
    public GameObject challengerObj;
    public Sprite[] challengerEN;
    public Sprite[] challengerCN;
    private Sprite[] _challengerTxt;

    public Image totalWinObj;
    public Sprite[] totalWinImg;

    private int maxNorDmg;
    private int minNorDmg;
    private int maxCrtDmg;
    private int minCrtDmg;

    private int extraAmount;
    public GameObject instruction;

    SpriteUtility su = new SpriteUtility();

    public GameObject effectPosition;
    public Camera mycamera;
    public GameObject[] touchEffect;
    public bool enableTouchEffect = true;

    //Sound
    [Header("SoundSFX")]
    public AudioClip[] attackSFX;
    public AudioClip[] roundStartSFX;
    public AudioClip[] roundEndSFX;
    public AudioClip[] mainCharacterDmgSFX;
    public AudioClip transitionSFX;
    public AudioClip popUpSFX;
    private Room2100AudioManager audioManager;

    public GameObject blockLayer;
    void Awake()
    {
        LanguageManager.Register(this); // Local init
        // Starts invisible; EnterBonusMode fades the CanvasGroup to 1 and ResetGameAssest sets it
        // back to 0.
        gameObject.GetComponent<CanvasGroup>().alpha = 0;
        audioManager = FindObjectOfType<Room2100AudioManager>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Stays disabled until the challenger intro finishes; Attack treats this flag as "player
        // may act".
        mainCharacter.characterObj.GetComponent<Button>().interactable = false; //disable Player
        foreach (Character c in enemy)
        {
            // Clearing first keeps repeated enables from stacking several Attack listeners on the
            // same button.
            c.collider.GetComponent<Button>().onClick.RemoveAllListeners(); //reset ClickEvent
            c.collider.GetComponent<Button>().onClick.AddListener(() => { Attack(); });//clickEvent(attack)
        }
    }

    private void SetupBonusGame()
    {
        //start game
        //declare Attribute
        seconds = totalseconds;
        autoTimer = autoTimerMax;
        currentEnemyNum = 0;
        winAmount = 0;
        dmgTime = 1;

        // Reads the round's total once here; ResetGameAssest later zeroes the source so a stale
        // value isn't reused.
        serverAmount = spinManager.slotdata.bonusAmount; //server
        foreach (Character c in enemy) //declare attackTime
        {
            c.attackTime = c.maxattackTime;
            // Shows each enemy's idle frame, so earlier hit sprites don't carry into a new round.
            c.characterObj.GetComponent<Image>().sprite = c.attack[1];
        }
        timerObj.GetComponent<Text>().text = seconds.ToString() + "";

        // CeilToInt rounds the top up while Convert.ToInt32 rounds the bottom to nearest: with
        // 10000, 10000 × 0.004 gives a minimum of 40 and 10000 × 0.006 a maximum of about 60.
        maxNorDmg = Mathf.CeilToInt(serverAmount * (norDmg + norVariance));
        minNorDmg = System.Convert.ToInt32(serverAmount * (norDmg - norVariance));
        maxCrtDmg = Mathf.CeilToInt(serverAmount * (critDmg + critVariance));
        minCrtDmg = System.Convert.ToInt32(serverAmount * (critDmg - critVariance));
        // _challengerTxt is only set by ChangeLanguage for EN or CN, so one of those must have run
        // before setup.
        challengerObj.GetComponent<Image>().sprite = _challengerTxt[0];
        challengerObj.SetActive(true);

        if (audioManager != null && roundStartSFX.Length > 0)
        {
            audioManager.PlayMultiSfx(roundStartSFX[currentEnemyNum], audioManager.asMultiSource, false);
        }        

        enemy[currentEnemyNum].characterObj.SetActive(true); //生怪
        // Tied to the enemy object so the delay belongs to that object; after 0.5s the banner
        // fades out, then the clock starts and the player is enabled.
        LeanTween.delayedCall(enemy[currentEnemyNum].characterObj, 0.5f, () => {
            su.SetTransparency(challengerObj.GetComponent<Image>(), 0f, 0.5f, () => { challengerObj.SetActive(false); challengerObj.GetComponent<Image>().color = new Color(255, 255, 255, 1); });
            InvokeRepeating("timeCountDown", 1f, 1f); //Invoke countdown
            mainCharacter.characterObj.GetComponent<Button>().interactable = true;
        } //生物power and let player touch
        );
    }

    /// <summary>
    /// Plays the looping walk frames while tweening local X, and stops that coroutine when the
    /// tween ends, since the looping animation never ends on its own.
    /// </summary>
    public void Moving(Character _character, float destinationX, System.Action oncomplete)
    {
        _character.characterObj.SetActive(true);
        Coroutine moving = StartCoroutine(CharacterAnimation(_character, _character.walking, true));
        LeanTween.moveLocalX(_character.characterObj, destinationX, movingTime).setOnComplete(() => { StopCoroutine(moving); oncomplete(); });
    }

    public void Attack(bool isNormal = true)//for player only
    {
        // Blocks input while the player is disabled, except when seconds is exactly 0, so the
        // time-up call from timeCountDown still gets through.
        if (!mainCharacter.characterObj.GetComponent<Button>().interactable && seconds != 0)
        {
            return;
        }

        // Rejects hits that arrive within attackDelayTime of the previous one; the delayed call
        // below clears the flag.
        if (attackDelay == true)
        {
            return;
        }

        // Player clicks come in with isNormal true, while timer-driven attacks pass false, so only
        // real taps spawn a touch effect.
        if (enableTouchEffect & isNormal)
        {
            SpawnTouchEffect();
        }

        int attackSFXNum = Random.Range(0, attackSFX.Length);

        if (audioManager != null && attackSFX.Length > 0)
        {
            audioManager.PlayMultiSfx(attackSFX[attackSFXNum], audioManager.asMultiSource, false);
        }        

        attackDelay = true;
        LeanTween.delayedCall(gameObject, attackDelayTime, () => { attackDelay = false; }); //attack delay

        // Any successful attack, manual or automatic, restarts the idle auto-attack countdown.
        setAutoTimer(); //player attack, countdown reset

        // Range's upper bound is exclusive, so critChance 0.1 gives Range(0, 10) and a 1-in-10
        // crit; below 0.005 it becomes Range(0, 0), which returns 0, so every hit is critical.
        if (Random.Range(0, System.Convert.ToInt32(critChance * 100)) == 0)
        {
            isNormal = false;
        } //check critical

        int _amount = CalculateAmount(isNormal); //calculate attack amount
        winAmount += _amount;

        // Kill thresholds grow by 30% of serverAmount per enemy: 20%, 50% and 80% for enemies 0, 1
        // and 2.
        int winThreshold = System.Convert.ToInt32(serverAmount * (currentEnemyNum * 0.3f + 0.2f)); //find winAmount threshold
        // && binds tighter than ||, so the enemy also falls once the clock passes its time mark:
        // with totalseconds 60, enemy 0 at 40s left, enemy 1 at 20s and enemy 2 at 0.
        if (enemy.Length > currentEnemyNum && winAmount >= winThreshold || seconds <= totalseconds - ((currentEnemyNum + 1) * 20))//die
        {
            // A kill before time runs out uses the normal fade-out; at time up only the last enemy
            // gets its damage frame.
            if (seconds > 0) //not die cause invoke
            {
                EnemyDie(enemy[currentEnemyNum]);
            }
            else //die
            {
                LeanTween.delayedCall(enemy[enemy.Length - 1].characterObj, animationSpeed, () =>
                {
                    enemy[enemy.Length - 1].characterObj.GetComponent<Image>().sprite = enemy[enemy.Length - 1].damage[0]; });
            }

            if (audioManager != null && roundEndSFX.Length > 0)
            {
                audioManager.PlayMultiSfx(roundEndSFX[currentEnemyNum], audioManager.asMultiSource, false);
            }            

            // From here currentEnemyNum points at the next enemy, so the top-up and the hit
            // animation below use the new index.
            currentEnemyNum++;
            if (currentEnemyNum < enemy.Length)
            {
                if (currentEnemyNum < enemy.Length - 1)
                {
                    challengerObj.GetComponent<Image>().sprite = _challengerTxt[0];
                }
                else
                {
                    // The last enemy stuns the player for two seconds per attack and gets the
                    // second challenger banner.
                    dmgTime = 2;
                    challengerObj.GetComponent<Image>().sprite = _challengerTxt[1];
                }
                // The clock and player input pause during the changeover; the 2s call below
                // resumes both once the banner has shown from 1s.
                CancelInvoke("timeCountDown"); //pause
                mainCharacter.characterObj.GetComponent<Button>().interactable = false;

                LeanTween.delayedCall(challengerObj, 1, () => //1秒後出challenger
                {
                    challengerObj.SetActive(true);

                    if (audioManager != null && roundStartSFX.Length > 0)
                    {
                        audioManager.PlayMultiSfx(roundStartSFX[currentEnemyNum], audioManager.asMultiSource, false);
                    }                    
                    
                    enemy[currentEnemyNum].characterObj.SetActive(true); 
                }); //生怪
                
                LeanTween.delayedCall(enemy[currentEnemyNum].characterObj, 2, () =>
                {
                    su.SetTransparency(challengerObj.GetComponent<Image>(), 0f, 0.5f, () => { challengerObj.SetActive(false); challengerObj.GetComponent<Image>().color = new Color(255, 255, 255, 1); });
                    InvokeRepeating("timeCountDown", 1f, 1f); //Invoke countdown
                    mainCharacter.characterObj.GetComponent<Button>().interactable = true;
                }/*player power*/);
            }
            else
            {
                GameOver(); //bonus win Game over
            }

            //add extra amount
            if(currentEnemyNum <= 2)
            {
                extraAmount = System.Convert.ToInt32(serverAmount * ((currentEnemyNum-1) * 0.3f + 0.3f)) - winAmount;
                // FinishWinText shows winAmount before the top-up is added; the delayed
                // GenerateWinText below writes the topped-up total.
                FinishWinText(extraAmount);
                winAmount += extraAmount;
            }
            else
            {
                // Past the second kill the round pays out everything that is left of serverAmount.
                extraAmount = serverAmount - winAmount;
                FinishWinText(extraAmount);
                winAmount += extraAmount;
            }
        }

        // A zero roll, such as when serverAmount is 0, skips the popup and all hit animation.
        if (_amount > 0)
        {
            // The popup waits until the attack frames have started, and it reads winAmount at that
            // time, so it includes any top-up.
            LeanTween.delayedCall(gameObject, animationSpeed + 0.3f, () => { GenerateWinText(_amount, isNormal); });
            EnableEffect(0);
            if (currentEnemyNum < enemy.Length)
            {
                StartCoroutine(CharacterAnimation(enemy[currentEnemyNum], enemy[currentEnemyNum].damage)); //生物motion("attckAnimationS" and "dmgAnimation")
            }

            if (Random.Range(0, 2) == 0)
            {
                StartCoroutine(CharacterAnimation(mainCharacter, mainCharacter.attack));
            } //player motion
            else
            {
                StartCoroutine(CharacterAnimation(mainCharacter, mainCharacter.attack2));
            }
        }
    }

    public void SpawnTouchEffect()
    {
        // The effect is placed at the pointer's world position with z forced to 0.
        Vector2 mousePosition = mycamera.ScreenToWorldPoint(Input.mousePosition);
        // Range(0, 2) yields 0 or 1, so touchEffect needs at least two prefabs.
        int touchEffectPosition = Random.Range(0, 2);
        GameObject touchEffectObject = Instantiate(touchEffect[touchEffectPosition], new Vector3(mousePosition.x, mousePosition.y, 0), Quaternion.identity);
        LeanTween.delayedCall(touchEffectObject, 1, () =>
        {
            Destroy(touchEffectObject);
        });
    }

    private void EnemyDie(Character character)
    {
        // Waits one animation frame so the killing hit shows first, then fades the enemy out and
        // restores full alpha after deactivating it for later reuse.
        LeanTween.delayedCall(character.characterObj, animationSpeed, () => //生物死亡
        {
            character.characterObj.GetComponent<Image>().sprite = character.damage[0];
            LeanTween.value(character.characterObj, 1, 0, 1)
           .setOnUpdate((float a) =>
           {
               character.characterObj.GetComponent<Image>().color = new Color(255, 255, 255, a);
           })
          .setOnComplete(() =>
          {
              character.characterObj.SetActive(false);
              character.characterObj.GetComponent<Image>().color = new Color(255, 255, 255, 1);
          });
        });
    }

    /// <summary>
    /// Swaps Image sprites every animationSpeed seconds; one-shot runs pause the Animator so it
    /// cannot overwrite the frames, then restore speed 1.
    /// </summary>
    IEnumerator CharacterAnimation(Character _character, Sprite[] _charactersprite, bool loop = false)
    {
        if (!loop)
        {
            _character.characterObj.GetComponent<Animator>().speed = 0;
        }
        for (int i = 0; i < _charactersprite.Length; i++)
        {
            yield return new WaitForSeconds(animationSpeed);
            _character.characterObj.GetComponent<Image>().sprite = _charactersprite[i];
            if (loop)
            {
                if (i == _charactersprite.Length - 1)
                {
                    // Resetting to 0 lets the loop's increment resume at frame 1, so frame 0 shows
                    // only on the first pass, and the coroutine never ends until stopped.
                    i = 0;
                }
            }
        }
        _character.characterObj.GetComponent<Animator>().speed = 1;
    }

    void EnableEffect(int index)
    {
        LeanTween.delayedCall(attackEffect[index], animationSpeed, () => {
            // Integer Range excludes the top, giving a tilt of 0 to 90 degrees; index 0 marks
            // player hits and 1 enemy attacks.
            int randomAngle = Random.Range(0, 91);
            attackEffect[index].SetActive(true);
            attackEffect[index].transform.localEulerAngles = new Vector3(0, 0, randomAngle);
            LeanTween.delayedCall(attackEffect[index], animationSpeed, () => {attackEffect[index].SetActive(false);}); //Effect  //攻击特效有背景结束 //且只有生物会触发
            });
    }

    private void GenerateWinText(int _amount, bool isNormal = true)
    {
        coinAmountObj.GetComponent<Text>().text = winAmount.ToString();
        // Clones the template under the template's own parent, so the original stays as the source
        // for every popup.
        GameObject _winAmountObj = Instantiate(winAmountObj);
        _winAmountObj.transform.SetParent(winAmountObj.transform.parent);
        _winAmountObj.transform.localPosition = Vector3.zero;
        _winAmountObj.transform.localScale = new Vector3(1, 1, 1);
        _winAmountObj.GetComponentInChildren<tk2dTextMesh>().text = _amount.ToString(); //calAmount
        if (!isNormal) //critDmg
        {
            // Critical hits get larger, red gradient text; the fade below keeps those colours
            // while lowering alpha.
            _winAmountObj.GetComponentInChildren<tk2dTextMesh>().scale = new Vector3(65.2f, 65.2f, 1.2f);

            _winAmountObj.GetComponentInChildren<tk2dTextMesh>().useGradient = true;
            _winAmountObj.GetComponentInChildren<tk2dTextMesh>().color = Color.red;
        }
        _winAmountObj.SetActive(true);

        // The popup holds briefly, fades over 0.3s, then destroys itself, so each hit owns its
        // clone.
        LeanTween.delayedCall(_winAmountObj, 0.15f, () =>
        {
             LeanTween.value(_winAmountObj, 1, 0, 0.3f).setOnUpdate((float f) =>
                {
                    if(!isNormal)
                    {
                        _winAmountObj.GetComponentInChildren<tk2dTextMesh>().color = new Color(255, 0, 0, f);
                        _winAmountObj.GetComponentInChildren<tk2dTextMesh>().color2 = new Color(255, 255, 255, f);
                    }
                    else
                    {
                        _winAmountObj.GetComponentInChildren<tk2dTextMesh>().color = new Color(255, 255, 255, f);
                    }
            }).setOnComplete(() => { Destroy(_winAmountObj); });
        });
    }

    

    private void FinishWinText(int _amount)
    {
        coinAmountObj.GetComponent<Text>().text = winAmount.ToString();
        GameObject _winAmountObj = Instantiate(winAmountObj);
        _winAmountObj.transform.SetParent(finishWinObj.transform);
        _winAmountObj.transform.localPosition = new Vector3(0,0,0);
        _winAmountObj.transform.localScale = new Vector3(1, 1, 1);
        _winAmountObj.GetComponentInChildren<tk2dTextMesh>().text = _amount.ToString(); //calAmount

        // The Animator is switched off so the scripted scale and the two-second fade here are not
        // overridden.
        _winAmountObj.GetComponent<Animator>().enabled = false; //set Animation

        _winAmountObj.SetActive(true);
        _winAmountObj.GetComponentInChildren<tk2dTextMesh>().scale = new Vector3(70.2f, 70.2f, 1f);
        LeanTween.value(_winAmountObj, 1, 0, 2f).setOnUpdate((float f) =>
        {
            _winAmountObj.GetComponentInChildren<tk2dTextMesh>().color = new Color(255, 0, 0, f);
            _winAmountObj.GetComponentInChildren<tk2dTextMesh>().color2 = new Color(255, 255, 255, f);
        }).setOnComplete(() => { Destroy(_winAmountObj); });
    }

    private void timeCountDown()
    {
        // Runs once a second via InvokeRepeating; SetupBonusGame and each enemy changeover start
        // it, and kills, time up and GameOver cancel it.
        seconds--;
        // In the last ten seconds the timer pulses on each tick; the seconds != 0 check skips the
        // pulse on the final tick.
        if (seconds <= 10 && seconds != 0)
        {
            LeanTween.scale(timerObj, new Vector3(0.2f, 0.2f, 0.2f), 0.5f).setLoopPingPong(1);
        }
        timerObj.GetComponent<Text>().text = seconds.ToString() + "";

        // Idle time only counts while the player could act, so stuns and changeovers don't trigger
        // auto-attacks.
        if (mainCharacter.characterObj.GetComponent<Button>().interactable == true)
        {
            autoTimer--;
        }

        if (seconds <= 0) //time up
        {
            // This call runs before input is disabled; Attack's guard also lets it through because
            // seconds is 0.
            Attack(false); //判敗方auto攻擊
            CancelInvoke("timeCountDown");
            mainCharacter.characterObj.GetComponent<Button>().interactable = false;
            return;
        }
        else if (autoTimer <= 0 && enemy[currentEnemyNum].attackTime != 1)
        {
            Attack(false);
        }

        // check enemy AI attack timer and display Animation
        if (currentEnemyNum >= enemy.Length || !(enemy[currentEnemyNum].attackTime >= 1) || autoTimer == 0) return;
        {
            // With maxattackTime 3 the counter runs 3→2→1→0, so the enemy strikes on every third
            // counted tick.
            enemy[currentEnemyNum].attackTime--;
            if (enemy[currentEnemyNum].attackTime == 0)
            {
                // Stops any running frame sequences, which may leave an Animator paused; the
                // enemy's new attack coroutine and the delayed call below set speed back to 1.
                StopAllCoroutines();
                // Resets the idle countdown, so the player is never auto-attacked right after
                // being hit.
                autoTimer = autoTimerMax;
                enemy[currentEnemyNum].attackTime = enemy[currentEnemyNum].maxattackTime;
                mainCharacter.characterObj.GetComponent<Button>().interactable = false; //防止玩家攻擊
                EnableEffect(1);
                LeanTween.delayedCall(mainCharacter.characterObj, animationSpeed, () =>//被攻擊動畫
                {
                    mainCharacter.characterObj.GetComponent<Image>().sprite = mainCharacter.damage[0];
                });
                if (Random.Range(0, 2) == 0)
                {
                    StartCoroutine(CharacterAnimation(enemy[currentEnemyNum], enemy[currentEnemyNum].attack));
                }             
                else
                {
                    StartCoroutine(CharacterAnimation(enemy[currentEnemyNum], enemy[currentEnemyNum].attack2));
                }
                
                mainCharacter.characterObj.GetComponent<Animator>().speed = 0;

                if (audioManager != null && mainCharacterDmgSFX.Length > 0)
                {
                    audioManager.PlayMultiSfx(mainCharacterDmgSFX[0], audioManager.asMultiSource, false);
                }                

                LeanTween.delayedCall(mainCharacter.characterObj, dmgTime, () => //被攻擊後的Idle
                {
                    // If the clock ran out during the stun, the player stays disabled and keeps
                    // the damage frame.
                    if (seconds != 0)
                    {
                        mainCharacter.characterObj.GetComponent<Animator>().speed = 1;
                        mainCharacter.characterObj.GetComponent<Button>().interactable = true;
                        mainCharacter.characterObj.GetComponent<Image>().sprite = mainCharacter.attack[1];
                    }
                });
            }
        }
    }

    private void setAutoTimer()
    {
        autoTimer = autoTimerMax;
    }

    /// <summary>
    /// Integer Range excludes its top, so the +1 lets the maximum itself be rolled; with 40 and 60
    /// any value from 40 to 60 can come out.
    /// </summary>
    private int CalculateAmount(bool isNormal)
    {
        int determine = 0;
        if (isNormal)
        {
            determine = Random.Range(minNorDmg, maxNorDmg + 1);
        }
        else
        {
            determine = Random.Range(minCrtDmg, maxCrtDmg + 1);
        }
        return determine;
    }

    private void FadeOutWinAmount(GameObject obj)
    {
        // Fades the text to transparent black over popUpWinAmount seconds, without destroying the
        // object.
        LeanTween.value(obj, 1, 0, popUpWinAmount).setOnUpdate((float f) =>
        {
            obj.GetComponent<tk2dTextMesh>().color = new Color(0, 0, 0, f);
        });
    }

    public void GameOver()
    {
        CancelInvoke("timeCountDown");
        // Raises the blocking layer so no further taps reach the enemies while the base class ends
        // the round.
        blockLayer.SetActive(true);
        mainCharacter.characterObj.GetComponent<Button>().interactable = false;
        EndBonusGame(1f);
    }

    public override void ExitBonusMode()
    {
        // Clears the spin manager's inChecking flag on exit, then the play controls are shown
        // again.
        spinManager.inChecking = false;
        ResetGameAssest();
        SM_PlayControllerManager.Show(true);
    }

    void ResetGameAssest()
    {
        gameObject.SetActive(false);
        gameObject.GetComponent<CanvasGroup>().alpha = 0;
        // Parks the panel off-centre; EnterBonusMode moves it back to the origin.
        gameObject.transform.localPosition = new Vector3(-330, 160, 0);
        // Zeroing the bonus total keeps SetupBonusGame from reading the old amount next time.
        spinManager.slotdata.bonusAmount = 0; //reset bonus amount
        foreach (Character c in enemy)
        {
            c.characterObj.SetActive(false);
        }
    }

    public override IEnumerator EnterBonusMode()
    {
        SM_PlayControllerManager.Show(false);
        // The one-second wait runs before the loading indicator is hidden and the panel is shown.
        yield return new WaitForSeconds(1);
        LoadingIndicatorManager.Hide();
        gameObject.transform.localPosition = new Vector3(0, 0, 0);

        blockLayer.SetActive(false);
        mainCharacter.characterObj.SetActive(false); //fasle cause SignalR is faster than...
        // Shows the start values before setup runs; setup later writes totalseconds to the timer,
        // which is 60 by default.
        timerObj.GetComponent<Text>().text = "60";
        coinAmountObj.GetComponent<Text>().text = "0";

        if (audioManager != null && transitionSFX != null)
        {
            audioManager.PlaySfx(transitionSFX);
            audioManager.EnterBonus();

        }        

        //animation
        LeanTween.value(gameObject, 0, 1, 1f).setOnUpdate((float a) =>
        {
            gameObject.GetComponent<CanvasGroup>().alpha = a;
        }).setOnComplete(() => { bonusTransition.SetActive(true); });

        LeanTween.delayedCall(bonusTransition, 4f, () =>
        {
            bonusTransition.SetActive(false);
            mainCharacter.characterObj.SetActive(true);
            mainCharacter.characterObj.GetComponent<Animator>().Play("Idle");

            InstructionAnimation(false); //help layer
        });
    }

    /// <summary>
    /// A false argument shows the help popup, whose second child scales up from zero; true closes
    /// it and starts the round, so the popup's button is the only way into SetupBonusGame in this
    /// code.
    /// </summary>
    public void InstructionAnimation(bool checker) //false = go check if click true = pass
    {
        if (checker == false)
        {
            if (audioManager != null)
            {
                audioManager.PlayMultiSfx(popUpSFX, audioManager.asMultiSource, false);
            }            

            instruction.SetActive(true);
            instruction.transform.GetChild(1).localScale = Vector3.zero;
            LeanTween.scale(instruction.transform.GetChild(1).gameObject, Vector3.one, 0.5f);
        }
        else
        {
            if (audioManager != null && audioManager.clip.popUpBtnClick != null)
            {
                audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
            }
            
            LeanTween.scale(instruction.transform.GetChild(1).gameObject, Vector3.zero, 0.2f).setOnComplete(() => { instruction.SetActive(false); });
            SetupBonusGame(); //Bonus Game Start
        }
    }

    public void ChangeLanguage(LanguageData data)
    {
        // Locales other than EN and CN leave the previous sprites, or none, in place.
        switch (data.localeCode)
        {
            case LocaleCode.EN:
                _challengerTxt = challengerEN;
                totalWinObj.sprite = totalWinImg[0];
                break;
            case LocaleCode.CN:
                _challengerTxt = challengerCN;
                totalWinObj.sprite = totalWinImg[1];
                break;
        }
    }
}
