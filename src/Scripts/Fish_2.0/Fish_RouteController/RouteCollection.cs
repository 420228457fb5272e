/*
 * Builds a fixed catalogue of straight start-to-end paths from eight anchor transforms and hands
 * them out by string id. Awake calls GeneratePath, which fills two lists from the anchors' local
 * positions, so GetPath only works after Awake has run. An id is a list letter followed by an
 * index, so the ids depend entirely on the order in which GeneratePath appends paths.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
namespace MinoDex.Fish5 {

    public class RouteCollection : MonoBehaviour {

        [SerializeField, Space(15)]
        Transform topPoint;
        [SerializeField]
        Transform btmPoint;
        [SerializeField]
        Transform leftPoint;
        [SerializeField]
        Transform rightPoint;

        [SerializeField, Space(15)]
        Transform longTopPoint;
        [SerializeField]
        Transform longBtmPoint;
        [SerializeField]
        Transform longLeftPoint;
        [SerializeField]
        Transform longRightPoint;

        /// <summary>
        /// The list index is the id: with the current settings this list holds 500 paths (L0 to
        /// L499), and specialPathList holds S0 to S3.
        /// </summary>
        List<Path> linearPathList;
        List<Path> specialPathList;
        /// <summary>
        /// Gap between neighbouring offset endpoints; changing it moves endpoints but leaves the
        /// path count and ids unchanged.
        /// </summary>
        float pointSpacing = 2;

        /// <summary>
        /// h_Expend and v_Expend set how many spacing steps endpoints are offset along x and y, and
        /// cornerCount trims the outermost rows; changing any of them renumbers every later linear
        /// id.
        /// </summary>
        int h_Expend = 5;
        int v_Expend = 3;
        int cornerCount = 2;

        [Serializable]
        public class Path {
            public Vector3 start;
            public Vector3 end;
            public Path(Vector3 start, Vector3 end) {
                this.start = start;
                this.end = end;
            }
        }

        void Awake() {
            GeneratePath();
        }

        public Path GetPath(string pathId) {
            // For "L12" the type is "L" and the index is 12, which returns linearPathList[12]; an
            // unknown letter returns null, while an empty id or a non-numeric or out-of-range
            // index throws.
            string pathType = pathId.Substring(0, 1);
            int pathNo = int.Parse(pathId.Substring(1));
            switch (pathType) {
                case "L":
                    return linearPathList[pathNo];
                case "S":
                    return specialPathList[pathNo];
                default:
                    return null;
            }
        }

        void GeneratePath() {
            linearPathList = new List<Path>();
            specialPathList = new List<Path>();

            //one side
            linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition));
            // Together with the add above, ids L0 to L3 are left to right, right to left, top to
            // bottom and bottom to top.
            linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition));
            linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition));
            linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition));

            //special case
            specialPathList.Add(new Path(leftPoint.localPosition, longRightPoint.localPosition));
            specialPathList.Add(new Path(rightPoint.localPosition, longLeftPoint.localPosition));
            specialPathList.Add(new Path(topPoint.localPosition, longBtmPoint.localPosition));
            specialPathList.Add(new Path(btmPoint.localPosition, longTopPoint.localPosition));


            // Side-start block: row i moves the left and right start points up or down by
            // i*pointSpacing. With the defaults it adds 36 paths at i=0, 52 at i=1 and 44 each at
            // i=2 and 3, which is 176 paths, ids L4 to L179.
            for (int i = 0; i <= v_Expend; i++) {
                Vector3 v_distance = new Vector3(0, i * pointSpacing, 0);
                if (i == 0) {
                    for (int j = 0; j <= h_Expend; j++) {
                        Vector3 h_distance = new Vector3(j * pointSpacing, 0, 0);
                        // Paths starting on the left end at top or bottom points shifted right by
                        // j steps, and those starting on the right (two lines down) end at points
                        // shifted left, so endpoints spread toward the middle.
                        linearPathList.Add(new Path(leftPoint.localPosition, topPoint.localPosition + h_distance));
                        linearPathList.Add(new Path(leftPoint.localPosition, btmPoint.localPosition + h_distance));
                        linearPathList.Add(new Path(rightPoint.localPosition, topPoint.localPosition - h_distance));
                        linearPathList.Add(new Path(rightPoint.localPosition, btmPoint.localPosition - h_distance));
                    }

                    for (int j = 1; j <= v_Expend; j++) {
                        Vector3 h_distance = new Vector3(0, j * pointSpacing, 0);
                        // The offset here is along y despite the name: crossings that end j steps
                        // above or below the opposite point, with j starting at 1 so the flat
                        // crossings L0 and L1 are not repeated.
                        linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition + h_distance));
                        linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition - h_distance));
                        linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition + h_distance));
                        linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition - h_distance));
                    }
                } else {
                    for (int j = 0; j <= h_Expend; j++) {
                        Vector3 h_distance = new Vector3(j * pointSpacing, 0, 0);

                        // Starts moved up pair with bottom endpoints and starts moved down pair
                        // with top endpoints.
                        linearPathList.Add(new Path(leftPoint.localPosition + v_distance, btmPoint.localPosition + h_distance));
                        linearPathList.Add(new Path(leftPoint.localPosition - v_distance, topPoint.localPosition + h_distance));
                        linearPathList.Add(new Path(rightPoint.localPosition + v_distance, btmPoint.localPosition - h_distance));
                        linearPathList.Add(new Path(rightPoint.localPosition - v_distance, topPoint.localPosition - h_distance));
                    }

                    for (int j = -v_Expend; j <= v_Expend; j++) {
                        // Corner trim: with v_Expend 3 and cornerCount 2, row 1 keeps all seven
                        // end offsets j=-3..3, while rows 2 and 3 keep only j=-1..3, dropping the
                        // two lowest ends.
                        if (i <= v_Expend - cornerCount || j >= cornerCount - v_Expend) {
                            Vector3 h_distance = new Vector3(0, j * pointSpacing, 0);
                            linearPathList.Add(new Path(leftPoint.localPosition + v_distance, rightPoint.localPosition + h_distance));
                            linearPathList.Add(new Path(leftPoint.localPosition - v_distance, rightPoint.localPosition + h_distance));
                            linearPathList.Add(new Path(rightPoint.localPosition + v_distance, leftPoint.localPosition + h_distance));
                            linearPathList.Add(new Path(rightPoint.localPosition - v_distance, leftPoint.localPosition + h_distance));
                        }
                    }
                }
            }


            // Top/bottom-start block, the same as the one above with x and y swapped; it takes ids
            // L180 to L499: 36 paths at i=0, 60 each at i=1..3 and 52 each at i=4 and 5.
            for (int i = 0; i <= h_Expend; i++) {
                Vector3 h_distance = new Vector3(i * pointSpacing, 0, 0);
                if (i == 0) {
                    for (int j = 0; j <= v_Expend; j++) {
                        Vector3 v_distance = new Vector3(0, j * pointSpacing, 0);
                        linearPathList.Add(new Path(topPoint.localPosition, leftPoint.localPosition - v_distance));
                        linearPathList.Add(new Path(topPoint.localPosition, rightPoint.localPosition - v_distance));
                        linearPathList.Add(new Path(btmPoint.localPosition, leftPoint.localPosition + v_distance));
                        linearPathList.Add(new Path(btmPoint.localPosition, rightPoint.localPosition + v_distance));
                    }

                    for (int j = 1; j <= h_Expend; j++) {
                        // The offset is along x despite the name; j starts at 1 so the straight
                        // top-bottom crossings L2 and L3 are not repeated.
                        Vector3 v_distance = new Vector3(j * pointSpacing, 0, 0);
                        linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition + v_distance));
                        linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition - v_distance));
                        linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition + v_distance));
                        linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition - v_distance));
                    }
                } else {
                    for (int j = 0; j <= v_Expend; j++) {
                        Vector3 v_distance = new Vector3(0, j * pointSpacing, 0);

                        linearPathList.Add(new Path(topPoint.localPosition + h_distance, leftPoint.localPosition - v_distance));
                        linearPathList.Add(new Path(topPoint.localPosition - h_distance, rightPoint.localPosition - v_distance));
                        linearPathList.Add(new Path(btmPoint.localPosition + h_distance, leftPoint.localPosition + v_distance));
                        linearPathList.Add(new Path(btmPoint.localPosition - h_distance, rightPoint.localPosition + v_distance));
                    }
                    for (int j = -h_Expend; j <= h_Expend; j++) {
                        // With h_Expend 5 and cornerCount 2, columns i=1..3 keep j=-5..5, while
                        // columns 4 and 5 keep only j=-3..5.
                        if (i <= h_Expend - cornerCount || j >= cornerCount - h_Expend) {
                            Vector3 v_distance = new Vector3(j * pointSpacing, 0, 0);
                            linearPathList.Add(new Path(topPoint.localPosition + h_distance, btmPoint.localPosition + v_distance));
                            linearPathList.Add(new Path(topPoint.localPosition - h_distance, btmPoint.localPosition + v_distance));
                            linearPathList.Add(new Path(btmPoint.localPosition + h_distance, topPoint.localPosition + v_distance));
                            linearPathList.Add(new Path(btmPoint.localPosition - h_distance, topPoint.localPosition + v_distance));
                        }
                    }
                }
            }


        }
    }
}
