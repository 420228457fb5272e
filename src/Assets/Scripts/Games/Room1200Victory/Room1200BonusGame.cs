/*
 * Runs a bonus round in which the player picks one of several characters, watches scripted
 * two-character races move through map stages, and ends on a three-place ranking screen that
 * counts up the bonus amount. The outcome is fixed before any race: SetupBonusGame turns the
 * bonus-to-bet multiplier into winStage, shuffles the field and builds rankingList, and every
 * later race winner and elimination is read from those values. Control then loops through
 * PlayBattle, PlayBattleAnimation and CompleteBattle, chained by LeanTween delayed calls, until
 * curStage reaches 2 and OpenResultPanel runs. The index-aligned lists mapCharacterList and
 * mapCharacterPosition, curStage and the checkbattlestage guard are the shared state, and Reset
 * and ExitBonusMode tear the round down.
 */
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

/// <summary>
/// Implements ILanguageManager so that ChangeLanguage can swap the localized sprites used across
/// the selection, battle and result panels.
/// </summary>
public class Room1200BonusGame : SM_BaseBonusManager, ILanguageManager
{
    [Space(10)]
    [Header("BattlePanel")] 
    public GameObject[] battlePos;
    /// <summary>
    /// Index 0 is the pre-race countdown and must have children named Text and Image for
    /// EnableCountdown. Index 1 is switched on one second after a race ends and off again just
    /// before CompleteBattle.
    /// </summary>
    public GameObject[] battlecountdown;
    /// <summary>
    /// ChangeLanguage picks one of these arrays: element 0 goes to the Image child of
    /// battlecountdown[0] and element 1 to battlecountdown[1].
    /// </summary>
    public Sprite[] battlecountdownSpriteEN;
    public Sprite[] battlecountdownSpriteCN;
    /// <summary>
    /// Only its local x is used, as the finish line that the racers oscillate behind and finally
    /// move onto.
    /// </summary>
    public GameObject endPos;
    /// <summary>
    /// Scrolled from local x 0 to -403 during each race and snapped back to 0 before the next one.
    /// </summary>
    public GameObject battlebg2;
    public GameObject battlecoral;
    /// <summary>
    /// The two racing lanes: index 0 always plays mapCharacterList[0] and index 1 plays
    /// mapCharacterList[1].
    /// </summary>
    public GameObject[] battleCharacter;
    /// <summary>
    /// Parent for the fading afterimage copies spawned by loopCharacterAnimation.
    /// </summary>
    public GameObject battleillusionParent;
    /// <summary>
    /// Hidden at race start and moved to the winner's height when the winner reaches the line.
    /// </summary>
    public GameObject crownobj;
    public GameObject lineObj;
    /// <summary>
    /// Crowns created under map characters by AnimateToMapPos; Reset destroys and clears them.
    /// </summary>
    public List<GameObject> tempcrownobj;

    /// <summary>
    /// rankingList, declared below, holds three character ids in finishing order with the champion
    /// first, and is fixed by UpdateRankingList before the first race.
    /// </summary>
    [Space(20)]
    [Header("Ranking")]
    List<int> rankingList;
    /// <summary>
    /// Indexed like rankingList, so slot 0 shows the champion's winForm. The first child of each
    /// image is faded in on the result screen.
    /// </summary>
    public Image[] rankingImage;
    public Image   rankTxt;
    public Text    rankamountTxt;
    public GameObject bubbleparticle;
    public GameObject wineffect;
    public Sprite[] rankingResultEN;
    public Sprite[] rankingResultCN;
    /// <summary>
    /// Refers to either the EN or the CN array after ChangeLanguage. UpdateRankingResult reads
    /// entry 0 for winStage 2, entry 1 for winStage 1 and entry 2 otherwise.
    /// </summary>
    public Sprite[] rankingResult;
    /// <summary>
    /// Static snapshots of map characters left behind at each stage. CompleteBattle matches them by
    /// name to dim eliminated characters, and Reset destroys them.
    /// </summary>
    public List<GameObject> _tempImage;
    public GameObject StoreTempImageParent;
    public Sprite[] rankingcongrSprite;
    public Image rankingcongr;

    /// <summary>
    /// Per-character assets indexed by character id, the values stored in mapCharacterList and
    /// rankingList. animationName is the race animator state and, when it is "Lobster", also flips
    /// the lane heights.
    /// </summary>
    [System.Serializable]
    public class CharacterSkin
    {
        public Sprite mapForm;
        public Sprite battleForm;
        public Sprite winForm;
        public string animationName;
        public AudioClip soundeffect;
    }
    public CharacterSkin[] characterskin;

    /// <summary>
    /// Slots for one map stage. mapPosition[0] gives each character's start slot, and the
    /// position.Length of a later stage sets how many ranked characters stay on the map for it.
    /// </summary>
    [System.Serializable]
    public class MapPosition
    {
        public GameObject[] position;
    }

