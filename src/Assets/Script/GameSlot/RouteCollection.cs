/*
 * Builds a fixed catalogue of straight start-to-end routes from eight scene points and hands them
 * out by a string ID. Awake fills two lists once, and GetPath only reads them, so GetPath must not
 * be called before this component's Awake has run. Linear routes ("L" IDs) run between the four
 * edge points, with grid offsets added to their start or end. The four special routes ("S" IDs)
 * run from an edge point to the opposite long point. An ID is simply an index into its list, so
 * the order of the Add calls in GeneratePath defines what every ID means.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish9
{
    public class RouteCollection : MonoBehaviour
    {
        /// <summary>
        /// Only each point's localPosition is read, so every route is in the coordinates of the
        /// points' parent, not in world space.
        /// </summary>
        [SerializeField, Space(15)]
        Transform topPoint;
        [SerializeField]
        Transform btmPoint;
        [SerializeField]
        Transform leftPoint;
        [SerializeField]
        Transform rightPoint;
        /// <summary>
        /// These far targets are used only by the four special routes.
        /// </summary>
        [SerializeField, Space(15)]
        Transform longTopPoint;
        [SerializeField]
        Transform longBtmPoint;
        [SerializeField]
        Transform longLeftPoint;
        [SerializeField]
        Transform longRightPoint;

        /// <summary>
        /// This is the grid step between neighbouring offsets. With h_Expend 5, horizontal offsets
        /// reach ±10, and with v_Expend 3, vertical offsets reach ±6.
        /// </summary>
        float pointSpacing = 2;
        int h_Expend = 5;
        int v_Expend = 3;

        List<Path> linearPathList;
        List<Path> specialPathList;

        /// <summary>
        /// Sets how many of the outermost end offsets are trimmed from pairs at the far corner, as
        /// applied in the two "Limit for corner" checks.
        /// </summary>
        int cornerCount = 2;

        // Seq "L" - normal path seq & "S" - special path
        void Awake()
        {
            GeneratePath();

        }
        /// <summary>
        /// Splits the ID into a one-character prefix and an integer index: "L12" gives
        /// linearPathList[12] and "S2" gives specialPathList[2]. Any other prefix returns null. An
        /// empty ID, a non-numeric remainder or an index outside the list throws instead. With the
        /// current counts, valid IDs are L0 to L499 and S0 to S3.
        /// </summary>
        public Path GetPath(string pathId)
        {
            string t = pathId.Substring(0, 1);
            int pId = int.Parse(pathId.Substring(1));

            switch (t)
            {
                case "L": 
                    return (linearPathList[pId]);

                case "S":
                    return (specialPathList[pId]);
            }

            return null;

        }

        /// <summary>
        /// Creates fresh lists, so a second call rebuilds the same IDs rather than appending. The
        /// 500 linear routes are 4 straight crossings, 176 from the left/right loop and 320 from
        /// the top/bottom loop.
        /// </summary>
        void GeneratePath()
        {
            linearPathList = new List<Path>();
            specialPathList = new List<Path>();

            //seq L
            linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition));
            // Together with the entry above, these are L0 to L3, the straight crossings between
            // opposite edge points.
            linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition));
            linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition));
            linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition));
            //seq S
            specialPathList.Add(new Path(leftPoint.localPosition, longRightPoint.localPosition));
            // Together with the entry above, these are S0 to S3, each running from an edge point
            // to the long point on the opposite side.
            specialPathList.Add(new Path(rightPoint.localPosition, longLeftPoint.localPosition));
            specialPathList.Add(new Path(topPoint.localPosition, longBtmPoint.localPosition));
            specialPathList.Add(new Path(btmPoint.localPosition, longTopPoint.localPosition));


            //Inside Path
            for (int loopV = 0; loopV <= v_Expend; ++ loopV)
            {

                Vector3 vPoint = new Vector3(0, loopV * pointSpacing, 0);
                // The pass with no start offset adds 24 side-to-top/bottom routes for loopH 0 to
                // 5, plus 12 side-to-side routes with the end shifted by ±2, ±4 or ±6. ptr starts
                // at 1 so that L0 and L1 are not added twice.
                if (loopV == 0 )
                {
                   

                    for (int loopH = 0; loopH <= h_Expend; ++loopH)
                    {
                        Vector3 hPoint = new Vector3(loopH * pointSpacing, 0, 0);
                        linearPathList.Add(new Path(leftPoint.localPosition, topPoint.localPosition + hPoint));
                        linearPathList.Add(new Path(leftPoint.localPosition, btmPoint.localPosition + hPoint));
                        linearPathList.Add(new Path(rightPoint.localPosition, topPoint.localPosition - hPoint));
                        linearPathList.Add(new Path(rightPoint.localPosition, btmPoint.localPosition - hPoint));

                    }
                    for (int ptr = 1; ptr <= v_Expend; ++ptr)
                    {
                        Vector3 vPoint2 = new Vector3(0, ptr * pointSpacing, 0);
                        linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition + vPoint2));
                        linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition - vPoint2));
                        linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition + vPoint2));
                        linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition - vPoint2));

                    }


                }
                else
                {
       

                    for (int loopH = 0; loopH <= h_Expend; ++loopH)
                    {
                        Vector3 hPoint = new Vector3(loopH * pointSpacing, 0, 0);
                        // Starts shifted +Y pair with the bottom side and starts shifted -Y pair
                        // with the top side, on both left and right.
                        linearPathList.Add(new Path(leftPoint.localPosition + vPoint, btmPoint.localPosition + hPoint));
                        linearPathList.Add(new Path(leftPoint.localPosition - vPoint, topPoint.localPosition + hPoint));
                        linearPathList.Add(new Path(rightPoint.localPosition + vPoint, btmPoint.localPosition - hPoint));
                        linearPathList.Add(new Path(rightPoint.localPosition - vPoint, topPoint.localPosition - hPoint));
                    }

                    // ptr runs from -3 to 3, so side-to-side ends can shift either way, including
                    // the unshifted end at 0.
                    for (int ptr = -v_Expend; ptr <= v_Expend; ++ ptr)
                    {
                        // With v_Expend 3 and cornerCount 2, loopV 1 keeps all 7 ends, while loopV
                        // 2 and 3 drop ptr -3 and -2 and keep 5. This gives 52 routes for loopV 1
                        // and 44 each for loopV 2 and 3.
                        if(loopV <= v_Expend - cornerCount || ptr >= cornerCount - v_Expend){// Limit for corner
                            Vector3 vPoint2 = new Vector3(0, ptr * pointSpacing, 0);
                            linearPathList.Add(new Path(leftPoint.localPosition + vPoint, rightPoint.localPosition + vPoint2));
                            linearPathList.Add(new Path(leftPoint.localPosition - vPoint, rightPoint.localPosition + vPoint2));
                            linearPathList.Add(new Path(rightPoint.localPosition + vPoint, leftPoint.localPosition + vPoint2));
                            linearPathList.Add(new Path(rightPoint.localPosition - vPoint, leftPoint.localPosition + vPoint2));
                        }
                    }
                }
            }


            //Row - H
            for (int loopH = 0; loopH <= h_Expend; ++loopH)
            {
                Vector3 hPoint = new Vector3(loopH * pointSpacing, 0, 0);
                // The pass with no start offset adds 16 top/bottom-to-side routes for end offsets
                // 0 to 6, plus 20 top-to-bottom routes shifted by ±2 to ±10. ptr starts at 1 so
                // that L2 and L3 are not repeated.
                if (loopH == 0)
                {
                    

                    for (int loopV = 0; loopV <= v_Expend; ++loopV)
                    {
                        Vector3 vPoint = new Vector3(0, loopV * pointSpacing, 0);
                        linearPathList.Add(new Path(topPoint.localPosition, leftPoint.localPosition - vPoint));
                        linearPathList.Add(new Path(topPoint.localPosition, rightPoint.localPosition - vPoint));
                        linearPathList.Add(new Path(btmPoint.localPosition, leftPoint.localPosition + vPoint));
                        linearPathList.Add(new Path(btmPoint.localPosition, rightPoint.localPosition + vPoint));
                    }
                    for (int ptr = 1; ptr <= h_Expend; ++ptr)
                    {
                        Vector3 hPoint2 = new Vector3(ptr * pointSpacing, 0, 0);
                        linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition + hPoint2));
                        linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition - hPoint2));
                        linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition + hPoint2));
                        linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition - hPoint2));

                    }


                }
                else
                {
                    for (int loopV = 0; loopV <= v_Expend; ++loopV)
                    {
                        Vector3 vPoint = new Vector3(0, loopV * pointSpacing, 0);
                        // Starts shifted +X pair with the left side and starts shifted -X pair
                        // with the right side.
                        linearPathList.Add(new Path(topPoint.localPosition + hPoint, leftPoint.localPosition - vPoint));
                        linearPathList.Add(new Path(topPoint.localPosition - hPoint, rightPoint.localPosition - vPoint));
                        linearPathList.Add(new Path(btmPoint.localPosition + hPoint, leftPoint.localPosition + vPoint));
                        linearPathList.Add(new Path(btmPoint.localPosition - hPoint, rightPoint.localPosition + vPoint));

                    }

                    for (int ptr = -h_Expend; ptr <= h_Expend; ++ptr)
                    {
                        // With h_Expend 5, loopH 1 to 3 keep all 11 ends, while loopH 4 and 5 keep
                        // only ptr -3 to 5. Each pass therefore adds 60 or 52 routes.
                        if (loopH <= h_Expend - cornerCount || ptr >= cornerCount - h_Expend)
                        {
                            Vector3 hPoint2 = new Vector3(ptr * pointSpacing, 0, 0);
                            linearPathList.Add(new Path(topPoint.localPosition + hPoint, btmPoint.localPosition + hPoint2));
                            linearPathList.Add(new Path(topPoint.localPosition - hPoint, btmPoint.localPosition + hPoint2));
                            linearPathList.Add(new Path(btmPoint.localPosition + hPoint, topPoint.localPosition + hPoint2));
                            linearPathList.Add(new Path(btmPoint.localPosition - hPoint, topPoint.localPosition + hPoint2));
                        }

                    }

                }
            }
        }
        /// <summary>
        /// GetPath returns the instance held in the list, so changing its fields changes that route
        /// for every later caller.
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
    }
  
}
