/*
 * Builds a fixed table of straight routes from eight anchor transforms when the component wakes,
 * and looks routes up by a short text id. Each route is a start and an end position. Awake fills
 * two lists in a set order. The linear list holds 500 routes fanned out from the four edge anchors
 * across grids of offsets. The special list holds four routes that end at the far anchors. GetPath
 * reads the first character as the list and the rest as an index, so an id keeps meaning the same
 * route only while the build order and loop bounds stay as they are.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish
{
  public class RouteCollection : MonoBehaviour
  {
    /// <summary>
    /// Endpoints are copied from the anchors' localPosition values, so they are in the anchors'
    /// parent space, and moving an anchor later does not change a built route.
    /// </summary>
    [System.Serializable]
    public class Path
    {
      public Vector3 start;
      public Vector3 end;

      public Path(Vector3 start, Vector3 end)
      {
        this.start = start;
        this.end = end;
      }
    }

    /// <summary>
    /// Edge anchors: every route, linear or special, starts from one of these, sometimes shifted by
    /// a grid offset.
    /// </summary>
    [Space(15)]
    [SerializeField] private Transform topPoint;
    [SerializeField] private Transform btmPoint;
    [SerializeField] private Transform leftPoint;
    [SerializeField] private Transform rightPoint;

    /// <summary>
    /// Far anchors, used only as end points of the four special routes.
    /// </summary>
    [Space(15)]
    [SerializeField] private Transform longTopPoint;
    [SerializeField] private Transform longBtmPoint;
    [SerializeField] private Transform longLeftPoint;
    [SerializeField] private Transform longRightPoint;

    /// <summary>
    /// Gap between neighbouring grid offsets: with 5 horizontal and 3 vertical steps, offsets reach
    /// 10 units along x and 6 units along y from an anchor.
    /// </summary>
    private float pointSpacing = 2f;

    /// <summary>
    /// Offset step counts per axis; the loops run 0..N inclusive, giving 6 horizontal and 4
    /// vertical offset positions.
    /// </summary>
    private int h_Expend = 5;
    private int v_Expend = 3;
    /// <summary>
    /// In the shifted-start passes, start steps above Expend - cornerCount (v 2–3, h 4–5) drop end
    /// steps below cornerCount - Expend (v_temp -3 and -2, h_temp -5 and -4).
    /// </summary>
    private int cornerCount = 2;

    private List<Path> linearPathList;
    private List<Path> specialPathList;

    /// <summary>
    /// Routes exist only after Awake; a GetPath call made earlier indexes a null list and throws.
    /// </summary>
    private void Awake()
    {
      GeneratePath();
    }

    /// <summary>
    /// Example: "L12" gives type "L" and index 12 and returns linearPathList[12], and "S3" returns
    /// the last special route. Any other first letter, lowercase included, returns null. A
    /// non-numeric tail, an index past the list (500 linear, 4 special) or an empty or null id
    /// throws instead.
    /// </summary>
    public Path GetPath(string pathId)
    {
      string type = pathId.Substring(0, 1);
      int id = int.Parse(pathId.Substring(1));

      switch (type)
      {
        case "L":
          return linearPathList[id];

        case "S":
          return specialPathList[id];

        default:
          return null;
      }
    }

    /// <summary>
    /// Add order is the id scheme: indices 0–3 are the straight edge-to-edge routes, 4–179 come
    /// from the vertical-offset sweep and 180–499 from the horizontal-offset sweep. Changing a loop
    /// bound, the cornerCount filter or any add renumbers every later route, while changing
    /// pointSpacing only moves endpoints.
    /// </summary>
    private void GeneratePath()
    {
      linearPathList = new List<Path>();
      specialPathList = new List<Path>();
      linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition));
      linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition));
      linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition));
      linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition));

      // Same order as linear indices 0–3, but ending at the far anchors, so S0 starts where L0
      // starts.
      specialPathList.Add(new Path(leftPoint.localPosition, longRightPoint.localPosition));
      specialPathList.Add(new Path(rightPoint.localPosition, longLeftPoint.localPosition));
      specialPathList.Add(new Path(topPoint.localPosition, longBtmPoint.localPosition));
      specialPathList.Add(new Path(btmPoint.localPosition, longTopPoint.localPosition));

      for (int v = 0; v <= v_Expend; v++)
      {
        Vector3 v_destination = new Vector3(0, v * pointSpacing, 0);
        // At v = 0 the side starts are unshifted; v_temp begins at 1 below because offset 0 would
        // repeat L0 and L1.
        if (v == 0)
        {
          // The x offset is added for left starts and subtracted for right starts, so the two fans
          // mirror each other; 6 steps × 4 adds = 24 routes.
          for (int h = 0; h <= h_Expend; h++)
          {
            Vector3 h_destination = new Vector3(h * pointSpacing, 0, 0);
            linearPathList.Add(new Path(leftPoint.localPosition, topPoint.localPosition + h_destination));
            linearPathList.Add(new Path(leftPoint.localPosition, btmPoint.localPosition + h_destination));
            linearPathList.Add(new Path(rightPoint.localPosition, topPoint.localPosition - h_destination));
            linearPathList.Add(new Path(rightPoint.localPosition, btmPoint.localPosition - h_destination));
          }

          for (int v_temp = 1; v_temp <= v_Expend; v_temp++)
          {
            Vector3 v_destination_temp = new Vector3(0, v_temp * pointSpacing, 0);
            linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition + v_destination_temp));
            linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition - v_destination_temp));
            linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition + v_destination_temp));
            linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition - v_destination_temp));
          }
        }
        else
        {
          // Shifted starts: +v starts end on the bottom anchor row and -v starts on the top row,
          // each fanned over the 6 x offsets.
          for (int h = 0; h <= h_Expend; h++)
          {
            Vector3 h_destination = new Vector3(h * pointSpacing, 0, 0);
            linearPathList.Add(new Path(leftPoint.localPosition + v_destination, (btmPoint.localPosition + h_destination)));
            linearPathList.Add(new Path(leftPoint.localPosition - v_destination, (topPoint.localPosition + h_destination)));
            linearPathList.Add(new Path(rightPoint.localPosition + v_destination, (btmPoint.localPosition - h_destination)));
            linearPathList.Add(new Path(rightPoint.localPosition - v_destination, (topPoint.localPosition - h_destination)));
          }

          // Side-to-side ends span v_temp -3..3, and offset 0 is included because the start itself
          // is already shifted.
          for (int v_temp = -v_Expend; v_temp <= v_Expend; v_temp++)
          {
            // Example: v = 1 passes every v_temp (1 <= 1), giving 7 × 4 = 28 routes. For v = 2 or
            // 3 the first test fails, so only v_temp -1..3 pass, giving 20.
            if (v <= v_Expend - cornerCount || v_temp >= cornerCount - v_Expend)
            {
              Vector3 v_destination_temp = new Vector3(0, v_temp * pointSpacing, 0);
              linearPathList.Add(new Path(leftPoint.localPosition + v_destination, rightPoint.localPosition + v_destination_temp));
              linearPathList.Add(new Path(leftPoint.localPosition - v_destination, rightPoint.localPosition + v_destination_temp));
              linearPathList.Add(new Path(rightPoint.localPosition + v_destination, leftPoint.localPosition + v_destination_temp));
              linearPathList.Add(new Path(rightPoint.localPosition - v_destination, leftPoint.localPosition + v_destination_temp));
            }
          }
        }
      }

      // Same pattern with the axes swapped: top and bottom starts are shifted by h, and routes end
      // on side anchors shifted by v or on the opposite anchor shifted by h_temp.
      for (int h = 0; h <= h_Expend; h++)
      {
        Vector3 h_destination = new Vector3(h * pointSpacing, 0, 0);
        if (h == 0)
        {
          for (int v = 0; v <= v_Expend; v++)
          {
            Vector3 v_destination = new Vector3(0, v * pointSpacing, 0);
            linearPathList.Add(new Path(topPoint.localPosition, leftPoint.localPosition - v_destination));
            linearPathList.Add(new Path(topPoint.localPosition, rightPoint.localPosition - v_destination));
            linearPathList.Add(new Path(btmPoint.localPosition, leftPoint.localPosition + v_destination));
            linearPathList.Add(new Path(btmPoint.localPosition, rightPoint.localPosition + v_destination));
          }

          // h_temp begins at 1 because offset 0 would repeat L2 and L3.
          for (int h_temp = 1; h_temp <= h_Expend; h_temp++)
          {
            Vector3 h_destination_temp = new Vector3(h_temp * pointSpacing, 0, 0);
            linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition + h_destination_temp));
            linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition - h_destination_temp));
            linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition + h_destination_temp));
            linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition - h_destination_temp));
          }
        }
        else
        {
          for (int v = 0; v <= v_Expend; v++)
          {
            Vector3 v_destination = new Vector3(0, v * pointSpacing, 0);
            linearPathList.Add(new Path(topPoint.localPosition + h_destination, leftPoint.localPosition - v_destination));
            linearPathList.Add(new Path(topPoint.localPosition - h_destination, rightPoint.localPosition - v_destination));
            linearPathList.Add(new Path(btmPoint.localPosition + h_destination, leftPoint.localPosition + v_destination));
            linearPathList.Add(new Path(btmPoint.localPosition - h_destination, rightPoint.localPosition + v_destination));
          }

          for (int h_temp = -h_Expend; h_temp <= h_Expend; h_temp++)
          {
            // Example: h = 1..3 keep all 11 h_temp values (44 routes), while h = 4 or 5 keep only
            // h_temp -3..5 (36 routes).
            if (h <= h_Expend - cornerCount || h_temp >= cornerCount - h_Expend)
            {
              Vector3 h_destination_temp = new Vector3(h_temp * pointSpacing, 0, 0);
              linearPathList.Add(new Path(topPoint.localPosition + h_destination, btmPoint.localPosition + h_destination_temp));
              linearPathList.Add(new Path(topPoint.localPosition - h_destination, btmPoint.localPosition + h_destination_temp));
              linearPathList.Add(new Path(btmPoint.localPosition + h_destination, topPoint.localPosition + h_destination_temp));
              linearPathList.Add(new Path(btmPoint.localPosition - h_destination, topPoint.localPosition + h_destination_temp));
            }
          }
        }
      }
    }
  }
}
