/*
 * Copies green key wild frames from one reel set onto every other reel set once all wild
 * presenters have reported. Each presenter calls CaptureGeneratedFrameList2. When the count
 * reaches the presenter total, the not-yet-animated green key frames go into crossFrameList, and
 * each one flies a new frame to the same cell on the other reel sets, then swaps that cell to the
 * green key id. Shared flags order the work: moveComplete releases the swaps, swapComplete
 * releases the cleanup, and onComplete tells callers polling GetOnComplete that the round has
 * ended.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Utils;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Room7400
{
    /// <summary>
    /// Inspector pairing of a symbol id with the prefab spawned for it; GetGreenPrefab searches
    /// these for the green key id.
    /// </summary>
    [System.Serializable]
    public class Room7400WildProperty
    {
        [SerializeField]
        private int symbolID;

        [SerializeField]
        private GameObject symbolPrefab;

        public int GetSymbolId()
        {
            return symbolID;
        }

        public GameObject GetPrefab()
        {
            return symbolPrefab;
        }
    }

    /// <summary>
    /// Pairs a symbol id with a reel cell (x, y), storing both constructor arguments as given.
    /// </summary>
    [System.Serializable]
    public class PendingFrames
    {
        public int symbolID;
        public Vector2Int frameIndex;

        public PendingFrames(int symbolId, Vector2Int indexPos)
        {
            symbolID = symbolId;
            frameIndex = indexPos;
        }
    }

    /// <summary>
    /// Record of a frame spawned on a presenter at a reel cell. SetupCrossFrameList reads symbolID
    /// and frameAnimated from it to decide which frames to copy across reel sets.
    /// </summary>
    [System.Serializable]
    public class GeneratedFrames
    {
        public int symbolID;
        public Vector2Int frameIndex;
        public GameObject framePrefab;
        public bool frameAnimated;
        public bool selfDestory;

        public GeneratedFrames(GameObject go, Vector2Int indexPos, int id, bool animated, bool self_destory)
        {
            framePrefab = go;
            frameIndex = indexPos;
            symbolID = id;
            frameAnimated = animated;
            selfDestory = self_destory;
        }

        /// <summary>
        /// Needs a GenericUnityEventTriggerHandler on framePrefab and passes the key on to it.
        /// </summary>
        public void TriggerPrefabEvent(string eventKey)
        {
            framePrefab.GetComponent<GenericUnityEventTriggerHandler>().TriggerEventWithKey(eventKey);
        }
    }

    /// <summary>
    /// A green key frame found on reelSet at frameIndex that still has to be copied to every other
    /// reel set.
    /// </summary>
    [System.Serializable]
    public class CrossFrame
    {
        public int symbolID;
        public int reelSet;
        public Vector2Int frameIndex;
    }

    public class Room7400WildManager : MonoBehaviour
    {
        #region Variable Declaration
        /// <summary>
        /// Symbol id treated as the green key wild: frames with this id are copied across, and
        /// swapped cells receive it.
        /// </summary>
        [Header("Presentation Settings")]
        [SerializeField]
        private int GreenKeyID = 8031;
        /// <summary>
        /// One presenter per reel set. The array index is the reel-set number used in
        /// CrossFrame.reelSet and as the dictionary key.
        /// </summary>
        [SerializeField]
        private Room7400WildPresenter[] wildPresenters;

        /// <summary>
        /// Seconds a copied frame takes to fly to its destination.
        /// </summary>
        [SerializeField]
        private float moveDuration = 1f;

        /// <summary>
        /// Scale the frame grows toward in ChangeObjectScale; scaleFactor_Small then multiplies the
        /// reached scale to give the starting point of the shrink.
        /// </summary>
        [SerializeField]
        private float scaleFactor_Big = 1.4f;
        [SerializeField]
        private float scaleFactor_Small = 1.5f;
        #endregion

        /// <summary>
        /// Reads skip from the first presenter only, so the array must not be empty.
        /// </summary>
        public bool GetIsSkip()
        {
            return wildPresenters[0].GetIsSkip();
        }

        /// <summary>
        /// Frames to copy in the current round; filled by SetupCrossFrameList and emptied in
        /// onWaitMoveComplete.
        /// </summary>
        private List<CrossFrame> crossFrameList = new List<CrossFrame>();
        /// <summary>
        /// Maps each presenter index to that presenter's generated frame list; rebuilt each round
        /// and cleared at its end.
        /// </summary>
        private Dictionary<int, List<GeneratedFrames>> involvedPresenterListDictionary = new Dictionary<int, List<GeneratedFrames>>();

        /// <summary>
        /// Counts CaptureGeneratedFrameList2 calls in this round. Work starts when it equals
        /// wildPresenters.Length, and it goes back to 0 at the end.
        /// </summary>
        private int involedPresenter;
        /// <summary>
        /// Stops a second start while a round is still running.
        /// </summary>
        private bool doingPreparation;

        #region Function

        public bool GetOnComplete()
        {
            return onComplete;
        }

        /// <summary>
        /// One flag covers all flights, so the first frame to land releases every waiting
        /// SwapToWildKeySymbol.
        /// </summary>
        private bool moveComplete;
        /// <summary>
        /// Set by the first swap to finish, or straight away when there is nothing to copy;
        /// onWaitMoveComplete waits on it.
        /// </summary>
        private bool swapComplete;
        private bool onComplete;
        private int currentZPos;
        /// <summary>
        /// Z values handed out so far. Each new request lands one step further from -11, until
        /// ClearListOfZPosition empties the list.
        /// </summary>
        private List<int> listOfZPosition = new List<int>();
        /// <summary>
        /// Adds each presenter's list under its index. The first index already present ends the
        /// whole loop, so later presenters are not added either.
        /// </summary>
        private void SetupManagerDictonary()
        {
            for (int i = 0; i < wildPresenters.Length; i++)
            {
                if (involvedPresenterListDictionary.ContainsKey(i))
                {
                    return;
                }

                involvedPresenterListDictionary.Add(i, wildPresenters[i].GetGeneratedFrameList());
            }
        }

        public int GetZPositionForTheFrame()
        {
            return CalculateZPositionToTheTarget();
        }

        /// <summary>
        /// Each call marks one presenter ready and clears onComplete. Only the call that brings the
        /// count to the presenter total runs the round (for example, the third call of three).
        /// Earlier calls, and any call made during a round, return at once.
        /// </summary>
        public void CaptureGeneratedFrameList2()
        {
            onComplete = false;
            involedPresenter++;

            if (involedPresenter != wildPresenters.Length || doingPreparation)
            {
                return;
            }

            doingPreparation = true;

            SetupManagerDictonary();

            SetupCrossFrameList();

            if (crossFrameList.Count > 0)
            {
                ExecuteSubPresentation();
            }
            else
            {
                // No flights start, so the cleanup coroutine must not wait for a swap.
                swapComplete = true;
            }

            StartCoroutine(onWaitMoveComplete());
        }

        private void ExecuteSubPresentation()
        {
            // Each cross frame is sent to every reel set except its own; with three presenters, a
            // frame on reel set 1 is prepared for sets 0 and 2.
            for (int i = 0; i < crossFrameList.Count; i++)
            {
                CrossFrame targetFrame = crossFrameList[i];

                for (int k = 0; k < wildPresenters.Length; k++)
                {
                    if (targetFrame.reelSet != k)
                    {
                        ExecutePresentationPreparation(targetFrame, k);
                    }
                }
            }
        }

        /// <summary>
        /// The destination is the same cell on the target reel set. The flight starts only if a
        /// frame was spawned, but the swap coroutine starts either way and waits for moveComplete.
        /// </summary>
        private void ExecutePresentationPreparation(CrossFrame targetFrame, int targetPresenterIndex)
        {

            Vector2Int symbolLocationIndex = targetFrame.frameIndex;
            Vector3 desPos = wildPresenters[targetPresenterIndex].GetForegroundSymbolPosition(symbolLocationIndex.x, symbolLocationIndex.y);
            GameObject prefab = GenerateMotionFrame(targetFrame, targetPresenterIndex);

            if (prefab != null)
            {
                StartCoroutine(ExecuteFlyFrame(prefab, desPos));
            }


            StartCoroutine(SwapToWildKeySymbol(targetFrame, targetPresenterIndex));
        }

        /// <summary>
        /// Tweens the frame for moveDuration while adding up frame time; a skip kills the tween and
        /// places the frame at the destination. Afterwards the scale returns to one, the frame
        /// takes a fresh Z from the shared sequence, and moveComplete is raised.
        /// </summary>
        private IEnumerator ExecuteFlyFrame(GameObject targetFrameGO, Vector3 destinationPos)
        {

            LeanTweenMotionHelper tweenHelper = targetFrameGO.GetComponent<LeanTweenMotionHelper>();

            tweenHelper.SetDuration(moveDuration);

            tweenHelper.TweenMoveWorldPos(destinationPos);

            targetFrameGO.GetComponent<GenericUnityEventTriggerHandler>().TriggerEventWithKey("OnMoving");

            StartCoroutine(ChangeObjectScale(targetFrameGO));

            float timeElapsed = 0;
            while (timeElapsed < moveDuration)
            {
                if (GetIsSkip())
                {
                    tweenHelper.KillTween();
                    targetFrameGO.transform.position = destinationPos;
                    break;
                }

                timeElapsed += Time.deltaTime;
                yield return null;
            }


            targetFrameGO.GetComponent<GenericUnityEventTriggerHandler>().TriggerEventWithKey("StopMoving");

            targetFrameGO.transform.localScale = Vector3.one;

            // This is the second Z request for the same frame, so each flight uses two entries in
            // listOfZPosition.
            targetFrameGO.transform.LeanSetLocalPosZ(GetZPositionForTheFrame());

            moveComplete = true;

        }

        /// <summary>
        /// Runs once per round, after the first swap finishes. It clears the cross list, has each
        /// presenter repair big symbols, empties the dictionary, raises onComplete, and resets the
        /// flags and counter for the next round.
        /// </summary>
        private IEnumerator onWaitMoveComplete()
        {
            yield return new WaitUntil(() => swapComplete);

            RemoveAllFromCrossList();

            RepairBigSymbol();

            involvedPresenterListDictionary.Clear();

            onComplete = true;

            doingPreparation = false;

            moveComplete = false;

            swapComplete = false;

            involedPresenter = 0;

        }

        /// <summary>
        /// Spawns the target reel set's green prefab at the source cell's position, parents it
        /// under the target presenter's framePool, and records it in the target presenter's
        /// generated list.
        /// </summary>
        private GameObject GenerateMotionFrame(CrossFrame targetFrame, int targetPresenterIndex)
        {

            Vector2Int symbolLocationIndex = targetFrame.frameIndex;
            Vector3 startPos = wildPresenters[targetFrame.reelSet].GetForegroundSymbolPosition(symbolLocationIndex.x, symbolLocationIndex.y);

            var prefab = Instantiate(GetGreenPrefab(targetPresenterIndex), startPos, Quaternion.identity);
            prefab.transform.SetParent(wildPresenters[targetPresenterIndex].framePool.transform);

            prefab.transform.LeanSetLocalPosZ(GetZPositionForTheFrame());

            prefab.transform.localScale = Vector3.one;

            bool animated = false;

            if (wildPresenters[targetPresenterIndex].IsTheTargetBeenGenerated(symbolLocationIndex))
            {
                animated = true;
            }

            // The fourth argument fills frameAnimated and the fifth fills selfDestory. The record
            // is therefore stored as not animated, with selfDestory true when the target presenter
            // already had a frame generated at that cell.
            wildPresenters[targetPresenterIndex].GetGeneratedFrameList().Add(new GeneratedFrames(prefab, symbolLocationIndex, GreenKeyID, false, animated));

            return prefab;
        }

        /// <summary>
        /// Returns the first prefab on that reel set whose symbol id is GreenKeyID, or null if none
        /// matches.
        /// </summary>
        private GameObject GetGreenPrefab(int reelSet)
        {
            for (int i = 0; i < wildPresenters[reelSet].GetWildProperty().Length; i++)
            {
                Room7400WildProperty wildProperty = wildPresenters[reelSet].GetWildProperty()[i];
                if (wildProperty.GetSymbolId() == GreenKeyID)
                {
                    return wildProperty.GetPrefab();
                }
            }

            return null;
        }

        /// <summary>
        /// timeToLerp is moveDuration times 0, which is 0, so the grow loop body does not run. The
        /// shrink target is the current scale times scaleFactor_Small; with the defaults, a scale
        /// of one becomes 1.5 on each axis. Inside the loop, elapsed seconds are used directly as
        /// the Lerp factor, which Vector3.Lerp clamps to 1.
        /// </summary>
        private IEnumerator ChangeObjectScale(GameObject targetFrameGo)
        {
            float timeElapsed = 0;
            float timeToLerp = moveDuration * 0f;

            Vector3 scaleForm = targetFrameGo.transform.localScale;
            Vector3 scaleTo = new Vector3(scaleFactor_Big, scaleFactor_Big, scaleFactor_Big);

            while (timeElapsed < timeToLerp)
            {
                if (GetIsSkip())
                {
                    targetFrameGo.transform.localScale = Vector3.one;
                    yield break;
                }

                timeElapsed += Time.deltaTime;

                targetFrameGo.transform.localScale = Vector3.Lerp(scaleForm, scaleTo, timeElapsed);
                yield return null;
            }

            Vector3 sizeValueTo = targetFrameGo.transform.localScale * scaleFactor_Small;

            StartCoroutine(MakeObjectDisappear(targetFrameGo, sizeValueTo));

        }

        /// <summary>
        /// Same pattern with a zero duration: the loop exits at once and the scale stays as it was.
        /// </summary>
        private IEnumerator MakeObjectDisappear(GameObject targetFrameGo, Vector3 targetScale)
        {
            float timeElapsed = 0;
            float timeToLerp = moveDuration * 0f;

            while (timeElapsed < timeToLerp)
            {
                if (GetIsSkip())
                {
                    targetFrameGo.transform.localScale = Vector3.one;
                    yield break;
                }

                timeElapsed += Time.deltaTime;


                targetFrameGo.transform.localScale = Vector3.Lerp(targetScale, Vector3.zero, timeElapsed);
                yield return null;
            }
        }



        /// <summary>
        /// Waits for moveComplete, then searches the source reel set's symbols for the cross
        /// frame's cell and puts GreenKeyID at that cell on the target reel set. LocationIndex is
        /// compared as a Vector2 and cast back to int for the replacement.
        /// </summary>
        private IEnumerator SwapToWildKeySymbol(CrossFrame targetCrossFrame, int reelSet)
        {
            yield return new WaitUntil(() => moveComplete);

            List<ReelObjectSymbol> reelSymbolObj = new List<ReelObjectSymbol>();

            reelSymbolObj = wildPresenters[targetCrossFrame.reelSet].GetReelController().GetSymbolObjects();

            for (int i = 0; i < reelSymbolObj.Count; i++)
            {
                Vector2 locIndex = reelSymbolObj[i].LocationIndex;

                if (locIndex == targetCrossFrame.frameIndex)
                {
                    wildPresenters[reelSet].GetReelController().ReplaceForegroundSymbol(GreenKeyID, (int)locIndex.x, (int)locIndex.y);
                }
            }

            swapComplete = true;
        }

        /// <summary>
        /// Returns -11 for the first request, then -11 minus the number of stored entries; with two
        /// entries stored, the next value is -13. Each call appends its result to the list.
        /// </summary>
        private int CalculateZPositionToTheTarget() //-11 ->-12
        {
            currentZPos = -11;

            if (listOfZPosition.Count <= 0)
            {
                listOfZPosition.Add(currentZPos);
                return currentZPos;
            }

            for (int i = 0; i < listOfZPosition.Count; i++)
            {
                currentZPos--;
            }

            listOfZPosition.Add(currentZPos);

            return currentZPos;
        }

        public void ClearListOfZPosition()
        {
            if (listOfZPosition.Count <= 0)
            {
                return;
            }

            listOfZPosition.Clear();
        }

        /// <summary>
        /// Takes green key frames that are not marked animated and are not already listed for the
        /// same reel set and cell.
        /// </summary>
        private void SetupCrossFrameList()
        {
            foreach (KeyValuePair<int, List<GeneratedFrames>> generatedPendingFrames in involvedPresenterListDictionary)
            {
                int reelSetIndex = generatedPendingFrames.Key;
                for (int i = 0; i < generatedPendingFrames.Value.Count; i++)
                {

                    GeneratedFrames generatedFrame = generatedPendingFrames.Value[i];

                    if (generatedFrame.symbolID == GreenKeyID)
                    {
                        if (!IsInCrossList(generatedFrame.frameIndex, reelSetIndex))
                        {
                            if (!generatedFrame.frameAnimated)
                            {
                                crossFrameList.Add(SetupCrossFrameProperty(reelSetIndex, generatedFrame));
                            }
                        }
                    }

                }
            }
        }

        private CrossFrame SetupCrossFrameProperty(int targetReelSet, GeneratedFrames targetFrame)
        {
            CrossFrame crossFrame = new CrossFrame()
            {
                reelSet = targetReelSet,
                symbolID = targetFrame.symbolID,
                frameIndex = targetFrame.frameIndex
            };

            return crossFrame;
        }

        /// <summary>
        /// Matches on both cell and reel set, so the same cell on two reel sets gives two entries.
        /// </summary>
        private bool IsInCrossList(Vector2Int locIndex, int reelSet)
        {
            for (int i = 0; i < crossFrameList.Count; i++)
            {
                CrossFrame crord = crossFrameList[i];
                if (crord.frameIndex == locIndex && crord.reelSet == reelSet)
                {
                    return true;
                }
            }
            return false;
        }

        private void RemoveAllFromCrossList()
        {
            if (crossFrameList.Count <= 0)
            {
                return;
            }
            crossFrameList.Clear();

            crossFrameList = new List<CrossFrame>();
        }

        /// <summary>
        /// Passes the repair on to each presenter in turn.
        /// </summary>
        private void RepairBigSymbol()
        {
            for (int i = 0; i < wildPresenters.Length; i++)
            {
                wildPresenters[i].RepairBigSymbol();
            }
        }
        #endregion
    }
}
