/*
 * Builds two indexed lists of start/end position pairs from eight anchor Transforms once on Awake,
 * and returns a pair by a short text id. The linear list first holds straight runs between the
 * four edge anchors. After those comes a fan of runs whose ends are shifted along the edges in
 * steps of pointSpacing. The special list holds runs from an edge anchor to the far anchor on the
 * opposite side. Callers address paths only by their position in these lists, so the order in
 * which GeneratePath adds entries is the id scheme.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.BranoNex
{
    public class RouteCollection : MonoBehaviour
    {
        /// <summary>
        /// Edge anchors; every path starts at one of these, possibly offset, and their
        /// localPosition values are read once in Awake, so moving them later does not change the
        /// paths.
        /// </summary>
        [Space(15f)]
        [SerializeField] private Transform topPoint;
        [SerializeField] private Transform btmPoint;
        [SerializeField] private Transform leftPoint;
        [SerializeField] private Transform rightPoint;

        /// <summary>
        /// Far anchors, used only as the end points of the four special paths.
        /// </summary>
        [Space(15f)]
        [SerializeField] private Transform longTopPoint;
        [SerializeField] private Transform longBtmPoint;
        [SerializeField] private Transform longLeftPoint;
        [SerializeField] private Transform longRightPoint;

        /// <summary>
        /// Filled only by GeneratePath; null until Awake has run.
        /// </summary>
        List<Path> linearPathList;
        List<Path> specialPathList;

        /// <summary>
        /// Plain start/end pair, holding copies of the anchor positions taken at build time.
        /// </summary>
        [System.Serializable]
        public class Path
        {
            public Vector3 start;
            public Vector3 end;

            public Path(Vector3 start, Vector3 end) { this.start = start; this.end = end; }
        }

        /// <summary>
        /// Not serialized, so these are set only here. With spacing 2, h_Expend 5 gives horizontal
        /// offsets 0, 2, ... 10 and v_Expend 3 gives vertical offsets 0, 2, 4, 6; changing any of
        /// them changes how many paths are built and shifts every id past L3.
        /// </summary>
        float pointSpacing = 2f;
        int h_Expend = 5;
        int v_Expend = 3;
        int cornerCount = 2;

        /// <summary>
        /// Builds the lists at load, so they exist before other scripts' Start calls; a GetPath
        /// call before this hits the null lists.
        /// </summary>
        private void Awake()
        {
            GeneratePath();
        }

        private void GeneratePath()
        {
            //mo list
            linearPathList = new List<Path>();
            specialPathList = new List<Path>();

            // Ids L0 to L3: the straight runs left to right, right to left, top to bottom and
            // bottom to top.
            linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition));
            linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition));

            linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition));
            linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition));

            // Ids S0 to S3, from each edge anchor to the far anchor on the opposite side.
            specialPathList.Add(new Path(leftPoint.localPosition, longRightPoint.localPosition));
            specialPathList.Add(new Path(rightPoint.localPosition, longLeftPoint.localPosition));

            specialPathList.Add(new Path(topPoint.localPosition, longBtmPoint.localPosition));
            specialPathList.Add(new Path(btmPoint.localPosition, longTopPoint.localPosition));

            // Paths starting on the left or right edge; v sets how far the start is shifted up or
            // down by longMargin, and v of 0 means the unshifted anchor.
            for (int v = 0; v <= v_Expend; v++)
            {
                var longMargin = new Vector3(0, v * pointSpacing, 0);
                if (v == 0)
                {
                    //mo tren
                    for (int h = 0; h <= h_Expend; h++)
                    {
                        var margin = new Vector3(h * pointSpacing, 0, 0);
                        // From the left, the top and bottom targets shift right by margin; from
                        // the right they shift left, so each start fans across the width.
                        linearPathList.Add(new Path(leftPoint.localPosition, topPoint.localPosition + margin));
                        linearPathList.Add(new Path(leftPoint.localPosition, btmPoint.localPosition + margin));

                        linearPathList.Add(new Path(rightPoint.localPosition, topPoint.localPosition - margin));
                        linearPathList.Add(new Path(rightPoint.localPosition, btmPoint.localPosition - margin));
                    }

                    // Side-to-side runs with the end raised or lowered; starting at 1 skips the
                    // zero offset that would repeat L0 and L1.
                    for (int h = 1; h <= v_Expend; h++)
                    {
                        var margin = new Vector3(0, h * pointSpacing, 0);
                        linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition + margin));
                        linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition - margin));

                        linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition + margin));
                        linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition - margin));
                    }
                }
                else
                {
                    //mo ben~
                    for (int h = 0; h <= h_Expend; h++)
                    {
                        var margin = new Vector3(h * pointSpacing, 0, 0);
                        // A start moved up heads for the bottom edge and a start moved down heads
                        // for the top edge.
                        linearPathList.Add(new Path(leftPoint.localPosition + longMargin, btmPoint.localPosition + margin));
                        linearPathList.Add(new Path(leftPoint.localPosition - longMargin, topPoint.localPosition + margin));

                        linearPathList.Add(new Path(rightPoint.localPosition + longMargin, btmPoint.localPosition - margin));
                        linearPathList.Add(new Path(rightPoint.localPosition - longMargin, topPoint.localPosition - margin));
                    }

                    for (int h = -v_Expend; h <= v_Expend; h++)
                    {
                        // Drops the far corner: once v exceeds v_Expend - cornerCount (v of 2 or
                        // 3), targets with h below cornerCount - v_Expend (-1) are skipped, so v =
                        // 1 adds 7 targets and v = 2 and 3 add 5 each.
                        if(v <= v_Expend - cornerCount || h >= cornerCount - v_Expend)
                        { 
                            var margin = new Vector3(0, h * pointSpacing, 0);
                            linearPathList.Add(new Path(leftPoint.localPosition + longMargin, rightPoint.localPosition + margin));
                            linearPathList.Add(new Path(leftPoint.localPosition - longMargin, rightPoint.localPosition + margin));

                            linearPathList.Add(new Path(rightPoint.localPosition + longMargin, leftPoint.localPosition + margin));
                            linearPathList.Add(new Path(rightPoint.localPosition - longMargin, leftPoint.localPosition + margin));
                        }
                    }
                }
            }

            // Same scheme with the axes swapped: paths starting on the top or bottom edge, with h
            // shifting the start sideways by longHMargin.
            for (int h = 0; h <= h_Expend; h++)
            {
                var longHMargin = new Vector3(h * pointSpacing, 0, 0);

                if (h == 0)
                {
                    //mo tai
                    for (int v = 0; v <= v_Expend; v++)
                    {
                        var margin = new Vector3(0, v * pointSpacing, 0);
                        linearPathList.Add(new Path(topPoint.localPosition, leftPoint.localPosition - margin));
                        linearPathList.Add(new Path(topPoint.localPosition, rightPoint.localPosition - margin));

                        linearPathList.Add(new Path(btmPoint.localPosition, leftPoint.localPosition + margin));
                        linearPathList.Add(new Path(btmPoint.localPosition, rightPoint.localPosition + margin));
                    }

                    // Top-to-bottom runs with the end shifted sideways; starting at 1 avoids
                    // repeating L2 and L3.
                    for (int v = 1; v <= h_Expend; v++)
                    {
                        var margin = new Vector3(v * pointSpacing, 0, 0);
                        linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition + margin));
                        linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition - margin));

                        linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition + margin));
                        linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition - margin));
                    }
                }
                else
                {
                    //mo doc
                    for (int v = 0; v <= v_Expend; v++)
                    {
                        var margin = new Vector3(0, v * pointSpacing, 0);
                        linearPathList.Add(new Path(topPoint.localPosition + longHMargin, leftPoint.localPosition - margin));
                        linearPathList.Add(new Path(topPoint.localPosition - longHMargin, rightPoint.localPosition - margin));

                        linearPathList.Add(new Path(btmPoint.localPosition + longHMargin, leftPoint.localPosition + margin));
                        linearPathList.Add(new Path(btmPoint.localPosition - longHMargin, rightPoint.localPosition + margin));
                    }

                    for (int v = -h_Expend; v <= h_Expend; v++)
                    {
                        // Same corner filter: for h of 4 or 5, targets with v below -3 are
                        // dropped. Summed over both loops, the linear list ends with 500 entries,
                        // L0 to L499.
                        if(h <= h_Expend - cornerCount || v >= cornerCount - h_Expend)
                        { 
                            var margin = new Vector3(v * pointSpacing, 0, 0);
                            linearPathList.Add(new Path(topPoint.localPosition + longHMargin, btmPoint.localPosition + margin));
                            linearPathList.Add(new Path(topPoint.localPosition - longHMargin, btmPoint.localPosition + margin));

                            linearPathList.Add(new Path(btmPoint.localPosition + longHMargin, topPoint.localPosition + margin));
                            linearPathList.Add(new Path(btmPoint.localPosition - longHMargin, topPoint.localPosition + margin));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the first character as the list (L linear, S special) and the rest as a zero-based
        /// index; for example, "S2" returns top to far bottom and "L4" the first fanned path, left
        /// to the unshifted top anchor.
        /// </summary>
        public Path GetPath(string pathId)
        {
            string type = pathId.Substring(0, 1);
            // int.Parse throws on a non-numeric remainder, an empty id fails in Substring, and an
            // index past the list end throws rather than returning null.
            int index = int.Parse(pathId.Substring(1));
            switch (type)
            {
                case "L":
                    return linearPathList[index];
                case "S":
                    return specialPathList[index];
                // Only an unknown list letter yields null, so callers must check for it.
                default:
                    return null;
            }
        }
    }
}
