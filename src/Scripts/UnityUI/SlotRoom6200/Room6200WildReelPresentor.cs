/*
 * Runs a set of growing wild objects, one per attach point, that supply extra wilds to the reels.
 * PrePresentExtraWild works out which ids still need a matured object, picks extra discard ids and
 * forces matching objects to full growth. PresentExtraWild then starts a coroutine that, after any
 * external hold, detaches each matured object and replaces it with a fresh random one. The
 * detached objects fly to reel destinations or discard points, and the Spinning state is reported
 * complete when the last flight ends. OutsiderTriggerGrowth grows a single object through a flying
 * transition. attachPointOccupiedTracker is the shared map from attach point to current object
 * that every step reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.Utils;
using ValbeTia.Utils.UI;
using Random = UnityEngine.Random;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom6200
{
    public class Room6200WildReelPresentor : ExtraWildReelPresentor
    {
        [SerializeField] private Room6200WildObject wildObjectSample;
        [SerializeField] private ObjectSpriteReference[] objectSpriteReferences;
        [SerializeField] private Transform[] objectAttachPoints;
        [SerializeField] private float detachInterval;
        [SerializeField] private float preDetachDuration;
        [SerializeField] private int minDiscardObjectsCount;
        [SerializeField] private int maxDiscardObjectsCount;
        [SerializeField] private Transform[] discardPoints;
        [SerializeField] private bool holdForExternalEvent;
        [SerializeField] private GameObject outsiderGrowthTransitionPrefab;

        /// <summary>
        /// Maps every attach point to the object on it. Reset fills every key, and DetachObject
        /// refills a cleared slot at once, so other methods read the values without null checks.
        /// </summary>
        private Dictionary<Transform, Room6200WildObject> attachPointOccupiedTracker;
        /// <summary>
        /// Flights still under way in the current presentation; it starts at the number of present
        /// ids plus discard ids and OnObjectMoveCompleted counts it down.
        /// </summary>
        private int remainingTransitingWildObjectCount;
        private List<Room6200WildObject> detachedObjects;
        /// <summary>
        /// Attach points whose objects can still be reused or mutated in the current presentation.
        /// </summary>
        private List<Transform> detachedPointTracker;
        /// <summary>
        /// Ids that fly to discard points after the reel-bound ones; EvaluateExtraDiscardObjects
        /// fills this list.
        /// </summary>
        private List<int> discardObjectIds;
        private Coroutine detachCoroutine;
        private bool hasObjectToDetach;
        private bool externalEventPending;
        /// <summary>
        /// Objects already targeted by an outsider growth since the last refresh; later outsiders
        /// skip them so that each one grows a different object.
        /// </summary>
        private List<Room6200WildObject> outsiderGrowthedObjects;

        protected override void ExecuteSetup(ReelResultPresentExecutor.SymbolCrucialInfo[] symbolCrucialInfos)
        {
            base.ExecuteSetup(symbolCrucialInfos);
            wildObjectSample.gameObject.SetActive(false);
            Reset(true);
        }

        public void OutsiderTriggerGrowth(Transform targetOutsider)
        {
            if (AllObjectsMatured())
            {
                return;
            }

            // Excluding outsiderGrowthedObjects moves successive outsiders onto different objects.
            Transform targetAttachPoint = GetNextGrowthTarget(outsiderGrowthedObjects);
            Room6200WildObject targetWildObject = attachPointOccupiedTracker[targetAttachPoint];

            // In case this is a mutating object, growing needs to be stopped if its already fully mature.
            if (targetWildObject.IsMatured())
            {
                return;
            }

            GameObject transitionObject = Instantiate(outsiderGrowthTransitionPrefab);
            transitionObject.SetActive(true);
            transitionObject.transform.SetParent(transform);
            transitionObject.transform.localScale = Vector3.one;
            // The target is recorded before the flight lands, so calls made during the flight
            // already skip it.
            outsiderGrowthedObjects.Add(targetWildObject);
            UITransitionHandler uiTransitionHandler = transitionObject.GetComponent<UITransitionHandler>();
            // Both ends are converted to this presentor's local space because the transition
            // object has just been parented here.
            uiTransitionHandler.transformMoveTransitionExecutor.startPos =
                CalculateRelativePos(targetOutsider.position);
            uiTransitionHandler.transformMoveTransitionExecutor.endPos =
                CalculateRelativePos(targetWildObject.GetNextGrowthPivotPos());

            // Growth happens only when the transition finishes; PostGrowthHandler then sends
            // AllFruitsFull_On if this growth matured the last object.
            uiTransitionHandler.Show(() =>
            {
                targetWildObject.Growth();
                transitionObject.gameObject.GetComponent<Animator>().Play("Arrived");
                PostGrowthHandler();
            });
        }

        public void DestroyAllDetachedObjects()
        {
            hasObjectToDetach = false;
            for (int i = 0; i < detachedObjects.Count; i++)
            {
                Destroy(detachedObjects[i].gameObject);
            }

            detachedObjects = new List<Room6200WildObject>();
        }

        public void DestroyDetachedObjects(int targetReelIndex)
        {
            // Walks backwards so that RemoveAt does not shift entries not yet visited; reelIndex
            // was set when ExecuteDetachObjects detached the object.
            for (int i = detachedObjects.Count - 1; i >= 0; i--)
            {
                Room6200WildObject detachedObject = detachedObjects[i];
                if (detachedObject.reelIndex == targetReelIndex)
                {
                    Destroy(detachedObject.gameObject);
                    detachedObjects.RemoveAt(i);
                }
            }
        }

        public void NotifyExternalEventPendingCompleted()
        {
            // Releases the WaitWhile in ExecuteDetachObjects when holdForExternalEvent made
            // PresentExtraWild wait.
            externalEventPending = false;
            ReportState("NotifyExternalEventPendingCompleted");
        }

        public void RefreshOutsiderGrowthObjectTracking()
        {
            outsiderGrowthedObjects = new List<Room6200WildObject>();
        }

        protected override void PrePresentExtraWild(List<ExtraWildReelPresentor.ExtraWildReelPresentProperties> presentPropertieses)
        {
            // Collects matured objects already claimed for a required id or a discard, so no
            // object is counted twice.
            List<Room6200WildObject> includedWildObjsTracker = new List<Room6200WildObject>();
            externalEventPending = false;
            detachedPointTracker = new List<Transform>();
            for (int i = 0; i < objectAttachPoints.Length; i++)
            {
                detachedPointTracker.Add(objectAttachPoints[i]);
            }

            hasObjectToDetach = true;
            List<int> growthRequestIds = new List<int>();
            discardObjectIds = new List<int>();
            for (int i = 0; i < presentPropertieses.Count; i++)
            {
                growthRequestIds.Add(presentPropertieses[i].id);
            }

            // Removes each required id that a matured object already carries; only the ids left
            // over need an object forced to grow.
            growthRequestIds = EvaluateRequiredIds(growthRequestIds, includedWildObjsTracker);

            // May append random ids to growthRequestIds, so those discards also get an object
            // matured in the loop below.
            EvaluateExtraDiscardObjects(presentPropertieses, growthRequestIds, includedWildObjsTracker);

            //assign initial growth.
            for (int i = 0; i < growthRequestIds.Count; i++)
            {
                // The shuffled copy breaks ties at random. Each chosen object is forced to
                // maturity, so the next pass picks another unmatured object, the one with the
                // highest growth progress.
                List<Transform> currentDetachedPointTracker = new List<Transform>(detachedPointTracker);
                ValbeTia.Utils.CommonFunction.Shuffle(currentDetachedPointTracker);
                Transform detachedPoint = GetMutatableWildObjectAttacher(currentDetachedPointTracker, null);
                Room6200WildObject targetWildObject = attachPointOccupiedTracker[detachedPoint];
                targetWildObject.Setup(growthRequestIds[i], GetObjectSprite(growthRequestIds[i]));
                targetWildObject.ForceFinalGrowth();
            }
        }

        protected override void PresentExtraWild(List<ExtraWildReelPresentor.ExtraWildReelPresentProperties> presentPropertieses)
        {
            // Stops any detach sequence from an earlier presentation so that it does not run
            // alongside the new one.
            if (detachCoroutine != null)
            {
                StopCoroutine(detachCoroutine);
            }

            if (holdForExternalEvent)
            {
                externalEventPending = true;
            }

            // The coroutine reads discardObjectIds, so PrePresentExtraWild must run first for this
            // presentation.
            detachCoroutine = StartCoroutine(ExecuteDetachObjects(presentPropertieses, detachInterval));
            ReportState("PresentExtraWild");

            NotifyAllWildObjects("AllFruitsFull_Off");
        }

        protected override void ExecuteSkip()
        {
            base.ExecuteSkip();
            if (detachCoroutine != null)
            {
                StopCoroutine(detachCoroutine);
            }
        }

        protected override void OnTriggerKeyUpdated(string key)
        {
            base.OnTriggerKeyUpdated(key);
            // With false, every object is rebuilt with only the single growth step that
            // GenerateObject applies.
            Reset(false);
        }

        private void Reset(bool randomGrowth)
        {
            if (attachPointOccupiedTracker != null)
            {
                foreach (KeyValuePair<Transform, Room6200WildObject> keyValuePair in attachPointOccupiedTracker)
                {
                    Destroy(keyValuePair.Value.gameObject);
                }
            }

            // Every attach point gets a null entry first, because GenerateObject indexes the map
            // and only fills a slot that is null.
            attachPointOccupiedTracker = new Dictionary<Transform, Room6200WildObject>();

            for (int i = 0; i < objectAttachPoints.Length; i++)
            {
                attachPointOccupiedTracker.Add(objectAttachPoints[i], null);
            }

            for (int i = 0; i < objectAttachPoints.Length; i++)
            {
                // Each id is drawn against the objects already generated, so the least-used
                // trigger ids are preferred.
                Room6200WildObject generatedWildObject = GenerateObject(GetRandomGenerateId(), objectAttachPoints[i]);
                if (randomGrowth)
                {
                    // The int form of Random.Range excludes the top value, so the +1 allows growth
                    // up to MaxGrowth.
                    generatedWildObject.Growth(Random.Range(0, generatedWildObject.MaxGrowth + 1));
                }
            }

            detachedObjects = new List<Room6200WildObject>();
            outsiderGrowthedObjects = new List<Room6200WildObject>();
            detachedPointTracker = new List<Transform>();
            for (int i = 0; i < objectAttachPoints.Length; i++)
            {
                detachedPointTracker.Add(objectAttachPoints[i]);
            }

            PostGrowthHandler();
        }

        private IEnumerator ExecuteDetachObjects(List<ExtraWildReelPresentor.ExtraWildReelPresentProperties> presentPropertieses, float interval)
        {
            // Waits while externalEventPending is true, which lasts until
            // NotifyExternalEventPendingCompleted is called when holdForExternalEvent is set.
            yield return new WaitWhile(IsPendingForExternalEvent);
            detachedObjects = new List<Room6200WildObject>();
            // Each moved object triggers one completion callback; with no present or discard ids
            // nothing moves, so OnObjectMoveCompleted is not called from this path.
            remainingTransitingWildObjectCount = presentPropertieses.Count + discardObjectIds.Count;
            int i = 0;
            // Reel-bound objects leave first, one per interval, and discards follow at the same
            // pace. Each flight runs in its own coroutine, so the intervals do not wait for
            // flights to end.
            while (i < presentPropertieses.Count)
            {
                Room6200WildObject detachedWildObject = DetachGeneratedWildObject(presentPropertieses[i].id);
                StartCoroutine(PreMoveObject(detachedWildObject, presentPropertieses[i].destination, false));
                detachedObjects.Add(detachedWildObject);
                // reelIndex lets DestroyDetachedObjects later remove the objects of a single reel.
                detachedWildObject.reelIndex = (int) presentPropertieses[i].locationIndex.x;
                yield return new WaitForSeconds(interval);
                i++;
            }

            i = 0;
            while (i < discardObjectIds.Count)
            {
                Room6200WildObject detachedWildObject = DetachGeneratedWildObject(discardObjectIds[i]);
                StartCoroutine(PreMoveObject(detachedWildObject, discardPoints[Random.Range(0, discardPoints.Length)].position, true));
                detachedObjects.Add(detachedWildObject);
                yield return new WaitForSeconds(interval);
                i++;
            }
        }

        private IEnumerator PreMoveObject(Room6200WildObject targetObj, Vector3 nonRelativePos, bool isDiscard)
        {
            targetObj.PreDetachObject();
            yield return new WaitForSeconds(preDetachDuration);
            // Reparenting to the presentor before the move keeps the target from
            // CalculateRelativePos in this transform's local space.
            targetObj.transform.SetParent(transform);
            targetObj.transform.rotation = Quaternion.identity;
            targetObj.MoveObject(CalculateRelativePos(nonRelativePos), isDiscard, OnObjectMoveCompleted);
        }

        private Room6200WildObject GenerateObject(int id, Transform attachPoint)
        {
            // An occupied point returns null, so callers must clear the slot first, as
            // DetachObject does.
            if (attachPointOccupiedTracker[attachPoint] != null)
            {
                return null;
            }

            Room6200WildObject generatedObj =
                Instantiate(wildObjectSample).GetComponent<Room6200WildObject>();
            generatedObj.gameObject.SetActive(true);
            generatedObj.transform.SetParent(attachPoint);
            generatedObj.transform.localScale = wildObjectSample.transform.localScale;
            generatedObj.transform.localPosition = Vector3.zero;
            generatedObj.transform.rotation = attachPoint.rotation;
            generatedObj.Setup(id, GetObjectSprite(id));
            // Sibling index 0 draws the new object behind its siblings, such as an old object
            // still pre-detaching on the same attach point.
            generatedObj.GetComponent<RectTransform>().SetSiblingIndex(0);
            generatedObj.Growth();
            attachPointOccupiedTracker[attachPoint] = generatedObj;

            return generatedObj;
        }

        private Vector3 CalculateRelativePos(Vector3 worldPos)
        {
            // Gives the offset in this object's local units, assuming uniform scale and no
            // rotation; e.g. world (110, 50) seen from a position of (100, 50) at scale 0.5 gives
            // (20, 0).
            return (worldPos - transform.position) / transform.lossyScale.x;
        }

        private Sprite GetObjectSprite(int id)
        {
            // The first matching id wins; an unknown id gives a null sprite.
            for (int i = 0; i < objectSpriteReferences.Length; i++)
            {
                if (objectSpriteReferences[i].id == id)
                {
                    return objectSpriteReferences[i].sprite;
                }
            }

            return null;
        }

        private Room6200WildObject DetachGeneratedWildObject(int id)
        {
            Transform attacher = null;
            Room6200WildObject wildObject;
            foreach (KeyValuePair<Transform, Room6200WildObject> keyValuePair in attachPointOccupiedTracker)
            {
                // Prefers an object already matured with this id. Otherwise the most-grown
                // unmatured object among the points in detachedPointTracker is set up again with
                // the id.
                if (keyValuePair.Value.Id == id && keyValuePair.Value.IsMatured())
                {
                    attacher = keyValuePair.Key;
                    break;
                }
            }

            if (attacher != null)
            {
                wildObject = DetachObject(attacher);
                // Only the branch that uses an already matured object removes its point from the
                // pool of points later detaches may mutate.
                detachedPointTracker.Remove(attacher);
            }
            else
            {
                attacher = GetMutatableWildObjectAttacher(detachedPointTracker, null);
                wildObject = DetachObject(attacher);
                wildObject.Setup(id, GetObjectSprite(id));
            }

            if (!wildObject.IsMatured())
            {
                // A mutated object is forced to maturity, so every detached object flies fully
                // grown.
                wildObject.ForceFinalGrowth();
            }

            return wildObject;
        }

        private Room6200WildObject DetachObject(Transform attacher)
        {
            Room6200WildObject wildObject = attachPointOccupiedTracker[attacher];
            // Clearing the slot first lets GenerateObject accept the point and refill it at once
            // with a random object.
            attachPointOccupiedTracker[attacher] = null;
            GenerateObject(GetRandomGenerateId(), attacher);
            return wildObject;
        }

        private int GetRandomGenerateId()
        {
            List<Room6200WildObject> wildObjects =
                new List<Room6200WildObject>(attachPointOccupiedTracker.Values);
            List<int> currentGenerateIngObjectIds = new List<int>();
            for (int i = 0; i < wildObjects.Count; i++)
            {
                if (wildObjects[i] == null)
                {
                    continue;
                }

                currentGenerateIngObjectIds.Add(wildObjects[i].Id);
            }

            int result = GetRandomId(currentGenerateIngObjectIds);
            return result;
        }

        private List<int> GetMaturedObjectIds()
        {
            List<int> result = new List<int>();
            List<Room6200WildObject> wildObjects =
                new List<Room6200WildObject>(attachPointOccupiedTracker.Values);
            for (int i = 0; i < wildObjects.Count; i++)
            {
                if (!wildObjects[i].IsMatured())
                {
                    continue;
                }

                result.Add(wildObjects[i].Id);
            }

            return result;
        }

        /// <summary>
        /// Builds a pool of trigger ids minus one occurrence of each id in comparer, removing those
        /// occurrences from comparer itself, and repeats while the pool is empty. The result is
        /// picked among the least-used ids, and the caller's list is consumed. E.g. trigger ids
        /// {1,2} with comparer {1,2,1}: the first pass empties the pool and leaves comparer {1},
        /// the second gives pool {2}, so the result is 2.
        /// </summary>
        private int GetRandomId(List<int> comparer)
        {
            List<int> idPool;
            do
            {
                idPool = new List<int>(TriggerIds);
                for (int i = comparer.Count - 1; i >= 0; i--)
                {
                    int comparedId = comparer[i];
                    if (idPool.Contains(comparedId))
                    {
                        idPool.Remove(comparedId);
                        comparer.RemoveAt(i);
                    }
                }
            } while (idPool.Count == 0);

            int result = idPool[Random.Range(0, idPool.Count)];
            return result;
        }

        private void EvaluateExtraDiscardObjects(List<ExtraWildReelPresentor.ExtraWildReelPresentProperties> presentPropertieses, List<int> growthRequestList, List<Room6200WildObject> involvedMaturedWildObjs)
        {
            // The roll includes the reel-bound objects, so their count is subtracted. E.g. min 3,
            // max 5, a roll of 4 and one present id leave 3 discards; a result of zero or less
            // adds none.
            int discardAmount = Random.Range(this.minDiscardObjectsCount, this.maxDiscardObjectsCount + 1);
            discardAmount -= presentPropertieses.Count;
            List<int> genereatingObjIds = new List<int>();

            //check whether any of previously displaying wild object that not required can be reused.
            List<Transform> shuffledPos = new List<Transform>(this.objectAttachPoints);
            CommonFunction.Shuffle(shuffledPos);
            for (int i = 0; i < shuffledPos.Count && discardAmount > 0; i++)
            {
                // Skips objects already claimed and objects not yet matured; each reused object
                // lowers the number still needed.
                Room6200WildObject wildObject = attachPointOccupiedTracker[shuffledPos[i]];
                if (involvedMaturedWildObjs.Contains(wildObject) || !wildObject.IsMatured())
                {
                    continue;
                }

                involvedMaturedWildObjs.Add(wildObject);
                discardObjectIds.Add(wildObject.Id);
                discardAmount--;
                genereatingObjIds.Add(wildObject.Id);
            }

            //any pure random.
            for (int i = 0; i < presentPropertieses.Count; i++)
            {
                // Present ids join the comparer so that random discard ids favour ids not already
                // flying.
                genereatingObjIds.Add(presentPropertieses[i].id);
            }

            for (int i = 0; i < discardAmount; i++)
            {
                // GetRandomId consumes entries of genereatingObjIds, and the new id is appended so
                // that later picks still count it. The id also goes into growthRequestList, so an
                // object is forced to mature with it.
                int randomId = GetRandomId(genereatingObjIds);
                genereatingObjIds.Add(randomId);
                growthRequestList.Add(randomId);
                discardObjectIds.Add(randomId);
            }
        }

        private Transform GetMutatableWildObjectAttacher(List<Transform> attacherList, List<Room6200WildObject> excluders)
        {
            // Holds the best growth progress seen so far; starting at -1 lets an object with zero
            // progress qualify.
            int growthProgress = -1;
            Transform result = null;
            for (int i = 0; i < attacherList.Count; i++)
            {
                Room6200WildObject wildObject = attachPointOccupiedTracker[attacherList[i]];
                // if its already matured, it can't clone.
                if (wildObject.IsMatured() || wildObject.GrowthProgress <= growthProgress)
                {
                    continue;
                }

                if (excluders != null && excluders.Contains(wildObject))
                {
                    continue;
                }

                // Progress must be strictly higher to replace the current choice, so on a tie the
                // earlier point in the list is kept.
                growthProgress = wildObject.GrowthProgress;
                result = attacherList[i];
            }

            if (result != null)
            {
                return result;
            }

            // With no unmatured candidate, this falls back to any random attach point, which may
            // hold a matured object.
            return objectAttachPoints[Random.Range(0, objectAttachPoints.Length)];
        }

        private Transform GetNextGrowthTarget(List<Room6200WildObject> excluders)
        {
            // Prefers an id that matured objects carry least, so growth spreads across ids.
            int randomId = GetRandomId(GetMaturedObjectIds());
            Transform randomedTransform = GetUnMaturedRandomedAttacherTransformWithId(randomId, excluders);

            if (randomedTransform != null)
            {
                return randomedTransform;
            }

            // Falls back to any unmatured object not excluded when none has the chosen id.
            return GetUnMaturedRandomedAttacherTransform(excluders);
        }

        private void OnObjectMoveCompleted()
        {
            // When the last object in flight arrives, the Spinning state is reported to the base
            // executor as completed.
            remainingTransitingWildObjectCount--;
            if (remainingTransitingWildObjectCount == 0)
            {
                StateExecuteCompleted(ReelResultPresentExecutor.ExecutorState.Spinning);
            }
        }

        private List<int> EvaluateRequiredIds(List<int> requiredIds, List<Room6200WildObject> includedWildObjsTracker)
        {
            // Each matured object removes at most one matching id, because of the break; e.g.
            // required {2,2} with a single matured 2 leaves {2}. Matching objects are recorded in
            // includedWildObjsTracker, and the same list is changed in place and returned.
            foreach (KeyValuePair<Transform, Room6200WildObject> keyValuePair in attachPointOccupiedTracker)
            {
                for (int i = 0; i < requiredIds.Count; i++)
                {
                    if (keyValuePair.Value.Id != requiredIds[i] || !keyValuePair.Value.IsMatured())
                    {
                        continue;
                    }

                    includedWildObjsTracker.Add(keyValuePair.Value);
                    requiredIds.RemoveAt(i);
                    break;
                }
            }

            return requiredIds;
        }

        private bool IsPendingForExternalEvent()
        {
            return externalEventPending;
        }

        /// <summary>
        /// notify sub wild objects.
        /// </summary>
        private void PostGrowthHandler()
        {
            // Sends AllFruitsFull_On only when every object is mature; PresentExtraWild sends the
            // matching Off key.
            bool allObjMature = true;
            foreach (KeyValuePair<Transform, Room6200WildObject> keyValuePair in attachPointOccupiedTracker)
            {
                if (!keyValuePair.Value.IsMatured())
                {
                    allObjMature = false;
                    break;
                }
            }

            if (allObjMature)
            {
                NotifyAllWildObjects("AllFruitsFull_On");
            }
        }

        private Transform GetUnMaturedRandomedAttacherTransform(List<Room6200WildObject> excluders)
        {
            List<Transform> currentDetachedPointTracker = new List<Transform>(objectAttachPoints);
            CommonFunction.Shuffle(currentDetachedPointTracker);
            for (int i = 0; i < currentDetachedPointTracker.Count; i++)
            {
                Room6200WildObject wildObject = attachPointOccupiedTracker[currentDetachedPointTracker[i]];
                if (excluders.Contains(wildObject) || wildObject.IsMatured())
                {
                    continue;
                }

                return currentDetachedPointTracker[i];
            }

            // If every candidate is matured or excluded, this returns a random point, so callers
            // must check maturity again.
            return currentDetachedPointTracker[Random.Range(0, currentDetachedPointTracker.Count)];
        }

        private Transform GetUnMaturedRandomedAttacherTransformWithId(int id, List<Room6200WildObject> excluders)
        {
            List<Transform> currentDetachedPointTracker = new List<Transform>(objectAttachPoints);
            CommonFunction.Shuffle(currentDetachedPointTracker);
            for (int i = 0; i < currentDetachedPointTracker.Count; i++)
            {
                Room6200WildObject wildObject = attachPointOccupiedTracker[currentDetachedPointTracker[i]];
                if (excluders.Contains(wildObject) || wildObject.IsMatured() || wildObject.Id != id)
                {
                    continue;
                }

                return currentDetachedPointTracker[i];
            }

            return null;
        }

        private bool AllObjectsMatured()
        {
            foreach (KeyValuePair<Transform, Room6200WildObject> keyValuePair in attachPointOccupiedTracker)
            {
                if (!keyValuePair.Value.IsMatured())
                {
                    return false;
                }
            }

            return true;
        }

        private void NotifyAllWildObjects(string key)
        {
            foreach (KeyValuePair<Transform, Room6200WildObject> keyValuePair in attachPointOccupiedTracker)
            {
                keyValuePair.Value.ReportState(key);
            }
        }
        
        [Serializable]
        public class ObjectSpriteReference
        {
            public int id;
            public Sprite sprite;
        }
    }
}
