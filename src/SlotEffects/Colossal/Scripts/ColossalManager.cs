/*
 * Abstract base for colossal symbol effects. Awake resolves the presenter and audio controller and
 * subscribes to the presenter's result event, which records whether the result had a win, and
 * Start caches the reels. Subclasses call SelectRelevantEffectData to choose an effect entry,
 * which forces the presenter to complete when none matches. They then call SpawnColossalObject,
 * which places the prefab over the covered cells and sizes it using a second instance that is
 * destroyed after measuring. AutoCompleteColossal forces completion and destroys tracked spawns.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Audio;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
[RequireComponent(typeof(ColossalPresenter))]
public abstract class ColossalManager : MonoBehaviour
{
	[SerializeField]
	protected ColossalPresenter m_colossalPresenter;
	[SerializeField]
	private ColossalEffectSOClass m_ColossalEffectData;
	[SerializeField]
	private GameObject m_MainCanvasReference;

	protected ColossalEffectData m_RelevantEffectData;

	protected List<GameObject> m_SpawnedObjects = new List<GameObject> ();

	private ReelObject[] m_CacheReelObjects;

	public SlotMachineAudioController AudioController;
	/// <summary>
	/// Size of one symbol cell in canvas units; half of it moves each measured corner out to the
	/// edge of its cell.
	/// </summary>
	public Vector2 SymbolSizeOnReel = new Vector2(135f, 115f);

    protected bool bHasWin;

    private string m_CacheAudioKey = "";

	protected virtual void Awake()
	{
		if (m_colossalPresenter == null)
		{
			m_colossalPresenter = GetComponent<ColossalPresenter> ();
		}
		if (AudioController == null)
		{
			AudioController = FindObjectOfType<SlotMachineAudioController>();
		}

		m_colossalPresenter.ReceivedExecuteResultEvent += OnReceiveResult;
	}

    private void Start()
    {
        // SpawnColossalObject indexes this cache, so it can only be called after Start has run.
        m_CacheReelObjects = m_colossalPresenter.GetReelObjects();
    }

	protected virtual void OnReceiveResult(ReelResultPresentExecutor.ResultPresentProperties presentProperties)
	{
		bHasWin = presentProperties.hasWin;
	}

    protected virtual void SelectRelevantEffectData(ColossalData Data)
    {
        foreach(ColossalEffectData PotentialData in m_ColossalEffectData.EffectData)
        {
            // The first entry matching both keys wins; when none matches, m_RelevantEffectData
            // keeps whatever it held before.
            if (PotentialData.PatternType == Data.PatternType && PotentialData.SymbolID == Data.SymbolID)
            {
                m_RelevantEffectData = PotentialData;
                return;
            }
        }
        m_colossalPresenter.ForceCompleteState();
    }

    protected virtual GameObject SpawnColossalObject(Vector2Int[] AllSymbolPosition)
    {
        if (!ShouldSpawnColossal())
        {
            return null;
        }

        // The first and last positions are treated as opposite corners, with x indexing the reel
        // and y the slot within it; the array must not be empty.
        Vector2Int ColossalStartPos = AllSymbolPosition[0];
        Vector2Int ColossalFinalPos = AllSymbolPosition[AllSymbolPosition.Length - 1];

        ReelObject ReelObjectStart  = m_CacheReelObjects[ColossalStartPos.x];
        ReelObject ReelObjectFinal  = m_CacheReelObjects[ColossalFinalPos.x];

        Vector3 ReelStartingPos     = ReelObjectStart.GetIndexGlobalPos(ColossalStartPos.y);
        Vector3 ReelFinalPos        = ReelObjectFinal.GetIndexGlobalPos(ColossalFinalPos.y);

        GameObject SpawnedObject = Instantiate(m_RelevantEffectData.EffectPrefab, ReelStartingPos, Quaternion.identity, m_MainCanvasReference.transform);
        // This second instance exists only to measure the far corner's anchored position, and it
        // is destroyed right after.
        GameObject SpawnedObjectFinal = Instantiate(m_RelevantEffectData.EffectPrefab, ReelFinalPos, Quaternion.identity, m_MainCanvasReference.transform);

        Vector2 ReelStartingPosOfSpawned = new Vector2();
        Vector2 ReelFinalPosOfSpawned = new Vector2();

        if (SpawnedObjectFinal)
        {
            RectTransform RefRectFinal = SpawnedObjectFinal.GetComponentInChildren<RectTransform>();
            // The far corner moves out by half a cell and the near one moves in by half a cell, so
            // the spread covers whole cells; for cell centres 135 and 230 apart, the size becomes
            // (270, 345).
            RefRectFinal.localPosition += new Vector3(SymbolSizeOnReel.x / 2, SymbolSizeOnReel.y / 2, ReelStartingPos.z);
            ReelFinalPosOfSpawned = RefRectFinal.anchoredPosition;
            Destroy(SpawnedObjectFinal);
        }

        if (SpawnedObject)
        {
            RectTransform RefRect = SpawnedObject.GetComponentInChildren<RectTransform>();
            RefRect.localPosition -= new Vector3(SymbolSizeOnReel.x / 2, SymbolSizeOnReel.y / 2, ReelStartingPos.z);
            ReelStartingPosOfSpawned = RefRect.anchoredPosition;

            Vector2 RefSize = ReelFinalPosOfSpawned - ReelStartingPosOfSpawned;

            if (m_RelevantEffectData.bShouldScaleImage)
            {
                // Absolute values keep the size positive whichever direction the corners are
                // ordered.
                RefRect.sizeDelta = new Vector2(Mathf.Abs(RefSize.x), Mathf.Abs(RefSize.y));
            }
        }
        return SpawnedObject;
    }

    protected virtual void AutoCompleteColossal()
    {
        m_colossalPresenter.ForceCompleteState();

        foreach (GameObject RefPref in m_SpawnedObjects)
        {
            // The null check skips objects Unity has already destroyed.
            if (RefPref != null)
            {
                Destroy(RefPref);
            }
        }
    }

    protected virtual bool ShouldSpawnColossal()
    {
		// Spawning depends on the win flag from the most recent result; subclasses can override
		// this rule.
		return bHasWin;
    }
}
}
