/*
 * Keeps the chip piles on five bet areas (player, banker, tie, and the pair areas PP and BP) in
 * step with each seat's bets, and animates chips flying between seats, the areas and the dealer. A
 * Check*Bet call records a seat's running total, rebuilds that seat's pile from the total and
 * flies chips for the added amount out from the seat. An Undo*Bet call rebuilds the pile and flies
 * the removed amount back to the seat. For each area, parallel 30-slot arrays link a slot to a
 * seat id and to the pile object spawned from a base prefab, and CheckChipAmount turns any amount
 * into chip counts for both piles and flights. At round end the Lose, Win and Return coroutines
 * tween the piles to the dealer or back to the seats, wait, then clear the slot ids, totals and
 * label; InstantResetChip and InstantReturnChip clear everything at once, and SwitchSeatBet
 * detaches a seat's slots by marking them -1.
 */
#region

using System.Collections.Generic;

#endregion

namespace CybeTra.Game
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    public class Portrait_ChipsView : MonoBehaviour
    {
        /// <summary>
        /// Chip prefabs for the local player's own chips, in the order CheckChipAmount counts them:
        /// index 0 is 100, then 500, 1000, 5000 and 10000. Their names are also copied onto every
        /// pile chip, including chips built from playerChipsSpriteGO.
        /// </summary>
        [SerializeField] GameObject[] chipsSpriteGO;
        /// <summary>
        /// Chip prefabs for every other seat's chips, indexed the same way as chipsSpriteGO;
        /// ReturnChipSprite chooses between the two arrays.
        /// </summary>
        [SerializeField] GameObject[] playerChipsSpriteGO;
        /// <summary>
        /// Seat anchors for seat ids 1 up to this array's length; seat id n uses index n - 1 as the
        /// start of a bet flight and the end of an undo, win or return flight.
        /// </summary>
        [SerializeField] GameObject[] mainBetSeats;
        /// <summary>
        /// Seat anchors for seat ids above mainBetSeats.Length; seat id n uses index n - 8, so seat
        /// 8 is index 0. Slots detached by SwitchSeatBet (id -1) also send their chips to index 0
        /// on a win or return.
        /// </summary>
        [SerializeField] GameObject[] sideBetSeats;
        /// <summary>
        /// Losing chips fly to this object's position, and winning payout chips are cloned at it
        /// before spreading onto the piles.
        /// </summary>
        [SerializeField] GameObject dealerSeats;
        /// <summary>
        /// Base prefabs that set the positions of PP piles; CheckPPBet instantiates entry j for the
        /// first free generatePPBase flag, so this array needs at least 13 entries.
        /// </summary>
        [SerializeField] GameObject[] pPBase;
        /// <summary>
        /// Base prefabs for BP pile positions, used like pPBase and likewise needing at least 13
        /// entries.
        /// </summary>
        [SerializeField] GameObject[] bPBase;

        /// <summary>
        /// Base prefabs for player-area piles; up to 15 are used, one per free generatePlayerBase
        /// flag.
        /// </summary>
        [SerializeField] GameObject[] playerBetBase;
        /// <summary>
        /// Base prefabs for banker-area piles, up to 15, matched to generateBankerBase.
        /// </summary>
        [SerializeField] GameObject[] bankerBetBase;
        /// <summary>
        /// Base prefabs for tie-area piles, up to 15, matched to generateTieBase.
        /// </summary>
        [SerializeField] GameObject[] tieBetBase;

        /// <summary>
        /// Parent for PP piles and for chips flown by PP bets; pile localPositions and undo end
        /// points are expressed in this transform's space.
        /// </summary>
        [SerializeField] GameObject pPArea;
        /// <summary>
        /// Parent for BP piles and BP chip flights, playing the same role as pPArea.
        /// </summary>
        [SerializeField] GameObject bPArea;
        /// <summary>
        /// Parent for player-area piles and flights; ChipMove tweens chips in this transform's
        /// local space for player bets and undos.
        /// </summary>
        [SerializeField] GameObject playerBetArea;
        [SerializeField] GameObject bankerBetArea;
        [SerializeField] GameObject tieBetArea;
        [SerializeField] GameObject disposeBetArea;
        /// <summary>
        /// Shows the sum of playerBetList over all 30 seats; it is set to "0" whenever that list is
        /// reset.
        /// </summary>
        [SerializeField] Text playerBetText;
        [SerializeField] Text bankerBetText;
        [SerializeField] Text tieBetText;
        [SerializeField] Text ppBetText;
        [SerializeField] Text bpBetText;

        /// <summary>
        /// Glow prefab cloned into a pile when isTop is true; each clone is activated explicitly,
        /// so the prefab itself may stay inactive.
        /// </summary>
        [Header("Glowing")] [SerializeField] GameObject glowingObj;

        /// <summary>
        /// Marks which of the 15 banker base positions already hold a pile; once the last position
        /// is taken every flag is cleared, so later piles reuse positions from index 0.
        /// </summary>
        bool[] generateBankerBase = new bool[15];
        /// <summary>
        /// Pile object of each banker slot, parallel to generateBankerSeatId; entries keep their
        /// references after a round ends until InstantResetChip replaces the array.
        /// </summary>
        GameObject[] generateBankerBetArea = new GameObject[30];
        /// <summary>
        /// Seat id that owns each banker slot: 0 means free, a positive id is a seat's live bet,
        /// and -1 means SwitchSeatBet detached it.
        /// </summary>
        int[] generateBankerSeatId = new int[30];
        int[,] generateBankerChipNumber = new int[30, 5];
        /// <summary>
        /// Player-area counterparts of the banker arrays: 15 base flags, then 30 pile objects and
        /// seat ids with the same 0, positive and -1 meaning.
        /// </summary>
        bool[] generatePlayerBase = new bool[15];
        GameObject[] generatePlayerBetArea = new GameObject[30];
        int[] generatePlayerSeatId = new int[30];
        int[,] generatePlayerChipNumber = new int[30, 5];
        /// <summary>
        /// Tie-area counterparts of the banker arrays, also with 15 base positions.
        /// </summary>
        bool[] generateTieBase = new bool[15];
        GameObject[] generateTieBetArea = new GameObject[30];
        int[] generateTieSeatId = new int[30];
        int[,] generateTieChipNumber = new int[30, 5];

        /// <summary>
        /// PP-area counterparts with only 13 base positions, so CheckPPBet wraps after index 12
        /// instead of 14.
        /// </summary>
        bool[] generatePPBase = new bool[13];
        GameObject[] generatePPBetArea = new GameObject[30];
        int[] generatePPSeatId = new int[30];
        int[,] generatePPChipNumber = new int[30, 5];
        /// <summary>
        /// BP-area counterparts, also with 13 base positions.
        /// </summary>
        bool[] generateBPBase = new bool[13];
        GameObject[] generateBPBetArea = new GameObject[30];
        int[] generateBPSeatId = new int[30];
        int[,] generateBPChipNumber = new int[30, 5];

        /// <summary>
        /// Last total reported per seat on the player area, indexed by seatId - 1, so seat ids 1 to
        /// 30 fit; the area label shows the sum of all entries.
        /// </summary>
        int[] playerBetList = new int[30];
        /// <summary>
        /// Banker, tie, PP and BP seat totals, kept the same way as playerBetList.
        /// </summary>
        int[] bankerBetList = new int[30];
        int[] tieBetList = new int[30];
        int[] ppBetList = new int[30];
        int[] bpBetList = new int[30];

        /// <summary>
        /// Sets LeanTween's capacity to 1000 tweens before any chip moves; every chip in ChipMove
        /// and the round-end coroutines runs its own tween, so a large pile needs many at once.
        /// </summary>
        void Awake()
        {
            LeanTween.init(1000);
        }

        #region PlayerSeatsMethod

        /// <summary>
        /// Shows a BP bet from seatId: amount is the chip value just added and drives the flight,
        /// while totalBet is the seat's new running total and drives the rebuilt pile. Example: a
        /// seat at 500 adds 1000, so totalBet is 1500; the pile is rebuilt as one 1000 and one 500
        /// chip, and a single 1000 chip flies in from the seat.
        /// </summary>
        public void CheckBPBet(int seatId, int amount, bool isMySelf, bool isTop, int totalBet)
        {
            // isTop 判斷是否有光茨
            // totalBet = for generate
            if (amount == 0 || seatId == -1)
            {
                // A zero amount or a detached seat id of -1 leaves the totals, label and piles as
                // they are.
                return;
            }

            // Stores the total, not the increment, so repeated calls for one seat replace its
            // entry; an id outside 1 to 30 throws here before anything is drawn.
            bpBetList[seatId - 1] = totalBet;
            //總和玩家在本局的下注
            var totalO = 0;
            // Sums every seat so the label shows the whole area's total rather than this seat's.
            for (var i = 0; i < bpBetList.Length; i++)
            {
                totalO = totalO + bpBetList[i];
            }

            // The label is updated before any pile work, so it changes even if no slot or base
            // position is free.
            bpBetText.text = totalO.ToString();
            // chipType is the layout for a brand new pile, where amount is taken as the whole bet;
            // for an existing pile it is replaced below by the split of totalBet.
            int[] chipType = CheckChipAmount(amount);
            // chipArray keeps the split of the added amount only; it decides how many chips fly in
            // ChipMove.
            int[] chipArray = CheckChipAmount(amount);
            bool isOld = false;
            var startMovePos = Vector3.zero;
            var endMovePos = Vector3.zero;
            //find startMovePos
            if (seatId <= mainBetSeats.Length)
            {
                // Seat ids up to mainBetSeats.Length start from their main seat; larger ids use
                // sideBetSeats with 8 subtracted, so seat 8 maps to index 0.
                startMovePos = mainBetSeats[seatId - 1].transform.position;
            }
            else
            {
                startMovePos = sideBetSeats[seatId - 8].transform.position;
            }

            // Flying chips are parented to the area itself, not to a pile, so they disappear on
            // their own when ChipMove's tweens finish.
            GameObject area = bPArea;
            // Checks all 30 slots for piles already owned by this seat; the loop does not stop at
            // a match, so with several matches endMovePos ends at the last one.
            for (var j = 0; j < 30; j++)
            {
                if (generateBPSeatId[j] == seatId)
                {
                    // A match skips the new-pile branch below, so a seat keeps one base position
                    // for all its bets in the round.
                    isOld = true;
                    //remove old chip
                    foreach (Transform child in generateBPBetArea[j].transform)
                    {
                        // Destroy only takes effect at the end of the frame, so this enumeration
                        // still sees every child while the old chips and glow are cleared.
                        Destroy(child.gameObject);
                    }

                    if (isTop)
                    {
                        // The glow is added again because the clear above also removed the
                        // previous one.
                        var newObj = Instantiate(glowingObj);
                        newObj.SetActive(true);
                        newObj.transform.SetParent(generateBPBetArea[j].transform);
                        newObj.transform.localScale = Vector3.one;
                        newObj.transform.localPosition = generateBPBetArea[j].transform.position;
                    }

                    //generate new chip
                    chipType = CheckChipAmount(totalBet);
                    // Rebuilds the whole pile from totalBet. Example: 2600 splits into two 1000,
                    // one 500 and one 100 chip, so four chips are placed at random offsets.
                    for (var t = 0; t < chipType.Length; t++)
                    {
                        for (var z = 0; z < chipType[t]; z++)
                        {
                            // Each chip gets an x and y offset from RandomFloat, from -20 to 19,
                            // so the pile looks scattered around the base.
                            var temLocalPos = new Vector3(RandomFloat(), RandomFloat(), 0);
                            var tempObj = Instantiate(ReturnChipSprite(t, isMySelf));
                            tempObj.SetActive(true);
                            tempObj.transform.SetParent(generateBPBetArea[j].transform);
                            tempObj.transform.localScale = Vector3.one;
                            // Names come from chipsSpriteGO even for other seats' chips, so a
                            // chip's name is the same for either owner.
                            tempObj.name = chipsSpriteGO[t].name;
                            tempObj.transform.localPosition = temLocalPos;
                        }
                    }

                    //first one make it move
                    endMovePos = generateBPBetArea[j].transform.localPosition;
                }
            }

            // No pile yet for this seat: take the first free base position, spawn its prefab under
            // the area and link it to the first free slot.
            if (!isOld)
            {
                for (var j = 0; j < generateBPBase.Length; j++)
                {
                    if (!generateBPBase[j])
                    {
                        // Marking the position taken before anything else keeps the next new seat
                        // off this spot.
                        generateBPBase[j] = true;
                        var newObj = Instantiate(bPBase[j]);
                        newObj.transform.SetParent(bPArea.transform);
                        // Copies the prefab's own localPosition because the instance is reparented
                        // under bPArea, so the prefab layout decides where each pile sits.
                        newObj.transform.localPosition = bPBase[j].transform.localPosition;
                        newObj.transform.localScale = Vector3.one;

                        // Looks only for id 0; slots set to -1 by SwitchSeatBet stay linked to
                        // their old pile and are not reused before the round reset.
                        for (var k = 0; k < 30; k++)
                        {
                            if (generateBPSeatId[k] == 0)
                            {
                                //assign id
                                generateBPSeatId[k] = seatId;
                                //store same id
                                generateBPBetArea[k] = newObj;
                                // Glow goes on the new pile before its chips, so it is the pile's
                                // first child.
                                if (isTop)
                                {
                                    //glowing
                                    var newObjG = Instantiate(glowingObj);
                                    newObjG.SetActive(true);
                                    newObjG.transform.SetParent(newObj.transform);
                                    newObjG.transform.localScale = Vector3.one;
                                    newObjG.transform.localPosition = newObj.transform.position;
                                }

                                // chipType still holds the split of amount here, which for a first
                                // bet equals the seat's total.
                                for (var t = 0; t < chipType.Length; t++)
                                {
                                    for (var z = 0; z < chipType[t]; z++)
                                    {
                                        var tempObj = Instantiate(ReturnChipSprite(t, isMySelf));
                                        tempObj.SetActive(true);
                                        tempObj.transform.SetParent(generateBPBetArea[k].transform);
                                        tempObj.transform.localScale = Vector3.one;
                                        tempObj.name = chipsSpriteGO[t].name;
                                        var temLocalPos = new Vector3(RandomFloat(), RandomFloat(), 0);
                                        tempObj.transform.localPosition = temLocalPos;
                                    }
                                }

                                // A pile's localPosition is in bPArea space, the same space
                                // ChipMove's moveLocal uses for chips parented to bPArea, so the
                                // flight lands on the pile.
                                endMovePos = generateBPBetArea[k].transform.localPosition;
                                break;
                            }
                        }

                        //generate new base
                        if (j == 12)
                        {
                            // After the 13th position (index 12) is taken, every flag is cleared,
                            // so the 14th new seat starts again at index 0 and its pile sits on
                            // the first pile's spot.
                            generateBPBase = new bool[13];
                        }

                        // Only one base position is taken per call, even though the loop could
                        // find more free ones.
                        break;
                    }
                }
            }

            // Flies chipArray from the seat's world position to the pile; if no slot was free,
            // endMovePos stays Vector3.zero, the area's own origin.
            ChipMove(startMovePos, endMovePos, chipArray, area, isMySelf);
        }

        /// <summary>
        /// PP-area version of the bet flow in CheckBPBet, working on ppBetList, generatePPBaseand
        /// the other generatePP arrays, and pPBase, with 13 base positions.
        /// </summary>
        public void CheckPPBet(int seatId, int amount, bool isMySelf, bool isTop, int totalBet)
        {
            // isTop 判斷是否有光茨
            // totalBet = for generate
            if (amount == 0 || seatId == -1)
            {
                return;
            }

            // Replaces this seat's PP total; seats are indexed from 1, so seat 1 is entry 0.
            ppBetList[seatId - 1] = totalBet;
            //總和玩家在本局的下注
            var totalO = 0;
            // The label total covers every seat's PP bet, not just this one.
            for (var i = 0; i < ppBetList.Length; i++)
            {
                totalO = totalO + ppBetList[i];
            }

            ppBetText.text = totalO.ToString();
            // chipType serves a brand new pile; chipArray keeps the added amount for the flight.
            int[] chipType = CheckChipAmount(amount);
            int[] chipArray = CheckChipAmount(amount);
            bool isOld = false;
            var startMovePos = Vector3.zero;
            var endMovePos = Vector3.zero;
            //find startMovePos
            if (seatId <= mainBetSeats.Length)
            {
                // Main seats use index seatId - 1; ids above mainBetSeats.Length go to
                // sideBetSeats at seatId - 8.
                startMovePos = mainBetSeats[seatId - 1].transform.position;
            }
            else
            {
                startMovePos = sideBetSeats[seatId - 8].transform.position;
            }

            GameObject area = pPArea;
            // Looks for a pile this seat already owns in any of the 30 PP slots.
            for (var j = 0; j < 30; j++)
            {
                if (generatePPSeatId[j] == seatId)
                {
                    isOld = true;
                    //remove old chip
                    foreach (Transform child in generatePPBetArea[j].transform)
                    {
                        // The old chips and glow are removed at end of frame, after this loop has
                        // finished enumerating them.
                        Destroy(child.gameObject);
                    }

                    if (isTop)
                    {
                        var newObj = Instantiate(glowingObj);
                        newObj.SetActive(true);
                        newObj.transform.SetParent(generatePPBetArea[j].transform);
                        newObj.transform.localScale = Vector3.one;
                        newObj.transform.localPosition = generatePPBetArea[j].transform.position;
                    }

                    //generate new chip
                    chipType = CheckChipAmount(totalBet);
                    // An existing pile is rebuilt from totalBet, not by adding the new chips to
                    // it, so the pile always matches the reported total.
                    for (var t = 0; t < chipType.Length; t++)
                    {
                        for (var z = 0; z < chipType[t]; z++)
                        {
                            var temLocalPos = new Vector3(RandomFloat(), RandomFloat(), 0);
                            var tempObj = Instantiate(ReturnChipSprite(t, isMySelf));
                            tempObj.SetActive(true);
                            tempObj.transform.SetParent(generatePPBetArea[j].transform);
                            tempObj.transform.localScale = Vector3.one;
                            tempObj.name = chipsSpriteGO[t].name;
                            tempObj.transform.localPosition = temLocalPos;
                        }
                    }

                    //first one make it move
                    endMovePos = generatePPBetArea[j].transform.localPosition;
                }
            }

            // First PP bet for this seat: claim a base position and a slot.
            if (!isOld)
            {
                for (var j = 0; j < generatePPBase.Length; j++)
                {
                    if (!generatePPBase[j])
                    {
                        generatePPBase[j] = true;
                        // Instantiates the base prefab at the same index as the claimed flag, so
                        // pPBase must have an entry for every index up to 12.
                        var newObj = Instantiate(pPBase[j]);
                        newObj.transform.SetParent(pPArea.transform);
                        newObj.transform.localPosition = pPBase[j].transform.localPosition;
                        newObj.transform.localScale = Vector3.one;

                        for (var k = 0; k < 30; k++)
                        {
                            // The first slot still at 0 is taken; -1 slots are skipped.
                            if (generatePPSeatId[k] == 0)
                            {
                                //assign id
                                generatePPSeatId[k] = seatId;
                                //store same id
                                generatePPBetArea[k] = newObj;
                                if (isTop)
                                {
                                    //glowing
                                    var newObjG = Instantiate(glowingObj);
                                    newObjG.SetActive(true);
                                    newObjG.transform.SetParent(newObj.transform);
                                    newObjG.transform.localScale = Vector3.one;
                                    newObjG.transform.localPosition = newObj.transform.position;
                                }

                                // Lays out the new pile from chipType, the split of amount.
                                for (var t = 0; t < chipType.Length; t++)
                                {
                                    for (var z = 0; z < chipType[t]; z++)
                                    {
                                        var tempObj = Instantiate(ReturnChipSprite(t, isMySelf));
                                        tempObj.SetActive(true);
                                        tempObj.transform.SetParent(generatePPBetArea[k].transform);
                                        tempObj.transform.localScale = Vector3.one;
                                        tempObj.name = chipsSpriteGO[t].name;
                                        var temLocalPos = new Vector3(RandomFloat(), RandomFloat(), 0);
                                        tempObj.transform.localPosition = temLocalPos;
                                    }
                                }

                                // The pile's local position in pPArea is the flight target used by
                                // ChipMove.
                                endMovePos = generatePPBetArea[k].transform.localPosition;
                                break;
                            }
                        }

                        //generate new base
                        if (j == 12)
                        {
                            // Clearing all 13 flags after index 12 makes the next new seat reuse
                            // position 0.
                            generatePPBase = new bool[13];
                        }

                        break;
                    }
                }
            }

            // Starts the flight of the added amount; the pile above is already complete, so the
            // flying chips land on top of it and then destroy themselves.
            ChipMove(startMovePos, endMovePos, chipArray, area, isMySelf);
        }

        /// <summary>
        /// Banker-area version of the bet flow, with 15 base positions in generateBankerBase and
        /// bankerBetBase, so the wrap happens after index 14.
        /// </summary>
        public void CheckBankerBet(int seatId, int amount, bool isMySelf, bool isTop, int totalBet)
        {
            // isTop 判斷是否有光茨
            // totalBet = for generate
            if (amount == 0 || seatId == -1)
            {
                return;
            }

            // The seat's banker total is overwritten with totalBet, so a caller passing only the
            // increment would shrink the shown sum.
            bankerBetList[seatId - 1] = totalBet;
            //總和玩家在本局的下注
            var totalO = 0;
            // Recomputes the banker label from all 30 seats.
            for (var i = 0; i < bankerBetList.Length; i++)
            {
                totalO = totalO + bankerBetList[i];
            }

            bankerBetText.text = totalO.ToString();
            // For a new pile the split of amount is used; for an existing pile it is replaced by
            // the split of totalBet.
            int[] chipType = CheckChipAmount(amount);
            int[] chipArray = CheckChipAmount(amount);
            bool isOld = false;
            var startMovePos = Vector3.zero;
            var endMovePos = Vector3.zero;
            //find startMovePos
            if (seatId <= mainBetSeats.Length)
            {
                // Chips start at the seat's world position.
                startMovePos = mainBetSeats[seatId - 1].transform.position;
            }
            else
            {
                // Side seat ids are offset by 8, so seat 9 starts from sideBetSeats[1].
                startMovePos = sideBetSeats[seatId - 8].transform.position;
            }

            GameObject area = bankerBetArea;
            // Every slot already owned by this seat is cleared and rebuilt.
            for (var j = 0; j < 30; j++)
            {
                if (generateBankerSeatId[j] == seatId)
                {
                    isOld = true;
                    //remove old chip
                    foreach (Transform child in generateBankerBetArea[j].transform)
                    {
                        // Removing the old chips and glow leaves an empty pile object that is
                        // refilled below.
                        Destroy(child.gameObject);
                    }

                    if (isTop)
                    {
                        var newObj = Instantiate(glowingObj);
                        newObj.SetActive(true);
                        newObj.transform.SetParent(generateBankerBetArea[j].transform);
                        newObj.transform.localScale = Vector3.one;
                        newObj.transform.localPosition = generateBankerBetArea[j].transform.position;
                    }

                    //generate new chip
                    chipType = CheckChipAmount(totalBet);
                    // Rebuilds from totalBet; 15000 gives one 10000 and one 5000 chip.
                    for (var t = 0; t < chipType.Length; t++)
                    {
                        for (var z = 0; z < chipType[t]; z++)
                        {
                            var temLocalPos = new Vector3(RandomFloat(), RandomFloat(), 0);
                            var tempObj = Instantiate(ReturnChipSprite(t, isMySelf));
                            tempObj.SetActive(true);
                            tempObj.transform.SetParent(generateBankerBetArea[j].transform);
                            tempObj.transform.localScale = Vector3.one;
                            tempObj.name = chipsSpriteGO[t].name;
                            tempObj.transform.localPosition = temLocalPos;
                        }
                    }

                    //first one make it move
                    endMovePos = generateBankerBetArea[j].transform.localPosition;
                }
            }

            // No banker pile yet: claim a base position and slot for the seat.
            if (!isOld)
            {
                for (var j = 0; j < generateBankerBase.Length; j++)
                {
                    if (!generateBankerBase[j])
                    {
                        generateBankerBase[j] = true;
                        // The instance copies bankerBetBase[j]'s local position once it sits under
                        // bankerBetArea.
                        var newObj = Instantiate(bankerBetBase[j]);
                        newObj.transform.SetParent(bankerBetArea.transform);
                        newObj.transform.localPosition = bankerBetBase[j].transform.localPosition;
                        newObj.transform.localScale = Vector3.one;

                        for (var k = 0; k < 30; k++)
                        {
                            // The slot's seat id and pile object are set together so later lookups
                            // by seat id find this pile.
                            if (generateBankerSeatId[k] == 0)
                            {
                                //assign id
                                generateBankerSeatId[k] = seatId;
                                //store same id
                                generateBankerBetArea[k] = newObj;
                                if (isTop)
                                {
                                    //glowing
                                    var newObjG = Instantiate(glowingObj);
                                    newObjG.SetActive(true);
                                    newObjG.transform.SetParent(newObj.transform);
                                    newObjG.transform.localScale = Vector3.one;
                                    newObjG.transform.localPosition = newObj.transform.position;
                                }

                                // Fills the new pile from the split of amount.
                                for (var t = 0; t < chipType.Length; t++)
                                {
                                    for (var z = 0; z < chipType[t]; z++)
                                    {
                                        var tempObj = Instantiate(ReturnChipSprite(t, isMySelf));
                                        tempObj.SetActive(true);
                                        tempObj.transform.SetParent(generateBankerBetArea[k].transform);
                                        tempObj.transform.localScale = Vector3.one;
                                        tempObj.name = chipsSpriteGO[t].name;
                                        var temLocalPos = new Vector3(RandomFloat(), RandomFloat(), 0);
                                        tempObj.transform.localPosition = temLocalPos;
                                    }
                                }

                                // Flight target is the new pile's local position in bankerBetArea.
                                endMovePos = generateBankerBetArea[k].transform.localPosition;
                                break;
                            }
                        }

                        //generate new base
                        if (j == 14)
                        {
                            // After all 15 banker positions have been used, every flag is cleared
                            // and placement restarts at index 0.
                            generateBankerBase = new bool[15];
                        }

                        break;
                    }
                }
            }

            // Flies the added chips from the seat to the pile.
            ChipMove(startMovePos, endMovePos, chipArray, area, isMySelf);
        }

        #endregion

        #region ChipAnimation

        /// <summary>
        /// Chip Move Animation
        /// </summary>
        public void ChipMove(Vector3 from, Vector3 to, int[] chipList, GameObject area, bool isMySelf)
        {
            //check amount count how many chip need to spawn
            var count = 0;
            // Walks the denomination counts from CheckChipAmount and spawns one flying chip per
            // count, numbering them with count so each starts a little later than the one before.
            for (var k = 0; k < chipList.Length; k++)
            {
                for (var j = 0; j < chipList[k]; j++)
                {
                    // Own chips and other seats' chips use different prefabs, chosen by
                    // ReturnChipSprite.
                    var newChip = Instantiate(ReturnChipSprite(k, isMySelf));
                    newChip.SetActive(true);
                    // Chips are parented to area, so their local positions share the space of the
                    // piles and of the to point.
                    newChip.transform.SetParent(area.transform);
                    newChip.transform.localScale = Vector3.one;
                    // from is a world position, set after parenting, while to is local to area, so
                    // callers pass pile localPositions or points converted with
                    // InverseTransformPoint.
                    newChip.transform.position = from;
                    // Each chip takes 0.1 s and starts 0.02 s after the previous one; with three
                    // chips the last starts at 0.04 s and lands at 0.14 s. Each destroys itself on
                    // arrival, leaving only the rebuilt pile.
                    LeanTween.moveLocal(newChip, to, 0.1f).setDelay(count * 0.02f).setOnComplete(() => { Destroy(newChip); });
                    count++;
                }
            }
        }

        #endregion

        #region PlayerBetMethod

        /// <summary>
        /// Player-area version of the bet flow: records totalBet for the seat, rebuilds or creates
        /// the seat's pile among 15 base positions, and flies the added amount from the seat.
        /// </summary>
        public void CheckPlayerBet(int seatId, int amount, bool isMySelf, bool isTop, int totalBet)
        {
            // isTop 判斷是否有光茨
            // totalBet = for generate
            if (amount == 0 || seatId == -1)
            {
                return;
            }

            // Total for this seat on the player area; entry seatId - 1.
            playerBetList[seatId - 1] = totalBet;
            //總和玩家在本局的下注
            var totalO = 0;
            // Sum over all 30 seats feeds playerBetText.
            for (var i = 0; i < playerBetList.Length; i++)
            {
                totalO = totalO + playerBetList[i];
            }

            playerBetText.text = totalO.ToString();
            // Split of the added amount; for a new pile it also serves as the pile layout.
            int[] chipType = CheckChipAmount(amount);
            int[] chipArray = CheckChipAmount(amount);
            bool isOld = false;
            var startMovePos = Vector3.zero;
            var endMovePos = Vector3.zero;
            //find startMovePos
            if (seatId <= mainBetSeats.Length)
            {
                // Main seat start point.
                startMovePos = mainBetSeats[seatId - 1].transform.position;
            }
            else
            {
                // Side seat start point, using the offset of 8.
                startMovePos = sideBetSeats[seatId - 8].transform.position;
            }

            GameObject area = playerBetArea;
            // Finds the seat's existing player piles.
            for (var j = 0; j < 30; j++)
            {
                if (generatePlayerSeatId[j] == seatId)
                {
                    isOld = true;
                    //remove old chip
                    foreach (Transform child in generatePlayerBetArea[j].transform)
                    {
                        // Old chips go away at end of frame while the rebuild below adds fresh
                        // ones.
                        Destroy(child.gameObject);
                    }

                    // Glow is redrawn only when isTop is set on this call, so a later call without
                    // it drops the glow.
                    if (isTop)
                    {
                        var newObj = Instantiate(glowingObj);
                        newObj.SetActive(true);
                        newObj.transform.SetParent(generatePlayerBetArea[j].transform);
                        newObj.transform.localScale = Vector3.one;
                        newObj.transform.localPosition = generatePlayerBetArea[j].transform.position;
                    }

                    //generate new chip
                    chipType = CheckChipAmount(totalBet);
                    // Rebuild from totalBet; 700 gives one 500 and two 100 chips.
                    for (var t = 0; t < chipType.Length; t++)
                    {
                        for (var z = 0; z < chipType[t]; z++)
                        {
                            var temLocalPos = new Vector3(RandomFloat(), RandomFloat(), 0);
                            var tempObj = Instantiate(ReturnChipSprite(t, isMySelf));
                            tempObj.SetActive(true);
                            tempObj.transform.SetParent(generatePlayerBetArea[j].transform);
                            tempObj.transform.localScale = Vector3.one;
                            tempObj.name = chipsSpriteGO[t].name;
                            tempObj.transform.localPosition = temLocalPos;
                        }
                    }

                    //first one make it move
                    endMovePos = generatePlayerBetArea[j].transform.localPosition;
                }
            }

            // First player bet for this seat.
            if (!isOld)
            {
                for (var j = 0; j < generatePlayerBase.Length; j++)
                {
                    if (!generatePlayerBase[j])
                    {
                        generatePlayerBase[j] = true;
                        // Spawns the base prefab for the claimed position under playerBetArea.
                        var newObj = Instantiate(playerBetBase[j]);
                        newObj.transform.SetParent(playerBetArea.transform);
                        newObj.transform.localPosition = playerBetBase[j].transform.localPosition;
                        newObj.transform.localScale = Vector3.one;

                        for (var k = 0; k < 30; k++)
                        {
                            // Claims the first slot whose id is 0.
                            if (generatePlayerSeatId[k] == 0)
                            {
                                //assign id
                                generatePlayerSeatId[k] = seatId;
                                //store same id
                                generatePlayerBetArea[k] = newObj;
                                if (isTop)
                                {
                                    //glowing
                                    var newObjG = Instantiate(glowingObj);
                                    newObjG.SetActive(true);
                                    newObjG.transform.SetParent(newObj.transform);
                                    newObjG.transform.localScale = Vector3.one;
                                    newObjG.transform.localPosition = newObj.transform.position;
                                }

                                // Pile layout from the split of amount.
                                for (var t = 0; t < chipType.Length; t++)
                                {
                                    for (var z = 0; z < chipType[t]; z++)
                                    {
                                        var tempObj = Instantiate(ReturnChipSprite(t, isMySelf));
                                        tempObj.SetActive(true);
                                        tempObj.transform.SetParent(generatePlayerBetArea[k].transform);
                                        tempObj.transform.localScale = Vector3.one;
                                        tempObj.name = chipsSpriteGO[t].name;
                                        var temLocalPos = new Vector3(RandomFloat(), RandomFloat(), 0);
                                        tempObj.transform.localPosition = temLocalPos;
                                    }
                                }

                                // Flight target is the new pile's local position.
                                endMovePos = generatePlayerBetArea[k].transform.localPosition;
                                break;
                            }
                        }

                        //generate new base
                        if (j == 14)
                        {
                            // Base flags clear after the 15th position, index 14.
                            generatePlayerBase = new bool[15];
                        }

                        break;
                    }
                }
            }

            // Flies the added chips.
            ChipMove(startMovePos, endMovePos, chipArray, area, isMySelf);
        }

        /// <summary>
        /// Tie-area version of the bet flow, with 15 base positions and the same amount and
        /// totalBet roles as the other Check methods.
        /// </summary>
        public void CheckTieBet(int seatId, int amount, bool isMySelf, bool isTop, int totalBet)
        {
            // isTop 判斷是否有光茨
            // totalBet = for generate
            if (amount == 0 || seatId == -1)
            {
                return;
            }

            // Overwrites this seat's tie total.
            tieBetList[seatId - 1] = totalBet;
            //總和玩家在本局的下注
            var totalO = 0;
            // Tie label total over every seat.
            for (var i = 0; i < tieBetList.Length; i++)
            {
                totalO = totalO + tieBetList[i];
            }

            tieBetText.text = totalO.ToString();
            // New-pile layout and flight both start from the split of amount.
            int[] chipType = CheckChipAmount(amount);
            int[] chipArray = CheckChipAmount(amount);
            bool isOld = false;
            var startMovePos = Vector3.zero;
            var endMovePos = Vector3.zero;
            //find startMovePos
            if (seatId <= mainBetSeats.Length)
            {
                // Seats within mainBetSeats start at their main anchor.
                startMovePos = mainBetSeats[seatId - 1].transform.position;
            }
            else
            {
                // Higher seat ids use sideBetSeats at seatId - 8.
                startMovePos = sideBetSeats[seatId - 8].transform.position;
            }

            GameObject area = tieBetArea;
            // Any existing tie pile for the seat is emptied and rebuilt.
            for (var j = 0; j < 30; j++)
            {
                if (generateTieSeatId[j] == seatId)
                {
                    isOld = true;
                    //remove old chip
                    foreach (Transform child in generateTieBetArea[j].transform)
                    {
                        Destroy(child.gameObject);
                    }

                    if (isTop)
                    {
                        var newObj = Instantiate(glowingObj);
                        newObj.SetActive(true);
                        newObj.transform.SetParent(generateTieBetArea[j].transform);
                        newObj.transform.localScale = Vector3.one;
                        newObj.transform.localPosition = generateTieBetArea[j].transform.position;
                    }

                    //generate new chip
                    chipType = CheckChipAmount(totalBet);
                    // Rebuilds from totalBet so the pile matches the running total.
                    for (var t = 0; t < chipType.Length; t++)
                    {
                        for (var z = 0; z < chipType[t]; z++)
                        {
                            var temLocalPos = new Vector3(RandomFloat(), RandomFloat(), 0);
                            var tempObj = Instantiate(ReturnChipSprite(t, isMySelf));
                            tempObj.SetActive(true);
                            tempObj.transform.SetParent(generateTieBetArea[j].transform);
                            tempObj.transform.localScale = Vector3.one;
                            tempObj.name = chipsSpriteGO[t].name;
                            tempObj.transform.localPosition = temLocalPos;
                        }
                    }

                    //first one make it move
                    endMovePos = generateTieBetArea[j].transform.localPosition;
                }
            }

            // No tie pile yet: claim a base position.
            if (!isOld)
            {
                for (var j = 0; j < generateTieBase.Length; j++)
                {
                    if (!generateTieBase[j])
                    {
                        generateTieBase[j] = true;
                        // Instance placed where the base prefab's local position says, under
                        // tieBetArea.
                        var newObj = Instantiate(tieBetBase[j]);
                        newObj.transform.SetParent(tieBetArea.transform);
                        newObj.transform.localPosition = tieBetBase[j].transform.localPosition;
                        newObj.transform.localScale = Vector3.one;

                        for (var k = 0; k < 30; k++)
                        {
                            // A free slot is one whose seat id is 0.
                            if (generateTieSeatId[k] == 0)
                            {
                                //assign id
                                generateTieSeatId[k] = seatId;
                                //store same id
                                generateTieBetArea[k] = newObj;
                                if (isTop)
                                {
                                    //glowing
                                    var newObjG = Instantiate(glowingObj);
                                    newObjG.SetActive(true);
                                    newObjG.transform.SetParent(newObj.transform);
                                    newObjG.transform.localScale = Vector3.one;
                                    newObjG.transform.localPosition = newObj.transform.position;
                                }

                                // The new pile gets the split of amount.
                                for (var t = 0; t < chipType.Length; t++)
                                {
                                    for (var z = 0; z < chipType[t]; z++)
                                    {
                                        var tempObj = Instantiate(ReturnChipSprite(t, isMySelf));
                                        tempObj.SetActive(true);
                                        tempObj.transform.SetParent(generateTieBetArea[k].transform);
                                        tempObj.transform.localScale = Vector3.one;
                                        tempObj.name = chipsSpriteGO[t].name;
                                        var temLocalPos = new Vector3(RandomFloat(), RandomFloat(), 0);
                                        tempObj.transform.localPosition = temLocalPos;
                                    }
                                }

                                // Remembers the pile's local position as the flight target.
                                endMovePos = generateTieBetArea[k].transform.localPosition;
                                break;
                            }
                        }

                        //generate new base
                        if (j == 14)
                        {
                            // After index 14 all tie base flags are cleared for reuse.
                            generateTieBase = new bool[15];
                        }

                        break;
                    }
                }
            }

            // Animates the added chips from the seat to the pile.
            ChipMove(startMovePos, endMovePos, chipArray, area, isMySelf);
        }

        #endregion

        #region PlayerLoseChipMethod

        /// <summary>
        /// Round-end coroutine for a losing player area: all chips of all piles fly to the dealer
        /// in 0.4 s, every slot is freed at once, and after 0.6 s the chips are destroyed and the
        /// totals reset. The empty pile objects and the base flags are kept, so the next round's
        /// new piles take the next base positions.
        /// </summary>
        public IEnumerator PlayerLoseChip()
        {
            for (var j = 0; j < 30; j++)
            {
                // Slots that never had a pile are null; piles destroyed by a win or return also
                // compare equal to null under Unity's overloaded ==, so they are skipped as well.
                if (generatePlayerBetArea[j] == null)
                {
                    continue;
                }

                for (var i = 0; i < generatePlayerBetArea[j].transform.childCount; i++)
                {
                    //chip go to dealer position
                    LeanTween.move(generatePlayerBetArea[j].transform.GetChild(i).gameObject, dealerSeats.transform.position, 0.4f);
                }

                // Slot ids are freed before the wait, so a Check call during the animation already
                // finds no pile and takes a new slot.
                generatePlayerSeatId[j] = 0;
                for (var k = 0; k < 5; k++)
                {
                    generatePlayerChipNumber[j, k] = 0;
                }
            }

            // 0.6 s outlasts the 0.4 s tweens, so the chips reach the dealer before they are
            // destroyed.
            yield return new WaitForSeconds(0.6f);

            for (var j = 0; j < 30; j++)
            {
                if (generatePlayerBetArea[j] == null)
                {
                    continue;
                }

                for (var i = 0; i < generatePlayerBetArea[j].transform.childCount; i++)
                {
                    // Destroy is deferred to end of frame, so childCount does not shrink during
                    // this index loop and every child is reached.
                    Destroy(generatePlayerBetArea[j].transform.GetChild(i).gameObject);
                }
            }

            // Fresh arrays replace the slot ids, chip counts and totals; generatePlayerBetArea and
            // generatePlayerBase keep their contents.
            generatePlayerSeatId = new int[30];
            generatePlayerChipNumber = new int[30, 5];
            playerBetList = new int[30];
            playerBetText.text = "0";
        }

        /// <summary>
        /// Round-end coroutine for a winning player area: each pile is doubled by cloning its
        /// children and flying the clones out from the dealer, then after 0.6 s every slot's chips
        /// fly to their seat and the pile object is destroyed, and after another 0.6 s the ids,
        /// totals and label are cleared.
        /// </summary>
        public IEnumerator PlayerWinChip()
        {
            //instant new chip
            for (var j = 0; j < 30; j++)
            {
                // Skips slots with no pile or with a pile already destroyed.
                if (generatePlayerBetArea[j] == null)
                {
                    continue;
                }

                var tempList = new List<GameObject>();
                // Clones are collected first and parented afterwards; parenting them inside this
                // loop would raise childCount and clone the clones too. A glow child is cloned
                // along with the chips.
                for (var i = 0; i < generatePlayerBetArea[j].transform.childCount; i++)
                {
                    var tempObj = generatePlayerBetArea[j].transform.GetChild(i).gameObject;
                    var newChip = Instantiate(tempObj);
                    // Keeps the denomination name instead of Unity's "(Clone)" suffix.
                    newChip.name = tempObj.name;
                    tempList.Add(newChip);
                }

                for (var i = 0; i < tempList.Count; i++)
                {
                    tempList[i].transform.SetParent(generatePlayerBetArea[j].transform);
                    // Scale is reset after reparenting so the clone matches the pile's chips.
                    tempList[i].transform.localScale = Vector3.one;
                    //instant in dealer pos
                    tempList[i].transform.position = dealerSeats.transform.position;
                    var temLocalPos = new Vector3(RandomFloat(), RandomFloat(), 0);
                    // Each clone ends on a random offset from -20 to 19 around the pile, like the
                    // original chips.
                    LeanTween.moveLocal(tempList[i], temLocalPos, 0.4f);
                }
            }

            // Lets the 0.4 s payout tweens finish before the chips leave for the seats.
            yield return new WaitForSeconds(0.6f);

            for (var j = 0; j < 30; j++)
            {
                // Only slots with a positive seat id go back to that seat; freed slots with id 0
                // are left as they are.
                if (generatePlayerSeatId[j] > 0)
                {
                    GameObject tempObj = generatePlayerBetArea[j];
                    // Originals and clones are children of the same pile, so all of them fly
                    // together.
                    for (var i = 0; i < tempObj.transform.childCount; i++)
                    {
                        if (generatePlayerSeatId[j] <= mainBetSeats.Length)
                        {
                            // tempObj is declared inside the j loop, so each callback captures its
                            // own slot's pile; every chip's completion destroys the whole pile,
                            // removing it when the chips arrive.
                            LeanTween.move(tempObj.transform.GetChild(i).gameObject, mainBetSeats[generatePlayerSeatId[j] - 1].transform.position, 0.4f).setOnComplete(() => { Destroy(tempObj); });
                        }
                        else
                        {
                            // Side seats get 0.2 s on the player area, half the 0.4 s used for
                            // main seats.
                            LeanTween.move(tempObj.transform.GetChild(i).gameObject, sideBetSeats[generatePlayerSeatId[j] - 8].transform.position, 0.2f).setOnComplete(() => { Destroy(tempObj); });
                        }
                    }
                }

                // Detached slots send their chips to sideBetSeats[0] rather than to a seat found
                // by id.
                if (generatePlayerSeatId[j] == -1)
                {
                    GameObject tempObj = generatePlayerBetArea[j];
                    for (var i = 0; i < tempObj.transform.childCount; i++)
                    {
                        LeanTween.move(tempObj.transform.GetChild(i).gameObject, sideBetSeats[0].transform.position, 0.4f).setOnComplete(() => { Destroy(tempObj); });
                    }
                }
            }

            // Waits for the return tweens before the state is cleared.
            yield return new WaitForSeconds(0.6f);


            //This is to reset variable
            generatePlayerSeatId = new int[30];
            // Slot ids, chip counts and seat totals start fresh; the pile references now point at
            // destroyed objects, which the null checks above treat as empty.
            generatePlayerChipNumber = new int[30, 5];
            playerBetList = new int[30];
            playerBetText.text = "0";
        }

        /// <summary>
        /// Sends player-area piles straight back to their seats without a dealer step: waits 0.6 s,
        /// then flies every slot with a nonzero id home and destroys its pile, waits again and
        /// resets the totals.
        /// </summary>
        public IEnumerator PlayerReturnChip()
        {
            // The first wait happens before any chip moves, so callers see a 0.6 s delay before
            // the return starts.
            yield return new WaitForSeconds(0.6f);
            for (var j = 0; j < 30; j++)
            {
                // Both positive and detached (-1) slots are returned; only free slots are skipped.
                if (generatePlayerSeatId[j] != 0)
                {
                    GameObject tempObj = generatePlayerBetArea[j];
                    for (var i = 0; i < tempObj.transform.childCount; i++)
                    {
                        // The > 0 check keeps -1 out of mainBetSeats, where seatId - 1 would be
                        // -2.
                        if (generatePlayerSeatId[j] > 0 && generatePlayerSeatId[j] <= mainBetSeats.Length)
                        {
                            LeanTween.move(tempObj.transform.GetChild(i).gameObject, mainBetSeats[generatePlayerSeatId[j] - 1].transform.position, 0.4f).setOnComplete(() => { Destroy(tempObj); });
                        }
                        else
                        {
                            // -1 maps to sideBetSeats[0]; any other id above mainBetSeats.Length
                            // uses seatId - 8.
                            LeanTween.move(tempObj.transform.GetChild(i).gameObject, sideBetSeats[generatePlayerSeatId[j] == -1 ? 0 : generatePlayerSeatId[j] - 8].transform.position, 0.2f).setOnComplete(() => { Destroy(tempObj); });
                        }
                    }
                }
            }

            // Gives the 0.4 s and 0.2 s tweens time to finish before resetting.
            yield return new WaitForSeconds(0.6f);
            //This is to reset variable
            generatePlayerSeatId = new int[30];
            // Same reset as the win and lose paths.
            generatePlayerChipNumber = new int[30, 5];
            playerBetList = new int[30];
            playerBetText.text = "0";
        }

        #endregion

        #region BankerLoseChipMethod

        /// <summary>
        /// Losing banker area: chips fly to the dealer, slots are freed, and after 0.6 s the chips
        /// are destroyed and the banker totals and label reset.
        /// </summary>
        public IEnumerator BankerLoseChip()
        {
            for (var j = 0; j < 30; j++)
            {
                // Skips empty slots and piles already destroyed.
                if (generateBankerBetArea[j] == null)
                {
                    continue;
                }

                for (var i = 0; i < generateBankerBetArea[j].transform.childCount; i++)
                {
                    LeanTween.move(generateBankerBetArea[j].transform.GetChild(i).gameObject, dealerSeats.transform.position, 0.4f);
                }

                // Freed right away, so new banker bets during the animation create new piles.
                generateBankerSeatId[j] = 0;
                for (var k = 0; k < 5; k++)
                {
                    generateBankerChipNumber[j, k] = 0;
                }
            }

            // Waits out the 0.4 s tween to the dealer.
            yield return new WaitForSeconds(0.6f);

            for (var j = 0; j < 30; j++)
            {
                if (generateBankerBetArea[j] == null)
                {
                    continue;
                }

                for (var i = 0; i < generateBankerBetArea[j].transform.childCount; i++)
                {
                    // Removes the chips but keeps the now-empty pile object in
                    // generateBankerBetArea.
                    Destroy(generateBankerBetArea[j].transform.GetChild(i).gameObject);
                }
            }

            // Banker slot ids, counts, totals and label go back to zero.
            generateBankerSeatId = new int[30];
            generateBankerChipNumber = new int[30, 5];
            bankerBetList = new int[30];
            bankerBetText.text = "0";
        }

        /// <summary>
        /// Winning banker area: clones each pile at the dealer as payout, then returns originals
        /// and clones to the seats and destroys the piles, then resets the totals.
        /// </summary>
        public IEnumerator BankerWinChip()
        {
            //instant new chip
            for (var j = 0; j < 30; j++)
            {
                if (generateBankerBetArea[j] == null)
                {
                    continue;
                }

                var tempList = new List<GameObject>();
                // Collects the clones before parenting so the loop bound covers only the original
                // children.
                for (var i = 0; i < generateBankerBetArea[j].transform.childCount; i++)
                {
                    var tempObj = generateBankerBetArea[j].transform.GetChild(i).gameObject;
                    var newChip = Instantiate(tempObj);
                    newChip.name = tempObj.name;
                    tempList.Add(newChip);
                }

                for (var i = 0; i < tempList.Count; i++)
                {
                    tempList[i].transform.SetParent(generateBankerBetArea[j].transform);
                    tempList[i].transform.localScale = Vector3.one;
                    //instant in dealer pos
                    tempList[i].transform.position = dealerSeats.transform.position;
                    var temLocalPos = new Vector3(RandomFloat(), RandomFloat(), 0);
                    // Spreads each clone to a random spot on its pile over 0.4 s.
                    LeanTween.moveLocal(tempList[i], temLocalPos, 0.4f);
                }
            }

            // Payout animation gets 0.6 s before the return starts.
            yield return new WaitForSeconds(0.6f);

            for (var j = 0; j < 30; j++)
            {
                // Positive ids fly home to their own seat.
                if (generateBankerSeatId[j] > 0)
                {
                    GameObject tempObj = generateBankerBetArea[j];
                    for (var i = 0; i < tempObj.transform.childCount; i++)
                    {
                        if (generateBankerSeatId[j] <= mainBetSeats.Length)
                        {
                            // The captured tempObj is per iteration; each completion destroys that
                            // slot's whole pile.
                            LeanTween.move(tempObj.transform.GetChild(i).gameObject, mainBetSeats[generateBankerSeatId[j] - 1].transform.position, 0.4f).setOnComplete(() => { Destroy(tempObj); });
                        }
                        else
                        {
                            // Banker side seats use 0.4 s, unlike the 0.2 s on the player area.
                            LeanTween.move(tempObj.transform.GetChild(i).gameObject, sideBetSeats[generateBankerSeatId[j] - 8].transform.position, 0.4f).setOnComplete(() => { Destroy(tempObj); });
                        }
                    }
                }

                // Detached slots fly to sideBetSeats[0].
                if (generateBankerSeatId[j] == -1)
                {
                    GameObject tempObj = generateBankerBetArea[j];
                    for (var i = 0; i < tempObj.transform.childCount; i++)
                    {
                        LeanTween.move(tempObj.transform.GetChild(i).gameObject, sideBetSeats[0].transform.position, 0.4f).setOnComplete(() => { Destroy(tempObj); });
                    }
                }
            }

            // Lets the return tweens finish before resetting.
            yield return new WaitForSeconds(0.6f);


            //This is to reset variable
            generateBankerSeatId = new int[30];
            // Clears banker slot ids, counts and totals for the next round.
            generateBankerChipNumber = new int[30, 5];
            bankerBetList = new int[30];
            bankerBetText.text = "0";
        }

        /// <summary>
        /// Returns banker piles to their seats after an initial 0.6 s wait, then clears the banker
        /// state after another 0.6 s.
        /// </summary>
        public IEnumerator BankerReturnChip()
        {
            yield return new WaitForSeconds(0.6f);
            for (var j = 0; j < 30; j++)
            {
                // Every nonzero slot, positive or detached, is returned.
                if (generateBankerSeatId[j] != 0)
                {
                    GameObject tempObj = generateBankerBetArea[j];
                    for (var i = 0; i < tempObj.transform.childCount; i++)
                    {
                        // Only positive ids within mainBetSeats take the main-seat branch.
                        if (generateBankerSeatId[j] > 0 && generateBankerSeatId[j] <= mainBetSeats.Length)
                        {
                            LeanTween.move(tempObj.transform.GetChild(i).gameObject, mainBetSeats[generateBankerSeatId[j] - 1].transform.position, 0.4f).setOnComplete(() => { Destroy(tempObj); });
                        }
                        else
                        {
                            // -1 goes to sideBetSeats[0]; other ids subtract 8.
                            LeanTween.move(tempObj.transform.GetChild(i).gameObject, sideBetSeats[generateBankerSeatId[j] == -1 ? 0 : generateBankerSeatId[j] - 8].transform.position, 0.4f).setOnComplete(() => { Destroy(tempObj); });
                        }
                    }
                }
            }

            // Waits for the 0.4 s tweens before resetting.
            yield return new WaitForSeconds(0.6f);
            //This is to reset variable
            generateBankerSeatId = new int[30];
            // Same reset as BankerWinChip.
            generateBankerChipNumber = new int[30, 5];
            bankerBetList = new int[30];
            bankerBetText.text = "0";
        }

        #endregion

        #region TieLoseChipMethod

        /// <summary>
        /// Losing tie area: chips fly to the dealer, slots are freed, and after 0.6 s the chips go
        /// and the tie totals reset.
        /// </summary>
        public IEnumerator TieLoseChip()
        {
            for (var j = 0; j < 30; j++)
            {
                // A null or destroyed pile has nothing to move.
                if (generateTieBetArea[j] == null)
                {
                    continue;
                }

                for (var i = 0; i < generateTieBetArea[j].transform.childCount; i++)
                {
                    LeanTween.move(generateTieBetArea[j].transform.GetChild(i).gameObject, dealerSeats.transform.position, 0.4f);
                }

                // Slot released before the wait.
                generateTieSeatId[j] = 0;
                for (var k = 0; k < 5; k++)
                {
                    generateTieChipNumber[j, k] = 0;
                }
            }

            // The wait is longer than the 0.4 s tween.
            yield return new WaitForSeconds(0.6f);

            for (var j = 0; j < 30; j++)
            {
                if (generateTieBetArea[j] == null)
                {
                    continue;
                }

                for (var i = 0; i < generateTieBetArea[j].transform.childCount; i++)
                {
                    // Deferred destroy keeps childCount steady within this loop.
                    Destroy(generateTieBetArea[j].transform.GetChild(i).gameObject);
                }
            }

            // The tie label and totals return to zero; the pile objects and base flags stay.
            generateTieSeatId = new int[30];
            generateTieChipNumber = new int[30, 5];
            tieBetList = new int[30];
            tieBetText.text = "0";
        }

        /// <summary>
        /// Winning tie area: dealer payout clones, then everything flies to the seats and the piles
        /// are destroyed, then the tie state resets.
        /// </summary>
        public IEnumerator TieWinChip()
        {
            //instant new chip
            for (var j = 0; j < 30; j++)
            {
                if (generateTieBetArea[j] == null)
                {
                    continue;
                }

                var tempList = new List<GameObject>();
                // Snapshot of the original children, glow included, before any clone is added.
                for (var i = 0; i < generateTieBetArea[j].transform.childCount; i++)
                {
                    var tempObj = generateTieBetArea[j].transform.GetChild(i).gameObject;
                    var newChip = Instantiate(tempObj);
                    newChip.name = tempObj.name;
                    tempList.Add(newChip);
                }

                for (var i = 0; i < tempList.Count; i++)
                {
                    // Clones join the original pile and are placed at the dealer below.
                    tempList[i].transform.SetParent(generateTieBetArea[j].transform);
                    tempList[i].transform.localScale = Vector3.one;
                    //instant in dealer pos
                    tempList[i].transform.position = dealerSeats.transform.position;
                    var temLocalPos = new Vector3(RandomFloat(), RandomFloat(), 0);
                    // Each clone settles at a random offset on the pile.
                    LeanTween.moveLocal(tempList[i], temLocalPos, 0.4f);
                }
            }

            // Waits for the payout to land.
            yield return new WaitForSeconds(0.6f);

            for (var j = 0; j < 30; j++)
            {
                // Positive ids return to their seat.
                if (generateTieSeatId[j] > 0)
                {
                    GameObject tempObj = generateTieBetArea[j];
                    for (var i = 0; i < tempObj.transform.childCount; i++)
                    {
                        if (generateTieSeatId[j] <= mainBetSeats.Length)
                        {
                            // Main seat return takes 0.4 s, and each completion destroys the pile.
                            LeanTween.move(tempObj.transform.GetChild(i).gameObject, mainBetSeats[generateTieSeatId[j] - 1].transform.position, 0.4f).setOnComplete(() => { Destroy(tempObj); });
                        }
                        else
                        {
                            // Side seat return also takes 0.4 s on the tie area.
                            LeanTween.move(tempObj.transform.GetChild(i).gameObject, sideBetSeats[generateTieSeatId[j] - 8].transform.position, 0.4f).setOnComplete(() => { Destroy(tempObj); });
                        }
                    }
                }

                // Detached slots return to sideBetSeats[0].
                if (generateTieSeatId[j] == -1)
                {
                    GameObject tempObj = generateTieBetArea[j];
                    for (var i = 0; i < tempObj.transform.childCount; i++)
                    {
                        LeanTween.move(tempObj.transform.GetChild(i).gameObject, sideBetSeats[0].transform.position, 0.4f).setOnComplete(() => { Destroy(tempObj); });
                    }
                }
            }

            // Waits for the chips to reach the seats.
            yield return new WaitForSeconds(0.6f);


            //This is to reset variable
            generateTieSeatId = new int[30];
            // Tie slot ids, counts and totals are cleared.
            generateTieChipNumber = new int[30, 5];
            tieBetList = new int[30];
            tieBetText.text = "0";
        }

        #endregion

        #region PPLoseChipMethod

        /// <summary>
        /// Losing PP area: same steps as the other lose coroutines, on the PP arrays and label.
        /// </summary>
        public IEnumerator PPLoseChip()
        {
            for (var j = 0; j < 30; j++)
            {
                if (generatePPBetArea[j] == null)
                {
                    continue;
                }

                for (var i = 0; i < generatePPBetArea[j].transform.childCount; i++)
                {
                    // Every PP chip flies to the dealer.
                    LeanTween.move(generatePPBetArea[j].transform.GetChild(i).gameObject, dealerSeats.transform.position, 0.4f);
                }

                // Slot freed immediately.
                generatePPSeatId[j] = 0;
                for (var k = 0; k < 5; k++)
                {
                    generatePPChipNumber[j, k] = 0;
                }
            }

            // The wait outlasts the tween.
            yield return new WaitForSeconds(0.6f);

            for (var j = 0; j < 30; j++)
            {
                if (generatePPBetArea[j] == null)
                {
                    continue;
                }

                for (var i = 0; i < generatePPBetArea[j].transform.childCount; i++)
                {
                    // Chips removed at end of frame; the pile object stays.
                    Destroy(generatePPBetArea[j].transform.GetChild(i).gameObject);
                }
            }

            // PP state reset.
            generatePPSeatId = new int[30];
            generatePPChipNumber = new int[30, 5];
            ppBetList = new int[30];
            ppBetText.text = "0";
        }

        /// <summary>
        /// Winning PP area: dealer payout clones, return to seats, pile destruction and reset, in
        /// the same order as PlayerWinChip.
        /// </summary>
        public IEnumerator PPWinChip()
        {
            //instant new chip
            for (var j = 0; j < 30; j++)
            {
                if (generatePPBetArea[j] == null)
                {
                    continue;
                }

                var tempList = new List<GameObject>();
                // Clones are gathered before any of them is parented.
                for (var i = 0; i < generatePPBetArea[j].transform.childCount; i++)
                {
                    var tempObj = generatePPBetArea[j].transform.GetChild(i).gameObject;
                    var newChip = Instantiate(tempObj);
                    newChip.name = tempObj.name;
                    tempList.Add(newChip);
                }

                for (var i = 0; i < tempList.Count; i++)
                {
                    tempList[i].transform.SetParent(generatePPBetArea[j].transform);
                    tempList[i].transform.localScale = Vector3.one;
                    //instant in dealer pos
                    tempList[i].transform.position = dealerSeats.transform.position;
                    var temLocalPos = new Vector3(RandomFloat(), RandomFloat(), 0);
                    // Each clone moves onto the pile at a random offset.
                    LeanTween.moveLocal(tempList[i], temLocalPos, 0.4f);
                }
            }

            // Payout time before the return.
            yield return new WaitForSeconds(0.6f);

            for (var j = 0; j < 30; j++)
            {
                // Positive ids return home.
                if (generatePPSeatId[j] > 0)
                {
                    GameObject tempObj = generatePPBetArea[j];
                    for (var i = 0; i < tempObj.transform.childCount; i++)
                    {
                        if (generatePPSeatId[j] <= mainBetSeats.Length)
                        {
                            // Completion of each chip's tween destroys the slot's pile.
                            LeanTween.move(tempObj.transform.GetChild(i).gameObject, mainBetSeats[generatePPSeatId[j] - 1].transform.position, 0.4f).setOnComplete(() => { Destroy(tempObj); });
                        }
                        else
                        {
                            // Side seats on the PP area use 0.4 s.
                            LeanTween.move(tempObj.transform.GetChild(i).gameObject, sideBetSeats[generatePPSeatId[j] - 8].transform.position, 0.4f).setOnComplete(() => { Destroy(tempObj); });
                        }
                    }
                }

                // Detached slots use sideBetSeats[0].
                if (generatePPSeatId[j] == -1)
                {
                    GameObject tempObj = generatePPBetArea[j];
                    for (var i = 0; i < tempObj.transform.childCount; i++)
                    {
                        LeanTween.move(tempObj.transform.GetChild(i).gameObject, sideBetSeats[0].transform.position, 0.4f).setOnComplete(() => { Destroy(tempObj); });
                    }
                }
            }

            // Waits for the return to finish.
            yield return new WaitForSeconds(0.6f);


            //This is to reset variable
            generatePPSeatId = new int[30];
            // PP state reset.
            generatePPChipNumber = new int[30, 5];
            ppBetList = new int[30];
            ppBetText.text = "0";
        }

        #endregion

        #region BPLoseChipMthod

        /// <summary>
        /// Losing BP area, following the same steps as the other lose coroutines on the BP arrays.
        /// </summary>
        public IEnumerator BPLoseChip()
        {
            for (var j = 0; j < 30; j++)
            {
                if (generateBPBetArea[j] == null)
                {
                    continue;
                }

                for (var i = 0; i < generateBPBetArea[j].transform.childCount; i++)
                {
                    // BP chips fly to the dealer.
                    LeanTween.move(generateBPBetArea[j].transform.GetChild(i).gameObject, dealerSeats.transform.position, 0.4f);
                }

                // Slot freed before waiting.
                generateBPSeatId[j] = 0;
                for (var k = 0; k < 5; k++)
                {
                    generateBPChipNumber[j, k] = 0;
                }
            }

            // Wait for the tween.
            yield return new WaitForSeconds(0.6f);

            for (var j = 0; j < 30; j++)
            {
                if (generateBPBetArea[j] == null)
                {
                    continue;
                }

                for (var i = 0; i < generateBPBetArea[j].transform.childCount; i++)
                {
                    // Chips removed; the empty pile object remains referenced.
                    Destroy(generateBPBetArea[j].transform.GetChild(i).gameObject);
                }
            }

            // BP state reset.
            generateBPSeatId = new int[30];
            generateBPChipNumber = new int[30, 5];
            bpBetList = new int[30];
            bpBetText.text = "0";
        }

        /// <summary>
        /// Winning BP area, mirroring PPWinChip on the BP arrays.
        /// </summary>
        public IEnumerator BPWinChip()
        {
            //instant new chip
            for (var j = 0; j < 30; j++)
            {
                if (generateBPBetArea[j] == null)
                {
                    continue;
                }

                var tempList = new List<GameObject>();
                // Snapshot of the children before cloning.
                for (var i = 0; i < generateBPBetArea[j].transform.childCount; i++)
                {
                    var tempObj = generateBPBetArea[j].transform.GetChild(i).gameObject;
                    var newChip = Instantiate(tempObj);
                    newChip.name = tempObj.name;
                    tempList.Add(newChip);
                }

                for (var i = 0; i < tempList.Count; i++)
                {
                    tempList[i].transform.SetParent(generateBPBetArea[j].transform);
                    tempList[i].transform.localScale = Vector3.one;
                    //instant in dealer pos
                    tempList[i].transform.position = dealerSeats.transform.position;
                    var temLocalPos = new Vector3(RandomFloat(), RandomFloat(), 0);
                    // Clones spread onto the pile.
                    LeanTween.moveLocal(tempList[i], temLocalPos, 0.4f);
                }
            }

            // Payout time.
            yield return new WaitForSeconds(0.6f);

            for (var j = 0; j < 30; j++)
            {
                // Positive ids return to their seat.
                if (generateBPSeatId[j] > 0)
                {
                    GameObject tempObj = generateBPBetArea[j];
                    for (var i = 0; i < tempObj.transform.childCount; i++)
                    {
                        if (generateBPSeatId[j] <= mainBetSeats.Length)
                        {
                            // Each completion destroys the BP pile.
                            LeanTween.move(tempObj.transform.GetChild(i).gameObject, mainBetSeats[generateBPSeatId[j] - 1].transform.position, 0.4f).setOnComplete(() => { Destroy(tempObj); });
                        }
                        else
                        {
                            // Side seats use 0.4 s.
                            LeanTween.move(tempObj.transform.GetChild(i).gameObject, sideBetSeats[generateBPSeatId[j] - 8].transform.position, 0.4f).setOnComplete(() => { Destroy(tempObj); });
                        }
                    }
                }

                // Detached slots fly to sideBetSeats[0].
                if (generateBPSeatId[j] == -1)
                {
                    GameObject tempObj = generateBPBetArea[j];
                    for (var i = 0; i < tempObj.transform.childCount; i++)
                    {
                        LeanTween.move(tempObj.transform.GetChild(i).gameObject, sideBetSeats[0].transform.position, 0.4f).setOnComplete(() => { Destroy(tempObj); });
                    }
                }
            }

            // Waits for the return to finish.
            yield return new WaitForSeconds(0.6f);


            //This is to reset variable
            generateBPSeatId = new int[30];
            // BP state reset.
            generateBPChipNumber = new int[30, 5];
            bpBetList = new int[30];
            bpBetText.text = "0";
        }

        #endregion

        /// <summary>
        ///  立即把全部籌碼Return到玩家座位
        /// </summary>
        public void InstantReturnChip()
        {
            // Clears all five areas in one pass over the 30 slots, with no animation: slot ids and
            // chip counts go to 0 and every live pile is destroyed. Seat totals and base flags are
            // not touched, so the next Check call still adds the old totals unless
            // InstantResetChip has cleared them first.
            for (var j = 0; j < 30; j++)
            {
                generatePlayerSeatId[j] = 0;
                generateBankerSeatId[j] = 0;
                generateTieSeatId[j] = 0;
                generatePPSeatId[j] = 0;
                generateBPSeatId[j] = 0;
                for (var k = 0; k < 5; k++)
                {
                    generatePlayerChipNumber[j, k] = 0;
                    generateBankerChipNumber[j, k] = 0;
                    generateTieChipNumber[j, k] = 0;
                    generatePPChipNumber[j, k] = 0;
                    generateBPChipNumber[j, k] = 0;
                }


                // Destroying a pile also removes its chips and glow, because they are its
                // children.
                if (generatePlayerBetArea[j] != null)
                {
                    Destroy(generatePlayerBetArea[j]);
                }

                if (generateBankerBetArea[j] != null)
                {
                    Destroy(generateBankerBetArea[j]);
                }

                if (generateTieBetArea[j] != null)
                {
                    Destroy(generateTieBetArea[j]);
                }

                if (generatePPBetArea[j] != null)
                {
                    Destroy(generatePPBetArea[j]);
                }

                if (generateBPBetArea[j] != null)
                {
                    Destroy(generateBPBetArea[j]);
                }

                // The labels are set on every pass of the slot loop; the end result is the same as
                // setting them once.
                ppBetText.text = "0";
                bpBetText.text = "0";
                bankerBetText.text = "0";
                playerBetText.text = "0";
                tieBetText.text = "0";
            }
        }

        float RandomFloat()
        {
            // Random.Range with int arguments excludes the maximum, so offsets are whole numbers
            // from -20 to 19, converted to float.
            return Random.Range(-20, 20);
        }

        #region Undo

        /// <summary>
        /// 拉低玩家籌碼
        /// </summary>
        public void UndoPlayerBet(int seatId, int amount, bool isMySelf, bool isTop, int totalBet)
        {
            // isTop 判斷是否有光茨
            // totalBet = for generate
            if (amount == 0 || seatId == -1)
            {
                // Undo for the player area: totalBet is the seat's total after removal and amount
                // is what was removed. Example: total 1500, undo 500, totalBet 1000; the pile is
                // rebuilt as one 1000 chip and one 500 chip flies back to the seat. A zero amount
                // or seat id -1 does nothing.
                return;
            }

            // The stored total drops to totalBet, so the label shows the reduced sum.
            playerBetList[seatId - 1] = totalBet;
            //總和玩家在本局的下注
            var totalO = 0;
            for (var i = 0; i < playerBetList.Length; i++)
            {
                totalO = totalO + playerBetList[i];
            }

            playerBetText.text = totalO.ToString();
            // Only the removed amount flies back.
            int[] chipArray = CheckChipAmount(amount);
            var startMovePos = Vector3.zero;
            var endMovePos = Vector3.zero;
            //find endMovePos
            if (seatId <= mainBetSeats.Length)
            {
                // The seat's world position is converted into playerBetArea's local space, because
                // ChipMove tweens local positions of chips parented to that area.
                endMovePos = playerBetArea.transform.InverseTransformPoint(mainBetSeats[seatId - 1].transform.position);
            }
            else
            {
                // Side seat target, again offset by 8.
                endMovePos = playerBetArea.transform.InverseTransformPoint(sideBetSeats[seatId - 8].transform.position);
            }

            var area = playerBetArea;
            // Only slots owned by this seat are touched.
            for (var j = 0; j < 30; j++)
            {
                if (generatePlayerSeatId[j] == seatId)
                {
                    // Start is the pile's world position, which ChipMove assigns as world
                    // position; with no matching slot it stays Vector3.zero.
                    startMovePos = generatePlayerBetArea[j].transform.position;
                    //clear old chip
                    foreach (Transform child in generatePlayerBetArea[j].transform)
                    {
                        Destroy(child.gameObject);
                    }

                    // At a total of 0 the pile stays empty but the slot keeps its seat id, so a
                    // later bet by the seat refills this same pile.
                    if (totalBet != 0)
                    {
                        if (isTop)
                        {
                            //glowing
                            var newObjG = Instantiate(glowingObj);
                            newObjG.SetActive(true);
                            newObjG.transform.SetParent(generatePlayerBetArea[j].transform);
                            newObjG.transform.localScale = Vector3.one;
                            newObjG.transform.localPosition = generatePlayerBetArea[j].transform.position;
                        }

                        // Rebuilds the remaining pile from totalBet.
                        var chipType = CheckChipAmount(totalBet);
                        for (var t = 0; t < chipType.Length; t++)
                        {
                            for (var z = 0; z < chipType[t]; z++)
                            {
                                var temLocalPos = new Vector3(RandomFloat(), RandomFloat(), 0);
                                var tempObj = Instantiate(ReturnChipSprite(t, isMySelf));
                                tempObj.SetActive(true);
                                tempObj.transform.SetParent(generatePlayerBetArea[j].transform);
                                tempObj.transform.localScale = Vector3.one;
                                tempObj.name = chipsSpriteGO[t].name;
                                tempObj.transform.localPosition = temLocalPos;
                            }
                        }
                    }
                }
            }

            // Flies the removed chips from the pile back to the seat.
            ChipMove(startMovePos, endMovePos, chipArray, area, isMySelf);
        }

        /// <summary>
        /// 拉低庄家籌碼
        /// </summary>
        public void UndoBankerBet(int seatId, int amount, bool isMySelf, bool isTop, int totalBet)
        {
            // isTop 判斷是否有光茨
            // totalBet = for generate
            if (amount == 0 || seatId == -1)
            {
                // Banker undo: same flow as UndoPlayerBet on the banker arrays, area and label.
                return;
            }

            // The reduced total replaces the seat's banker entry.
            bankerBetList[seatId - 1] = totalBet;
            //總和玩家在本局的下注
            var totalO = 0;
            for (var i = 0; i < bankerBetList.Length; i++)
            {
                totalO = totalO + bankerBetList[i];
            }

            bankerBetText.text = totalO.ToString();
            // Split of the removed amount, used for the flight only.
            int[] chipArray = CheckChipAmount(amount);
            var startMovePos = Vector3.zero;
            var endMovePos = Vector3.zero;
            //find endMovePos
            if (seatId <= mainBetSeats.Length)
            {
                // Seat position converted into bankerBetArea space as the flight end.
                endMovePos = bankerBetArea.transform.InverseTransformPoint(mainBetSeats[seatId - 1].transform.position);
            }
            else
            {
                endMovePos = bankerBetArea.transform.InverseTransformPoint(sideBetSeats[seatId - 8].transform.position);
            }

            var area = bankerBetArea;
            for (var j = 0; j < 30; j++)
            {
                // Finds the seat's banker pile and empties it.
                if (generateBankerSeatId[j] == seatId)
                {
                    // The flight starts at the pile's world position.
                    startMovePos = generateBankerBetArea[j].transform.position;
                    //clear old chip
                    foreach (Transform child in generateBankerBetArea[j].transform)
                    {
                        Destroy(child.gameObject);
                    }

                    // A total of 0 leaves the pile empty while the slot stays assigned.
                    if (totalBet != 0)
                    {
                        if (isTop)
                        {
                            //glowing
                            var newObjG = Instantiate(glowingObj);
                            newObjG.SetActive(true);
                            newObjG.transform.SetParent(generateBankerBetArea[j].transform);
                            newObjG.transform.localScale = Vector3.one;
                            newObjG.transform.localPosition = generateBankerBetArea[j].transform.position;
                        }

                        // Remaining chips are rebuilt from totalBet.
                        var chipType = CheckChipAmount(totalBet);
                        for (var t = 0; t < chipType.Length; t++)
                        {
                            for (var z = 0; z < chipType[t]; z++)
                            {
                                var temLocalPos = new Vector3(RandomFloat(), RandomFloat(), 0);
                                var tempObj = Instantiate(ReturnChipSprite(t, isMySelf));
                                tempObj.SetActive(true);
                                tempObj.transform.SetParent(generateBankerBetArea[j].transform);
                                tempObj.transform.localScale = Vector3.one;
                                tempObj.name = chipsSpriteGO[t].name;
                                tempObj.transform.localPosition = temLocalPos;
                            }
                        }
                    }
                }
            }

            // Removed chips fly back to the seat.
            ChipMove(startMovePos, endMovePos, chipArray, area, isMySelf);
        }

        /// <summary>
        /// 拉低和局籌碼
        /// </summary>
        public void UndoTieBet(int seatId, int amount, bool isMySelf, bool isTop, int totalBet)
        {
            // isTop 判斷是否有光茨
            // totalBet = for generate
            if (amount == 0 || seatId == -1)
            {
                // Tie undo, following UndoPlayerBet on the tie arrays.
                return;
            }

            // Stores the reduced tie total.
            tieBetList[seatId - 1] = totalBet;
            //總和玩家在本局的下注
            var totalO = 0;
            for (var i = 0; i < tieBetList.Length; i++)
            {
                totalO = totalO + tieBetList[i];
            }

            tieBetText.text = totalO.ToString();
            // Removed amount for the flight.
            int[] chipArray = CheckChipAmount(amount);
            var startMovePos = Vector3.zero;
            var endMovePos = Vector3.zero;
            //find endMovePos
            if (seatId <= mainBetSeats.Length)
            {
                // Seat position in tieBetArea space.
                endMovePos = tieBetArea.transform.InverseTransformPoint(mainBetSeats[seatId - 1].transform.position);
            }
            else
            {
                endMovePos = tieBetArea.transform.InverseTransformPoint(sideBetSeats[seatId - 8].transform.position);
            }

            var area = tieBetArea;
            for (var j = 0; j < 30; j++)
            {
                // Matching tie pile is cleared.
                if (generateTieSeatId[j] == seatId)
                {
                    // Flight start at the pile.
                    startMovePos = generateTieBetArea[j].transform.position;
                    //clear old chip
                    foreach (Transform child in generateTieBetArea[j].transform)
                    {
                        Destroy(child.gameObject);
                    }

                    // An empty total leaves no chips or glow.
                    if (totalBet != 0)
                    {
                        if (isTop)
                        {
                            //glowing
                            var newObjG = Instantiate(glowingObj);
                            newObjG.SetActive(true);
                            newObjG.transform.SetParent(generateTieBetArea[j].transform);
                            newObjG.transform.localScale = Vector3.one;
                            newObjG.transform.localPosition = generateTieBetArea[j].transform.position;
                        }

                        // Remaining tie chips rebuilt from totalBet.
                        var chipType = CheckChipAmount(totalBet);
                        for (var t = 0; t < chipType.Length; t++)
                        {
                            for (var z = 0; z < chipType[t]; z++)
                            {
                                var temLocalPos = new Vector3(RandomFloat(), RandomFloat(), 0);
                                var tempObj = Instantiate(ReturnChipSprite(t, isMySelf));
                                tempObj.SetActive(true);
                                tempObj.transform.SetParent(generateTieBetArea[j].transform);
                                tempObj.transform.localScale = Vector3.one;
                                tempObj.name = chipsSpriteGO[t].name;
                                tempObj.transform.localPosition = temLocalPos;
                            }
                        }
                    }
                }
            }

            // Removed chips return to the seat.
            ChipMove(startMovePos, endMovePos, chipArray, area, isMySelf);
        }

        /// <summary>
        /// 拉低玩家對子籌碼
        /// </summary>
        public void UndoPlayerPairBet(int seatId, int amount, bool isMySelf, bool isTop, int totalBet)
        {
            // isTop 判斷是否有光茨
            // totalBet = for generate
            if (amount == 0 || seatId == -1)
            {
                // PP undo, following UndoPlayerBet on the PP arrays.
                return;
            }

            // Stores the reduced PP total.
            ppBetList[seatId - 1] = totalBet;
            //總和玩家在本局的下注
            var totalO = 0;
            for (var i = 0; i < ppBetList.Length; i++)
            {
                totalO = totalO + ppBetList[i];
            }

            ppBetText.text = totalO.ToString();
            // Removed amount for the flight.
            int[] chipArray = CheckChipAmount(amount);
            var startMovePos = Vector3.zero;
            var endMovePos = Vector3.zero;
            //find endMovePos
            if (seatId <= mainBetSeats.Length)
            {
                // Seat position converted into pPArea space.
                endMovePos = pPArea.transform.InverseTransformPoint(mainBetSeats[seatId - 1].transform.position);
            }
            else
            {
                endMovePos = pPArea.transform.InverseTransformPoint(sideBetSeats[seatId - 8].transform.position);
            }

            var area = pPArea;
            for (var j = 0; j < 30; j++)
            {
                // Matching PP pile is cleared.
                if (generatePPSeatId[j] == seatId)
                {
                    // Flight start at the pile.
                    startMovePos = generatePPBetArea[j].transform.position;
                    //clear old chip
                    foreach (Transform child in generatePPBetArea[j].transform)
                    {
                        Destroy(child.gameObject);
                    }

                    // A zero total leaves the pile empty but assigned.
                    if (totalBet != 0)
                    {
                        if (isTop)
                        {
                            //glowing
                            var newObjG = Instantiate(glowingObj);
                            newObjG.SetActive(true);
                            newObjG.transform.SetParent(generatePPBetArea[j].transform);
                            newObjG.transform.localScale = Vector3.one;
                            newObjG.transform.localPosition = generatePPBetArea[j].transform.position;
                        }

                        // Remaining PP chips rebuilt from totalBet.
                        var chipType = CheckChipAmount(totalBet);
                        for (var t = 0; t < chipType.Length; t++)
                        {
                            for (var z = 0; z < chipType[t]; z++)
                            {
                                var temLocalPos = new Vector3(RandomFloat(), RandomFloat(), 0);
                                var tempObj = Instantiate(ReturnChipSprite(t, isMySelf));
                                tempObj.SetActive(true);
                                tempObj.transform.SetParent(generatePPBetArea[j].transform);
                                tempObj.transform.localScale = Vector3.one;
                                tempObj.name = chipsSpriteGO[t].name;
                                tempObj.transform.localPosition = temLocalPos;
                            }
                        }
                    }
                }
            }

            // Removed chips return to the seat.
            ChipMove(startMovePos, endMovePos, chipArray, area, isMySelf);
        }

        /// <summary>
        /// 拉低庄家對子籌碼
        /// </summary>
        public void UndoBankerPairBet(int seatId, int amount, bool isMySelf, bool isTop, int totalBet)
        {
            // isTop 判斷是否有光茨
            // totalBet = for generate
            if (amount == 0 || seatId == -1)
            {
                // BP undo, following UndoPlayerBet on the BP arrays.
                return;
            }

            // Stores the reduced BP total.
            bpBetList[seatId - 1] = totalBet;
            //總和玩家在本局的下注
            var totalO = 0;
            for (var i = 0; i < bpBetList.Length; i++)
            {
                totalO = totalO + bpBetList[i];
            }

            bpBetText.text = totalO.ToString();
            // Removed amount for the flight.
            int[] chipArray = CheckChipAmount(amount);
            var startMovePos = Vector3.zero;
            var endMovePos = Vector3.zero;
            //find endMovePos
            if (seatId <= mainBetSeats.Length)
            {
                // Seat position converted into bPArea space.
                endMovePos = bPArea.transform.InverseTransformPoint(mainBetSeats[seatId - 1].transform.position);
            }
            else
            {
                endMovePos = bPArea.transform.InverseTransformPoint(sideBetSeats[seatId - 8].transform.position);
            }

            var area = bPArea;
            for (var j = 0; j < 30; j++)
            {
                // Matching BP pile is cleared.
                if (generateBPSeatId[j] == seatId)
                {
                    // Flight start at the pile.
                    startMovePos = generateBPBetArea[j].transform.position;
                    //clear old chip
                    foreach (Transform child in generateBPBetArea[j].transform)
                    {
                        Destroy(child.gameObject);
                    }

                    // A zero total leaves the pile empty but assigned.
                    if (totalBet != 0)
                    {
                        if (isTop)
                        {
                            //glowing
                            var newObjG = Instantiate(glowingObj);
                            newObjG.SetActive(true);
                            newObjG.transform.SetParent(generateBPBetArea[j].transform);
                            newObjG.transform.localScale = Vector3.one;
                            newObjG.transform.localPosition = generateBPBetArea[j].transform.position;
                        }

                        // Remaining BP chips rebuilt from totalBet.
                        var chipType = CheckChipAmount(totalBet);
                        for (var t = 0; t < chipType.Length; t++)
                        {
                            for (var z = 0; z < chipType[t]; z++)
                            {
                                var temLocalPos = new Vector3(RandomFloat(), RandomFloat(), 0);
                                var tempObj = Instantiate(ReturnChipSprite(t, isMySelf));
                                tempObj.SetActive(true);
                                tempObj.transform.SetParent(generateBPBetArea[j].transform);
                                tempObj.transform.localScale = Vector3.one;
                                tempObj.name = chipsSpriteGO[t].name;
                                tempObj.transform.localPosition = temLocalPos;
                            }
                        }
                    }
                }
            }

            // Removed chips return to the seat.
            ChipMove(startMovePos, endMovePos, chipArray, area, isMySelf);
        }

        #endregion

        #region function

        /// <summary>
        /// generate method
        /// </summary>
        int[] CheckChipAmount(int amount)
        {
            // Splits amount into chip counts by denomination, largest first; index 0 is 100, 1 is
            // 500, 2 is 1000, 3 is 5000, 4 is 10000, and index 5 is never set, so it stays 0.
            var chipList = new[] { 0, 0, 0, 0, 0, 0 };
            chipList[4] = amount / 10000;
            var tempAmount = amount % 10000;
            chipList[3] = tempAmount / 5000;
            // Taking amount % 5000 gives the same remainder as continuing from tempAmount, because
            // each smaller denomination divides the larger ones. Example: 27650 gives 2 × 10000, 1
            // × 5000, 2 × 1000, 1 × 500 and 1 × 100, that is {1, 1, 2, 1, 2, 0}.
            tempAmount = amount % 5000;
            chipList[2] = tempAmount / 1000;
            tempAmount = amount % 1000;
            chipList[1] = tempAmount / 500;
            tempAmount = amount % 500;
            // Any remainder below 100 gets no chip, so a bet under 100 changes the label but shows
            // and flies no chips.
            chipList[0] = tempAmount / 100;
            return chipList;
        }

        GameObject ReturnChipSprite(int type, bool isMySelf)
        {
            // type is a CheckChipAmount index; own chips use chipsSpriteGO, all others
            // playerChipsSpriteGO.
            if (isMySelf)
            {
                return chipsSpriteGO[type];
            }

            return playerChipsSpriteGO[type];
        }

        /// <summary>
        /// Hard reset of every area: stops all LeanTween tweens, destroys every pile, replaces
        /// every tracking array, including base flags and seat totals, with empty ones, and then
        /// calls InstantReturnChip.
        /// </summary>
        public void InstantResetChip()
        {
            // Stops the running tweens before the piles they move are destroyed.
            LeanTween.cancelAll();
            //return old chip
            for (var j = 0; j < 30; j++)
            {
                // Destroying each pile object removes its chips and glow with it.
                if (generatePlayerBetArea[j] != null)
                {
                    Destroy(generatePlayerBetArea[j]);
                }
            }

            for (var j = 0; j < 30; j++)
            {
                if (generateBankerBetArea[j] != null)
                {
                    Destroy(generateBankerBetArea[j]);
                }
            }

            for (var j = 0; j < 30; j++)
            {
                if (generateTieBetArea[j] != null)
                {
                    Destroy(generateTieBetArea[j]);
                }
            }

            for (var j = 0; j < 30; j++)
            {
                if (generateBPBetArea[j] != null)
                {
                    Destroy(generateBPBetArea[j]);
                }
            }

            for (var j = 0; j < 30; j++)
            {
                if (generatePPBetArea[j] != null)
                {
                    Destroy(generatePPBetArea[j]);
                }
            }

            // Fresh arrays free every base position and slot and zero every seat total, so the
            // next bets start from position 0 on each area.
            generateBankerBase = new bool[15];
            generateBankerBetArea = new GameObject[30];
            generateBankerSeatId = new int[30];
            generateBankerChipNumber = new int[30, 5];
            generatePlayerBase = new bool[15];
            generatePlayerBetArea = new GameObject[30];
            generatePlayerSeatId = new int[30];
            generatePlayerChipNumber = new int[30, 5];
            generateTieBase = new bool[15];
            generateTieBetArea = new GameObject[30];
            generateTieSeatId = new int[30];
            generateTieChipNumber = new int[30, 5];
            generatePPBase = new bool[13];
            generatePPBetArea = new GameObject[30];
            generatePPSeatId = new int[30];
            generatePPChipNumber = new int[30, 5];
            generateBPBase = new bool[13];
            generateBPBetArea = new GameObject[30];
            generateBPSeatId = new int[30];
            generateBPChipNumber = new int[30, 5];
            playerBetList = new int[30];
            bankerBetList = new int[30];
            tieBetList = new int[30];
            ppBetList = new int[30];
            bpBetList = new int[30];
            // The arrays are already empty here, so this call only resets the five labels to "0".
            InstantReturnChip();
        }

        /// <summary>
        /// Detaches every slot that seatId owns in all five areas by setting its id to -1. Check
        /// and Undo calls for that seat then no longer find those piles, so its next bet takes a
        /// new slot and base position. Win and return send -1 piles to sideBetSeats[0], and lose
        /// frees them like any other slot.
        /// </summary>
        public void SwitchSeatBet(int seatId)
        {
            for (var j = 0; j < 30; j++)
            {
                // Each area is checked in the same pass, so a seat holding bets on several areas
                // is detached from all of them.
                if (generateBPSeatId[j] == seatId)
                {
                    generateBPSeatId[j] = -1;
                }

                if (generatePPSeatId[j] == seatId)
                {
                    generatePPSeatId[j] = -1;
                }

                if (generateBankerSeatId[j] == seatId)
                {
                    generateBankerSeatId[j] = -1;
                }

                if (generatePlayerSeatId[j] == seatId)
                {
                    generatePlayerSeatId[j] = -1;
                }

                if (generateTieSeatId[j] == seatId)
                {
                    generateTieSeatId[j] = -1;
                }
            }
        }

        #endregion
    }
}
