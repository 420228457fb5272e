/*
 * Debug helper that drives a Room4500FeatureAnimation directly: each public entry clears earlier
 * feature state, then starts one of its animation coroutines. Start finds the animation component,
 * the Room4500SpinManager and the SlotMachineCore in the scene and collects one ReelManagerV3 per
 * reel object, so the entry points only work after Start has run.
 */
using UnityEngine;
using System.Collections;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Controller;

public class FeatureTest : MonoBehaviour
{
    const int RANDOM_WILD = 8021;
    const int WILD_REEL = 801301;

    Room4500FeatureAnimation fa;
    protected ReelManagerV3[] reelManager;
    protected SlotMachineCore currentSlotMachine;
    protected Room4500SpinManager spinManager;
    public int reelnum = 0;
    public int symbol = 0;

    // Use this for initialization
    void Start()
    {
        fa = FindObjectOfType(typeof(Room4500FeatureAnimation)) as Room4500FeatureAnimation;

        spinManager = FindObjectOfType(typeof(Room4500SpinManager)) as Room4500SpinManager;

        currentSlotMachine = FindObjectOfType(typeof(SlotMachineCore)) as SlotMachineCore;
        // The spin manager must be found first, because its reel object count sizes this array;
        // each reel object needs a ReelManagerV3 component.
        reelManager = new ReelManagerV3[spinManager.slotReelsObject.Length];
        for (int i = 0; i < reelManager.Length; i++)
        {
            reelManager[i] = spinManager.slotReelsObject[i].GetComponent<ReelManagerV3>();
        }
    }

    IEnumerator ProccessLu()
    {
        fa.CleanUpFu();
        fa.CleanUpLu();
        // Waits for the intro coroutine to finish before starting the per-reel one, which is not
        // awaited; reelnum is read at that moment.
        yield return StartCoroutine(fa.PlayLuAnimation());
        StartCoroutine(fa.Lu_FeatureAnimation(reelnum));
    }

    public void ActiveLu()
    {
        StartCoroutine(ProccessLu());
    }

    IEnumerator ProcessFu()
    {
        fa.CleanUpFu();
        fa.CleanUpLu();
        yield return StartCoroutine(fa.PlayFuAnimation());

        for (int i = 0; i < reelManager.Length; i++)
        {
            for (int j = 0; j < currentSlotMachine.Rows(); j++)
            {
                // The row index is mirrored: with Rows() = 3, j = 0 reads queued row 2, so the j
                // passed on counts from the other end.
                int value = reelManager[i].GetQueuedIconResult((currentSlotMachine.Rows() - 1) - j);
                if (value == RANDOM_WILD)
                {
                    Debug.LogWarning(value);
                    fa.Fu_FeatureSymbol(i, j);
                }
            }
        }
    }

    public void ActiveFu()
    {
        StartCoroutine(ProcessFu());
    }

    void ActiveShou()
    {

    }

    public void ProcessShou(int symInd)
    {
        fa.CleanUpFu();
        fa.CleanUpLu();
        fa.CleanUpShou();
        StartCoroutine(fa.PlayShouAnimation(symInd));
    }

    public void CleanUp()
    {
        fa.CleanUp();
    }
}