    /// <summary>
    /// The selectcharacters buttons below are indexed by character id, the value passed to
    /// SelectCharacter. Reset indexes them with the mapCharacters count, so there must be at least
    /// as many.
    /// </summary>
    [Header("Selection Character")]
    public GameObject[] selectcharacters;
    public GameObject selectionStartBtn;
    public Sprite[]    selectionBtnSprite;
    public GameObject[] selectionSprite;
    /// <summary>
    /// A value of -1 means nothing has been picked yet. SetupBonusGame uses this value as an array
    /// index, so a pick must come first.
    /// </summary>
    private int selectindex;

    
    [Header("Map")]
    public GameObject[] mapCharacters;
    /// <summary>
    /// Counts resolved stages from 0 to 2; reaching 2 ends the round.
    /// </summary>
    private int curStage;
    private int winStage; //0 : 1x win | 1 : 10x win | 2 : 15x win
    public MapPosition[] mapPosition;
    public GameObject mapcountdown;
    /// <summary>
    /// Character ids still on the map, with the player's pick first. This list stays index-aligned
    /// with mapCharacterPosition, which holds the mapCharacters slot that shows each id.
    /// </summary>
    List<int>   mapCharacterPosition;
    List<int>   mapCharacterList;
    public GameObject crownprefab; 

    [Header("Canvas Group")]
    public GameObject SelectionPanel;
    public GameObject MapPanel;
    public GameObject BattlePanel;
    public GameObject ResultPanel;

    /// <summary>
    /// Copied from slot data in SetupBonusGame. It sets winStage and is the target of the final
    /// count-up.
    /// </summary>
    private int bonusAmount;
    protected GameAudioManager audioManager;
    protected SpriteUtility spriteutility;

    public int[] distributedBonusAmount;

    [Header("Audio")]
    public AudioClip[] swimmingsfx;
    public AudioClip showchatb4race;
    public AudioClip showchat,startwhistle, finishline, winner, winnerchamp, winningsfx;

    public GameObject resultContBtn;
    public Sprite[] resultContBtnSprite;
    public GameObject resultpopup;
    public GameObject popupObj;
    public AudioClip bubbleEnterSound;
    [SerializeField] AudioSource bonusBubbleSource;

    /// <summary>
    /// selectindex starts at -1 so the first SelectCharacter call has no previous pick to shrink.
    /// </summary>
    void Awake()
    {
        spriteutility = new SpriteUtility();
        audioManager = FindObjectOfType<GameAudioManager>();
        LanguageManager.Register(this);
        LanguageManager.Register(this);
        selectindex = -1;
    }

    /// <summary>
    /// Plays the entry popup and sounds, then after 3 s fades this panel in and wires the selection
    /// buttons. The popup is destroyed 6 s after creation by a tween owned by this GameObject.
    /// </summary>
    public override IEnumerator EnterBonusMode()
    {
        var _temp = Instantiate(popupObj, new Vector3(0,-1.73f,-1.81f), Quaternion.Euler(-90,0,0));
        transform.localPosition = new Vector3(0, 0, 0);
        if(bubbleEnterSound != null)
        {
            bonusBubbleSource.PlayOneShot(bubbleEnterSound);
        }

        if (audioManager.clip.enterBonusSfx != null) {
            audioManager.PlaySfx(audioManager.clip.enterBonusSfx, null, true);
        }

        LeanTween.delayedCall(gameObject,6f,()=>{
            Destroy(_temp);
        });
        yield return new WaitForSeconds(3f);
        FadeoutCanvas(gameObject, false);
        // Reset removes every listener, so adding them here each round does not stack duplicate
        // SelectCharacter calls.
        AddListerner(selectcharacters, true);
        SM_PlayControllerManager.Show(false);
        yield return new WaitForSeconds(1f);
        LoadingIndicatorManager.Hide();
    }

    /// <summary>
    /// Hands control back to the slot machine: it clears the checking flag, tears down the round,
    /// sets the stored bonus amount to zero, and re-enables input and the play controls.
    /// </summary>
    public override void ExitBonusMode()
    {
        spinManager.inChecking = false;
        Reset();
        spinManager.slotdata.bonusAmount = 0;
        SlotMachineEvent.DoInputDisabled(false);
        SM_PlayControllerManager.Show(true);
    }

    /// <summary>
    /// The local selectindex here is a language index, 0 for English and 1 for CN, and leaves the
    /// selected-character field untouched. Any locale other than CN falls to English.
    /// </summary>
    public void ChangeLanguage(LanguageData data)
    {
        int selectindex = 0;
        Sprite[] battlecountdownsprite;
        switch (data.localeCode)
        {
            case LocaleCode.CN:
                battlecountdownsprite = battlecountdownSpriteCN;
                rankingResult = rankingResultCN;
                selectindex = 1;
                selectionSprite[1].SetActive(true);
                selectionSprite[0].SetActive(false);
                break;
            
            default:
                battlecountdownsprite = battlecountdownSpriteEN;
                rankingResult = rankingResultEN;
                selectionSprite[0].SetActive(true);
                selectionSprite[1].SetActive(false);
                selectindex = 0;
                break;
        }

        rankingcongr.sprite = rankingcongrSprite[selectindex];
        selectionStartBtn.GetComponent<Image>().sprite = selectionBtnSprite[selectindex];
        battlecountdown[0].transform.Find("Image").GetComponent<Image>().overrideSprite = battlecountdownsprite[0];
        battlecountdown[1].GetComponent<Image>().overrideSprite = battlecountdownsprite[1];
        resultContBtn.GetComponent<Image>().sprite = resultContBtnSprite[selectindex];
        // Re-applies the rank sprite so that a language change takes effect on the result screen.
        UpdateRankingResult();
    }

