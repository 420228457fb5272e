/*
 * Spawns stacked icon clones inside the first reel holder and later breaks chosen ones with
 * effects. InstantiateIconObject builds iconList from the survivors kept in previousIconList,
 * followed by the new clones. AnimateEffect plays break effects and drop animations for the given
 * indices, destroys those icons after half a second, and saves the remaining icons to
 * previousIconList for the next round. The count field sets where a new stack starts: the first
 * call after CleanUp starts at adjustmentPosY, and later calls start above the visible area at
 * outOfScreenPosY.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
public class Room5700CustomReelAnimation : MonoBehaviour
{
    public GameObject iconObject;
    public GameObject[] reelHolder;
    public GameObject[] breakEffects;
    public float posYValue = 0.51f;
    public float adjustmentPosY = -0.382f;
    /// <summary>
    /// Number of spawn calls with a non-zero length since the last CleanUp; the code only checks
    /// whether it is zero.
    /// </summary>
    private int count = 0;
    private SlotMachineCore currentSlotMachine;
    private Room5700SpinManager spinManager5700;
    List<GameObject> effectList;
    [SerializeField] List<GameObject> iconList;
    [SerializeField] List<GameObject> previousIconList;

    private float defaultPosY = -0.382f;
    private float outOfScreenPosY = 1.148f;
    private Vector3 defaultIconScale = new Vector3(0.42f, 0.42f, 1f);

    public int cloneLength;
    public int[] symIds;
    public List<int> destroyIndex;

    public float waitTest = 2f;

    /// <summary>
    /// Every clone spawned since the last DestroyAllObject, including ones already destroyed
    /// elsewhere, which then compare equal to null.
    /// </summary>
    List<GameObject> cloneObjectList;

    void Awake()
    {
        currentSlotMachine = FindObjectOfType<SlotMachineCore>();
        spinManager5700 = FindObjectOfType<Room5700SpinManager>();
        //Store effect objects
        effectList = new List<GameObject>();
        for (int i = 0; i < breakEffects.Length; i++)
        {
            effectList.Add(breakEffects[i]);
        }

        cloneObjectList = new List<GameObject>();
    }

    public void InstantiateIconObject(int[] icon, int instantiateLength)
    {
        cloneLength = instantiateLength;
        symIds = icon;
        // A zero length still records cloneLength and symIds, but it spawns nothing and leaves
        // count, iconList and the break effects untouched.
        if(instantiateLength == 0)
        {
            return;
        }

        if (count > 0)
        {
            defaultPosY = outOfScreenPosY;
        }
        else
        {
            defaultPosY = adjustmentPosY;
        }

        iconList = new List<GameObject>();

        DeactiveBreakEffect();
        if(previousIconList.Count > 0)
        {
            foreach (var clone in previousIconList)
            {
                if (clone != null)
                {
                    iconList.Add(clone);
                }
            }
        }

        // Each clone after the first sits posYValue higher. For three icons, the first call places
        // them at -0.382, 0.128 and 0.638, and a later call places them at 1.148, 1.658 and 2.168.
        for (int i = 0; i < instantiateLength; i++)
        {
            if(i != 0)
            {
                defaultPosY += posYValue; 
            } 

            GameObject instantiateObject = Instantiate(iconObject, reelHolder[0].transform);
            instantiateObject.name = "CloneIcon" + i;
            instantiateObject.transform.localPosition = new Vector3(-0.99f, defaultPosY, 1.495f);
     
            instantiateObject.GetComponent<Room5700IconController>().SetSymbol(icon[i]);
            cloneObjectList.Add(instantiateObject);
            iconList.Add(instantiateObject);

        }
        count++;
    }


    public IEnumerator AnimateEffect(List<int> tempList)
    {
        // Copies the list so that later changes to the caller's list do not reach this coroutine.
        List<int> destroyInd = new List<int>(tempList);
        destroyIndex = destroyInd;
        if(destroyInd.Count == 0)
        { yield break; }


        // Break index 0 uses effect slot and icon slot 2, index 1 uses slot 1, and index 2 uses
        // slot 0. The slot counts into iconList, where survivors come before new clones.
        for (int i = 0; i < destroyInd.Count; i++)
        {
            int index = IdentifyBreakIndex(destroyInd[i]);
            effectList[index].SetActive(true);
            iconList[index].GetComponent<Room5700IconController>().PlayDropEffect();
        }
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < destroyInd.Count; i++)
        {
            int index = IdentifyBreakIndex(destroyInd[i]);
            iconList[index].GetComponent<Room5700IconController>().DestroyObject();
        }



        //Re-store clone objects as a white list before clear up
        if (iconList.Count > 0)
        {
            previousIconList = new List<GameObject>();
            // Destroy takes effect at the end of the frame, so icons destroyed just above can
            // still pass this null check. InstantiateIconObject filters them out on its next call.
            foreach (var clone in iconList)
            {
                if (clone != null)
                {
                    previousIconList.Add(clone);
                }
            }
        }

        iconList.Clear();
    }

    public void HideCloneIcon(bool isHide = true)
    {
        if(iconList.Count == 0)
        { return; }

        Vector3 setVector = Vector3.zero;
        Vector3 iconVector = new Vector3(0.42f, 0.42f, 0.42f);
        // Hiding sets the scale to zero. Showing uses a uniform 0.42, which differs from
        // defaultIconScale in z.
        if (isHide) { setVector = Vector3.zero; } else { setVector = iconVector;}

        if (iconList.Count > 0)
        {
            foreach (var obj in iconList)
            {
                if (obj != null)
                {
                    obj.transform.localScale = setVector;
                }
            }
        }
    }

    public void CleanUp()
    {
        // Resets count so the next stack starts at adjustmentPosY instead of off screen.
        count = 0;
    }

    void DeactiveBreakEffect()
    {
        for (int i = 0; i < breakEffects.Length; i++)
        {
            breakEffects[i].SetActive(false);
        }
    }

    /// <summary>
    /// Reverses 0..2 into 2..0; any other input logs a warning and returns -1.
    /// </summary>
    int IdentifyBreakIndex(int index)
    {
        int value = 0;
        switch (index)
        {
            case 0:
                value = 2;
                break;
            case 1:
                value = 1;
                break;
            case 2:
                value = 0;
                break;
            default:
                value = -1;
                Debug.LogWarning("IdentifyBreakIndex: " + index);
                break;
        }
        return value;
    }

    /// <summary>
    /// Only cloneObjectList is emptied. iconList and previousIconList keep their references, which
    /// become null once destruction completes.
    /// </summary>
    public void DestroyAllObject()
    {
        foreach(var clone in cloneObjectList)
        {
            if(clone != null)
            {
                clone.GetComponent<Room5700IconController>().DestroyObject();
            }
        }

        cloneObjectList = new List<GameObject>();
    }
}
}
