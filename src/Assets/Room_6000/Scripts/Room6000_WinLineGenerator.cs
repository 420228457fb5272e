/*
 * Extends the base win line generator for this room. After lines are generated, every white line
 * or dot object found under linesHolder is moved up one level in the hierarchy. Line-number badges
 * are dimmed, animated or reset through their Image and Animator components.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;


public class Room6000_WinLineGenerator : WinLineGenerator
{
    [Space(10)]
    public GameObject whiteLine;
    public GameObject whiteDot;
    private List<GameObject> whiteObjectList;

    public override void GenerateLine()
    {
        base.GenerateLine();
        whiteObjectList = new List<GameObject>();
        // Matches are collected before any reparenting, so moving objects does not disturb the
        // recursive walk. The walk also checks linesHolder itself.
        GetWhiteObjectRecursive(linesHolder);

        foreach (GameObject obj in whiteObjectList)
        {
            // SetParent keeps world position by default, so each object moves up one level without
            // shifting on screen.
            obj.transform.SetParent(obj.transform.parent.parent);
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
        // Matching is by exact name against the whiteLine and whiteDot objects.
        if (target.name == whiteLine.name || target.name == whiteDot.name)
        {
            whiteObjectList.Add(target);
        }
    }


    public void DimLine(bool isDim = true)
    {
        for (int i = 0; i < lineNumber_All.Length; i++)
        {
            if (isDim)
            {
                // Dimming only halves alpha, and PlayLineNumberAnimation restores full opacity for
                // the line it plays.
                lineNumber_All[i].GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 0.5f);
            }
            else
            {
                lineNumber_All[i].GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 1);
            }
        }
    }
    public override void PlayLineNumberAnimation(int line)
    {
        if (lineNumber_All.Length != 0 && lineNumber_All[line] != null)
        {
            lineNumber_All[line].GetComponent<Animator>().Play("Line_" + (line + 1).ToString());
            lineNumber_All[line].GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 1);
        }
    }
    public override void StopLineNumberAnimation()
    {
        if (lineNumber_All.Length != 0)
        {
            for (int i = 0; i < lineNumber_All.Length; i++)
            {
                lineNumber_All[i].GetComponent<Animator>().Play("Idle");                
            }
        }
    }
    public override void PlayAllLineNumberAnimation()
    {
        if (lineNumber_All.Length != 0)
        {
            for (int i = 0; i < lineNumber_All.Length; i++)
            {
                lineNumber_All[i].GetComponent<Animator>().Play("Line_" + (i + 1).ToString());
                lineNumber_All[i].GetComponent<UnityEngine.UI.Image>().color = new Color(1, 1, 1, 1);
            }
        }
    }

}
