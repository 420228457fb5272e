/*
 * Keeps one scene-wide instance that places a wild prefab over a reel cell and mirrors that cell's
 * symbol states onto it. Init must supply the reels before SpawnWildObject runs. SpawnWildObject
 * records each placed object under its (reel index, symbol index) key. That map then decides which
 * symbols CaptureSymbolListener subscribes to, and HandleSymbolStateChange forwards each state
 * name to the matching placed object. ClearSymbolListeners and DestroyAndRemoveAllObjects undo the
 * subscriptions and the placements.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Audio;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class Room4400_StickyWildManager : MonoBehaviour
    {
        private static Room4400_StickyWildManager s_Instace;
        public UnityEngine.GameObject MainCanvas;
        public UnityEngine.GameObject PrefabToSpawn;
        public SlotMachineAudioController AudioController;
        public ReelController reelController;

        public string AudioKeyForWildAppear = "SymbolHit/WildAppear/OnlyOne:True";
        private Object m_Owner;
        private ReelObject[] m_ReelObjects;

        /// <summary>
        /// Holds one placed object per (reel index, symbol index) cell; a filled key blocks further
        /// spawns there until DestroyAndRemoveAllObjects empties the map.
        /// </summary>
        private Dictionary<Vector2Int, GameObject> m_SpawnedObject = new Dictionary<Vector2Int, GameObject>();
        /// <summary>
        /// Every symbol given a callback by CaptureSymbolListener, kept so ClearSymbolListeners can
        /// remove each one; a symbol captured twice appears twice and is unregistered twice.
        /// </summary>
        private List<ReelObjectSymbol> m_listenedSymbolObject = new List<ReelObjectSymbol>();

        //Awake
        private void Awake() {
            InitSingleton();

            // Falls back to the first audio controller found in the scene when none was assigned.
            if (AudioController == null) {
                AudioController = FindObjectOfType<SlotMachineAudioController>();
            }
        }

        //On Destroy
        private void OnDestroy() {
            // The replaced instance's OnDestroy runs after InitSingleton has already pointed
            // s_Instace at the newer instance, so this check stops it from clearing the newer
            // reference.
            if (s_Instace == this) {
                s_Instace = null;
            }
        }

        //Getter
        public static Room4400_StickyWildManager Get() {
            return s_Instace;
        }

        //Initialization
        public void Init(ReelObject[] ReelObjects) {
            m_ReelObjects = ReelObjects;
        }

        public void SpawnWildObject(int ReelIndex, int SymbolIndex, bool bWithAppearAnimation = true, string appearEventKey = "Appear") {
            Vector2Int targetSymbolPos = new Vector2Int(ReelIndex, SymbolIndex);
            // Returns without spawning when the cell is already occupied or no prefab is set, so
            // repeated calls for one cell create at most one object.
            if (!CanSpawnObject(ref targetSymbolPos)) {
                return;
            }

            // ReelIndex must lie within the array given to Init, and Init must have run before
            // this call.
            ReelObject selectedReel = m_ReelObjects[ReelIndex];
            Vector3 spawnLocation = selectedReel.GetIndexGlobalPos(SymbolIndex);
            float reelSymbolHeight = selectedReel.SymbolHeight;

            GameObject spawnedGameObject = Instantiate(PrefabToSpawn);
            if (spawnedGameObject) {
                // Passing false keeps the prefab's local layout under the canvas; the world
                // position is then taken from the reel cell, with z pulled back 90 units.
                spawnedGameObject.transform.SetParent(MainCanvas.transform, false);
                spawnedGameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                spawnedGameObject.transform.position = spawnLocation;
                spawnedGameObject.transform.position -= new Vector3(0.0f, 0.0f, 90.0f);
                m_SpawnedObject.Add(targetSymbolPos, spawnedGameObject);
                
                if (bWithAppearAnimation) {
                    // Needs AudioController and a ReelObjectSymbol on the prefab; with
                    // bWithAppearAnimation false the object appears with no sound and no appear
                    // event.
                    AudioController.PlayAudioWithCustomFormat(AudioKeyForWildAppear);
                    spawnedGameObject.GetComponent<ReelObjectSymbol>().FireEvent(appearEventKey);
                }
            }
        }

        public void CaptureSymbolListener(ReelObjectSymbol targetSymbol) {
            // ResultIndex is truncated to ints, so a symbol at (2.0, 1.0) matches the cell spawned
            // by SpawnWildObject(2, 1); symbols on empty cells get no callback.
            Vector2Int targetResultIndex = new Vector2Int((int)targetSymbol.ResultIndex.x, (int)targetSymbol.ResultIndex.y);
            if (m_SpawnedObject.ContainsKey(targetResultIndex)) {
                targetSymbol.RegisterCallback(HandleSymbolStateChange);
                m_listenedSymbolObject.Add(targetSymbol);
            }
        }

        public void ClearSymbolListeners() {
            for (int it = 0; it < m_listenedSymbolObject.Count; it++) {
                m_listenedSymbolObject[it].UnRegisterCallback(HandleSymbolStateChange);
            }

            m_listenedSymbolObject.Clear();
        }

        /// <summary>
        /// The objects live on for LifeSpan seconds, but the map is emptied at once, so their cells
        /// are free for new spawns immediately.
        /// </summary>
        public void DestroyAndRemoveAllObjects(float LifeSpan = 0.0f) {
            if (m_SpawnedObject == null || m_SpawnedObject.Count <= 0) {
                return;
            }

            foreach(var Object in m_SpawnedObject) {
                Destroy(Object.Value, LifeSpan);
            }

            m_SpawnedObject.Clear();
        }

        public bool CanSpawnObject(ref Vector2Int SymbolPos) {
            return
                !m_SpawnedObject.ContainsKey(SymbolPos) &&
                PrefabToSpawn != null;
        }

        /// <summary>
        /// The newest instance wins, and an earlier one has its whole GameObject destroyed.
        /// </summary>
        private void InitSingleton() {
            if (s_Instace != null) {
                Destroy(s_Instace.gameObject);
                s_Instace = null;
            }
            s_Instace = this;
        }

        private void HandleSymbolStateChange(ReelObjectSymbol symbolObject, ReelSymbolState symbolState) {
            // A symbol whose cell was cleared after capture is ignored; otherwise the state's enum
            // member name is sent as the event key to the placed object's
            // GenericUnityEventTriggerHandler.
            Vector2Int targetResultIndex = new Vector2Int((int)symbolObject.ResultIndex.x, (int)symbolObject.ResultIndex.y);
            if (!m_SpawnedObject.ContainsKey(targetResultIndex)) {
                return;
            }

            GenericUnityEventTriggerHandler _triggerHandler = m_SpawnedObject[targetResultIndex].GetComponent<GenericUnityEventTriggerHandler>();
            _triggerHandler.TriggerEventWithKey(symbolState.ToString());
        }
    }
}