    /// <summary>
    /// Fixes the whole round's outcome before any race, then moves from the selection panel to the
    /// map.
    /// </summary>
    public void SetupBonusGame()
    {
        audioManager.StopAudioSourceSFX();
        if (audioManager.clip.bonusBgm != null) {
            audioManager.PlaySfx(audioManager.clip.bonusBgm, null, true);
        }

        if (audioManager.clip.buttonSfx) {
            audioManager.PlayMultiSfx(audioManager.clip.buttonSfx, audioManager.asMultiSource);
        }

        audioManager.PlayMultiSfx(showchat, audioManager.asMultiSource);
        selectionStartBtn.GetComponent<Button>().interactable = false;
        curStage = 0;
        bonusAmount = spinManager.slotdata.bonusAmount;
        // This is integer division, so totalBet must be non-zero. For example, bonusAmount 1200
        // with totalBet 100 gives 12, which falls in the 10 to 14 band and sets winStage 1.
        int multiplier = bonusAmount / spinManager.slotdata.totalBet;
        if(multiplier >= 15)
        {
            winStage = 2;
        }
        else if(multiplier < 15 && multiplier >= 10)
        {
            winStage = 1;
        }
        else 
        {
            winStage = 0;
        }
        // The pick goes first so that it races in lane 0. For example, with four characters and
        // pick 2 the list is [2,0,1,3] and the positions are [0,1,2,3].
        mapCharacterList = new List<int>();
        mapCharacterPosition = new List<int>();
        mapCharacterList.Add(selectindex);
        for (int i = 0; i < mapCharacters.Length; i++)
        {
            if (i != selectindex)
            {
                mapCharacterList.Add(i);
            }
            mapCharacterPosition.Add(i) ;
        }
        // Only indices 1 and up are shuffled, so the pick stays at index 0. After this,
        // mapCharacters[i] shows character mapCharacterList[i].
        mapCharacterList = RandomMapPosition(mapCharacterList);
        for(int i = 0; i < mapCharacters.Length; i++)
        {
            mapCharacters[i].GetComponent<Image>().sprite = characterskin[mapCharacterList[i]].mapForm;
        }

        rankingList = UpdateRankingList(mapCharacterList);
        FadeoutCanvas(MapPanel, false);
        FadeoutCanvas(SelectionPanel, true);
        
        CharacterScale(selectcharacters[selectindex], true, 0.5f);
        // The delayed call is owned by mapcountdown so that PlayBattle can cancel it if it is
        // triggered before the 2 s pass.
        LeanTween.delayedCall(mapcountdown, 2f, PlayBattle);
    }

    /// <summary>
    /// Starts the next race between mapCharacterList[0] and mapCharacterList[1]. The
    /// checkbattlestage guard drops calls until the previous race has finished and CompleteBattle
    /// has run.
    /// </summary>
    public void PlayBattle()
    {
        if (checkbattlestage)
        {
            return;
        }

        checkbattlestage = true;
        LeanTween.cancel(mapcountdown);
        audioManager.PlayMultiSfx(showchatb4race, audioManager.asMultiSource);
        // With condition false, this hides the map countdown by scaling it to zero instead of
        // counting down.
        EnableCountdown(mapcountdown, null, false, 5);
        crownobj.SetActive(false);
        GameObject mapobj1, mapobj2;
        
        // While more than two characters remain, slots 0 and 1 are used directly; these match list
        // entries 0 and 1 before any removal. Once two remain, the slots come from
        // mapCharacterPosition because removals have shifted the list.
        if(mapCharacterList.Count <= 2) {
            mapobj1 = mapCharacters[mapCharacterPosition[0]];
            mapobj2 = mapCharacters[mapCharacterPosition[1]];
        }else {
            mapobj1 = mapCharacters[0];
            mapobj2 = mapCharacters[1];
        }


        // Enlarges both racers and their current stage slots to 1.2; the delayed call below scales
        // them back to 1.
        CharacterScale(mapobj1, false, 0.5f);
        CharacterScale(mapobj2, false, 0.5f);
        CharacterScale(mapPosition[curStage].position[0], false, 0.5f);
        CharacterScale(mapPosition[curStage].position[1], false, 0.5f);

        // The animators start on the race clip but stay frozen at speed 0 until the countdown ends
        // in PlayBattleAnimation.
        battleCharacter[0].GetComponent<Animator>().Play(characterskin[mapCharacterList[0]].animationName);
        battleCharacter[1].GetComponent<Animator>().Play(characterskin[mapCharacterList[1]].animationName);
        battleCharacter[0].GetComponent<Animator>().speed = 0;
        battleCharacter[1].GetComponent<Animator>().speed = 0;

        battlebg2.transform.localPosition = new Vector3(0, 0, 0);
        battlecoral.transform.localPosition = new Vector3(0, 0, 0);

        // A Lobster in lane 0 swaps the lane heights: lane 0 drops to y -20 and lane 1 takes y 24.
        if (characterskin[mapCharacterList[0]].animationName == "Lobster")
        {
            battleCharacter[1].transform.localPosition = new Vector3(-49, 24, 0);
            battleCharacter[0].transform.localPosition = new Vector3(-49, -20, 0);
        }
        else
        {
            battleCharacter[0].transform.localPosition = new Vector3(-49, 24, 0);
            battleCharacter[1].transform.localPosition = new Vector3(-49, -20, 0);
        }

        LeanTween.delayedCall(gameObject, 1f, ()=> {
            FadeoutCanvas(MapPanel, true);
            FadeoutCanvas(BattlePanel, false);
            FadeoutCanvas(lineObj, false);

            CharacterScale(mapobj1, true, 0.5f);
            CharacterScale(mapobj2, true, 0.5f);

            CharacterScale(mapPosition[curStage].position[0], true, 0.5f);
            CharacterScale(mapPosition[curStage].position[1], true, 0.5f);
            LeanTween.delayedCall(gameObject, 1f, () =>
            {
                // EnableCountdown schedules a 3-2-1 countdown and returns 4, so the race starts
                // one second after the whistle image appears.
                StartCoroutine( PlayBattleAnimation (EnableCountdown(battlecountdown[0], null, true, 3))) ;
            });
        });
    }

