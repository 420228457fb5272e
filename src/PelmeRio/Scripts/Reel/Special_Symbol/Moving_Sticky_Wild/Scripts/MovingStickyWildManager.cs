/*
 * Tracks moving sticky wild objects spawned on a canvas, mapping each to the reel and row slot it
 * holds, and advances them one row per spin result. Objects come from SpawnMovingStickyWild for
 * single slots or from OnPlayerLoggedIn, which rebuilds one for every wild id on the shown grid.
 * OnReceiveResult checks each tracked object against the new symbol ids: an object whose next row
 * holds a wild id moves on, otherwise it fades and is marked for removal, and objects going past
 * row 2 are destroyed after their travel time. Bet changes, free-spin end and reel stop toggle a
 * fade flag that makes the next result fade every object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    [Serializable]
    public class MovingStickyWildManager : MonoBehaviour
    {
        /// <summary>
        /// Invoked with each new behaviour before that behaviour's Init call.
        /// </summary>
        public Action<MovingStickyWildBehaviour> OnSpawnMovingStickyWildSymbol;
        /// <summary>
        /// Set by ShouldPresent; cleared in Awake and at every result.
        /// </summary>
        public bool bShouldPresent { get; private set; }

        ReelObject[] m_ReelObjects;
        UnityEngine.Object m_Owner;
        /// <summary>
        /// Set when a result schedules an object past row 2 for destruction.
        /// </summary>
        bool bDeletingSymbol = false;
        /// <summary>
        /// While true, CanMoveToNextSymbolPosition refuses every move, so the next result fades all
        /// objects.
        /// </summary>
        bool bShouldFadeAwaySymbols = false;

        /// <summary>
        /// The two symbol ids treated as wild in both grid scans.
        /// </summary>
        readonly int[] m_WildSymbolID = { 8021, 8041 };
        /// <summary>
        /// Keys are spawned objects, values their (reel, row) slot; entries leave only through the
        /// OnDeleted callback.
        /// </summary>
        Dictionary<GameObject, Vector2Int> m_MovingStickyWildObjectDic = new Dictionary<GameObject, Vector2Int>();

        /// <summary>
        /// Last seen bet value; a different value at OnReceiveResult counts as a bet change.
        /// </summary>
        [SerializeField] long m_CurrentBetVal = default;
        /// <summary>
        /// Counts objects spawned through SpawnMovingStickyWild since the last result.
        /// </summary>
        [SerializeField] int m_NewWildAmount = default;
        [SerializeField] GameObject m_MovingSymbolPrefab = default;
        [SerializeField] GameObject m_MainCanvas = default;
        [SerializeField] ReelController m_ReelController = default;
        [SerializeField] UnityEvent OnWildStartMoving = default;

        public MovingStickyWildManager(UnityEngine.Object Owner, ReelObject[] ReelObjects)
        {
            Init(Owner, ReelObjects);
        }

        private MovingStickyWildManager()
        { 
        }

        private void Awake()
        {
            if (m_ReelController == null)
            {
                // Falls back to a scene search when no controller is assigned in the inspector.
                m_ReelController = FindObjectOfType(typeof(ReelController)) as ReelController;
            }
            bShouldPresent = false;
        }

        /// <summary>
        /// m_ReelObjects is indexed by reel in both spawn paths, so this must run before any spawn.
        /// </summary>
        public void Init(UnityEngine.Object Owner, ReelObject[] ReelObjects)
        {
            m_Owner = Owner;
            m_ReelObjects = ReelObjects;
        }

        /// <summary>
        /// Returns null when the slot is taken or the prefab or canvas cannot be found. The object
        /// is placed from row 0's position, shifted down one SymbolHeight in local space, whatever
        /// SymbolPosition is; SymbolPosition is only recorded and passed to the behaviour.
        /// </summary>
        public GameObject SpawnMovingStickyWild(int Reel, int SymbolPosition)
        {
            if (!CanSpawnObject(Reel, SymbolPosition))
            {
                return null;
            }

            ReelObject ReelObject = m_ReelObjects[Reel];
            Vector3 IndexGlobalPos = ReelObject.GetIndexGlobalPos(0);

            float SymbolHeight = ReelObject.SymbolHeight;
            Vector3 NewGlobalPos = new Vector3(IndexGlobalPos.x, IndexGlobalPos.y, IndexGlobalPos.z);

            GameObject SpawnedMovingSymbol = Instantiate(m_MovingSymbolPrefab);
            if (SpawnedMovingSymbol)
            {
                MovingStickyWildBehaviour MovingStickyWild = SpawnedMovingSymbol.GetComponent<MovingStickyWildBehaviour>();
                // With worldPositionStays false the object is parented to the canvas first; scale
                // and position are then set explicitly.
                SpawnedMovingSymbol.transform.SetParent(m_MainCanvas.transform, false);

                SpawnedMovingSymbol.transform.localScale = new Vector3(1, 1, 1);
                SpawnedMovingSymbol.transform.position = IndexGlobalPos;
                // Applied after the world position, so the shift is one symbol height in the
                // canvas's local units; with SymbolHeight 200 the object sits 200 units below row
                // 0.
                SpawnedMovingSymbol.transform.localPosition -= new Vector3(0, SymbolHeight, 0);
                
                if (OnSpawnMovingStickyWildSymbol != null)
                {
                    OnSpawnMovingStickyWildSymbol(MovingStickyWild);
                }

                MovingStickyWild.Init(m_Owner, ReelObject, SymbolPosition);
                m_MovingStickyWildObjectDic.Add(SpawnedMovingSymbol, new Vector2Int(Reel, SymbolPosition));

                ++m_NewWildAmount;
            }
            return SpawnedMovingSymbol;
        }
        
        public void OnFreeSpinEnded()
        {
            bShouldFadeAwaySymbols = true;
        }

        public void OnBetValueChanged()
        {
            bShouldFadeAwaySymbols = true;
        }

        public void OnReelStoppedSpinning()
        {
            bShouldFadeAwaySymbols = false;
        }

        /// <summary>
        /// Results are OR-ed into bShouldPresent, so once any object counts the flag stays true
        /// until the next OnReceiveResult. An object counts unless it is pending kill without its
        /// own bShouldPresent; objects lacking the component are skipped. OnWildStartMoving fires
        /// on every call while the flag is true.
        /// </summary>
        public bool ShouldPresent()
        {
            foreach (var item in m_MovingStickyWildObjectDic)
            {
                MovingStickyWildBehaviour MovingStickyWild = item.Key.GetComponent<MovingStickyWildBehaviour>();

                if (MovingStickyWild == null)
                {
                    continue;
                }
                bShouldPresent |= (!MovingStickyWild.bPendingKill || MovingStickyWild.bShouldPresent);
            }

            if (bShouldPresent && OnWildStartMoving != null)
            {
                OnWildStartMoving.Invoke();
            }
            return bShouldPresent;
        }
        
        public Dictionary<GameObject, Vector2Int> GetMovingStickyWildObjectDic()
        {
            return m_MovingStickyWildObjectDic;
        }

        public ReelObject[] GetReelObjects()
        {
            return m_ReelObjects;
        }

        public void OnPlayerLoggedIn()
        {
            // Taking the presenter's bet here keeps the first result after login from being read
            // as a bet change.
            m_CurrentBetVal = MovingStickyWildPresenter.s_CurrentBetValue;
            Vector3 NewGlobalBottomPos = new Vector3();

            // Every cell with a wild id gets an object at that cell's own position, without the
            // occupied-slot check or the m_NewWildAmount count used by SpawnMovingStickyWild.
            for (int i = 0; i < m_ReelController.GetSymbolIds().Length; i++)
            {
                int[] SymbolIDs = m_ReelController.GetSymbolIds()[i];
                for (int j = 0; j < SymbolIDs.Length; j++)
                {
                    int SymbolID = m_ReelController.GetSymbolIds()[i][j];
                    if (SymbolID == m_WildSymbolID[0] || SymbolID == m_WildSymbolID[1])
                    {
                        ReelObject ReelObject = m_ReelObjects[i];
                        NewGlobalBottomPos = ReelObject.GetIndexGlobalPos(j);

                        // This overload applies the given world position under the canvas parent.
                        GameObject SpawnedMovingSymbol = Instantiate(m_MovingSymbolPrefab,
                            NewGlobalBottomPos, Quaternion.identity, m_MainCanvas.transform);

                        if (SpawnedMovingSymbol)
                        {
                            MovingStickyWildBehaviour MovingStickyWild = SpawnedMovingSymbol.GetComponent<MovingStickyWildBehaviour>();
                            if (OnSpawnMovingStickyWildSymbol != null)
                            {
                                OnSpawnMovingStickyWildSymbol(MovingStickyWild);
                            }
                            MovingStickyWild.Init(m_Owner, ReelObject, j);
                            m_MovingStickyWildObjectDic.Add(SpawnedMovingSymbol, new Vector2Int(i, j));
                        }
                    }
                }
            }
        }

        public void OnExecutingSkip()
        {
            // Forwards a skip to every live behaviour, passing over destroyed keys.
            foreach (var item in m_MovingStickyWildObjectDic)
            {
                if (item.Key == null)
                {
                    continue;
                }

                MovingStickyWildBehaviour MovingStickyWild = item.Key.GetComponent<MovingStickyWildBehaviour>();
                if (MovingStickyWild != null)
                {
                    MovingStickyWild.ExecutingSkip();
                }
            }
        }

        /// <summary>
        /// Subscribed in OnReceiveResult to each object marked pending kill.
        /// </summary>
        void OnMovingStickyWildBehaviourDestroyed(MovingStickyWildBehaviour MovingStickyWild)
        {
            m_MovingStickyWildObjectDic.Remove(MovingStickyWild.gameObject);
        }

        /// <summary>
        /// Advances every tracked object by one row. Example: an object at (1,1) targets row 2; if
        /// the new grid holds a wild id at row 2 of its reel it moves and its slot becomes (1,2),
        /// else it fades and is marked pending kill. At the next result it targets row 3, which
        /// passes the move check unless fading, and it is destroyed after TravelTimeToPosition plus
        /// 0.5 seconds.
        /// </summary>
        public void OnReceiveResult(int[][] SymbolIDs)
        {
            // Runs first so a bet change sets the fade flag before any move is checked.
            SetBetValue(MovingStickyWildPresenter.s_CurrentBetValue);

            bDeletingSymbol = false;
            m_NewWildAmount = 0;
            bShouldPresent = false;

            // Keys are collected because the dictionary cannot be changed while it is enumerated;
            // their rows are advanced after the loop.
            List<GameObject> ListGO = new List<GameObject>();
            foreach (var item in m_MovingStickyWildObjectDic)
            {
                if (item.Key == null)
                {
                    continue;
                }

                MovingStickyWildBehaviour MovingStickyWild = item.Key.GetComponent<MovingStickyWildBehaviour>();

                if (MovingStickyWild == null)
                {
                    continue;
                }

                ListGO.Add(item.Key);

                MovingStickyWild.SymbolToMoveTo = item.Value.y + 1;
                if (CanMoveToNextSymbolPosition(SymbolIDs, MovingStickyWild))
                {
                    MovingStickyWild.MoveToNextReel();
                }
                else
                {
                    MovingStickyWild.FadeAway();
                    MovingStickyWild.bPendingKill = true;
                    MovingStickyWild.OnDeleted += OnMovingStickyWildBehaviourDestroyed;
                }

                // Any object moving past row 2 is marked and destroyed after its travel time plus
                // 0.5 seconds.
                if (item.Value.y + 1 > 2)
                {
                    MovingStickyWild.bPendingKill = true;
                    MovingStickyWild.OnDeleted += OnMovingStickyWildBehaviourDestroyed;
                    Destroy(item.Key, MovingStickyWild.TravelTimeToPosition + 0.5f);
                    bDeletingSymbol = true;
                }
            }
            foreach (var item in ListGO)
            {
                // Every collected object's row goes up by one, fading ones included; (2,1) becomes
                // (2,2).
                m_MovingStickyWildObjectDic[item] = new Vector2Int(m_MovingStickyWildObjectDic[item].x, m_MovingStickyWildObjectDic[item].y + 1);
            }
        }

        /// <summary>
        /// The fade flag overrides everything; target rows past 2 pass without a grid lookup;
        /// otherwise the target row's id must be wild. The reel comes from the behaviour's
        /// SelectedReel, not from the dictionary entry.
        /// </summary>
        bool CanMoveToNextSymbolPosition(int[][] SymbolIDs, MovingStickyWildBehaviour MovingStickyWildComponent)
        {
            if (bShouldFadeAwaySymbols)
            {
                return false;
            }

            int SymbolPosition = MovingStickyWildComponent.SymbolToMoveTo;
            if (SymbolPosition > 2)
            {
                return true;
            }

            int ReelIndex = MovingStickyWildComponent.SelectedReel.ReelIndex;
            int SymbolID = SymbolIDs[ReelIndex][SymbolPosition];
            return (SymbolID == m_WildSymbolID[0] || SymbolID == m_WildSymbolID[1]);
        }

        /// <summary>
        /// Resolves missing references by scene lookup, then returns false if the prefab or canvas
        /// is still missing or the slot is already occupied.
        /// </summary>
        bool CanSpawnObject(int Reel, int SymbolPosition)
        {
            if (m_MovingSymbolPrefab == null)
            {
                TryToGetReferenceFor<GameObject>(ref m_MovingSymbolPrefab);
            }
            if (m_MainCanvas == null)
            {
                TryToGetReferenceFor<GameObject>(ref m_MainCanvas);
            }
            if (m_ReelController == null)
            {
                m_ReelController = FindObjectOfType(typeof(ReelController)) as ReelController;
            }
            return (m_MovingSymbolPrefab != null && m_MainCanvas != null && !MovingStickyWildExistInSlot(new Vector2Int(Reel, SymbolPosition)));
        }

        /// <summary>
        /// ContainsValue scans every entry, so the check grows linearly with tracked objects.
        /// </summary>
        bool MovingStickyWildExistInSlot(Vector2Int SlotPosition)
        {
            if (m_MovingStickyWildObjectDic.Count <= 0)
            {
                return false;
            }
            return m_MovingStickyWildObjectDic.ContainsValue(SlotPosition);
        }

        /// <summary>
        /// Writes the lookup result into the ref field and returns whether it found one.
        /// </summary>
        bool TryToGetReferenceFor<TReference>(ref GameObject Object)
        {
            Object = FindObjectOfType(typeof(TReference)) as GameObject;
            return (Object != null);
        }

        /// <summary>
        /// Only a changed value sets the fade flag; an equal bet leaves it untouched.
        /// </summary>
        private void SetBetValue(long NewVal)
        {
            if (m_CurrentBetVal != NewVal)
            {
                m_CurrentBetVal = NewVal;
                OnBetValueChanged();
            }
        }
    }
}
