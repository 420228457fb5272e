/*
 * Builds, once on Awake, a fixed table of straight start-to-end routes from eight anchor
 * transforms and hands them out by string id. GeneratePath fills two lists from the anchors' local
 * positions, and GetPath turns an id such as "L12" or "S2" into a list and an index. The loop
 * order fixes each index, so ids stay valid only while that order, the spacing and the counts stay
 * unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MinoDex.MicroFish
{
	public class RouteCollection : MonoBehaviour
	{
		[Space(15), SerializeField]
		private Transform topPoint;
		[SerializeField]
		private Transform btmPoint;
		[SerializeField]
		private Transform leftPoint;
		[SerializeField]
		private Transform rightPoint;

		[Space(15), SerializeField]
		private Transform longTopPoint;
		[SerializeField]
		private Transform longBtmPoint;
		[SerializeField]
		private Transform longLeftPoint;
		[SerializeField]
		private Transform longRightPoint;

		/// <summary>
		/// Ends move in steps of 2 units, up to 5 steps (10 units) along x and 3 steps (6 units)
		/// along y. cornerCount trims the outer fan rows. None of these are serialized, so the
		/// Inspector cannot change them.
		/// </summary>
		private float pointSpacing = 2;
		private int h_Expend = 5;
		private int v_Expend = 3;
		private int cornerCount = 2;

		/// <summary>
		/// With the values above, the linear list ends with 500 paths (L0 to L499) and the special
		/// list with 4 (S0 to S3).
		/// </summary>
		private List<Path> linearPathList;
		private List<Path> specialPathList;

		//  ------------------------------
		//  Unity Events
		//  ------------------------------

		private void Awake()
		{
			// Anchors are read only here, so moving them later changes no path, and a GetPath call
			// before Awake would index null lists.
			GeneratePath();
		}

		//  ------------------------------
		//  Public Methods
		//  ------------------------------

		public Path GetPath(string pathId)
		{
			// The first character picks the list and the rest is parsed as a decimal index, so
			// "L12" gives linearPathList[12]. An unknown letter returns null, while an empty id, a
			// non-numeric tail or an out-of-range index throws.
			var type = pathId.Substring(0, 1);
			var id = int.Parse(pathId.Substring(1));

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

		//  ------------------------------
		//  Private Methods
		//  ------------------------------

		private void GeneratePath()
		{
			linearPathList = new List<Path>();
			specialPathList = new List<Path>();

			// Linear 0-3 and special 0-3 are the straight crossings; the special ones end on the
			// long anchors instead of the opposite short ones.
			linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition));
			linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition));
			linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition));
			linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition));

			specialPathList.Add(new Path(leftPoint.localPosition, longRightPoint.localPosition));
			specialPathList.Add(new Path(rightPoint.localPosition, longLeftPoint.localPosition));
			specialPathList.Add(new Path(topPoint.localPosition, longBtmPoint.localPosition));
			specialPathList.Add(new Path(btmPoint.localPosition, longTopPoint.localPosition));


			// First fan: paths that start on the left or right anchor, shifted by v_v = (0,
			// v_i*2). Row 0 adds 36 paths (indices 4-39), row 1 adds 52, and rows 2 and 3 add 44
			// each.
			for (var v_i = 0; v_i <= v_Expend; v_i++)
			{
				var v_v = new Vector3(0, v_i * pointSpacing);

				if (v_i == 0)
				{
					for (var h_i = 0; h_i <= h_Expend; h_i++)
					{
						var h_v = new Vector3(h_i * pointSpacing, 0);

						linearPathList.Add(new Path(leftPoint.localPosition, topPoint.localPosition + h_v));
						linearPathList.Add(new Path(leftPoint.localPosition, btmPoint.localPosition + h_v));
						linearPathList.Add(new Path(rightPoint.localPosition, topPoint.localPosition - h_v));
						linearPathList.Add(new Path(rightPoint.localPosition, btmPoint.localPosition - h_v));
					}

					// v_k starts at 1 because the zero offset is already linear 0 and 1; despite
					// its name, h_v here is a vertical offset.
					for (var v_k = 1; v_k <= v_Expend; v_k++)
					{
						var h_v = new Vector3(0, v_k * pointSpacing);

						linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition + h_v));
						linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition - h_v));
						linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition + h_v));
						linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition - h_v));
					}
				}
				else
				{
					for (var h_i = 0; h_i <= h_Expend; h_i++)
					{
						var h_v = new Vector3(h_i * pointSpacing, 0);

						linearPathList.Add(new Path(leftPoint.localPosition + v_v, btmPoint.localPosition + h_v));
						linearPathList.Add(new Path(leftPoint.localPosition - v_v, topPoint.localPosition + h_v));
						linearPathList.Add(new Path(rightPoint.localPosition + v_v, btmPoint.localPosition - h_v));
						linearPathList.Add(new Path(rightPoint.localPosition - v_v, topPoint.localPosition - h_v));
					}

					for (var v_k = -v_Expend; v_k <= v_Expend; v_k++)
					{
						// Rows v_i <= 1 (v_Expend - cornerCount) keep all 7 targets, and rows 2
						// and 3 keep only v_k >= -1. For example, v_i = 3 keeps v_k = -1..3, which
						// gives 20 paths instead of 28.
						if (v_i <= v_Expend - cornerCount || v_k >= cornerCount - v_Expend)
						{
							var h_v = new Vector3(0, v_k * pointSpacing);

							linearPathList.Add(new Path(leftPoint.localPosition + v_v, rightPoint.localPosition + h_v));
							linearPathList.Add(new Path(leftPoint.localPosition - v_v, rightPoint.localPosition + h_v));
							linearPathList.Add(new Path(rightPoint.localPosition + v_v, leftPoint.localPosition + h_v));
							linearPathList.Add(new Path(rightPoint.localPosition - v_v, leftPoint.localPosition + h_v));
						}
					}
				}
			}

			// Second fan, the same shape for the top and bottom anchors with start offsets h_v =
			// (h_i*2, 0). Column 0 adds 36 paths, columns 1-3 add 60 each and columns 4-5 add 52
			// each.
			for (var h_i = 0; h_i <= h_Expend; h_i++)
			{
				var h_v = new Vector3(h_i * pointSpacing, 0);

				if (h_i == 0)
				{
					for (var v_i = 0; v_i <= v_Expend; v_i++)
					{
						var v_v = new Vector3(0, v_i * pointSpacing);
						linearPathList.Add(new Path(topPoint.localPosition, leftPoint.localPosition - v_v));
						linearPathList.Add(new Path(topPoint.localPosition, rightPoint.localPosition - v_v));
						linearPathList.Add(new Path(btmPoint.localPosition, leftPoint.localPosition + v_v));
						linearPathList.Add(new Path(btmPoint.localPosition, rightPoint.localPosition + v_v));
					}

					// h_k starts at 1 because the straight top-bottom crossings are linear 2 and
					// 3; v_v is horizontal here.
					for (var h_k = 1; h_k <= h_Expend; h_k++)
					{
						var v_v = new Vector3(h_k * pointSpacing, 0);

						linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition + v_v));
						linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition - v_v));
						linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition + v_v));
						linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition - v_v));
					}
				}
				else
				{
					for (var v_i = 0; v_i <= v_Expend; v_i++)
					{
						var v_v = new Vector3(0, v_i * pointSpacing);

						linearPathList.Add(new Path(topPoint.localPosition + h_v, leftPoint.localPosition - v_v));
						linearPathList.Add(new Path(topPoint.localPosition - h_v, rightPoint.localPosition - v_v));
						linearPathList.Add(new Path(btmPoint.localPosition + h_v, leftPoint.localPosition + v_v));
						linearPathList.Add(new Path(btmPoint.localPosition - h_v, rightPoint.localPosition + v_v));
					}

					for (var h_k = -h_Expend; h_k <= h_Expend; h_k++)
					{
						// Same trim: columns h_i <= 3 keep all 11 targets, and columns 4 and 5
						// keep h_k >= -3, which is 9.
						if (h_i <= h_Expend - cornerCount || h_k >= cornerCount - h_Expend)
						{
							var v_v = new Vector3(h_k * pointSpacing, 0);

							linearPathList.Add(new Path(topPoint.localPosition + h_v, btmPoint.localPosition + v_v));
							linearPathList.Add(new Path(topPoint.localPosition - h_v, btmPoint.localPosition + v_v));
							linearPathList.Add(new Path(btmPoint.localPosition + h_v, topPoint.localPosition + v_v));
							linearPathList.Add(new Path(btmPoint.localPosition - h_v, topPoint.localPosition + v_v));
						}
					}
				}
			}
		}

		//  ------------------------------
		//  Subclass
		//  ------------------------------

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