    /// <summary>
    /// Runs one race after delaytime seconds. The winner is chosen by comparing curStage with
    /// winStage, both racers jitter near the finish for a random 7 to 8 s, and then the winner gets
    /// a 1 s final move and the loser 1.5 s, so the winner reaches the line first.
    /// </summary>
    public IEnumerator PlayBattleAnimation (float delaytime)
    {
        yield return new WaitForSeconds(delaytime);
        PlaySwimmingSFX(swimmingsfx[mapCharacterList[0]]);
        PlaySwimmingSFX(swimmingsfx[mapCharacterList[1]]);
        battleCharacter[0].GetComponent<Animator>().speed = 1;
        battleCharacter[1].GetComponent<Animator>().speed = 1;
        
        float playtime = UnityEngine.Random.Range(7f, 8f);
        float playtime2 = playtime + 1;
        GameObject winnerobj;
         GameObject loseobj;

        // Lane 0 holds the player's pick, so the player wins every stage below winStage. For
        // example, winStage 1 means the player wins race 0 and loses race 1.
        if (curStage < winStage) {
            winnerobj = battleCharacter[0];
            loseobj = battleCharacter[1];
        }   else {
            winnerobj = battleCharacter[1];
            loseobj = battleCharacter[0];
        }

        LeanTween.moveLocalX(battlebg2, -403, playtime);
        LeanTween.moveLocalX(battlecoral, -403, playtime);

        // Random.Range(0, 2) returns 0 or 1. The two racers start the oscillation in opposite
        // phases.
        bool isR = false;
        if (UnityEngine.Random.Range(0, 2) == 1) {
            isR = true;
        }
 
        // Each racer swings between 70 and 40 units behind the finish x until its tweens are
        // cancelled at playtime.
        loopCharacterAnimation(winnerobj,endPos.transform.localPosition.x, 40, 70, isR);
        loopCharacterAnimation(loseobj, endPos.transform.localPosition.x, 40, 70, !isR);


        LeanTween.delayedCall(gameObject, playtime, () => {
            // Cancelling the tweens on each racer ends the self-restarting oscillation chain of
            // loopCharacterAnimation.
            LeanTween.cancel(winnerobj);
            LeanTween.cancel(loseobj);
            LeanTween.moveLocalX(winnerobj, endPos.transform.localPosition.x, 1f).setOnComplete(()=>{
                winnerobj.GetComponent<Animator>().speed = 0;
                StopSwimmingSFX();
                crownobj.SetActive(true);
                crownobj.transform.position = new Vector3(crownobj.transform.position.x,winnerobj.transform.position.y, crownobj.transform.position.z);
                loseobj.GetComponent<Animator>().speed = 0;
                LeanTween.cancel(winnerobj);
                LeanTween.cancel(loseobj);
                audioManager.PlayMultiSfx(finishline, audioManager.asMultiSource);
            });
            LeanTween.moveLocalX(loseobj, endPos.transform.localPosition.x, 1.5f);
        });

        // One second after the race ends, the finish overlay appears. Three seconds later the map
        // returns, and 0.5 s after that the animators are reset, the stage is resolved and the
        // guard is released.
        LeanTween.delayedCall(gameObject, playtime2, () => {
            battlecountdown[1].SetActive(true);
            LeanTween.delayedCall(gameObject, 3f, () => { 
                FadeoutCanvas(BattlePanel, true);
                FadeoutCanvas(MapPanel, false, CompleteBattle);
                FadeoutCanvas(lineObj, true);
                LeanTween.delayedCall(gameObject, 0.5f, () => {
                    battlecountdown[1].SetActive(false);
                    battleCharacter[0].GetComponent<Animator>().Play("Normal");
                    battleCharacter[1].GetComponent<Animator>().Play("Normal");
                    CompleteBattle();
                    checkbattlestage = false;
                });
            });
        });
    }

