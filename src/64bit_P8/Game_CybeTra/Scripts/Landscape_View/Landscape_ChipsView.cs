/*
 * Keeps the chip stacks drawn on five bet areas (player, banker, tie, PP and BP) in step with each
 * seat's bet total, and animates chips between the seats, the dealer and those stacks. Each area
 * has its own set of parallel arrays. Up to 30 slots are used, and each pairs a seat id with a
 * stack container cloned from one of five base templates; a per-seat running total feeds the area
 * label and the own-player label. The Check…Bet methods rebuild a seat's stack or open a new one,
 * then fly the added chips in through ChipMove; the Undo… methods redraw the stack from the
 * reduced total and fly the removed chips back to the seat. At round end the Win, Lose and Return
 * coroutines move chips to or from the dealer and the seats and then reset the slot state, while
 * InstantReturnChip, InstantResetChip and SwitchSeatBet clear or re-mark slots without animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CybeTra.Sound;

namespace CybeTra.Game
{
/// <summary>
/// A MonoBehaviour whose inspector fields supply the seats, areas, templates, labels and chip
/// prefabs; all bet state sits in the private per-area arrays below and is changed only by this
/// class's methods.
/// </summary>
public class Landscape_ChipsView : MonoBehaviour
{
	
	/// <summary>
	/// Chip prefabs indexed by denomination as CheckChipAmount fills them: 0 is the 100 chip, then
	/// 500, 1000, 5000 and 10000. At least five entries are needed. Clones take the prefab's name,
	/// and they need an Animator when winStreak is set.
	/// </summary>
	[SerializeField] private GameObject[] chipsSpriteGO;

    /// <summary>
    /// Seats 1 to 8 in order; Awake maps mainBetSeats[i] to seat id i + 1, so the array needs at
    /// least eight entries.
    /// </summary>
    [SerializeField] private GameObject[] mainBetSeats;
    [SerializeField] private GameObject bottomBetSeat;
    /// <summary>
    /// Source and destination for every seat id that is not a betSeats key, including the -1 that
    /// SwitchSeatBet writes into slots.
    /// </summary>
    [SerializeField] private GameObject sideBetSeat;

    /// <summary>
    /// Lost chips fly to this object's world position, and the payout chips in the Win coroutines
    /// start there.
    /// </summary>
    [SerializeField] private GameObject dealerSeats;
    /// <summary>
    /// Five template containers per area. A new stack clones the template at the first free index
    /// and copies its local position, so these templates fix the five stack spots within each area.
    /// </summary>
    [SerializeField] private GameObject[] pPBase;
    [SerializeField] private GameObject[] bPBase;
    [SerializeField] private GameObject[] playerBetBase;
    [SerializeField] private GameObject[] bankerBetBase;
    [SerializeField] private GameObject[] tieBetBase;

    /// <summary>
    /// Parents for the stack containers and for the chips ChipMove flies in; the to positions
    /// passed to ChipMove are local positions in these objects' space.
    /// </summary>
    [SerializeField] private GameObject pPArea;
    [SerializeField] private GameObject bPArea;
    [SerializeField] private GameObject playerBetArea;
    [SerializeField] private GameObject bankerBetArea;
    [SerializeField] private GameObject tieBetArea;
    [SerializeField] private GameObject disposeBetArea;
    /// <summary>
    /// Own-seat total labels. They are shown only when the call is for the local player and that
    /// seat's total is nonzero, and the text is written to the first Text found among each label's
    /// children.
    /// </summary>
    [SerializeField] private GameObject myPlayerBetText;
    [SerializeField] private GameObject myBankerBetText;
    [SerializeField] private GameObject myTieBetText;
    [SerializeField] private GameObject myPpBetText;
    [SerializeField] private GameObject myBpBetText;
    
    /// <summary>
    /// Table-wide total labels, one per area, showing the sum of every seat's entry in that area's
    /// bet list.
    /// </summary>
    [SerializeField] private GameObject playerBetText;
    [SerializeField] private GameObject bankerBetText;
    [SerializeField] private GameObject tieBetText;
    [SerializeField] private GameObject ppBetText;
    [SerializeField] private GameObject bpBetText;

    /// <summary>
    /// glowingObj is cloned under each chip of a bet flagged isTop; sfxController plays the collect
    /// sounds when chips move to the dealer or pay out.
    /// </summary>
    [Header("Glowing")]
    [SerializeField] private GameObject glowingObj;
    [SerializeField] private Baccarat_SfxController sfxController;

    Dictionary<int, GameObject> bankerDictionary = new Dictionary<int, GameObject>();

    /// <summary>
    /// Slot state for the banker area, repeated in the same form for player, tie, PP and BP. The
    /// Base flags mark which of the five templates have been handed out in the current cycle.
    /// BetArea and SeatId run in parallel by slot index: slot i holds the container for seat
    /// SeatId[i], where 0 means free and -1 means switched. Only slots 0 to 29 are ever scanned,
    /// even while the arrays have 100 entries.
    /// </summary>
    bool[] generateBankerBase = new bool[5];
    GameObject[] generateBankerBetArea = new GameObject[100];
    int[] generateBankerSeatId = new int[100];
    int[,] generateBankerChipNumber = new int[100, 5];

    bool[] generatePlayerBase = new bool[5];
    GameObject[] generatePlayerBetArea = new GameObject[100];
    int[] generatePlayerSeatId = new int[100];
    int[,] generatePlayerChipNumber = new int[100, 5];

    bool[] generateTieBase = new bool[5];
    GameObject[] generateTieBetArea = new GameObject[100];
    int[] generateTieSeatId = new int[100];
    int[,] generateTieChipNumber = new int[100, 5];

    bool[] generatePPBase = new bool[5];
    GameObject[] generatePPBetArea = new GameObject[100];
    int[] generatePPSeatId = new int[100];
    int[,] generatePPChipNumber = new int[100, 5];

    bool[] generateBPBase = new bool[5];
    GameObject[] generateBPBetArea = new GameObject[100];
    int[] generateBPSeatId = new int[100];
    int[,] generateBPChipNumber = new int[100, 5];

    /// <summary>
    /// Total per seat, indexed by seatId - 1. The value is copied from the caller's totalBet, not
    /// added up here, and every Check or Undo call sums the whole array for the area label. The
    /// round-end coroutines swap in 30-entry arrays and InstantResetChip swaps in 100-entry ones,
    /// and that length limits which seat ids can be stored.
    /// </summary>
    int[] playerBetList = new int[100];
    int[] bankerBetList = new int[100];
    int[] tieBetList = new int[100];
    int[] ppBetList = new int[100];
    int[] bpBetList = new int[100];

    /// <summary>
    /// Seat ids 1 to 8 mapped to their seat objects; any id missing here is drawn from or sent to
    /// sideBetSeat.
    /// </summary>
    Dictionary<int, GameObject> betSeats = new Dictionary<int, GameObject>();

    /// <summary>
    /// Runs once before any bet call, so betSeats is filled before the first lookup.
    /// </summary>
    void Awake()
    {
        // Raises LeanTween's pool to 1000 tweens before any tween starts, because every flying or
        // collected chip gets its own tween and a large bet can start many at once.
        LeanTween.init(1000);

        // main bet seats
        betSeats = new Dictionary<int, GameObject>();

        // Seat ids are 1-based. 0 is reserved for free slots in the SeatId arrays, so no seat may
        // use it.
        for (int i = 0; i < 8; i++) 
        {
            betSeats.Add(i + 1, mainBetSeats[i]);
        }
    }

    public void InsertMySeat(int seatId) {

    }

    /// <summary>
    /// Draws a new BP bet from a seat, where amount is the added part and totalBet the seat's total
    /// after it. The method stores the total, refreshes the labels, then either redraws the seat's
    /// existing stack at totalBet or opens a new stack holding amount, and finally flies amount's
    /// chips from the seat to the stack. The other Check…Bet methods follow the same steps on their
    /// own arrays.
    /// </summary>
    public void CheckBPBet(int seatId, int amount, bool isMySelf, bool isTop, int totalBet, bool winStreak, bool directBet = true)
    {
        // A zero increment or seat id -1 returns before any label, stack or animation changes.
        if (amount == 0 || seatId == -1) {
            return;
        }

        // With directBet false, calls for the local player are dropped while other seats still
        // update. Both operands are bool, so the non-short-circuit & gives the same result as &&.
        if (!directBet & isMySelf) {
            return;
        }

        // seatId - 1 must fall inside bpBetList's current length, or the index throws before
        // anything is drawn.
        bpBetList[seatId-1] = totalBet;
        int totalAmount = 0;
        // Sums every seat's total; for example, seats 1 and 3 holding 500 and 1200 give 1700. The
        // label is hidden first and shown again only for a nonzero sum.
        for (int i = 0; i < bpBetList.Length; i++) {
            totalAmount += bpBetList[i];
        }
        bpBetText.SetActive(false);
        if (totalAmount != 0) {
            bpBetText.SetActive(true);
            bpBetText.GetComponentInChildren<Text>().text = AmtDisplayCalculation.SplitAmount(totalAmount);
        }

        // The own-seat label shows this seat's stored total, not the area sum.
        if (isMySelf) {
            myBpBetText.SetActive(false);
            if (bpBetList[seatId-1] != 0) {
                myBpBetText.SetActive(true);
                myBpBetText.GetComponentInChildren<Text>().text = AmtDisplayCalculation.SplitAmount(bpBetList[seatId-1]);
            }
        }

        // chipList may be replaced below with totalBet's breakdown for the redraw, so chipListTo
        // keeps amount's breakdown for the flying chips.
        int[] chipList, chipListTo;
        bool exist = false;
        Vector3 from, to; 
        GameObject area;

        // For example, amount 1600 gives one 1000, one 500 and one 100 chip.
        chipList = CheckChipAmount(amount);
        chipListTo = CheckChipAmount(amount);

        // from is a world position, because ChipMove assigns it to transform.position.
        from = new Vector3();
        if (betSeats.ContainsKey(seatId)) {
            from = betSeats[seatId].transform.position;
        } else {
            from = sideBetSeat.transform.position;
        }
        to = new Vector3();
        area = bPArea;

        // Looks for this seat's stack among the first 30 slots. On a match every chip under the
        // container is destroyed and the stack is redrawn from totalBet, so the pile shows the
        // seat's whole bet instead of growing by amount. Destroy takes effect at the end of the
        // frame, so removing children while iterating the transform does not disturb the loop.
        for (int i = 0;i < 30;i++)
        {
            if(generateBPSeatId[i] == seatId)
            {
                exist = true;
                foreach(Transform tempChip in generateBPBetArea[i].transform)
                {
                    Destroy(tempChip.gameObject);
                }
                
                chipList = CheckChipAmount(totalBet);
				
				for(int k = 0 ; k < chipList.Length; k++)
				{
					for(int c = 0; c < chipList[k] ; c++)
					{
						// Each chip gets a random whole-number offset from -15 to 14 on x and y,
						// which scatters the pile.
						Vector3 tempPos = new Vector3(RandomFloat(), RandomFloat(), 0f);
						GameObject tempChipsSpriteGO = Instantiate(ReturnChipSprite(k));
						tempChipsSpriteGO.SetActive(true);
						tempChipsSpriteGO.transform.SetParent(generateBPBetArea[i].transform);
						tempChipsSpriteGO.transform.localScale = Vector3.one;
						tempChipsSpriteGO.name = chipsSpriteGO[k].name;
						tempChipsSpriteGO.transform.localPosition = tempPos;

						// With winStreak, seats 1 to 8 play the Animator state named after their
						// seat number, so seat 3 plays state "3"; higher seat ids keep the default
						// state.
						if(winStreak && seatId < 9)
						{
                            tempChipsSpriteGO.GetComponent<Animator>().Play(seatId.ToString());
						}

						// A glowingObj clone is centred on each chip of a top bet and parented to
						// it, so it moves and is destroyed along with the chip.
						if(isTop) {
                            GameObject tempGlowingGO = Instantiate (glowingObj);
                            tempGlowingGO.SetActive(true);
                            tempGlowingGO.transform.SetParent(tempChipsSpriteGO.transform);
                            tempGlowingGO.transform.localScale = Vector3.one;
							tempGlowingGO.transform.localPosition = new Vector3(0f,0f,0);
						}
					}
				}
                // The flying chips aim at the container's local position, which is in bPArea's
                // space because the container is parented to bPArea.
                to = generateBPBetArea[i].transform.localPosition;
            }
        }

        // No stack yet: the code takes the first unused template, clones it under bPArea and
        // claims the first free slot (seat id 0). The new stack is drawn from amount, not
        // totalBet.
        if(!exist)
        {
            for (int i = 0; i < generateBPBase.Length;i ++)
			{
				if(!generateBPBase[i])
				{
					generateBPBase[i] = true;
					// Index i chooses both the template and its spot, so the first five seats to
					// bet get five different places.
					GameObject tempBet = Instantiate(bPBase[i]);
					tempBet.transform.SetParent(bPArea.transform);
					tempBet.transform.localPosition = bPBase[i].transform.localPosition;
                    tempBet.transform.localScale = Vector3.one;
					// With all 30 slots taken, the clone gets no slot and no chips, and to stays
					// at the zero vector.
					for(int j = 0; j < 30;j++)
					{
                    	if(generateBPSeatId[j] == 0)
						{
							generateBPSeatId[j] = seatId;
							generateBPBetArea[j] = tempBet;

							for(int k = 0 ; k < chipList.Length; k++)
							{
							    for(int c = 0; c < chipList[k] ; c++)
							    {
							        GameObject tempChipsSpriteGO = Instantiate(ReturnChipSprite(k));
									tempChipsSpriteGO.SetActive(true);
							        tempChipsSpriteGO.transform.SetParent(generateBPBetArea[j].transform);
							        tempChipsSpriteGO.transform.localScale = Vector3.one;
							        tempChipsSpriteGO.name = chipsSpriteGO[k].name;
                                    Vector3 tempPos = new Vector3(RandomFloat(), RandomFloat(), 0f);
                                    tempChipsSpriteGO.transform.localPosition = tempPos;

                                    if (winStreak && seatId < 9)
                                    {
                                        tempChipsSpriteGO.GetComponent<Animator>().Play(seatId.ToString());
                                    }

                                    if(isTop) {
                                        GameObject tempGlowingGO = Instantiate (glowingObj);
                                        tempGlowingGO.SetActive(true);
                                        tempGlowingGO.transform.SetParent(tempChipsSpriteGO.transform);
                                        tempGlowingGO.transform.localScale = Vector3.one;
										tempGlowingGO.transform.localPosition = new Vector3(0f,0f,0);
									}
							    }
							}
                            to = generateBPBetArea[j].transform.localPosition;

                            break;
						}
					}

                    // Claiming the fifth template clears all five flags, so the sixth new stack
                    // reuses template 0 and shares the first stack's spot. Only this line and
                    // InstantResetChip clear these flags.
                    if (i == generateBPBase.Length - 1)
                    {
                        generateBPBase = new bool[5];
                    }

					// One template at most is claimed per call.
					break;
				}
			} 
        }
        // The flown chips are temporary: they land on the stack's origin and are destroyed, since
        // the stack already holds the final chips.
        ChipMove(from, to, chipListTo, area, isMySelf);
    }

    /// <summary>
    /// Same flow as CheckBPBet, applied to the PP arrays, labels and templates under pPArea.
    /// </summary>
    public void CheckPPBet(int seatId, int amount, bool isMySelf, bool isTop, int totalBet, bool winStreak, bool directBet = true)
    {
        // Returns early on a zero amount or seat -1, as the other Check methods do.
        if (amount == 0 || seatId == -1) {
            return;
        }

        if (!directBet & isMySelf) {
            return;
        }

        // Seat 4's total, for example, lands in ppBetList[3].
        ppBetList[seatId-1] = totalBet;
        int totalAmount = 0;
        // Sums all seats' PP totals for the area label.
        for (int i = 0; i < ppBetList.Length; i++) {
            totalAmount += ppBetList[i];
        }
        ppBetText.SetActive(false);
        if (totalAmount != 0) {
            ppBetText.SetActive(true);
            ppBetText.GetComponentInChildren<Text>().text = AmtDisplayCalculation.SplitAmount(totalAmount);
        }

        if (isMySelf) {
            myPpBetText.SetActive(false);
            if (ppBetList[seatId-1] != 0) {
                myPpBetText.SetActive(true);
                myPpBetText.GetComponentInChildren<Text>().text = AmtDisplayCalculation.SplitAmount(ppBetList[seatId-1]);
            }
        }

        int[] chipList, chipListTo;
        bool exist = false;
        Vector3 from, to; 
        GameObject area;

        // Both lists start as amount's breakdown; only chipList is replaced when an existing stack
        // is redrawn.
        chipList = CheckChipAmount(amount);
        chipListTo = CheckChipAmount(amount);

        from = new Vector3();
        // Seats 1 to 8 send chips from their own seat; every other id uses sideBetSeat.
        if (betSeats.ContainsKey(seatId)) {
            from = betSeats[seatId].transform.position;
        } else {
            from = sideBetSeat.transform.position;
        }
        to = new Vector3();
        area = pPArea;

        // A match means this seat already has a PP stack, which is redrawn from totalBet.
        for (int i = 0;i < 30;i++)
        {
            if(generatePPSeatId[i] == seatId)
            {
                exist = true;
                foreach(Transform tempChip in generatePPBetArea[i].transform)
                {
                    Destroy(tempChip.gameObject);
                }
                
                // Redraws from the whole total; for example, totalBet 2500 gives two 1000 chips
                // and one 500 chip.
                chipList = CheckChipAmount(totalBet);
				
				for(int k = 0 ; k < chipList.Length; k++)
				{
					for(int c = 0; c < chipList[k] ; c++)
					{
						Vector3 tempPos = new Vector3(RandomFloat(), RandomFloat(), 0f);
						GameObject tempChipsSpriteGO = Instantiate(ReturnChipSprite(k));
						tempChipsSpriteGO.SetActive(true);
						tempChipsSpriteGO.transform.SetParent(generatePPBetArea[i].transform);
						tempChipsSpriteGO.transform.localScale = Vector3.one;
						tempChipsSpriteGO.name = chipsSpriteGO[k].name;
						tempChipsSpriteGO.transform.localPosition = tempPos;
						
						if(winStreak && seatId < 9)
						{
                            tempChipsSpriteGO.GetComponent<Animator>().Play(seatId.ToString());
						}

                        if(isTop) {
                            GameObject tempGlowingGO = Instantiate (glowingObj);
                            tempGlowingGO.SetActive(true);
                            tempGlowingGO.transform.SetParent(tempChipsSpriteGO.transform);
                            tempGlowingGO.transform.localScale = Vector3.one;
							tempGlowingGO.transform.localPosition = new Vector3(0f,0f,0);
						}
					}
				}
                to = generatePPBetArea[i].transform.localPosition;
            }
        }

        // The seat's first PP bet claims a template and a slot.
        if(!exist)
        {
            
            for (int i = 0; i < generatePPBase.Length;i ++)
			{
				if(!generatePPBase[i])
				{
					
					generatePPBase[i] = true;
					// Clones the template at index i and places it at the template's own local
					// position inside pPArea.
					GameObject tempBet = Instantiate(pPBase[i]);
					tempBet.transform.SetParent(pPArea.transform);
					tempBet.transform.localPosition = pPBase[i].transform.localPosition;
                    tempBet.transform.localScale = Vector3.one;
					// The first slot with seat id 0 is free; the search stops at the first match.
					for(int j = 0; j < 30;j++)
					{
						
                    	if(generatePPSeatId[j] == 0)
						{
							generatePPSeatId[j] = seatId;
							generatePPBetArea[j] = tempBet;

							for(int k = 0 ; k < chipList.Length; k++)
							{
							    for(int c = 0; c < chipList[k] ; c++)
							    {
							        GameObject tempChipsSpriteGO = Instantiate(ReturnChipSprite(k));
									tempChipsSpriteGO.SetActive(true);
							        tempChipsSpriteGO.transform.SetParent(generatePPBetArea[j].transform);
                                    tempChipsSpriteGO.transform.localScale = Vector3.one;
							        tempChipsSpriteGO.name = chipsSpriteGO[k].name;
                                    Vector3 tempPos = new Vector3(RandomFloat(), RandomFloat(), 0f);
                                    tempChipsSpriteGO.transform.localPosition = tempPos;

                                    if (winStreak && seatId < 9)
                                    {
                                        tempChipsSpriteGO.GetComponent<Animator>().Play(seatId.ToString());
                                    }

                                    if(isTop) {
                                        GameObject tempGlowingGO = Instantiate (glowingObj);
                                        tempGlowingGO.SetActive(true);
                                        tempGlowingGO.transform.SetParent(tempChipsSpriteGO.transform);
                                        tempGlowingGO.transform.localScale = Vector3.one;
										tempGlowingGO.transform.localPosition = new Vector3(0f,0f,0);
									}
							    }
							}
                            to = generatePPBetArea[j].transform.localPosition;

                            break;
						}
					}

                    // Wraps the template cycle after the fifth template is taken.
                    if (i == generatePPBase.Length - 1)
                    {
                        generatePPBase = new bool[5];
                    }

					break;
				}
			} 
        }

        // Flies amount's chips from the seat to the PP stack.
        ChipMove(from, to, chipListTo, area, isMySelf);
    }

    /// <summary>
    /// Banker counterpart of CheckBPBet, with the same guards, label refresh, stack redraw or
    /// creation, and ChipMove, run on the banker arrays and bankerBetArea.
    /// </summary>
    public void CheckBankerBet(int seatId, int amount, bool isMySelf, bool isTop, int totalBet, bool winStreak, bool directBet = true)
    {
        if (amount == 0 || seatId == -1) {
            return;
        }

        if (!directBet & isMySelf) {
            return;
        }

        // Stores the seat's total; the index throws for seat ids beyond the array's current
        // length.
        bankerBetList[seatId-1] = totalBet;
        int totalAmount = 0;
        // Area total over every seat, redrawn into bankerBetText.
        for (int i = 0; i < bankerBetList.Length; i++) {
            totalAmount += bankerBetList[i];
        }
        bankerBetText.SetActive(false);
        if (totalAmount != 0) {
            bankerBetText.SetActive(true);
            bankerBetText.GetComponentInChildren<Text>().text = AmtDisplayCalculation.SplitAmount(totalAmount);
        }

        // Only the local player's call touches myBankerBetText.
        if (isMySelf) {
            myBankerBetText.SetActive(false);
            if (bankerBetList[seatId-1] != 0) {
                myBankerBetText.SetActive(true);
                myBankerBetText.GetComponentInChildren<Text>().text = AmtDisplayCalculation.SplitAmount(bankerBetList[seatId-1]);
            }
        }

        int[] chipList, chipListTo;
        bool exist = false;
        Vector3 from, to; 
        GameObject area;

        chipList = CheckChipAmount(amount);
        // chipListTo keeps amount's breakdown even if chipList is replaced during the redraw
        // below.
        chipListTo = CheckChipAmount(amount);

        from = new Vector3();
        if (betSeats.ContainsKey(seatId)) {
            from = betSeats[seatId].transform.position;
        } else {
            from = sideBetSeat.transform.position;
        }

        to = new Vector3();
        area = bankerBetArea;

        // Scans slots 0 to 29 for this seat's banker stack.
        for (int i = 0;i < 30;i++)
        {
            if(generateBankerSeatId[i] == seatId)
            {
                exist = true;
                foreach(Transform tempChip in generateBankerBetArea[i].transform)
                {
                    Destroy(tempChip.gameObject);
                }
                
				// The rebuilt pile reflects the whole banker total, not just this increment.
				chipList = CheckChipAmount(totalBet);
				for(int k = 0 ; k < chipList.Length; k++)
				{
					for(int c = 0; c < chipList[k] ; c++)
					{
						Vector3 tempPos = new Vector3(RandomFloat(), RandomFloat(), 0f);
						GameObject tempChipsSpriteGO = Instantiate(ReturnChipSprite(k));
						tempChipsSpriteGO.SetActive(true);
						tempChipsSpriteGO.transform.SetParent(generateBankerBetArea[i].transform);
						tempChipsSpriteGO.transform.localScale = Vector3.one;
						tempChipsSpriteGO.name = chipsSpriteGO[k].name;
						tempChipsSpriteGO.transform.localPosition = tempPos;

						if(winStreak && seatId < 9)
						{
                            tempChipsSpriteGO.GetComponent<Animator>().Play(seatId.ToString());
						}

						if(isTop) {
                            GameObject tempGlowingGO = Instantiate (glowingObj);
                            tempGlowingGO.SetActive(true);
                            tempGlowingGO.transform.SetParent(tempChipsSpriteGO.transform);
                            tempGlowingGO.transform.localScale = Vector3.one;
							tempGlowingGO.transform.localPosition = new Vector3(0f,0f,0);
						}
					}
				}

                to = generateBankerBetArea[i].transform.localPosition;
            }
        }

        // The first banker bet from this seat opens a new stack at the next template spot.
        if(!exist)
        {
            for (int i = 0; i < generateBankerBase.Length;i ++)
			{
				if(!generateBankerBase[i])
				{
					generateBankerBase[i] = true;
					GameObject tempBet = Instantiate(bankerBetBase[i]);
					tempBet.transform.SetParent(bankerBetArea.transform);
					tempBet.transform.localPosition = bankerBetBase[i].transform.localPosition;
                    tempBet.transform.localScale = Vector3.one;
					// Records the seat and container in the first free slot.
					for(int j = 0; j < 30;j++)
					{
                    	if(generateBankerSeatId[j] == 0)
						{
							generateBankerSeatId[j] = seatId;
							generateBankerBetArea[j] = tempBet;			
							for(int k = 0 ; k < chipList.Length; k++)
							{
							    for(int c = 0; c < chipList[k] ; c++)
							    {
							        GameObject tempChipsSpriteGO = Instantiate(ReturnChipSprite(k));
									tempChipsSpriteGO.SetActive(true);
							        tempChipsSpriteGO.transform.SetParent(generateBankerBetArea[j].transform);
							        tempChipsSpriteGO.transform.localScale = Vector3.one;
							        tempChipsSpriteGO.name = chipsSpriteGO[k].name;
                                    Vector3 tempPos = new Vector3(RandomFloat(), RandomFloat(), 0f);
                                    tempChipsSpriteGO.transform.localPosition = tempPos;

                                    if (winStreak && seatId < 9)
                                    {
                                        tempChipsSpriteGO.GetComponent<Animator>().Play(seatId.ToString());
                                    }

                                    if(isTop) {
                                        GameObject tempGlowingGO = Instantiate (glowingObj);
                                        tempGlowingGO.SetActive(true);
                                        tempGlowingGO.transform.SetParent(tempChipsSpriteGO.transform);
                                        tempGlowingGO.transform.localScale = Vector3.one;
										tempGlowingGO.transform.localPosition = new Vector3(0f,0f,0);
									}
							    }
							}
                            to = generateBankerBetArea[j].transform.localPosition;
							
							break;
						}
					}

                    // After template 4 is taken the cycle starts again at template 0.
                    if (i == generateBankerBase.Length - 1)
                    {
                        generateBankerBase = new bool[5];
                    }

					break;
				}
			} 
        }
        // Flies amount's chips from the seat to the banker stack.
        ChipMove(from, to, chipListTo, area, isMySelf);
    }

    /// <summary>
    /// Spawns temporary chips for the counts in chipList (index k picks the prefab), puts each at
    /// world position from under area, tweens its local position to to over 0.2 seconds and
    /// destroys it on arrival. Start times are staggered by 0.02 seconds per chip, so three chips
    /// start at 0, 0.02 and 0.04 and the last lands at 0.24 seconds. from must be a world position
    /// and to a local position in area's space.
    /// </summary>
    public void ChipMove(Vector3 from, Vector3 to, int[] chipList, GameObject area, bool isMySelf)
    {
        // seq counts chips across all denominations, so the stagger carries on from one
        // denomination to the next.
        int seq = 0;
        for(int k = 0 ; k < chipList.Length; k++)
		{
		    for(int c = 0; c < chipList[k] ; c++)
		    {
                GameObject newChip = Instantiate(ReturnChipSprite(k));
				newChip.SetActive(true);
                newChip.transform.SetParent(area.transform);
                newChip.transform.localScale = Vector3.one;
                // Setting the world position lets a chip start at a seat outside area's own space.
                newChip.transform.position = from;


                // newChip is declared in this iteration, so each completion callback destroys its
                // own chip.
                LeanTween.moveLocal(newChip, to, 0.2f).setDelay (seq * 0.02f).setOnComplete(() => {
                            Destroy(newChip);
                });

				seq ++;
		    }
		}
    }

    /// <summary>
    /// Player version of CheckBPBet, run on the player arrays and playerBetArea.
    /// </summary>
    public void CheckPlayerBet(int seatId, int amount, bool isMySelf, bool isTop, int totalBet, bool winStreak, bool directBet = true)
    {
        // Logs amount and totalBet to the Unity console on every call, before the guards run.
        Debug.Log("amount " + amount);
        Debug.Log("totalBet " + totalBet);
        if (amount == 0 || seatId == -1) {
            return;
        }

        if (!directBet & isMySelf) {
            return;
        }

        // Stores the seat's player total at index seatId - 1.
        playerBetList[seatId-1] = totalBet;
        int totalAmount = 0;
        // Sums every seat's player total for playerBetText.
        for (int i = 0; i < playerBetList.Length; i++) {
            totalAmount += playerBetList[i];
        }
        playerBetText.SetActive(false);
        if (totalAmount != 0) {
            playerBetText.SetActive(true);
            playerBetText.GetComponentInChildren<Text>().text = AmtDisplayCalculation.SplitAmount(totalAmount);
        }

        if (isMySelf) {
            myPlayerBetText.SetActive(false);
            if (playerBetList[seatId-1] != 0) {
                myPlayerBetText.SetActive(true);
                myPlayerBetText.GetComponentInChildren<Text>().text = AmtDisplayCalculation.SplitAmount(playerBetList[seatId-1]);
            }
        }

        int[] chipList, chipListTo;
        bool exist = false;
        Vector3 from, to; 
        GameObject area;

        // Two separate breakdowns of amount; chipListTo stays intact for the flying chips.
        chipList = CheckChipAmount(amount);
        chipListTo = CheckChipAmount(amount);

        from = new Vector3();
        if (betSeats.ContainsKey(seatId)) {
            from = betSeats[seatId].transform.position;
        } else {
            from = sideBetSeat.transform.position;
        }

        to = new Vector3();
        area = playerBetArea;

        // A match means the seat already has a player stack this round.
        for (int i = 0;i < 30;i++)
        {
            if(generatePlayerSeatId[i] == seatId)
            {
                exist = true;
                foreach(Transform tempChip in generatePlayerBetArea[i].transform)
                {
                    Destroy(tempChip.gameObject);
                }

                // Redraws from totalBet, so the pile shows the seat's full player bet.
                chipList = CheckChipAmount(totalBet);
				for(int k = 0 ; k < chipList.Length; k++)
				{
				    for(int c = 0; c < chipList[k] ; c++)
				    {
						Vector3 tempPos = new Vector3(RandomFloat(), RandomFloat(), 0f);
						GameObject tempChipsSpriteGO = Instantiate(ReturnChipSprite(k));
						tempChipsSpriteGO.SetActive(true);
						tempChipsSpriteGO.transform.SetParent(generatePlayerBetArea[i].transform);
						tempChipsSpriteGO.transform.localScale = Vector3.one;
						tempChipsSpriteGO.name = chipsSpriteGO[k].name;
						tempChipsSpriteGO.transform.localPosition = tempPos;

						if(winStreak && seatId < 9)
						{
                            tempChipsSpriteGO.GetComponent<Animator>().Play(seatId.ToString());
						}

						if(isTop) {
                            GameObject tempGlowingGO = Instantiate (glowingObj);
                            tempGlowingGO.SetActive(true);
                            tempGlowingGO.transform.SetParent(tempChipsSpriteGO.transform);
                            tempGlowingGO.transform.localScale = Vector3.one;
							tempGlowingGO.transform.localPosition = new Vector3(0f,0f,0);
						}
				    }
				}
                to = generatePlayerBetArea[i].transform.localPosition;
            }
        }

        // The seat's first player bet claims a template spot and a free slot.
        if(!exist)
        {
            for (int i = 0; i < generatePlayerBase.Length;i ++)
			{
				if(!generatePlayerBase[i])
				{
					generatePlayerBase[i] = true;
					// Cloned from the template at index i and placed at that template's local
					// position.
					GameObject tempBet = Instantiate(playerBetBase[i]);
					tempBet.transform.SetParent(playerBetArea.transform);
					tempBet.transform.localPosition = playerBetBase[i].transform.localPosition;
                    tempBet.transform.localScale = Vector3.one;
					for(int j = 0; j < 30;j++)
					{
                    	// Seat id 0 marks a free slot.
                    	if(generatePlayerSeatId[j] == 0)
						{
							generatePlayerSeatId[j] = seatId;
							generatePlayerBetArea[j] = tempBet;

							for(int k = 0 ; k < chipList.Length; k++)
							{
							    for(int c = 0; c < chipList[k] ; c++)
							    {
							        GameObject tempChipsSpriteGO = Instantiate(ReturnChipSprite(k));
									tempChipsSpriteGO.SetActive(true);
							        tempChipsSpriteGO.transform.SetParent(generatePlayerBetArea[j].transform);
							        tempChipsSpriteGO.transform.localScale = Vector3.one;
							        tempChipsSpriteGO.name = chipsSpriteGO[k].name;
                                    Vector3 tempPos = new Vector3(RandomFloat(), RandomFloat(), 0f);
                                    tempChipsSpriteGO.transform.localPosition = tempPos;

                                    if (winStreak && seatId < 9)
                                    {
                                        tempChipsSpriteGO.GetComponent<Animator>().Play(seatId.ToString());
                                    }

                                    if(isTop) {
                                        GameObject tempGlowingGO = Instantiate (glowingObj);
                                        tempGlowingGO.SetActive(true);
                                        tempGlowingGO.transform.SetParent(tempChipsSpriteGO.transform);
                                        tempGlowingGO.transform.localScale = Vector3.one;
										tempGlowingGO.transform.localPosition = new Vector3(0f,0f,0);
									}
							    }
							}
                            to = generatePlayerBetArea[j].transform.localPosition;
							
							break;
						}
					}

                    // The template flags reset after the fifth spot is used.
                    if (i == generatePlayerBase.Length - 1)
                    {
                        generatePlayerBase = new bool[5];
                    }

					break;
				}
			} 
        }
        // Flies amount's chips from the seat to the player stack.
        ChipMove(from, to, chipListTo, area, isMySelf);
    }

    /// <summary>
    /// Tie version of CheckBPBet, run on the tie arrays and tieBetArea.
    /// </summary>
    public void CheckTieBet(int seatId, int amount, bool isMySelf, bool isTop, int totalBet, bool winStreak, bool directBet = true)
    {
        if (amount == 0 || seatId == -1) {
            return;
        }

        if (!directBet & isMySelf) {
            return;
        }

        // Stores the seat's tie total at index seatId - 1.
        tieBetList[seatId-1] = totalBet;
        int totalAmount = 0;
        // Sums every seat's tie total for tieBetText.
        for (int i = 0; i < tieBetList.Length; i++) {
            totalAmount += tieBetList[i];
        }
        tieBetText.SetActive(false);
        if (totalAmount != 0) {
            tieBetText.SetActive(true);
            tieBetText.GetComponentInChildren<Text>().text = AmtDisplayCalculation.SplitAmount(totalAmount);
        }

        if (isMySelf) {
            myTieBetText.SetActive(false);
            if (tieBetList[seatId-1] != 0) {
                myTieBetText.SetActive(true);
                myTieBetText.GetComponentInChildren<Text>().text = AmtDisplayCalculation.SplitAmount(tieBetList[seatId-1]);
            }
        }

        int[] chipList, chipListTo;
        bool exist = false;
        Vector3 from, to; 
        GameObject area;

        // chipListTo keeps amount's breakdown for ChipMove.
        chipList = CheckChipAmount(amount);
        chipListTo = CheckChipAmount(amount);

        from = new Vector3();
        // Seats 1 to 8 send chips from their own seat; any other id uses sideBetSeat.
        if (betSeats.ContainsKey(seatId)) {
            from = betSeats[seatId].transform.position;
        } else {
            from = sideBetSeat.transform.position;
        }

        to = new Vector3();
        area = tieBetArea;

        // Looks for an existing tie stack for this seat in slots 0 to 29.
        for (int i = 0;i < 30;i++)
        {
            if(generateTieSeatId[i] == seatId)
            {
                exist = true;
                foreach(Transform tempChip in generateTieBetArea[i].transform)
                {
                    Destroy(tempChip.gameObject);
                }

                // The pile is rebuilt from the seat's full tie total.
                chipList = CheckChipAmount(totalBet);
				for(int k = 0 ; k < chipList.Length; k++)
				{
				    for(int c = 0; c < chipList[k] ; c++)
				    {
						Vector3 tempPos = new Vector3(RandomFloat(), RandomFloat(), 0f);
						GameObject tempChipsSpriteGO = Instantiate(ReturnChipSprite(k));
						tempChipsSpriteGO.SetActive(true);
						tempChipsSpriteGO.transform.SetParent(generateTieBetArea[i].transform);
						tempChipsSpriteGO.transform.localScale = Vector3.one;
						tempChipsSpriteGO.name = chipsSpriteGO[k].name;
						tempChipsSpriteGO.transform.localPosition = tempPos;

						if(winStreak && seatId < 9)
						{
                            tempChipsSpriteGO.GetComponent<Animator>().Play(seatId.ToString());
						}

						if(isTop) {
                            GameObject tempGlowingGO = Instantiate (glowingObj);
                            tempGlowingGO.SetActive(true);
                            tempGlowingGO.transform.SetParent(tempChipsSpriteGO.transform);
                            tempGlowingGO.transform.localScale = Vector3.one;
							tempGlowingGO.transform.localPosition = new Vector3(0f,0f,0);
						}
				    }
				}
                to = generateTieBetArea[i].transform.localPosition;
            }
        }

        // The seat's first tie bet claims a template spot and a slot.
        if(!exist)
        {
            for (int i = 0; i < generateTieBase.Length;i ++)
			{
				if(!generateTieBase[i])
				{
					generateTieBase[i] = true;
					// Cloned from template i and positioned at its local position under
					// tieBetArea.
					GameObject tempBet = Instantiate(tieBetBase[i]);
					tempBet.transform.SetParent(tieBetArea.transform);
					tempBet.transform.localPosition = tieBetBase[i].transform.localPosition;
                    tempBet.transform.localScale = Vector3.one;
					for(int j = 0; j < 30;j++)
					{
                    	if(generateTieSeatId[j] == 0)
						{
							generateTieSeatId[j] = seatId;
							generateTieBetArea[j] = tempBet;

							for(int k = 0 ; k < chipList.Length; k++)
							{
							    for(int c = 0; c < chipList[k] ; c++)
							    {
							        GameObject tempChipsSpriteGO = Instantiate(ReturnChipSprite(k));
                                    tempChipsSpriteGO.SetActive(true);
							        tempChipsSpriteGO.transform.SetParent(generateTieBetArea[j].transform);
							        tempChipsSpriteGO.transform.localScale = Vector3.one;
							        tempChipsSpriteGO.name = chipsSpriteGO[k].name;
                                    Vector3 tempPos = new Vector3(RandomFloat(), RandomFloat(), 0f);
                                    tempChipsSpriteGO.transform.localPosition = tempPos;

                                    if (winStreak && seatId < 9)
                                    {
                                        tempChipsSpriteGO.GetComponent<Animator>().Play(seatId.ToString());
                                    }

                                    if(isTop) {
                                        GameObject tempGlowingGO = Instantiate (glowingObj);
                                        tempGlowingGO.SetActive(true);
                                        tempGlowingGO.transform.SetParent(tempChipsSpriteGO.transform);
                                        tempGlowingGO.transform.localScale = Vector3.one;
										tempGlowingGO.transform.localPosition = new Vector3(0f,0f,0);
									}
							    }
							}
                            to = generateTieBetArea[j].transform.localPosition;
							
							break;
						}
					}
                    // Clears the template flags once the last one is claimed.
                    if (i == generateTieBase.Length - 1)
                    {
                        generateTieBase = new bool[5];
                    }

					break;
				}
			} 
        }
        // Flies amount's chips from the seat to the tie stack.
        ChipMove(from, to, chipListTo, area, isMySelf);
    }

    /// <summary>
    /// Round-end coroutine for a losing player area, started with StartCoroutine. After 2 seconds
    /// every stack's chips fly to the dealer over 0.4 seconds and the slot seat ids are cleared.
    /// After another 0.6 seconds the chips are destroyed and the ids, totals and labels are reset.
    /// The containers themselves are not destroyed and stay referenced in generatePlayerBetArea,
    /// now empty.
    /// </summary>
    public IEnumerator PlayerLoseChip()
    {
        yield return new WaitForSeconds(2f);
        int c = 0;
        // Every slot that holds a container counts, whatever its seat id, so switched (-1) stacks
        // also go to the dealer.
        for(int i = 0; i < 30;i ++)
        {
            if (generatePlayerBetArea[i] != null)
            {
                // c counts the chips moved, so the dealer collect sound plays only if the area had
                // at least one chip.
                c += generatePlayerBetArea[i].transform.childCount;
                for (int j = 0; j < generatePlayerBetArea[i].transform.childCount; j++)
                {
                    LeanTween.move (generatePlayerBetArea[i].transform.GetChild (j).gameObject, dealerSeats.transform.position, 0.4f);
                }
                // Seat ids clear at once while the chips are still in flight.
                generatePlayerSeatId[i] = 0;

                for (int j = 0; j < 5; j++)
                {
                    generatePlayerChipNumber[i, j] = 0;
                }
            }
        }
        if (c != 0) {
            sfxController.PlayCollectChipDealer();
        }

        // The 0.6-second wait outlasts the 0.4-second tweens, so the chips reach the dealer before
        // they are destroyed.
        yield return new WaitForSeconds(0.6f);

        // Only the chips are destroyed; each container remains under playerBetArea.
        for (int i = 0; i < 30; i++)
        {
            if (generatePlayerBetArea[i] != null)
            {
                for (int j = 0; j < generatePlayerBetArea[i].transform.childCount; j++)
                {
                    Destroy (generatePlayerBetArea[i].transform.GetChild (j).gameObject);
                }
            }
        }

        // Fresh 30-entry arrays replace the old ones, so only seat ids up to 30 can be stored
        // until InstantResetChip restores 100 entries. The container array and template flags are
        // not reset.
        generatePlayerSeatId = new int[30];
        generatePlayerChipNumber = new int[30, 5];

        playerBetList = new int[30];
        playerBetText.SetActive(false);
        myPlayerBetText.SetActive(false);
    }

    /// <summary>
    /// Round-end coroutine for a winning player area. After 2 seconds each stack receives a copy of
    /// its own chips, flying in from the dealer as the payout. After 0.6 seconds every chip flies
    /// to its seat and the containers are destroyed, and after another 0.6 seconds the slot state,
    /// totals and labels are reset.
    /// </summary>
    public IEnumerator PlayerWinChip()
    {
        yield return new WaitForSeconds(2f);
        
        int c = 0;
        for(int i = 0; i < 30;i ++)
        {
            if (generatePlayerBetArea[i] != null)
            {
                c += generatePlayerBetArea[i].transform.childCount;
                // The copies are collected in a list first and reparented afterwards. Reparenting
                // inside the counting loop would raise childCount by one each time, so the loop
                // would reach the copies and never end.
                List<GameObject> listFromChip = new List<GameObject>();
                for (int a = 0; a < generatePlayerBetArea[i].transform.childCount; a++) {
                    GameObject chip = generatePlayerBetArea[i].transform.GetChild(a).gameObject;
                    // Instantiate with no parent puts the copy at the scene root, so the counted
                    // children stay the same. The copy includes the chip's own children, such as a
                    // glow.
                    GameObject newChip = Instantiate(chip);
                    newChip.name = chip.name;
                    listFromChip.Add(newChip);
                }
                for (int b = 0 ; b < listFromChip.Count ; b ++)
                {
                    // Each copy starts at the dealer's world position and tweens to a random spot
                    // in the stack over 0.4 seconds; a 3-chip stack ends with 6.
                    listFromChip[b].transform.SetParent(generatePlayerBetArea[i].transform);
                    listFromChip[b].transform.localScale = Vector3.one;
                    listFromChip[b].transform.position = dealerSeats.transform.position;
                    Vector3 tempPos = new Vector3(RandomFloat(), RandomFloat(), 0f);
                    LeanTween.moveLocal(listFromChip[b], tempPos, 0.4f);
                }
            }
        }
        // The player collect sound plays only when there was at least one chip.
        if (c != 0) {
            sfxController.PlayCollectChipPlayer();
        }
        
        yield return new WaitForSeconds(0.6f);
        for(int i = 0; i < 30;i ++)
        {
			// Positive ids are real seats: chips go to the seat's world position over 0.4 seconds,
			// or to sideBetSeat over 0.2 seconds when the id is not one of 1 to 8.
			if(generatePlayerSeatId[i] > 0)
	        {
                GameObject tempObj = generatePlayerBetArea[i];
		        for(int j = 0; j < tempObj.transform.childCount;j ++)
		        {
                    if (betSeats.ContainsKey(generatePlayerSeatId[i])) {
                        

                        // Every chip's tween destroys the whole container when it completes, so
                        // the first tween to finish removes the container and any chips still
                        // moving. tempObj is declared inside the loop, so each callback captures
                        // its own slot's container.
                        LeanTween.move(tempObj.transform.GetChild(j).gameObject, betSeats[generatePlayerSeatId[i]].transform.position, 0.4f).setOnComplete(() => {
                            Destroy(tempObj);
                        });
                    } else {

                        LeanTween.move(tempObj.transform.GetChild(j).gameObject, sideBetSeat.transform.position, 0.2f).setOnComplete(() => {
                            Destroy(tempObj);
                        });
                    }
		        }
      	    }
	    	// Slots marked -1 by SwitchSeatBet have no seat to return to, so their chips go to
	    	// sideBetSeat.
	    	if (generatePlayerSeatId[i] == -1) {
                GameObject tempObj = generatePlayerBetArea[i];
                for(int j = 0; j < tempObj.transform.childCount;j ++)
                {
                    LeanTween.move(tempObj.transform.GetChild(j).gameObject, sideBetSeat.transform.position, 0.4f).setOnComplete(() => {
                            Destroy(tempObj);
                        });
                }
		    }
            
        }
        
        // By now the containers are destroyed. generatePlayerBetArea still holds their references,
        // which Unity's overloaded == then treats as null.
        yield return new WaitForSeconds(0.6f);

        // Same reset as after a loss: 30-entry arrays and hidden labels.
        generatePlayerSeatId = new int[30];
        generatePlayerChipNumber = new int[30, 5];
        playerBetList = new int[30];
        playerBetText.SetActive(false);
        myPlayerBetText.SetActive(false);
    }

    /// <summary>
    /// Sends every player stack back to its owner, with no payout and no sound. After 2 seconds
    /// each slot with a nonzero seat id moves its chips to the seat, destroying the container on
    /// arrival, and 0.6 seconds later the slot state and labels are reset.
    /// </summary>
    public IEnumerator PlayerReturnChip()
    {
        yield return new WaitForSeconds(2f);

        for(int i = 0; i < 30;i ++)
        {
			// -1 passes this test and, because it is not a betSeats key, goes to sideBetSeat like
			// any seat outside 1 to 8.
			if(generatePlayerSeatId[i] != 0)
	        {
                GameObject tempObj = generatePlayerBetArea[i];
		        for(int j = 0; j < tempObj.transform.childCount;j ++)
		        {
                    if (betSeats.ContainsKey(generatePlayerSeatId[i])) {

                        // The completion callback destroys the whole container, chips included.
                        LeanTween.move(tempObj.transform.GetChild(j).gameObject, betSeats[generatePlayerSeatId[i]].transform.position, 0.4f).setOnComplete(() => {
                            Destroy(tempObj);
                        });
                    } else {

                        // Chips going to the side seat move in 0.2 seconds instead of 0.4.
                        LeanTween.move(tempObj.transform.GetChild(j).gameObject, sideBetSeat.transform.position, 0.2f).setOnComplete(() => {
                            Destroy(tempObj);
                        });
                    }
		        }
      	    }
            
        }
        
        // Waits for the tweens before the slot arrays are replaced.
        yield return new WaitForSeconds(0.6f);

        generatePlayerSeatId = new int[30];
        generatePlayerChipNumber = new int[30, 5];
        playerBetList = new int[30];
        playerBetText.SetActive(false);
        myPlayerBetText.SetActive(false);
    }
    
    /// <summary>
    /// Banker version of PlayerLoseChip: chips fly to the dealer and seat ids clear, then after 0.6
    /// seconds the chips are destroyed and the banker arrays and labels are reset.
    /// </summary>
    public IEnumerator BankerLoseChip()
    {
        yield return new WaitForSeconds(2f);
        int c = 0;
        // Every banker slot holding a container is collected, whatever its seat id.
        for(int i = 0; i < 30;i ++)
        {
            if (generateBankerBetArea[i] != null)
            {
                c += generateBankerBetArea[i].transform.childCount;
                for (int j = 0; j < generateBankerBetArea[i].transform.childCount; j++)
                {
                    // A plain 0.4-second tween with no callback; the chips are destroyed in the
                    // pass after the wait.
                    LeanTween.move (generateBankerBetArea[i].transform.GetChild (j).gameObject, dealerSeats.transform.position, 0.4f);
                }
                // Frees the slot as soon as its chips start moving.
                generateBankerSeatId[i] = 0;

                for (int j = 0; j < 5; j++)
                {
                    generateBankerChipNumber[i, j] = 0;
                }
            }
        }
        // Plays the dealer collect sound only if some chips moved.
        if (c != 0) {
            sfxController.PlayCollectChipDealer();
        }

        // Lets the 0.4-second tweens finish before the chips are destroyed.
        yield return new WaitForSeconds(0.6f);

        for (int i = 0; i < 30; i++)
        {
            if (generateBankerBetArea[i] != null)
            {
                for (int j = 0; j < generateBankerBetArea[i].transform.childCount; j++)
                {
                    Destroy (generateBankerBetArea[i].transform.GetChild (j).gameObject);
                }
            }
        }

        // The bet lists are replaced with 30-entry arrays; containers and template flags keep
        // their state.
        generateBankerSeatId = new int[30];
        generateBankerChipNumber = new int[30, 5];
        bankerBetList = new int[30];
        bankerBetText.SetActive(false);
        myBankerBetText.SetActive(false);
    }

    /// <summary>
    /// Banker version of PlayerWinChip. Here every chip, including those sent to sideBetSeat, moves
    /// for 0.4 seconds.
    /// </summary>
    public IEnumerator BankerWinChip()
    {
        yield return new WaitForSeconds(2f);

        int c = 0;
        for(int i = 0; i < 30;i ++)
        {
            if (generateBankerBetArea[i] != null)
            {
                c += generateBankerBetArea[i].transform.childCount;
                List<GameObject> listFromChip = new List<GameObject>();
                // Clones each banker chip at the scene root so the counted children do not change.
                for (int a = 0; a < generateBankerBetArea[i].transform.childCount; a++) {
                    GameObject chip = generateBankerBetArea[i].transform.GetChild(a).gameObject;
                    GameObject newChip = Instantiate(chip);
                    newChip.name = chip.name;
                    listFromChip.Add(newChip);
                }
                for (int b = 0 ; b < listFromChip.Count ; b ++)
                {
                    // Each payout copy joins the stack, starting at the dealer's world position.
                    listFromChip[b].transform.SetParent(generateBankerBetArea[i].transform);
                    listFromChip[b].transform.localScale = Vector3.one;
                    listFromChip[b].transform.position = dealerSeats.transform.position;
                    Vector3 tempPos = new Vector3(RandomFloat(), RandomFloat(), 0f);
                    LeanTween.moveLocal(listFromChip[b], tempPos, 0.4f);
                }
            }
        }
        if (c != 0) {
            sfxController.PlayCollectChipPlayer();
        }
        
        yield return new WaitForSeconds(0.6f);
        for(int i = 0; i < 30;i ++)
        {
			// Chips on real seats return to that seat, or to sideBetSeat for ids outside 1 to 8.
			if(generateBankerSeatId[i] > 0)
	        {
		        GameObject tempObj = generateBankerBetArea[i];
		        for(int j = 0; j < tempObj.transform.childCount;j ++)
		        {
                    if (betSeats.ContainsKey(generateBankerSeatId[i])) {
                        // The first tween to complete destroys tempObj with every chip under it.
                        LeanTween.move(tempObj.transform.GetChild(j).gameObject, betSeats[generateBankerSeatId[i]].transform.position, 0.4f).setOnComplete(() => {
                            Destroy(tempObj);
                        });
                    } else {

                        LeanTween.move(tempObj.transform.GetChild(j).gameObject, sideBetSeat.transform.position, 0.4f).setOnComplete(() => {
                            Destroy(tempObj);
                        });
                    }
		        }
      	    }
	    	// Switched slots always go to sideBetSeat.
	    	if (generateBankerSeatId[i] == -1) {
                GameObject tempObj = generateBankerBetArea[i];
                for(int j = 0; j < tempObj.transform.childCount;j ++)
                {
                    LeanTween.move(tempObj.transform.GetChild(j).gameObject, sideBetSeat.transform.position, 0.4f).setOnComplete(() => {
                            Destroy(tempObj);
                        });
                }
		    }
        }
        
        // After the last wait the banker slot state, totals and labels are reset.
        yield return new WaitForSeconds(0.6f);
        generateBankerSeatId = new int[30];
        generateBankerChipNumber = new int[30, 5];
        bankerBetList = new int[30];
        bankerBetText.SetActive(false);
        myBankerBetText.SetActive(false);
    }

    /// <summary>
    /// Banker version of PlayerReturnChip: every stack with a nonzero seat id goes back to its
    /// seat, or to sideBetSeat, and is destroyed on arrival.
    /// </summary>
    public IEnumerator BankerReturnChip()
    {
        yield return new WaitForSeconds(2f);

        for(int i = 0; i < 30;i ++)
        {
			// Free slots are skipped; -1 slots go to the side seat because -1 is not a betSeats
			// key.
			if(generateBankerSeatId[i] != 0)
	        {
		        GameObject tempObj = generateBankerBetArea[i];
		        for(int j = 0; j < tempObj.transform.childCount;j ++)
		        {
                    if (betSeats.ContainsKey(generateBankerSeatId[i])) {
                        LeanTween.move(tempObj.transform.GetChild(j).gameObject, betSeats[generateBankerSeatId[i]].transform.position, 0.4f).setOnComplete(() => {
                            Destroy(tempObj);
                        });
                    } else {
                        LeanTween.move(tempObj.transform.GetChild(j).gameObject, sideBetSeat.transform.position, 0.4f).setOnComplete(() => {
                            Destroy(tempObj);
                        });
                    }
		        }
      	    }
        }
        
        // Waits for the tweens, then resets the banker slot state and labels.
        yield return new WaitForSeconds(0.6f);
        generateBankerSeatId = new int[30];
        generateBankerChipNumber = new int[30, 5];
        bankerBetList = new int[30];
        bankerBetText.SetActive(false);
        myBankerBetText.SetActive(false);
    }

	/// <summary>
	/// Tie version of PlayerLoseChip: tie chips go to the dealer and are destroyed, then the tie
	/// state and labels are reset.
	/// </summary>
	public IEnumerator TieLoseChip()
    {
        yield return new WaitForSeconds(2f);
        int c = 0;
        for(int i = 0; i < 30;i ++)
        {
            if (generateTieBetArea[i] != null)
            {
                // c decides whether the dealer collect sound plays.
                c += generateTieBetArea[i].transform.childCount;
                for (int j = 0; j < generateTieBetArea[i].transform.childCount; j++)
                {
                    LeanTween.move (generateTieBetArea[i].transform.GetChild (j).gameObject, dealerSeats.transform.position, 0.4f);
                }

                // Frees the tie slot at once while its chips are still moving.
                generateTieSeatId[i] = 0;

                for (int j = 0; j < 5; j++)
                {
                    generateTieChipNumber[i, j] = 0;
                }
            }
        }
        if (c != 0) {
            sfxController.PlayCollectChipDealer();
        }

        // The wait outlasts the 0.4-second tweens before the chips are destroyed.
        yield return new WaitForSeconds(0.6f);
        for (int i = 0; i < 30; i++)
        {
            if (generateTieBetArea[i] != null)
            {
                for (int j = 0; j < generateTieBetArea[i].transform.childCount; j++)
                {
                    Destroy (generateTieBetArea[i].transform.GetChild (j).gameObject);
                }
            }
            
        }

        // Tie arrays become 30 entries long; containers stay referenced.
        generateTieSeatId = new int[30];
        generateTieChipNumber = new int[30, 5];
        tieBetList = new int[30];
        tieBetText.SetActive(false);
        myTieBetText.SetActive(false);
    }

    /// <summary>
    /// Tie version of PlayerWinChip: payout copies fly from the dealer, then every chip goes back
    /// to its seat and the containers are destroyed.
    /// </summary>
    public IEnumerator TieWinChip()
    {
        yield return new WaitForSeconds(2f);

        int c = 0;
        for(int i = 0; i < 30;i ++)
        {
            if (generateTieBetArea[i] != null)
            {
                c += generateTieBetArea[i].transform.childCount;
                // The copies are collected before reparenting so the child loop stays bounded.
                List<GameObject> listFromChip = new List<GameObject>();
                for (int a = 0; a < generateTieBetArea[i].transform.childCount; a++) {
                    GameObject chip = generateTieBetArea[i].transform.GetChild(a).gameObject;
                    GameObject newChip = Instantiate(chip);
                    newChip.name = chip.name;
                    listFromChip.Add(newChip);
                }
                for (int b = 0 ; b < listFromChip.Count ; b ++)
                {
                    listFromChip[b].transform.SetParent(generateTieBetArea[i].transform);
                    listFromChip[b].transform.localScale = Vector3.one;
                    // Payout copies start at the dealer and tween to random spots in the stack.
                    listFromChip[b].transform.position = dealerSeats.transform.position;
                    Vector3 tempPos = new Vector3(RandomFloat(), RandomFloat(), 0f);
                    LeanTween.moveLocal(listFromChip[b], tempPos, 0.4f);
                }
            }
        }
        if (c != 0) {
            sfxController.PlayCollectChipPlayer();
        }
        
        yield return new WaitForSeconds(0.6f);

        for(int i = 0; i < 30;i ++)
        {
			// Real seats take their chips back, or the side seat does for ids outside 1 to 8.
			if(generateTieSeatId[i] > 0)
	        {
		        GameObject tempObj = generateTieBetArea[i];
		        for(int j = 0; j < tempObj.transform.childCount;j ++)
		        {
                    if (betSeats.ContainsKey(generateTieSeatId[i])) {
                        LeanTween.move(tempObj.transform.GetChild(j).gameObject, betSeats[generateTieSeatId[i]].transform.position, 0.4f).setOnComplete(() => {
                            Destroy(tempObj);
                        });
                    } else {
                        LeanTween.move(tempObj.transform.GetChild(j).gameObject, sideBetSeat.transform.position, 0.4f).setOnComplete(() => {
                            Destroy(tempObj);
                        });
                    }
		        }
      	    }
	    	// Switched tie slots are sent to sideBetSeat.
	    	if (generateTieSeatId[i] == -1) {
                GameObject tempObj = generateTieBetArea[i];
                for(int j = 0; j < tempObj.transform.childCount;j ++)
                {
                    LeanTween.move(tempObj.transform.GetChild(j).gameObject, sideBetSeat.transform.position, 0.4f).setOnComplete(() => {
                            Destroy(tempObj);
                        });
                }
		    }
        }
        
        yield return new WaitForSeconds(0.6f);

        // Resets the tie slot state, totals and labels after the return tweens.
        generateTieSeatId = new int[30];
        generateTieChipNumber = new int[30, 5];
        tieBetList = new int[30];
        tieBetText.SetActive(false);
        myTieBetText.SetActive(false);
    }

	/// <summary>
	/// PP version of PlayerLoseChip: PP chips go to the dealer, then are destroyed and the PP state
	/// and labels are reset.
	/// </summary>
	public IEnumerator PPLoseChip()
    {
        yield return new WaitForSeconds(2f);

        int c = 0;

        for(int i = 0; i < 30;i ++)
        {
            if (generatePPBetArea[i] != null)
            {
                // Sums the chip count across PP stacks for the sound check.
                c += generatePPBetArea[i].transform.childCount;
                for (int j = 0; j < generatePPBetArea[i].transform.childCount; j++)
                {
                    LeanTween.move (generatePPBetArea[i].transform.GetChild (j).gameObject, dealerSeats.transform.position, 0.4f);
                }

                // Frees the PP slot while its chips are in flight.
                generatePPSeatId[i] = 0;

                for (int j = 0; j < 5; j++)
                {
                    generatePPChipNumber[i, j] = 0;
                }
            }
        }
        if (c != 0) {
            sfxController.PlayCollectChipDealer();
        }

        // Waits out the 0.4-second tweens before the chips are destroyed.
        yield return new WaitForSeconds(0.6f);
        for (int i = 0; i < 30; i++)
        {
            if (generatePPBetArea[i] != null)
            {
                for (int j = 0; j < generatePPBetArea[i].transform.childCount; j++)
                {
                    Destroy (generatePPBetArea[i].transform.GetChild (j).gameObject);
                }
            }
            
        }

        // PP arrays become 30 entries long; template flags and containers are kept.
        generatePPSeatId = new int[30];
        generatePPChipNumber = new int[30, 5];
        ppBetList = new int[30];
        ppBetText.SetActive(false);
        myPpBetText.SetActive(false);
    }

    /// <summary>
    /// PP version of PlayerWinChip: payout copies, return to seats, then reset.
    /// </summary>
    public IEnumerator PPWinChip()
    {
        yield return new WaitForSeconds(2f);

        int c = 0;
        for(int i = 0; i < 30;i ++)
        {
            if (generatePPBetArea[i] != null)
            {
                c += generatePPBetArea[i].transform.childCount;
                List<GameObject> listFromChip = new List<GameObject>();
                for (int a = 0; a < generatePPBetArea[i].transform.childCount; a++) {
                    GameObject chip = generatePPBetArea[i].transform.GetChild(a).gameObject;
                    // A copy at the scene root keeps the counted childCount fixed.
                    GameObject newChip = Instantiate(chip);
                    newChip.name = chip.name;
                    listFromChip.Add(newChip);
                }
                for (int b = 0 ; b < listFromChip.Count ; b ++)
                {
                    listFromChip[b].transform.SetParent(generatePPBetArea[i].transform);
                    listFromChip[b].transform.localScale = Vector3.one;
                    // Each copy starts at the dealer's world position.
                    listFromChip[b].transform.position = dealerSeats.transform.position;
                    Vector3 tempPos = new Vector3(RandomFloat(), RandomFloat(), 0f);
                    LeanTween.moveLocal(listFromChip[b], tempPos, 0.4f);
                }
            }
        }
        if (c != 0) {
            sfxController.PlayCollectChipPlayer();
        }
        
        yield return new WaitForSeconds(0.6f);
        for(int i = 0; i < 30;i ++)
        {
			// Real seats receive their PP chips; ids outside 1 to 8 go to sideBetSeat.
			if(generatePPSeatId[i] > 0)
	        {
		    	GameObject tempObj = generatePPBetArea[i];
		        for(int j = 0; j < tempObj.transform.childCount;j ++)
		        {
                    if (betSeats.ContainsKey(generatePPSeatId[i])) {
                        LeanTween.move(tempObj.transform.GetChild(j).gameObject, betSeats[generatePPSeatId[i]].transform.position, 0.4f).setOnComplete(() => {
                            Destroy(tempObj);
                        });
                    } else {
                        LeanTween.move(tempObj.transform.GetChild(j).gameObject, sideBetSeat.transform.position, 0.4f).setOnComplete(() => {
                            Destroy(tempObj);
                        });
                    }
		        }
      	    }
	    	// Switched PP slots return to sideBetSeat.
	    	if (generatePPSeatId[i] == -1) {
                GameObject tempObj = generatePPBetArea[i];
                for(int j = 0; j < tempObj.transform.childCount;j ++)
                {
                    LeanTween.move(tempObj.transform.GetChild(j).gameObject, sideBetSeat.transform.position, 0.4f).setOnComplete(() => {
                            Destroy(tempObj);
                        });
                }
		    }
        }
        
        yield return new WaitForSeconds(0.6f);

        // Resets the PP slot state, totals and labels.
        generatePPSeatId = new int[30];
        generatePPChipNumber = new int[30, 5];
        ppBetList = new int[30];
        ppBetText.SetActive(false);
        myPpBetText.SetActive(false);
    }

    /// <summary>
    /// BP version of PlayerLoseChip: BP chips go to the dealer, then are destroyed and the BP state
    /// and labels are reset.
    /// </summary>
    public IEnumerator BPLoseChip()
    {
        yield return new WaitForSeconds(2f);

        int c = 0;

        for(int i = 0; i < 30;i ++)
        {
            if (generateBPBetArea[i] != null)
            {
                // Counts the BP chips so the dealer sound plays only when there were some.
                c += generateBPBetArea[i].transform.childCount;
                for (int j = 0; j < generateBPBetArea[i].transform.childCount; j++)
                {
                    LeanTween.move (generateBPBetArea[i].transform.GetChild (j).gameObject, dealerSeats.transform.position, 0.4f);
                }

                // Frees the BP slot while its chips are still moving.
                generateBPSeatId[i] = 0;

                for (int j = 0; j < 5; j++)
                {
                    generateBPChipNumber[i, j] = 0;
                }
            }
        }
        if (c != 0) {
            sfxController.PlayCollectChipDealer();
        }

        // Lets the tweens finish before the BP chips are destroyed.
        yield return new WaitForSeconds(0.6f);
        for (int i = 0; i < 30; i++)
        {
            if (generateBPBetArea[i] != null)
            {
                for (int j = 0; j < generateBPBetArea[i].transform.childCount; j++)
                {
                    Destroy (generateBPBetArea[i].transform.GetChild (j).gameObject);
                }
            }
            
        }

        // BP arrays become 30 entries long; template flags and containers are kept.
        generateBPSeatId = new int[30];
        generateBPChipNumber = new int[30, 5];
        bpBetList = new int[30];
        bpBetText.SetActive(false);
        myBpBetText.SetActive(false);
    }

    /// <summary>
    /// BP version of PlayerWinChip: payout copies, return to seats, then reset.
    /// </summary>
    public IEnumerator BPWinChip()
    {
        yield return new WaitForSeconds(2f);

        int c = 0;
        for(int i = 0; i < 30;i ++)
        {
            if (generateBPBetArea[i] != null)
            {
                c += generateBPBetArea[i].transform.childCount;
                List<GameObject> listFromChip = new List<GameObject>();
                for (int a = 0; a < generateBPBetArea[i].transform.childCount; a++) {
                    GameObject chip = generateBPBetArea[i].transform.GetChild(a).gameObject;
                    // Cloned without a parent so the childCount loop stays fixed.
                    GameObject newChip = Instantiate(chip);
                    newChip.name = chip.name;
                    listFromChip.Add(newChip);
                }
                for (int b = 0 ; b < listFromChip.Count ; b ++)
                {
                    listFromChip[b].transform.SetParent(generateBPBetArea[i].transform);
                    listFromChip[b].transform.localScale = Vector3.one;
                    // Each payout copy starts at the dealer's world position.
                    listFromChip[b].transform.position = dealerSeats.transform.position;
                    Vector3 tempPos = new Vector3(RandomFloat(), RandomFloat(), 0f);
                    LeanTween.moveLocal(listFromChip[b], tempPos, 0.4f);
                }
            }
        }
        if (c != 0) {
            sfxController.PlayCollectChipPlayer();
        }
        
        yield return new WaitForSeconds(0.6f);
        for(int i = 0; i < 30;i ++)
        {
			// Real seats take back their BP chips; ids outside 1 to 8 go to sideBetSeat.
			if(generateBPSeatId[i] > 0)
	        {
		        GameObject tempObj = generateBPBetArea[i];
		        for(int j = 0; j < tempObj.transform.childCount;j ++)
		        {
                    if (betSeats.ContainsKey(generateBPSeatId[i])) {
                        LeanTween.move(tempObj.transform.GetChild(j).gameObject, betSeats[generateBPSeatId[i]].transform.position, 0.4f).setOnComplete(() => {
                            Destroy(tempObj);
                        });
                    } else {
                        LeanTween.move(tempObj.transform.GetChild(j).gameObject, sideBetSeat.transform.position, 0.4f).setOnComplete(() => {
                            Destroy(tempObj);
                        });
                    }
		        }
      	    }
	    	// Switched BP slots go to sideBetSeat.
	    	if (generateBPSeatId[i] == -1) {
                GameObject tempObj = generateBPBetArea[i];
                for(int j = 0; j < tempObj.transform.childCount;j ++)
                {
                    LeanTween.move(tempObj.transform.GetChild(j).gameObject, sideBetSeat.transform.position, 0.4f).setOnComplete(() => {
                            Destroy(tempObj);
                        });
                }
		    }
        }
        
        yield return new WaitForSeconds(0.6f);

        // Resets the BP slot state, totals and labels.
        generateBPSeatId = new int[30];
        generateBPChipNumber = new int[30, 5];
        bpBetList = new int[30];
        bpBetText.SetActive(false);
        myBpBetText.SetActive(false);
    }

    /// <summary>
    /// Clears every area at once with no animation. For slots 0 to 29 it zeroes seat ids and
    /// chip-number rows, destroys each container and hides all ten labels. The bet lists and
    /// template flags keep their values. The container arrays keep their references, which Unity
    /// reports as null once the destruction runs at the end of the frame.
    /// </summary>
    public void InstantReturnChip()
    {
        // Works for both array sizes, since 30 entries are always present.
        for(int i = 0; i < 30;i ++)
        {
            generatePlayerSeatId[i] = 0;
            generateBankerSeatId[i] = 0;
            generateTieSeatId[i] = 0;
            generatePPSeatId[i] = 0;
            generateBPSeatId[i] = 0;

            for(int j = 0 ; j < 5; j ++)
            {
                generatePlayerChipNumber[i, j] = 0;
                generateBankerChipNumber[i, j] = 0;
                generateTieChipNumber[i, j] = 0;
                generatePPChipNumber[i, j] = 0;
                generateBPChipNumber[i, j] = 0;
            }

            // Destroying a container also removes every chip and glow parented under it.
            if (generatePlayerBetArea[i] != null)
            {
                Destroy(generatePlayerBetArea[i]);
            }
            if (generateBankerBetArea[i] != null)
            {
                Destroy(generateBankerBetArea[i]);
            }
            if (generateTieBetArea[i] != null)
            {
                Destroy(generateTieBetArea[i]);
            }
            if (generatePPBetArea[i] != null)
            {
                Destroy(generatePPBetArea[i]);
            }
            if (generateBPBetArea[i] != null)
            {
                Destroy(generateBPBetArea[i]);
            }
        }

        // Hides the five area totals and then the five own-seat totals.
        ppBetText.SetActive(false);
        bpBetText.SetActive(false);
        bankerBetText.SetActive(false);
        playerBetText.SetActive(false);
        tieBetText.SetActive(false);

        myPpBetText.SetActive(false);
        myBpBetText.SetActive(false);
        myBankerBetText.SetActive(false);
        myPlayerBetText.SetActive(false);
        myTieBetText.SetActive(false);
    }

    /// <summary>
    /// Passes int arguments, so Unity's integer Range is used: the result is a whole number from
    /// -15 to 14, because the upper bound is exclusive, returned as a float for chip offsets.
    /// </summary>
    float RandomFloat()
    {
        return UnityEngine.Random.Range(-15, 15);
    }

    /// <summary>
    /// Takes back part of a seat's player bet, where amount is the removed part and totalBet the
    /// seat's remaining total. The method updates the labels, redraws the stack from the remaining
    /// total and flies amount's chips from the stack to the seat. Unlike the Check methods it has
    /// no directBet guard and never creates a stack; without a matching slot, from stays at the
    /// zero vector.
    /// </summary>
    public void UndoPlayerBet(int seatId, int amount, bool isMySelf, bool isTop, int totalBet, bool winStreak)
    {
        if (amount == 0 || seatId == -1) {
            return;
        }

        // Stores the remaining total, so the area sum drops by the undone amount.
        playerBetList[seatId-1] = totalBet;
        int totalAmount = 0;
        for (int i = 0; i < playerBetList.Length; i++) {
            totalAmount += playerBetList[i];
        }
        playerBetText.SetActive(false);
        if (totalAmount != 0) {
            playerBetText.SetActive(true);
            playerBetText.GetComponentInChildren<Text>().text = AmtDisplayCalculation.SplitAmount(totalAmount);
        }

        if (isMySelf) {
            myPlayerBetText.SetActive(false);
            playerBetList[seatId-1] = playerBetList[seatId-1];
            if (playerBetList[seatId-1] != 0) {
                myPlayerBetText.SetActive(true);
                myPlayerBetText.GetComponentInChildren<Text>().text = AmtDisplayCalculation.SplitAmount(playerBetList[seatId-1]);
            }
        }

        int[] chipList;
        Vector3 from, to; 
        GameObject area;

        // The breakdown of the removed part, used only for the chips flying back.
        chipList = CheckChipAmount(amount);

        from = new Vector3();
        to = new Vector3();
        // to is the seat's localPosition; ChipMove applies it as a local position under
        // playerBetArea.
        if (betSeats.ContainsKey(seatId)) {
            to = betSeats[seatId].transform.localPosition;
        } else {
            to = sideBetSeat.transform.localPosition;
        }

        area = playerBetArea;

        for (int i = 0;i < 30;i ++)
        {
            // from is the stack's world position. The slot keeps its seat id even at a zero total,
            // so a later bet from this seat reuses the same container.
            if(generatePlayerSeatId[i] == seatId)
            {
                from = generatePlayerBetArea[i].transform.position;
                foreach(Transform tempChip in generatePlayerBetArea[i].transform)
                {
                    Destroy(tempChip.gameObject);
                }

                // With nothing left, the stack stays empty and only the flying chips are drawn.
                if (playerBetList[seatId-1] != 0) {
                    int[] remainChipList = CheckChipAmount(playerBetList[seatId-1]);
                    for(int k = 0 ; k < remainChipList.Length; k++)
                    {
                        for(int c = 0; c < remainChipList[k] ; c++)
                        {
                            Vector3 tempPos = new Vector3(RandomFloat(), RandomFloat(), 0f);
                            GameObject tempChipsSpriteGO = Instantiate(ReturnChipSprite(k));
                            tempChipsSpriteGO.SetActive(true);
                            tempChipsSpriteGO.transform.SetParent(generatePlayerBetArea[i].transform);
                            tempChipsSpriteGO.transform.localScale = Vector3.one;
                            tempChipsSpriteGO.name = chipsSpriteGO[k].name;
                            tempChipsSpriteGO.transform.localPosition = tempPos;

                            if(winStreak && seatId < 9)
                            {
                                tempChipsSpriteGO.GetComponent<Animator>().Play(seatId.ToString());
                            }

                            if(isTop) {
                                GameObject tempGlowingGO = Instantiate (glowingObj);
                                tempGlowingGO.SetActive(true);
                                tempGlowingGO.transform.SetParent(tempChipsSpriteGO.transform);
                                tempGlowingGO.transform.localScale = Vector3.one;
                                tempGlowingGO.transform.localPosition = new Vector3(0f,0f,0);
                            }
                        }
                    }
                }
            }
        }
        // Flies the removed chips from the stack toward the seat.
        ChipMove(from, to, chipList, area, isMySelf);
    }

    /// <summary>
    /// Banker version of UndoPlayerBet: stores the remaining total, redraws the stack from it and
    /// flies the removed chips back toward the seat.
    /// </summary>
    public void UndoBankerBet(int seatId, int amount, bool isMySelf, bool isTop, int totalBet, bool winStreak)
    {
        if (amount == 0 || seatId == -1) {
            return;
        }

        // The remaining banker total replaces the stored one.
        bankerBetList[seatId-1] = totalBet;
        int totalAmount = 0;
        for (int i = 0; i < bankerBetList.Length; i++) {
            totalAmount += bankerBetList[i];
        }
        bankerBetText.SetActive(false);
        if (totalAmount != 0) {
            bankerBetText.SetActive(true);
            bankerBetText.GetComponentInChildren<Text>().text = AmtDisplayCalculation.SplitAmount(totalAmount);
        }

        if (isMySelf) {
            myBankerBetText.SetActive(false);
            bankerBetList[seatId-1] = bankerBetList[seatId-1];
            if (bankerBetList[seatId-1] != 0) {
                myBankerBetText.SetActive(true);
                myBankerBetText.GetComponentInChildren<Text>().text = AmtDisplayCalculation.SplitAmount(bankerBetList[seatId-1]);
            }
        }

        int[] chipList;
        Vector3 from, to; 
        GameObject area;

        chipList = CheckChipAmount(amount);

        from = new Vector3();
        to = new Vector3();
        // The seat's localPosition becomes the local target inside bankerBetArea.
        if (betSeats.ContainsKey(seatId)) {
            to = betSeats[seatId].transform.localPosition;
        } else {
            to = sideBetSeat.transform.localPosition;
        }
        area = bankerBetArea;

        for (int i = 0;i < 30;i ++)
        {
            // Only an existing banker stack for this seat is redrawn; no slot is created here.
            if(generateBankerSeatId[i] == seatId)
            {
                from = generateBankerBetArea[i].transform.position;
                foreach(Transform tempChip in generateBankerBetArea[i].transform)
                {
                    Destroy(tempChip.gameObject);
                }

                // A zero remainder leaves the container empty but still assigned to the seat.
                if (bankerBetList[seatId-1] != 0) {
                    int[] remainChipList = CheckChipAmount(bankerBetList[seatId-1]);
                    for(int k = 0 ; k < remainChipList.Length; k++)
                    {
                        for(int c = 0; c < remainChipList[k] ; c++)
                        {
                            Vector3 tempPos = new Vector3(RandomFloat(), RandomFloat(), 0f);
                            GameObject tempChipsSpriteGO = Instantiate(ReturnChipSprite(k));
                            tempChipsSpriteGO.SetActive(true);
                            tempChipsSpriteGO.transform.SetParent(generateBankerBetArea[i].transform);
                            tempChipsSpriteGO.transform.localScale = Vector3.one;
                            tempChipsSpriteGO.name = chipsSpriteGO[k].name;
                            tempChipsSpriteGO.transform.localPosition = tempPos;

                            if(winStreak && seatId < 9)
                            {
                                tempChipsSpriteGO.GetComponent<Animator>().Play(seatId.ToString());
                            }

                            if(isTop) {
                                GameObject tempGlowingGO = Instantiate (glowingObj);
                                tempGlowingGO.SetActive(true);
                                tempGlowingGO.transform.SetParent(tempChipsSpriteGO.transform);
                                tempGlowingGO.transform.localScale = Vector3.one;
                                tempGlowingGO.transform.localPosition = new Vector3(0f,0f,0);
                            }
                        }
                    }
                }
            }
        }
        // Sends the removed banker chips toward the seat.
        ChipMove(from, to, chipList, area, isMySelf);
    }

    /// <summary>
    /// Tie version of UndoPlayerBet.
    /// </summary>
    public void UndoTieBet(int seatId, int amount, bool isMySelf, bool isTop, int totalBet, bool winStreak)
    {
        if (amount == 0 || seatId == -1) {
            return;
        }

        // Stores the remaining tie total.
        tieBetList[seatId-1] = totalBet;
        int totalAmount = 0;
        for (int i = 0; i < tieBetList.Length; i++) {
            totalAmount += tieBetList[i];
        }
        tieBetText.SetActive(false);
        if (totalAmount != 0) {
            tieBetText.SetActive(true);
            tieBetText.GetComponentInChildren<Text>().text = AmtDisplayCalculation.SplitAmount(totalAmount);
        }

        if (isMySelf) {
            myTieBetText.SetActive(false);
            tieBetList[seatId-1] = tieBetList[seatId-1];
            if (tieBetList[seatId-1] != 0) {
                myTieBetText.SetActive(true);
                myTieBetText.GetComponentInChildren<Text>().text = AmtDisplayCalculation.SplitAmount(tieBetList[seatId-1]);
            }
        }

        int[] chipList;
        Vector3 from, to; 
        GameObject area;

        chipList = CheckChipAmount(amount);

        from = new Vector3();
        to = new Vector3();
        // The target is the seat's localPosition, applied in tieBetArea's space.
        if (betSeats.ContainsKey(seatId)) {
            to = betSeats[seatId].transform.localPosition;
        } else {
            to = sideBetSeat.transform.localPosition;
        }

        area = tieBetArea;

        for (int i = 0;i < 30;i ++)
        {
            // from becomes the tie stack's world position when a slot matches.
            if(generateTieSeatId[i] == seatId)
            {
                from = generateTieBetArea[i].transform.position;
                foreach(Transform tempChip in generateTieBetArea[i].transform)
                {
                    Destroy(tempChip.gameObject);
                }

                // Redraws only the part still on the table.
                if (tieBetList[seatId-1] != 0) {
                    int[] remainChipList = CheckChipAmount(tieBetList[seatId-1]);
                    for(int k = 0 ; k < remainChipList.Length; k++)
                    {
                        for(int c = 0; c < remainChipList[k] ; c++)
                        {
                            Vector3 tempPos = new Vector3(RandomFloat(), RandomFloat(), 0f);
                            GameObject tempChipsSpriteGO = Instantiate(ReturnChipSprite(k));
                            tempChipsSpriteGO.SetActive(true);
                            tempChipsSpriteGO.transform.SetParent(generateTieBetArea[i].transform);
                            tempChipsSpriteGO.transform.localScale = Vector3.one;
                            tempChipsSpriteGO.name = chipsSpriteGO[k].name;
                            tempChipsSpriteGO.transform.localPosition = tempPos;

                            if(winStreak && seatId < 9)
                            {
                                tempChipsSpriteGO.GetComponent<Animator>().Play(seatId.ToString());
                            }

                            if(isTop) {
                                GameObject tempGlowingGO = Instantiate (glowingObj);
                                tempGlowingGO.SetActive(true);
                                tempGlowingGO.transform.SetParent(tempChipsSpriteGO.transform);
                                tempGlowingGO.transform.localScale = Vector3.one;
                                tempGlowingGO.transform.localPosition = new Vector3(0f,0f,0);
                            }
                        }
                    }
                }
            }
        }
        // Sends the removed tie chips toward the seat.
        ChipMove(from, to, chipList, area, isMySelf);
    }

    /// <summary>
    /// PP version of UndoPlayerBet, run on the PP arrays and pPArea.
    /// </summary>
    public void UndoPlayerPairBet(int seatId, int amount, bool isMySelf, bool isTop, int totalBet, bool winStreak)
    {
        if (amount == 0 || seatId == -1) {
            return;
        }

        // Stores the remaining PP total.
        ppBetList[seatId-1] = totalBet;
        int totalAmount = 0;
        for (int i = 0; i < ppBetList.Length; i++) {
            totalAmount += ppBetList[i];
        }
        ppBetText.SetActive(false);
        if (totalAmount != 0) {
            ppBetText.SetActive(true);
            ppBetText.GetComponentInChildren<Text>().text = AmtDisplayCalculation.SplitAmount(totalAmount);
        }

        if (isMySelf) {
            myPpBetText.SetActive(false);
            ppBetList[seatId-1] = ppBetList[seatId-1];
            if (ppBetList[seatId-1] != 0) {
                myPpBetText.SetActive(true);
                myPpBetText.GetComponentInChildren<Text>().text = AmtDisplayCalculation.SplitAmount(ppBetList[seatId-1]);
            }
        }

        int[] chipList;
        Vector3 from, to; 
        GameObject area;

        chipList = CheckChipAmount(amount);

        from = new Vector3();
        to = new Vector3();
        // The seat's localPosition is used as the local target inside pPArea.
        if (betSeats.ContainsKey(seatId)) {
            to = betSeats[seatId].transform.localPosition;
        } else {
            to = sideBetSeat.transform.localPosition;
        }

        area = pPArea;

        for (int i = 0;i < 30;i ++)
        {
            // A match gives the PP stack's world position as the start point.
            if(generatePPSeatId[i] == seatId)
            {
                from = generatePPBetArea[i].transform.position;
                foreach(Transform tempChip in generatePPBetArea[i].transform)
                {
                    Destroy(tempChip.gameObject);
                }
                
                // Redraws only if a nonzero PP total remains.
                if (ppBetList[seatId-1] != 0) {
                    int[] remainChipList = CheckChipAmount(ppBetList[seatId-1]);
                    for(int k = 0 ; k < remainChipList.Length; k++)
                    {
                        for(int c = 0; c < remainChipList[k] ; c++)
                        {
                            Vector3 tempPos = new Vector3(RandomFloat(), RandomFloat(), 0f);
                            GameObject tempChipsSpriteGO = Instantiate(ReturnChipSprite(k));
                            tempChipsSpriteGO.SetActive(true);
                            tempChipsSpriteGO.transform.SetParent(generatePPBetArea[i].transform);
                            tempChipsSpriteGO.transform.localScale = Vector3.one;
                            tempChipsSpriteGO.name = chipsSpriteGO[k].name;
                            tempChipsSpriteGO.transform.localPosition = tempPos;

                            if(winStreak && seatId < 9)
                            {
                                tempChipsSpriteGO.GetComponent<Animator>().Play(seatId.ToString());
                            }

                            if(isTop) {
                                GameObject tempGlowingGO = Instantiate (glowingObj);
                                tempGlowingGO.SetActive(true);
                                tempGlowingGO.transform.SetParent(tempChipsSpriteGO.transform);
                                tempGlowingGO.transform.localScale = Vector3.one;
                                tempGlowingGO.transform.localPosition = new Vector3(0f,0f,0);
                            }
                        }
                    }
                }
            }
        }
        // Sends the removed PP chips toward the seat.
        ChipMove(from, to, chipList, area, isMySelf);
    }

    /// <summary>
    /// BP version of UndoPlayerBet, run on the BP arrays and bPArea.
    /// </summary>
    public void UndoBankerPairBet(int seatId, int amount, bool isMySelf, bool isTop, int totalBet, bool winStreak)
    {
        if (amount == 0 || seatId == -1) {
            return;
        }

        // Stores the remaining BP total.
        bpBetList[seatId-1] = totalBet;
        int totalAmount = 0;
        for (int i = 0; i < bpBetList.Length; i++) {
            totalAmount += bpBetList[i];
        }
        bpBetText.SetActive(false);
        if (totalAmount != 0) {
            bpBetText.SetActive(true);
            bpBetText.GetComponentInChildren<Text>().text = AmtDisplayCalculation.SplitAmount(totalAmount);
        }

        if (isMySelf) {
            myBpBetText.SetActive(false);
            bpBetList[seatId-1] = bpBetList[seatId-1];
            if (bpBetList[seatId-1] != 0) {
                myBpBetText.SetActive(true);
                myBpBetText.GetComponentInChildren<Text>().text = AmtDisplayCalculation.SplitAmount(bpBetList[seatId-1]);
            }
        }

        int[] chipList;
        Vector3 from, to; 
        GameObject area;

        chipList = CheckChipAmount(amount);

        from = new Vector3();
        to = new Vector3();
        // The seat's localPosition is used as the local target inside bPArea.
        if (betSeats.ContainsKey(seatId)) {
            to = betSeats[seatId].transform.localPosition;
        } else {
            to = sideBetSeat.transform.localPosition;
        }

        area = bPArea;

        for (int i = 0;i < 30;i ++)
        {
            // A match gives the BP stack's world position as the start point.
            if(generateBPSeatId[i] == seatId)
            {
                from = generateBPBetArea[i].transform.position;
                foreach(Transform tempChip in generateBPBetArea[i].transform)
                {
                    Destroy(tempChip.gameObject);
                }
                
                if (bpBetList[seatId-1] != 0) {
                    // With isTop, this version also adds one glowingObj clone directly under the
                    // container, besides the glow on each chip; its local position is set from the
                    // container's world position.
                    if (isTop) {
                        GameObject tempGlowingGO = Instantiate (glowingObj);
                        tempGlowingGO.SetActive(true);
                        tempGlowingGO.transform.SetParent(generateBPBetArea[i].transform);
                        tempGlowingGO.transform.localScale = Vector3.one;
                        tempGlowingGO.transform.localPosition = generateBPBetArea[i].transform.position;
                    }
                    // Redraws the remaining BP total, with a glow per chip for a top bet.
                    int[] remainChipList = CheckChipAmount(bpBetList[seatId-1]);
                    for(int k = 0 ; k < remainChipList.Length; k++)
                    {
                        for(int c = 0; c < remainChipList[k] ; c++)
                        {
                            Vector3 tempPos = new Vector3(RandomFloat(), RandomFloat(), 0f);
                            GameObject tempChipsSpriteGO = Instantiate(ReturnChipSprite(k));
                            tempChipsSpriteGO.SetActive(true);
                            tempChipsSpriteGO.transform.SetParent(generateBPBetArea[i].transform);
                            tempChipsSpriteGO.transform.localScale = Vector3.one;
                            tempChipsSpriteGO.name = chipsSpriteGO[k].name;
                            tempChipsSpriteGO.transform.localPosition = tempPos;

                            if(winStreak && seatId < 9)
                            {
                                tempChipsSpriteGO.GetComponent<Animator>().Play(seatId.ToString());
                            }

                            if(isTop) {
                                GameObject tempGlowingGO = Instantiate (glowingObj);
                                tempGlowingGO.SetActive(true);
                                tempGlowingGO.transform.SetParent(tempChipsSpriteGO.transform);
                                tempGlowingGO.transform.localScale = Vector3.one;
                                tempGlowingGO.transform.localPosition = new Vector3(0f,0f,0);
                            }
                        }
                    }
                }
            }
        }
        // Sends the removed BP chips toward the seat.
        ChipMove(from, to, chipList, area, isMySelf);
    }

    /// <summary>
    /// Splits amount greedily into chip counts: index 4 holds 10000s, 3 holds 5000s, 2 holds 1000s,
    /// 1 holds 500s and 0 holds 100s, while index 5 is always 0. For example, 17600 gives one
    /// 10000, one 5000, two 1000, one 500 and one 100. Anything under 100 is dropped, so 250 shows
    /// as two 100 chips and 50 shows none. Negative amounts give zero or negative counts, so the
    /// drawing loops place no chips.
    /// </summary>
    int[] CheckChipAmount(int amount)
    {
        // Index 4 is filled directly by integer division: 17600 / 10000 = 1.
        int[] chipList = new int[] {0,0,0,0,amount/10000,0};

        // middle amount
        int remainder = amount % 10000;
        // Counts 5000s in what is left after the 10000s: 17600 % 10000 = 7600, giving 1.
        chipList[3] = remainder / 5000;

        // mini amount
        remainder = amount % 5000;
        // Taking amount % 5000 directly removes both the 10000s and the 5000s: 17600 % 5000 =
        // 2600, giving 2.
        chipList[2] = remainder / 1000;

        // The remainder below 1000 decides the 500 chip: 17600 % 1000 = 600, giving 1.
        remainder = amount % 1000;
        chipList[1] = remainder / 500;

        // 17600 % 500 = 100 gives one 100 chip; any remainder below 100 is discarded.
        remainder = amount % 500;
        chipList[0] = remainder / 100;

        return chipList;
    }

    /// <summary>
    /// Returns the prefab for denomination index type. Index 5 is never requested, because
    /// CheckChipAmount always leaves that count at 0.
    /// </summary>
    GameObject ReturnChipSprite (int type)
    {
        return chipsSpriteGO[type];
    }

    /// <summary>
    /// Full reset. It destroys the containers in the first 30 slots of every area, then replaces
    /// all slot arrays and bet lists with fresh 100-entry arrays and the template flags with fresh
    /// five-entry ones, and finally calls InstantReturnChip. The containers must be destroyed
    /// before the arrays are replaced, because the new arrays no longer reference them.
    /// </summary>
    public void InstantResetChip()
    {
        for (int i = 0; i < 30; i++)
        {
            if (generatePlayerBetArea[i] != null)
            {
                Destroy(generatePlayerBetArea[i]);
            }
        }
        for (int i = 0; i < 30; i++)
        {
            if (generateBankerBetArea[i] != null)
            {
                Destroy(generateBankerBetArea[i]);
            }
        }
        for (int i = 0; i < 30; i++)
        {
            if (generateTieBetArea[i] != null)
            {
                Destroy(generateTieBetArea[i]);
            }
        }
        for (int i = 0; i < 30; i++)
        {
            if (generateBPBetArea[i] != null)
            {
                Destroy(generateBPBetArea[i]);
            }
        }
        for (int i = 0; i < 30; i++)
        {
            if (generatePPBetArea[i] != null)
            {
                Destroy(generatePPBetArea[i]);
            }
        }

        // Clearing the template flags lets the next new stack in each area start again at template
        // 0.
        generateBankerBase = new bool[5];
        generateBankerBetArea = new GameObject[100];
        generateBankerSeatId = new int[100];
        generateBankerChipNumber = new int[100 , 5];

        generatePlayerBase = new bool[5];
        generatePlayerBetArea = new GameObject[100];
        generatePlayerSeatId = new int[100];
        generatePlayerChipNumber = new int[100 , 5];

        generateTieBase = new bool[5];
        generateTieBetArea = new GameObject[100];
        generateTieSeatId = new int[100];
        generateTieChipNumber = new int[100 , 5];

        generatePPBase = new bool[5];
        generatePPBetArea = new GameObject[100];
        generatePPSeatId = new int[100];
        generatePPChipNumber = new int[100 , 5];

        generateBPBase = new bool[5];
        generateBPBetArea = new GameObject[100];
        generateBPSeatId = new int[100];
        generateBPChipNumber = new int[100 , 5];

        // Restores 100-entry bet lists, so seat ids up to 100 can be stored again.
        playerBetList = new int[100];
        bankerBetList = new int[100];
        tieBetList = new int[100];
        ppBetList = new int[100];
        bpBetList = new int[100];

        // Hides all ten labels; its slot loops now see only the new, empty arrays.
        InstantReturnChip();
    }

    /// <summary>
    /// Marks every slot owned by seatId as -1 in all five areas, without moving any chips. A later
    /// Check call from that seat no longer finds those slots and opens new stacks. The Win and
    /// Return coroutines send the marked stacks to sideBetSeat, and the Lose coroutines take them
    /// to the dealer like any other stack.
    /// </summary>
    public void SwitchSeatBet(int seatId)
    {
        for (int i = 0; i < 30; i++) 
        {
            if (generateBPSeatId[i] == seatId) {
                generateBPSeatId[i] = -1;
            }

            if (generatePPSeatId[i] == seatId) {
                generatePPSeatId[i] = -1;
            }

            if (generateBankerSeatId[i] == seatId) {
                generateBankerSeatId[i] = -1;
            }

            if (generatePlayerSeatId[i] == seatId) {
                generatePlayerSeatId[i] = -1;
            }

            if (generateTieSeatId[i] == seatId) {
                generateTieSeatId[i] = -1;
            }
        }
    }
}
}
