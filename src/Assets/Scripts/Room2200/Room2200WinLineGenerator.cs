/*
 * After the base GenerateLine runs, walks every object under linesHolder depth-first, collects
 * those named like the whiteLine or whiteDot prefabs, then moves each up one level to its
 * grandparent.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;

public class Room2200WinLineGenerator : WinLineGenerator
{
    [Space(10)]
    public GameObject whiteLine;
    public GameObject whiteDot;

    private List<GameObject> whiteObjectList;

    public override void GenerateLine()
    {
        base.GenerateLine();

        whiteObjectList = new List<GameObject>();

        GetWhiteObjectRecursive(linesHolder);

        // Reparenting waits until the walk ends, so child indices don't shift mid-traversal.
        foreach (GameObject obj in whiteObjectList)
        {
            obj.transform.SetParent(obj.transform.parent.parent);
        }
    }

    private void GetWhiteObjectRecursive(GameObject target)
    {
        CheckIsWhite(target);
        for (int i = 0; i < target.transform.childCount; i++)
        {
            GetWhiteObjectRecursive(target.transform.GetChild(i).gameObject);
        }
    }

    private void CheckIsWhite(GameObject target)
    {
        // The match is by name alone.
        if (target.name == whiteLine.name || target.name == whiteDot.name)
        {
            whiteObjectList.Add(target);
        }
    }
}