    /// <summary>
    /// Advances curStage and eliminates each remaining character that is not among the first N
    /// entries of rankingList, where N is the slot count of the new stage. It then schedules the
    /// next race, an automatic skip, or the result screen.
    /// </summary>
    public void CompleteBattle()
    {
        curStage++;
        // For example, if the new stage has two slots, only rankingList[0] and rankingList[1] stay
        // on the map.
        int _maxstage = mapPosition[curStage].position.Length;
        for (int j = 0; j < mapCharacterList.Count; j++)
        {
            bool isRemove = false;
            for (int i = 0; i < _maxstage; i++)
            {
                if (rankingList[i] == mapCharacterList[j]) {
                    isRemove = true;
                }
            }

            if (!isRemove)
            {
                // Eliminated characters are dimmed to half alpha together with any same-named
                // snapshots and their crowns, and the crown on the live map object is hidden.
                spriteutility.SetTransparency(mapCharacters[mapCharacterPosition[j]].GetComponent<Image>(), 0.5f, 0.2f);
                foreach (var item in _tempImage) {
                    if (item.name == mapCharacters[mapCharacterPosition[j]].name) {
                        spriteutility.SetTransparency(item.GetComponent<Image>(), 0.5f, 0.2f);
                        if (item.transform.childCount > 0) {
                            spriteutility.SetTransparency(item.transform.GetChild(0).GetComponent<Image>(), 0.5f, 0.2f);
                        }
                    }
                }

                if (mapCharacters[mapCharacterPosition[j]].transform.childCount > 0) {
                    mapCharacters[mapCharacterPosition[j]].transform.GetChild(0).gameObject.SetActive(false);
                }
                // Both lists lose the same index so they stay aligned, and j steps back so the
                // element shifted into j is still checked.
                mapCharacterList.RemoveAt(j);
                mapCharacterPosition.RemoveAt(j);
                j--;
            }
        }

        AnimateToMapPos(curStage, 1f);
        // Once the player has lost, no race is shown. Tracing winStage 0: race 0 is lost, curStage
        // 1 is above 0, so this call recurses after 2 s, reaches stage 2 and opens the results.
        if (curStage > winStage && curStage != 2) {
            LeanTween.delayedCall(gameObject, 2f, () => {
                CompleteBattle();
            });
        } else if (curStage != 2) {
            LeanTween.delayedCall(mapcountdown, 3f, PlayBattle);
        }

        if (curStage == 2) {
            LeanTween.delayedCall(gameObject, 2f, () => {
                FadeoutCanvas(MapPanel, true);
                StartCoroutine(OpenResultPanel());
            });
            return;
        }
    }

    /// <summary>
    /// Moves obj back and forth between x - max (1 s, leaving a fading afterimage on arrival) and x
    /// - min (2 s), alternating through isReach. Each arrival schedules the next move, so the loop
    /// runs until obj's tweens are cancelled.
    /// </summary>
    private void loopCharacterAnimation(GameObject obj, float x , float min, float max, bool isReach) {
        if (isReach == false) {
            float playtime = Random.Range(1f, 1.5f);
            playtime = 1;
            isReach = true;
            LeanTween.moveLocalX(obj, x - max, playtime).setOnComplete(() =>{
                // The afterimage is a full copy of the racer, reparented and rescaled to 1, and it
                // is destroyed from the transparency callback.
                GameObject illusion = Instantiate(obj, obj.transform.position, this.transform.rotation);
                illusion.transform.SetParent(battleillusionParent.transform);
                illusion.transform.localScale = new Vector3(1, 1, 1);
                spriteutility.SetTransparency(illusion.GetComponent<Image>(),  0.5f, 0.5f, () => {
                    Destroy(illusion);
                });
                loopCharacterAnimation(obj, x, min, max, isReach);
            });
            return;
        }
            float playtime2 = Random.Range(1f, 1.5f);
            playtime2 = 2;
            isReach = false;
            LeanTween.moveLocalX(obj, x - min, playtime2).setOnComplete(() => {
                loopCharacterAnimation(obj, x, min, max, isReach);
           });
    }

    /// <summary>
    /// Fills ranks from index 2 down to 0, and Random.Range(2,4) yields 2 or 3, so the input needs
    /// at least four entries. winStage 2 gives [pick, list[2 or 3], list[1]], winStage 1 gives
    /// [list[2 or 3], pick, list[1]], and winStage 0 gives [list[2 or 3], list[1], pick].
    /// </summary>
    public List<int> UpdateRankingList(List<int> _mapCharacterList)
    {
        bool IsWinnerPass = true;
        int lastRankingCharacter = 0;
        List<int> _tempRanking = new List<int>();
        
        for (int i = 2; i >= 0; i--)
        {
            if (winStage == i)
            {
                _tempRanking.Add(_mapCharacterList[0]);
                if (i != 2)
                {
                    IsWinnerPass = false;
                }
            }
            else
            {
                if (IsWinnerPass == false)
                {
                    _tempRanking.Add(_mapCharacterList[1]);
                    IsWinnerPass = true;
                }
                else
                {
                    int ran = Random.Range(2,4);
                    _tempRanking.Add(_mapCharacterList[ran]);
                    IsWinnerPass = false;
                }
            }
            lastRankingCharacter++;
        }

        return _tempRanking;
    }

