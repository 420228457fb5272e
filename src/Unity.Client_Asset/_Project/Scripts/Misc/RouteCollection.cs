/*
 * Builds a fixed table of straight start-to-end movement paths from four edge points and serves
 * them by string id. Awake fills two lists once. The linear list opens with the four
 * edge-to-opposite-edge paths, followed by grid variants offset in 2-unit steps; the special list
 * holds four paths that end at the long points. GetPath decodes ids such as L12 or S3 into an
 * index into one of these lists, so every id depends on the exact order of the Add calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MinoDex.Fish10
{
	public class RouteCollection : MonoBehaviour
	{
		[Space(15)]
		[SerializeField] private Transform topPoint;
		[SerializeField] private Transform btmPoint;
		[SerializeField] private Transform leftPoint;
		[SerializeField] private Transform rightPoint;
		[Space(15)]
		[SerializeField] private Transform longTopPoint;
		[SerializeField] private Transform longBtmPoint;
		[SerializeField] private Transform longLeftPoint;
		[SerializeField] private Transform longRightPoint;

		/// <summary>
		/// Not serialized, so these fixed values set the grid: offsets step by pointSpacing up to
		/// h_Expend steps horizontally and v_Expend steps vertically. Changing any of them
		/// renumbers most L ids.
		/// </summary>
		private float pointSpacing = 2f;
		private int h_Expend = 5;
		private int v_Expend = 3;
		/// <summary>
		/// Sets how many extreme offset combinations are skipped near the corners.
		/// </summary>
		private int cornerCount = 2;

		private List<Path> linearPathList;
		private List<Path> specialPathList;

		void Awake()
		{
			GeneratePath();

			// Logs the linear count, which is 500 with the current settings.
			Debug.Log(linearPathList.Count);
		}

		/// <summary>
		/// The first character selects the list and the rest is the index, so L12 is
		/// linearPathList[12]. Any other type letter returns null; an empty id, a non-numeric index
		/// or an out-of-range index throws.
		/// </summary>
		public Path GetPath(string pathId)
		{
			string type = pathId.Substring(0, 1);
			int index = int.Parse(pathId.Substring(1));

			switch (type)
			{
				case "L":
					return linearPathList[index];
				case "S":
					return specialPathList[index];
			}

			return null;
		}

		private void GeneratePath()
		{
			linearPathList = new List<Path>();
			specialPathList = new List<Path>();

			// L0 to L3 run straight from each edge point to the opposite one.
			linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition));
			linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition));
			linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition));
			linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition));

			// S0 to S3 run from a normal edge point to the opposite long point.
			specialPathList.Add(new Path(leftPoint.localPosition, longRightPoint.localPosition));
			specialPathList.Add(new Path(rightPoint.localPosition, longLeftPoint.localPosition));
			specialPathList.Add(new Path(topPoint.localPosition, longBtmPoint.localPosition));
			specialPathList.Add(new Path(btmPoint.localPosition, longTopPoint.localPosition));

			// First pass: paths starting on the left and right sides, moved up or down by i steps.
			// Row i = 0 adds 36 paths, i = 1 adds 52, and i = 2 and 3 add 44 each, 176 in all.
			for (int i = 0; i <= v_Expend; i++)
			{
				Vector3 vOffset = new Vector3(0, i * pointSpacing, 0);

				if (i == 0)
				{
					// Ends at the top and bottom points shifted by j steps; the right-side starts
					// subtract the shift.
					for (int j = 0; j <= h_Expend; j++)
					{
						Vector3 hOffset = new Vector3(j * pointSpacing, 0, 0);

						linearPathList.Add(new Path(leftPoint.localPosition, topPoint.localPosition + hOffset));
						linearPathList.Add(new Path(leftPoint.localPosition, btmPoint.localPosition + hOffset));
						linearPathList.Add(new Path(rightPoint.localPosition, topPoint.localPosition - hOffset));
						linearPathList.Add(new Path(rightPoint.localPosition, btmPoint.localPosition - hOffset));
					}

					// Starts at 1 because j = 0 would repeat L0 and L1.
					for (int j = 1; j <= v_Expend; j++)
					{
						Vector3 newVOffset = new Vector3(0, j * pointSpacing, 0);

						linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition + newVOffset));
						linearPathList.Add(new Path(leftPoint.localPosition, rightPoint.localPosition - newVOffset));
						linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition + newVOffset));
						linearPathList.Add(new Path(rightPoint.localPosition, leftPoint.localPosition - newVOffset));
					}
				}
				else
				{
					for (int j = 0; j <= h_Expend; j++)
					{
						Vector3 hOffset = new Vector3(j * pointSpacing, 0, 0);

						linearPathList.Add(new Path(leftPoint.localPosition + vOffset, btmPoint.localPosition + hOffset));
						linearPathList.Add(new Path(leftPoint.localPosition - vOffset, topPoint.localPosition + hOffset));
						linearPathList.Add(new Path(rightPoint.localPosition + vOffset, btmPoint.localPosition - hOffset));
						linearPathList.Add(new Path(rightPoint.localPosition - vOffset, topPoint.localPosition - hOffset));
					}

					for (int j = -v_Expend; j <= v_Expend; j++)
					{
						// With v_Expend 3 and cornerCount 2, this skips i = 2 or 3 paired with j =
						// -3 or -2, dropping 8 paths from each such row.
						if (i > v_Expend - cornerCount && j < cornerCount - v_Expend)
						{
							continue;
						}

						Vector3 newVOffset = new Vector3(0, j * pointSpacing, 0);

						linearPathList.Add(new Path(leftPoint.localPosition + vOffset, rightPoint.localPosition + newVOffset));
						linearPathList.Add(new Path(leftPoint.localPosition - vOffset, rightPoint.localPosition + newVOffset));
						linearPathList.Add(new Path(rightPoint.localPosition + vOffset, leftPoint.localPosition + newVOffset));
						linearPathList.Add(new Path(rightPoint.localPosition - vOffset, leftPoint.localPosition + newVOffset));
					}
				}
			}

			// Second pass mirrors the first with the axes swapped, starting at top and bottom: 36
			// paths, then 60 for each of i = 1 to 3 and 52 for i = 4 and 5. That is 320 in all,
			// bringing the list to 500.
			for (int i = 0; i <= h_Expend; i++)
			{
				Vector3 hOffset = new Vector3(i * pointSpacing, 0, 0);

				if (i == 0)
				{
					for (int j = 0; j <= v_Expend; j++)
					{
						Vector3 vOffset = new Vector3(0, j * pointSpacing, 0);
						linearPathList.Add(new Path(topPoint.localPosition, leftPoint.localPosition - vOffset));
						linearPathList.Add(new Path(topPoint.localPosition, rightPoint.localPosition - vOffset));
						linearPathList.Add(new Path(btmPoint.localPosition, leftPoint.localPosition + vOffset));
						linearPathList.Add(new Path(btmPoint.localPosition, rightPoint.localPosition + vOffset));
					}

					// Starts at 1 so L2 and L3 are not repeated.
					for (int j = 1; j <= h_Expend; j++)
					{
						Vector3 newHOffset = new Vector3(j * pointSpacing, 0, 0);

						linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition + newHOffset));
						linearPathList.Add(new Path(topPoint.localPosition, btmPoint.localPosition - newHOffset));
						linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition + newHOffset));
						linearPathList.Add(new Path(btmPoint.localPosition, topPoint.localPosition - newHOffset));
					}
				}
				else
				{
					for (int j = 0; j <= v_Expend; j++)
					{
						Vector3 vOffset = new Vector3(0, j * pointSpacing, 0);

						linearPathList.Add(new Path(topPoint.localPosition + hOffset, leftPoint.localPosition - vOffset));
						linearPathList.Add(new Path(topPoint.localPosition - hOffset, rightPoint.localPosition - vOffset));
						linearPathList.Add(new Path(btmPoint.localPosition + hOffset, leftPoint.localPosition + vOffset));
						linearPathList.Add(new Path(btmPoint.localPosition - hOffset, rightPoint.localPosition + vOffset));
					}

					for (int j = -h_Expend; j <= h_Expend; j++)
					{
						// Skips i = 4 or 5 paired with j = -5 or -4.
						if (i > h_Expend - cornerCount && j < cornerCount - h_Expend)
						{
							continue;
						}

						Vector3 newHOffset = new Vector3(j * pointSpacing, 0, 0);

						linearPathList.Add(new Path(topPoint.localPosition + hOffset, btmPoint.localPosition + newHOffset));
						linearPathList.Add(new Path(topPoint.localPosition - hOffset, btmPoint.localPosition + newHOffset));
						linearPathList.Add(new Path(btmPoint.localPosition + hOffset, topPoint.localPosition + newHOffset));
						linearPathList.Add(new Path(btmPoint.localPosition - hOffset, topPoint.localPosition + newHOffset));
					}
				}
			}
		}

		/// <summary>
		/// Plain start and end pair, in the same space as the point transforms' localPosition.
		/// </summary>
		[Serializable]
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
