/*
 * After the base class builds the win lines, every object in the linesHolder hierarchy whose name
 * matches the whiteLine or whiteDot object is moved up one level, to its grandparent.
 */
using UnityEngine;
using System.Collections.Generic;
using ValbeTia.Utils;

public class Room5400_WinLineGenerator : WinLineGenerator
{
    [Space(10)]
    public GameObject whiteLine;
    public GameObject whiteDot;
    private List<GameObject> whiteObjectList;

    public override void GenerateLine()
    {
        base.GenerateLine();
        whiteObjectList = new List<GameObject>();
        // Matches are collected first and moved afterwards, because reparenting during the walk
        // would change the child counts and indices being iterated.
        GetWhiteObjectRecursive(linesHolder);
        foreach (GameObject whiteObject in whiteObjectList)
        {
            whiteObject.transform.SetParent(whiteObject.transform.parent.parent);
        }
    }

    void GetWhiteObjectRecursive(GameObject target)
    {
        CheckIsWhite(target);

        for (int i = 0; i < target.transform.childCount; i++)
        {
            GetWhiteObjectRecursive(target.transform.GetChild(i).gameObject);
        }
    }

    void CheckIsWhite(GameObject target)
    {
        if (target.name == whiteLine.name || target.name == whiteDot.name)
        {
            whiteObjectList.Add(target);
        }
    }
}