    /// <summary>
    /// Runs a Fisher-Yates shuffle on a copy, starting at index 1, so element 0 never moves and the
    /// input list is unchanged. Each index i swaps with a random index from i to Count-1.
    /// </summary>
    public List<int> RandomMapPosition(List<int> character)
    {
        List<int> ranList = new List<int>(character);
        for (int i = 1; i < ranList.Count; ++i)
        {
            int tmp = ranList[i];
            int r = Random.Range(i, ranList.Count);
            ranList[i] = ranList[r];
            ranList[r] = tmp;
        }
        return ranList;
    }

    /// <summary>
    /// Re-picking the current choice does nothing. Otherwise the old pick scales back to 1, the new
    /// one grows to 1.2 and becomes fully opaque, the rest dim to half alpha, and the start button
    /// is enabled.
    /// </summary>
    public void SelectCharacter(int index)
    {
        if (selectindex >= 0)
        {
            if (selectindex == index)
            {
                return;
            }
            else
            {
                CharacterScale(selectcharacters[selectindex], true, 0.25f); 
            }
        }
        audioManager.PlayMultiSfx(characterskin[index].soundeffect, audioManager.asMultiSource);
        selectindex = index;
        CharacterScale(selectcharacters[selectindex], false, 0.25f);
        spriteutility.SetTransparency(selectcharacters[index].GetComponent<Image>(), 1f, 0.5f);
        selectionStartBtn.GetComponent<Button>().interactable = true;
        for (int i = 0; i < selectcharacters.Length; i++)
        {
            if (i != selectindex)
            {
                spriteutility.SetTransparency(selectcharacters[i].GetComponent<Image>(), 0.5f, 0.5f);
            }
        }
    }

    /// <summary>
    /// After movedelay, plays the winner sound, or the champion sound at stage 2. For each
    /// surviving character it leaves a static snapshot at its current spot under
    /// StoreTempImageParent, then plays the map animator state named by curStage, such as "1".
    /// </summary>
    public void AnimateToMapPos (int currentstage, float movedelay)
    {
        LeanTween.delayedCall(gameObject, movedelay, () => {
            if (currentstage == 2) {
                audioManager.PlayMultiSfx(winnerchamp, audioManager.asMultiSource);
            }else {
                audioManager.PlayMultiSfx(winner, audioManager.asMultiSource);
            }

            for (int i = 0; i < mapCharacterList.Count; i++) {
                string animName = "";

                animName = curStage.ToString();
                // A crown child is created once per map character, inactive, and reused on later
                // stages. The snapshot below activates child 0, so the character must already have
                // one.
                if (mapCharacters[mapCharacterPosition[i]].transform.childCount == 0) {
                    GameObject crown  = Instantiate(crownprefab,
                        crownprefab.transform.position, Quaternion.identity);
                    crown.transform.SetParent(mapCharacters[mapCharacterPosition[i]].transform);
                    crown.transform.localPosition =  new Vector3(-7.46f,8.96f,0);
                    crown.name = mapCharacters[mapCharacterPosition[i]].name;
                    crown.transform.localScale =  new Vector3(0.07f,0.07f,0.07f);
                    crown.gameObject.SetActive(false);
                    tempcrownobj.Add(crown);
                } else {
                    mapCharacters[mapCharacterPosition[i]].transform.GetChild(0).gameObject.SetActive(true);
                }

                GameObject characterCopy = Instantiate(mapCharacters[mapCharacterPosition[i]], mapCharacters[mapCharacterPosition[i]].transform.position, Quaternion.identity);
                characterCopy.transform.SetParent(StoreTempImageParent.transform);
                characterCopy.name = mapCharacters[mapCharacterPosition[i]].name;
                characterCopy.GetComponent<Animator>().enabled = false;
                characterCopy.transform.localScale =  new Vector3(1,1,1);
                characterCopy.transform.GetChild(0).gameObject.SetActive(true);
                _tempImage.Add(characterCopy);
                mapCharacters[mapCharacterPosition[i]].GetComponent<Animator>().Play(animName);
            }
        });
    }

