/*
 * Builds two index-addressed lists of straight start/end segments from eight anchor transforms and
 * returns them by string id. Awake runs GeneratePath once. It reads the anchors' localPosition
 * values and appends paths in a fixed order, so an id such as "L37" only means something for this
 * exact generation order and these offsets. GetPath splits the id into a list letter and an index.
 * The linear list fans out from the four edge anchors to offset points spaced pointSpacing apart.
 * The special list holds four runs from the edge anchors to the long anchors.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish4 {
    public class RouteCollection : MonoBehaviour {
        [System.Serializable]
        public class Path {
            public Vector3 start;
            public Vector3 end;
            public Path(Vector3 start, Vector3 end) {
                this.start = start;
                this.end = end;
            }
        }
        
        [System.Serializable]
        public class Dynamic {
            public Transform[] objs;
            public float[] times;
        }

        /// <summary>
        /// Distance in local units between neighbouring offset points. With the default 2, step 3
        /// shifts an endpoint by 6 along its axis.
        /// </summary>
        private float pointSpacing = 2f;
        
        // Horizontal and vertical expnasion 
        // please do not set negative numbers

        [Space(15)]
        [SerializeField] private Transform topPoint;       
        [SerializeField] private Transform btmPoint;       
        [SerializeField] private Transform leftPoint;       
        [SerializeField] private Transform rightPoint;  
        /// <summary>
        /// Extra offset steps each way: h_Expend along x at the top and bottom anchors, v_Expend
        /// along y at the side anchors. The loops run from 0 to the value inclusive, so 5 gives six
        /// x positions and 3 gives four y positions.
        /// </summary>
        private int h_Expend = 5;      
        private int v_Expend = 3;      
        /// <summary>
        /// How many outermost start offsets lose their lowest end offsets in the middle-route
        /// loops.
        /// </summary>
        private int cornerCount = 2;
        [Space(15)]     
        [SerializeField] private Transform longTopPoint;       
        [SerializeField] private Transform longBtmPoint;       
        [SerializeField] private Transform longLeftPoint;       
        [SerializeField] private Transform longRightPoint; 
        
        private List<Path> linearPathList;
        private List<Path> specialPathList;
        private List<Path> dynamicPathList;

        public Dynamic[] objsPath;
        private void Awake () {
            GeneratePath();
        }

        /// <summary>
        /// The id is one letter plus a decimal index: "L12" gives linearPathList[12], "S2" gives
        /// specialPathList[2], and any other letter gives null. The id needs at least two
        /// characters and a numeric tail, or Substring or int.Parse throws, and an index past the
        /// end of the list throws too. With the defaults the linear list holds 500 entries (L0 to
        /// L499) and the special list holds 4.
        /// </summary>
        public Path GetPath (string pathId) {
            string type = pathId.Substring(0, 1);
            int index = int.Parse(pathId.Substring(1));
            switch (type) {
                case "L" :
                    return linearPathList[index];
                case "S" :
                    return specialPathList[index];
                default:
                    return null;
            }
        }

        private void GeneratePath () {
            // The lists are replaced rather than appended to, so a repeat call yields the same
            // ids.
            linearPathList  = new List<Path>();
            specialPathList = new List<Path>();
            
            // Default route
            linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition));
            linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition));
            linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition));
            linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition));
            // Special default route
            specialPathList.Add(new Path(leftPoint.localPosition, longRightPoint.localPosition));
            specialPathList.Add(new Path(rightPoint.localPosition, longLeftPoint.localPosition));
            specialPathList.Add(new Path(topPoint.localPosition, longBtmPoint.localPosition));
            specialPathList.Add(new Path(btmPoint.localPosition, longTopPoint.localPosition));

            // The first pass shifts start heights on the left and right anchors; for i = 2,
            // v_factor is (0, 4, 0). With the defaults it adds 176 paths, L4 to L179.
            for (int i = 0; i <= v_Expend ; i++) {
                Vector3 v_factor = new Vector3(0f, i * pointSpacing, 0f);

                // Offset zero is handled on its own because +v_factor and -v_factor coincide
                // there. This branch adds 36 paths.
                if (i == 0) {
                    
                    for (int j = 0; j <= h_Expend; j++) {
                        Vector3 h_factor = new Vector3((j * pointSpacing), 0f, 0f);
                        // Left to T & B | Right to T & B
                        linearPathList.Add(new Path(leftPoint.localPosition, topPoint.localPosition + h_factor));
                        linearPathList.Add(new Path(leftPoint.localPosition, btmPoint.localPosition + h_factor));
                        // Right-side starts subtract h_factor, which mirrors the left fan toward
                        // negative x.
                        linearPathList.Add(new Path(rightPoint.localPosition, topPoint.localPosition - h_factor));
                        linearPathList.Add(new Path(rightPoint.localPosition, btmPoint.localPosition - h_factor));
                    }

                    // k starts at 1 because the k = 0 crossings already exist as L0 and L1.
                    for (int k = 1; k <= v_Expend ; k++) {
                        Vector3 upFactor = new Vector3(0f, (k * pointSpacing), 0f);
                        // More Middle routes only on x axis
                        linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition + upFactor));
                        linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition - upFactor));
                        linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition + upFactor));
                        linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition - upFactor));
                    }

                } else {
                    
                    for (int j = 0; j <= h_Expend; j++) {
                        Vector3 h_factor = new Vector3((j * pointSpacing), 0f, 0f);
                        // Left & Right to T & B 
                        linearPathList.Add(new Path(leftPoint.localPosition + v_factor, btmPoint.localPosition + h_factor));
                        linearPathList.Add(new Path(leftPoint.localPosition - v_factor, topPoint.localPosition + h_factor));
                        linearPathList.Add(new Path(rightPoint.localPosition + v_factor, btmPoint.localPosition - h_factor));
                        linearPathList.Add(new Path(rightPoint.localPosition - v_factor, topPoint.localPosition - h_factor));
                    }
                    
                    // Ends span -v_Expend to +v_Expend. With the defaults the skip fires when i is
                    // 2 or 3 and k is -3 or -2, so i = 1 adds 28 paths here and i = 2 and i = 3
                    // add 20 each.
                    for (int k = -v_Expend; k <= v_Expend ; k++) {
                        if(!(i > v_Expend - cornerCount && k < cornerCount - v_Expend)) {
                            Vector3 upFactor = new Vector3(0f, (k * pointSpacing), 0f);
                            // Middle to Left & Right
                            linearPathList.Add(new Path(leftPoint.localPosition + v_factor, rightPoint.localPosition + upFactor));
                            linearPathList.Add(new Path(leftPoint.localPosition - v_factor, rightPoint.localPosition + upFactor));
                            linearPathList.Add(new Path(rightPoint.localPosition + v_factor, leftPoint.localPosition + upFactor));
                            linearPathList.Add(new Path(rightPoint.localPosition - v_factor, leftPoint.localPosition + upFactor));
                        }
                    }
                }
            }

            // The second pass repeats the first with the axes swapped: starts are offset along x
            // at the top and bottom anchors. With the defaults it adds 320 paths, L180 to L499.
            for (int i = 0; i <= h_Expend ; i++) {
                Vector3 h_factor = new Vector3(i * pointSpacing, 0f, 0f);

                if (i == 0) {
                    
                    for (int j = 0; j <= v_Expend; j++) {
                        Vector3 vFactor = new Vector3(0f, (j * pointSpacing), 0f);
                        // T & B to Left & Right 
                        linearPathList.Add(new Path(topPoint.localPosition, leftPoint.localPosition - vFactor));
                        linearPathList.Add(new Path(topPoint.localPosition, rightPoint.localPosition - vFactor));
                        linearPathList.Add(new Path(btmPoint.localPosition, leftPoint.localPosition + vFactor));
                        linearPathList.Add(new Path(btmPoint.localPosition, rightPoint.localPosition + vFactor));
                    }

                    // k starts at 1 because the k = 0 crossings already exist as L2 and L3.
                    for (int k = 1; k <= h_Expend ; k++) {
                        Vector3 horFactor = new Vector3((k * pointSpacing), 0f, 0f);
                        // More Middle routes only on x axis
                        linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition + horFactor));
                        linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition - horFactor));
                        linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition + horFactor));
                        linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition - horFactor));
                    }

                } else {
                    
                    for (int j = 0; j <= v_Expend; j++) {
                        Vector3 vFactor = new Vector3(0f, (j * pointSpacing), 0f);
                        // Left & Right to T & B 
                        linearPathList.Add(new Path(topPoint.localPosition + h_factor, leftPoint.localPosition - vFactor));
                        linearPathList.Add(new Path(topPoint.localPosition - h_factor, rightPoint.localPosition - vFactor));
                        linearPathList.Add(new Path(btmPoint.localPosition + h_factor, leftPoint.localPosition + vFactor));
                        linearPathList.Add(new Path(btmPoint.localPosition - h_factor, rightPoint.localPosition + vFactor));
                    }
                    
                    // The same corner skip applies on x. With the defaults it drops k = -5 and k =
                    // -4 when i is 4 or 5, which leaves 44 paths per i for i = 1 to 3 and 36 for i
                    // = 4 and 5.
                    for (int k = -h_Expend; k <= h_Expend ; k++) {
                        if(!(i > h_Expend - cornerCount && k < cornerCount - h_Expend)) {
                            Vector3 horFactor = new Vector3((k * pointSpacing), 0f, 0f);
                            // Middle to T & B
                            linearPathList.Add(new Path(topPoint.localPosition + h_factor, btmPoint.localPosition + horFactor));
                            linearPathList.Add(new Path(topPoint.localPosition - h_factor, btmPoint.localPosition + horFactor));
                            linearPathList.Add(new Path(btmPoint.localPosition + h_factor, topPoint.localPosition + horFactor));
                            linearPathList.Add(new Path(btmPoint.localPosition - h_factor, topPoint.localPosition + horFactor));
                        }
                    }
                }
            }
        }
    }
}