    /// <summary>
    /// Places wineffect on the pick's rank (image 0 for winStage 2, 1 for winStage 1, 2 otherwise)
    /// and assigns winForm sprites from rankingList. It then reveals the first child of each rank
    /// image one second apart, pops up the result popup and counts the amount up over 3 s.
    /// </summary>
    public IEnumerator OpenResultPanel()
    {
        audioManager.PlayMultiSfx(winningsfx, audioManager.asMultiSource);

        GameObject mapobj;
        switch(winStage)
        {
            case 1:
                mapobj = rankingImage[1].gameObject;
                break;
            case 2:
                mapobj = rankingImage[0].gameObject;
                break;
            default:
                mapobj = rankingImage[2].gameObject;
                break;
        }
        wineffect.transform.position = mapobj.transform.position;

        // The children are hidden here so the loop below can fade them in one by one.
        for (int i = 0; i < rankingImage.Length; i++) {
            rankingImage[i].sprite = characterskin[rankingList[i]].winForm;
            if (rankingImage[i].gameObject.transform.childCount > 0) {
                spriteutility.SetTransparency(rankingImage[i].gameObject.transform.GetChild(0).GetComponent<Image>(), 0f, 0.1f);
            }
        }
        
        bubbleparticle.SetActive(true);
        FadeoutCanvas(ResultPanel, false);
        audioManager.StopAudioSourceSFX();
        if (audioManager.clip.exitBonusSfx != null) {
            audioManager.PlaySfx(audioManager.clip.exitBonusSfx, null, false);
        }

        for (int i = 0; i < rankingImage.Length; i++) {
            if (rankingImage[i].gameObject.transform.childCount > 0) {
                spriteutility.SetTransparency(rankingImage[i].gameObject.transform.GetChild(0).GetComponent<Image>(), 1f, 0.5f, () => {
                    spriteutility.SetTransparency(rankingImage[i].gameObject.transform.GetChild(0).GetChild(0).GetComponent<Image>(), 1f, 0.25f, () => {
                        spriteutility.SetTransparency(rankingImage[i].gameObject.transform.GetChild(0).GetChild(0).GetComponent<Image>(), 0f, 0.25f);
                    });
                });

                yield return new WaitForSeconds(1f);
            }
        }

        if (resultpopup.transform.childCount > 0) {
            // The popup content starts at zero scale and grows to 1.5 over 0.5 s.
            resultpopup.transform.GetChild(0).transform.localScale = new Vector2(0,0);
        }

        resultpopup.SetActive(true);
        if (resultpopup.transform.childCount > 0) {
            LeanTween.scale(resultpopup.transform.GetChild(0).gameObject, new Vector3(1.5f,1.5f,1.5f), 0.5f);   
        }

        UpdateRankingResult();
        
        if (audioManager.clip.coinSfx != null) {
            audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource, true);
        }
        // Counts from 0 to bonusAmount over 3 s through ShowTotalAmount and stops the coin sound
        // when done.
        LeanTween.value(rankamountTxt.gameObject, ShowTotalAmount, 0, bonusAmount, 3f).setOnComplete(()=>{
            audioManager.StopMultiSourceSfx();
        });
        EndBonusGame(3f);
    }

    /// <summary>
    /// Shows the continue button once the bonus has been collected; DisableBonus hides it again.
    /// </summary>
    protected override void OnCollectBonusCompleted() {
        resultContBtn.SetActive(true);
    }

    /// <summary>
    /// Closes the result popup and continue button and notifies the popup manager through
    /// PressBonus.
    /// </summary>
    public void DisableBonus() {
        resultpopup.SetActive(false);
        resultContBtn.SetActive(false);
        PopUpManagerV1.GetInstance().PressBonus();
    }

    /// <summary>
    /// isScale true returns the character to scale 1, and false enlarges it to 1.2. Any running
    /// tween on the object is cancelled first so two scale tweens never overlap.
    /// </summary>
    public void CharacterScale(GameObject character, bool isScale, float timer = 0.5f)
    {
        LeanTween.cancel(character);
        if (isScale)
        {
            LeanTween.scale(character, new Vector3(1f, 1f, 1f),  timer);
        }
        else
        {
            LeanTween.scale(character, new Vector3(1.2f, 1.2f, 1.2f), timer);
        }
    }

    /// <summary>
    /// The index is copied into _i so each listener keeps its own value instead of the shared loop
    /// variable. isAdd false removes every listener on the buttons, including any not added here.
    /// </summary>
    public void AddListerner(GameObject[] buttons, bool isAdd)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            int _i = i;
            if (isAdd)
            {
                buttons[_i].GetComponent<Button>().onClick.AddListener(()=> 
                {
                    SelectCharacter(_i);
                });
            }
            else
            {
                buttons[_i].GetComponent<Button>().onClick.RemoveAllListeners();
            }
        }
    }

    /// <summary>
    /// isFadeout false fades the panel's CanvasGroup alpha from 0 to 1 and turns interaction on at
    /// the end; true fades it to 0 and turns interaction off. The panel must have a CanvasGroup,
    /// and the tween is registered on MapPanel whichever panel is faded.
    /// </summary>
    public void FadeoutCanvas(GameObject panel, bool isFadeout, System.Action onCompleteAction = null)
    {
        if (!isFadeout)
        {
            LeanTween.value(MapPanel, f => { panel.GetComponent<CanvasGroup>().alpha = f; }, 0f, 1f, 0.5f)
                .setOnComplete(() =>
                {
                    panel.GetComponent<CanvasGroup>().interactable = true;
                    panel.GetComponent<CanvasGroup>().blocksRaycasts = true;
                });
        }
        else
        {
            LeanTween.value(MapPanel, f => { panel.GetComponent<CanvasGroup>().alpha = f; }, 1f, 0f, 0.5f)
                .setOnComplete(() =>
                {
                    panel.GetComponent<CanvasGroup>().interactable = false;
                    panel.GetComponent<CanvasGroup>().blocksRaycasts = false;
                });
        }
    }

    /// <summary>
    /// Returns everything to the pre-selection state: moves the panel to y -338, puts map
    /// characters back on their mapPosition[0] slots with the Start animation, restores alpha,
    /// clears the pick, and destroys the snapshots and crowns.
    /// </summary>
    public void Reset()
    {
        AddListerner(selectcharacters, false);
        transform.localPosition = new Vector3(0, -338, 0);
        for (int i = 0; i < mapCharacters.Length; i++)
        {
          mapCharacters[i].GetComponent<Animator>().Play("Start");
            mapCharacters[i].transform.position = mapPosition[0].position[i].transform.position;
            spriteutility.SetTransparency(mapCharacters[i].GetComponent<Image>(), 1f, 0.5f);
            spriteutility.SetTransparency(selectcharacters[i].GetComponent<Image>(), 1f, 0.5f);
        }

        bubbleparticle.SetActive(false);
        selectindex = -1;
        FadeoutCanvas(ResultPanel, true);
        FadeoutCanvas(gameObject, true);
        FadeoutCanvas(SelectionPanel, false);
        // These are set immediately rather than after the 0.5 s fade, so the panel stops taking
        // input at once.
        GetComponent<CanvasGroup>().interactable = false;
        GetComponent<CanvasGroup>().blocksRaycasts = false;
        foreach(var item in _tempImage) {
            Destroy(item);
        }
        foreach(var item in tempcrownobj) {
            Destroy(item);
        }
         _tempImage.Clear();
        tempcrownobj.Clear();
    }

    /// <summary>
    /// Uses the same winStage-to-index mapping as the wineffect placement in OpenResultPanel.
    /// </summary>
    public void UpdateRankingResult()
    {
        Sprite ranking;
        switch (winStage)
        {
            case 1:
                ranking = rankingResult[1];
                break;
            case 2:
                ranking = rankingResult[0];
                break;
            default:
                ranking = rankingResult[2];
                break;
        }
        rankTxt.sprite = ranking;
    }

    /// <summary>
    /// Called every frame of the count-up tween with the current value.
    /// </summary>
    void ShowTotalAmount(float value)
    {
        rankamountTxt.text = value.ToString(AMOUNT_FORMAT);
    }

    /// <summary>
    /// With condition true, schedules cdtime+1 calls one second apart on obj. Each call shows the
    /// remaining count and decrements it; at zero it either plays the whistle and swaps Text for
    /// Image, or invokes oncomplete. Returns cdtime+1, one second past the last call.
    /// </summary>
    public float EnableCountdown(GameObject obj, [CanBeNull] System.Action oncomplete = null, bool condition = true, int cdtime = 5)
    {
        int _countdowntime = cdtime;
        float _delaytime = 0;
        float _playtime = cdtime + 1;
        bool stopcountdown = false;
        obj.SetActive(true);
        GameObject _objtext = obj.transform.Find("Text").gameObject;
        GameObject _objimg = obj.transform.Find("Image").gameObject;
        _objtext.SetActive(true);
        _objimg.SetActive(false);
        if (condition)
        {
            for(int i = 0; i < _countdowntime + 1; i++)
            {
                _delaytime = i * 1;
                // All the scheduled closures share _countdowntime and stopcountdown, so each call
                // sees the value the previous call left.
                LeanTween.delayedCall(obj, _delaytime, () => {
                    // For example, with cdtime 3: t=0 shows 3, t=1 shows 2, t=2 shows 1 and queues
                    // hiding obj 2 s later, t=3 reaches zero and shows the whistle image, and obj
                    // disappears at t=4.
                    if (_countdowntime == 0)
                    {  
                        if (oncomplete == null)
                        {
                            audioManager.PlayMultiSfx(startwhistle, audioManager.asMultiSource);
                            _objimg.SetActive(true);
                            _objtext.SetActive(false); 
                        }
                        else
                        {
                            oncomplete();
                            stopcountdown = true;
                        }
                    }
                    else
                    {
                        _objtext.GetComponent<Text>().text = _countdowntime.ToString();
                    }

                    if (!stopcountdown)
                    {
                        _countdowntime--;
                        if (_countdowntime == 0)
                        {
                            LeanTween.delayedCall(gameObject, 2f, () => {
                                obj.SetActive(false);
                            });
                        }
                    }
                });
            }
        }
        else
        {
            // Cancels any pending countdown calls on obj and shrinks it to zero over 0.2 s.
            LeanTween.cancel(obj);
            LeanTween.scale(obj, new Vector3(0,0,0), 0.2f);
        }
 



        return _playtime;
    }

    /// <summary>
    /// Set in PlayBattle and cleared 0.5 s after the map returns, so only one race runs at a time.
    /// </summary>
    private bool checkbattlestage;

    /// <summary>
    /// Plays the clip on the shared multi-source channel that StopSwimmingSFX stops.
    /// </summary>
    public void PlaySwimmingSFX(AudioClip clip)
    {
        audioManager.PlayMultiSfx(clip, audioManager.asMultiSource, true);
    }

    /// <summary>
    /// Called when the winner crosses the line.
    /// </summary>
    public void StopSwimmingSFX()
    {
        audioManager.StopMultiSourceSfx();
    }
}
