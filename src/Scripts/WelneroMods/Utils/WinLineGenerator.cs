using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine;

namespace ValbeTia.Utils
{
	/// <summary>
	/// Auto line generator.
	/// </summary>
	[ExecuteInEditMode]
	public class WinLineGenerator : MonoBehaviour
	{
                /* Put this script in grid layout holder that placed near reel      */
                /* There will be two holder to create a line from left reel to right reel      */
                /* Make sure you have archor(outer most to right reel) and pivot on middle object in       */
                /* left holder and archor ( outer most to left reel ) and pivot on middle object in right holder        */
                /* Left holder is referenced as leftPositionHolder and right holder is referenced as rightPositionHolder   */
                /* This script demand line prefab      */
                /* Line prefab MUST has width as 1 pixel, height as 1 pixel and live on UI>Image / UI>RawImage component      */
                /* The width and height MUST BE EQUAL as normal line, but can different with dot      */
                /* The dot prefab does not have demand(s) as line prefab. It can be as big or bigger than the line      */

		/// <summary>
		/// The left position holder.
		/// </summary>
		public GameObject leftPositionHolder;

		/// <summary>
		/// The right position holder.
		/// </summary>
		public GameObject rightPositionHolder;

		/// <summary>
		/// The line prefab.
		/// </summary>
		public GameObject linePrefab;

		/// <summary>
		/// The dot (connection between two lines ) prefab.
		/// </summary>
		public GameObject dotPrefab;

		/// <summary>
		/// Are determining, should we have start point at left holder.
		/// </summary>
		public bool noStartPost;

		/// <summary>
		/// If true, then a line will be drawn from left to right holder. Or from noStartPost to left/right holder
		/// True if you have left and right holder, false otherwise
		/// </summary>
		public bool is2Way;

		/// <summary>
		/// Are determining, should we show the line in editing mode.
		/// </summary>
		public bool isActive = true;

		/// <summary>
		/// The default color if in a line has no part instanced.
		/// </summary>
		public Color defaultColor = Color.blue;

		/// <summary>
		/// Line number holder, if any. Need Unity v4.3 / above because it is using Animator component.
		/// </summary>
		[SerializeField]
		protected GameObject[] lineNumber_Left;

		/// <summary>
		/// Line number holder, if any. Need Unity v4.3 / above because it is using Animator component.
		/// </summary>
		[SerializeField]
		protected GameObject[] lineNumber_Right;

		/// <summary>
		/// All of lineNumber_Left and lineNumber_Right gameobject, so the class can use the animation.
		/// </summary>
		[SerializeField]
		protected GameObject[] lineNumber_All;

		// Defined starting point
		protected Vector3[] startPosition;

		// Defined destination point. Will only works in 2way mode
		protected Vector3[] endPosition;

		// Determine  whether the line is made from left to right or right to left
		// This not works in 2way mode
		protected bool[] fromLeft;

		// Define starting point, working in any mode
		protected bool[] fillChecker_start;

		// Define destination point, only applied for 2way mode
		protected bool[] fillChecker_end;

		/// <summary>
		/// Calculation reference.
		/// </summary>
		protected GameObject linesHolder;

		/// <summary>
		/// Temporary storage,  can be used again later on for storing won lines
		/// </summary>
		protected GameObject[] winLine;

		/// <summary>
		/// Width size of all parts of a line.
		/// </summary>
		protected float defaultLineWidth;

		/// <summary>
		/// The name of the newly created line holder.
		/// </summary>
		protected string lineHolderName = "WinLines";

		/// <summary>
		/// Stores all available lines.
		/// </summary>
		protected int[][] definedLine;

		/// <summary>
		/// Stores all reels' symbol world position
		/// </summary>
		protected Vector3[][] reelSymbolPosition;

		/// <summary>
		/// Object references.
		/// </summary>
		protected SlotMachineCore slotMachine;
		protected ReelSpinManager spinManager;
		protected ReelsLineManager lineManager;

		public bool lastPropertyChecker;

		/// <summary>
		/// Generate a new line.
		/// </summary>
		public virtual void GenerateLine()
		{
			//check references
			if (slotMachine == null)
			{
				// Found once and cached. Later calls search only if the reference was lost.
				slotMachine = GameObject.FindObjectOfType(typeof(SlotMachineCore)) as SlotMachineCore;
				if (slotMachine == null)
				{ Debug.LogError("SlotMachineCore not found."); return; }
			}
			if (spinManager == null)
			{
				spinManager = GameObject.FindObjectOfType(typeof(ReelSpinManager)) as ReelSpinManager;
				if (spinManager == null)
				{ Debug.LogError("ReelSpinManager not found."); return; }
			}
			if (lineManager == null)
			{
				lineManager = GameObject.FindObjectOfType(typeof(ReelsLineManager)) as ReelsLineManager;
				if (lineManager == null)
				{ Debug.LogError("ReelsLineManager not found."); return; }
			}

			// Checked before the arrays below are rebuilt, so a missing prefab leaves the previous
			// state in place.
			if (linePrefab == null)
			{ Debug.LogError("Line Prefab has not been assigned."); return; }

			//change format of defined line
			definedLine = slotMachine.LineDefinition();
			// The prefab's height becomes the thickness of every part. Each part's width is then
			// stretched to the segment length.
			defaultLineWidth = linePrefab.GetComponent<RectTransform>().sizeDelta.y;
			reelSymbolPosition = new Vector3[slotMachine.Cols()][];

			//store every symbol transform in available reel
			for (int i = 0; i < reelSymbolPosition.Length; i++)
			{
				reelSymbolPosition[i] = new Vector3[slotMachine.Rows()];
				ReelManager reel = spinManager.slotReelsObject[i].GetComponent<ReelManager>();

				for (int j = 0; j < reelSymbolPosition[i].Length; j++)
				{
					//get reel transform and flip the array
					reelSymbolPosition[i][j] = reel.slotReels[slotMachine.Rows() - j - 1].transform.position;
				}
			}

			// With noStartPost, none of the position arrays are allocated, and the drawing loop
			// never reads them.
			if (!noStartPost)
			{
				if (is2Way) //in case we have two holder references
				{
					startPosition = new Vector3[definedLine.Length];
					endPosition = new Vector3[definedLine.Length];
					fillChecker_start = new bool[definedLine.Length];
					fillChecker_end = new bool[definedLine.Length];

					// Start and end use separate checkers, so each line number is expected once in
					// each holder.
					if (!Set2WayPosition(leftPositionHolder, ref startPosition, ref fillChecker_start))
					{
						return;
					}

					if (!Set2WayPosition(rightPositionHolder, ref endPosition, ref fillChecker_end))
					{
						return;
					}
				}
				else     //normal one way line 
				{
					// fromLeft records which holder supplied each line's start, which sets the
					// drawing direction later.
					startPosition = new Vector3[definedLine.Length];
					//line can be drawn from left to right or otherwise
					fromLeft = new bool[definedLine.Length];
					fillChecker_start = new bool[definedLine.Length];

					if (!SetStartingPosition(leftPositionHolder, true))
					{
						return;
					}
					if (!SetStartingPosition(rightPositionHolder, false))
					{
						return;
					}
				}
			}

			// The new lines are built under a temporary name so that SetColor, which looks up the
			// old holder by lineHolderName, can still copy each old line's color. The old holder
			// is removed only after every line is built.
			GameObject newLineHolder = new GameObject("NewWinLines");
			newLineHolder.transform.SetParent(gameObject.transform, false);
			// The holders keep zero position, identity rotation and unit scale relative to this
			// object. CreateLinePart compares the part's local position with lineEndPoint's local
			// position, and lineEndPoint is a direct child, so both must share one space.
			newLineHolder.transform.localPosition = Vector3.zero;
			newLineHolder.transform.localRotation = Quaternion.identity;
			newLineHolder.transform.localScale = Vector3.one;
			// One reused end-point marker. It is moved before each part and dot, which read its
			// position straight away.
			GameObject lineEndPoint = new GameObject("Destination References");
			lineEndPoint.transform.SetParent(gameObject.transform, false);

			// Entry i holds line i. This order is what SetColor and lineManager rely on.
			GameObject[] createTempLine = new GameObject[definedLine.Length];

			//for each line
			for (int i = 0; i < definedLine.Length; i++)
			{
				//make the line holder for the whole line and each part
				GameObject linePartHolder = new GameObject("Line_" + i.ToString("00"));
				linePartHolder.transform.SetParent(newLineHolder.transform, false);
				linePartHolder.transform.localPosition = Vector3.zero;
				linePartHolder.transform.localRotation = Quaternion.identity;
				linePartHolder.transform.localScale = Vector3.one;
				GameObject dotPartHolder = new GameObject("Dots");
				dotPartHolder.transform.SetParent(newLineHolder.transform, false);
				dotPartHolder.transform.localPosition = Vector3.zero;
				dotPartHolder.transform.localRotation = Quaternion.identity;
				dotPartHolder.transform.localScale = Vector3.one;

				//make the part report holder in order
				if (noStartPost) //no starting point line generator
				{
					for (int j = 0; j < definedLine[i].Length; j++)
					{
						// No part is made for the first reel, so n reels give n - 1 parts and n
						// dots.
						lineEndPoint.transform.position = reelSymbolPosition[j][definedLine[i][j]];

						//create current part created line if there is previous part
						if (j > 0)
						{
							Vector3 previousPosition = reelSymbolPosition[j - 1][definedLine[i][j - 1]];
							// In this mode the z comes from this object, because there is no start
							// point to take it from.
							CreateLinePart(linePartHolder, i, j, new Vector3(previousPosition.x, previousPosition.y, gameObject.transform.position.z), lineEndPoint);
						}
						CreateDotPart(dotPartHolder, i, j, lineEndPoint);
					}
				}
				else if (is2Way) //the line is start from left and end to right
				{
					//check if the position is proper
					if (!fillChecker_start[i] || !fillChecker_end[i])
					{
						Debug.LogError("Start/end position not found : Line " + (i + 1));
						DestroyImmediate(lineEndPoint);
						DestroyImmediate(newLineHolder);
						return;
					}

					// Runs one step past the last reel so the final segment reaches endPosition.
					// Five reels give six parts and six dots.
					for (int j = 0; j <= definedLine[i].Length; j++)
					{
						// The last step targets the right holder's point for this line instead of
						// a reel symbol.
						lineEndPoint.transform.position = (j == definedLine[i].Length) ? endPosition[i] : reelSymbolPosition[j][definedLine[i][j]];

						// The first segment starts at the left holder's point.
						Vector3 previousPosition = (j == 0) ? startPosition[i] : reelSymbolPosition[j - 1][definedLine[i][j - 1]];
						CreateLinePart(linePartHolder, i, j, new Vector3(previousPosition.x, previousPosition.y, startPosition[i].z), lineEndPoint);
						CreateDotPart(dotPartHolder, i, j, lineEndPoint);
					}
				}
				else //the line is start from left and end to right or otherwise
				{
					if (!fillChecker_start[i])
					{
						Debug.LogError("Start position not found : Line " + (i + 1));
						DestroyImmediate(lineEndPoint);
						DestroyImmediate(newLineHolder);
						return;
					}

					if (fromLeft[i])
					{
						//drag from left
						for (int j = 0; j < definedLine[i].Length; j++)
						{
							lineEndPoint.transform.position = reelSymbolPosition[j][definedLine[i][j]];

							Vector3 previousPosition = (j == 0) ? startPosition[i] : reelSymbolPosition[j - 1][definedLine[i][j - 1]];
							CreateLinePart(linePartHolder, i, j, new Vector3(previousPosition.x, previousPosition.y, startPosition[i].z), lineEndPoint);
							CreateDotPart(dotPartHolder, i, j, lineEndPoint);
						}
					}
					else
					{
						//drag to left
						//flip the loop, set lineEndPoint as last reel symbol
						for (int j = definedLine[i].Length - 1; j >= 0; j--)
						{
							lineEndPoint.transform.position = reelSymbolPosition[j][definedLine[i][j]];

							// The first segment starts at the holder point, then each later one
							// starts at the reel to its right.
							Vector3 previousPosition = (j == definedLine[i].Length - 1) ? startPosition[i] : reelSymbolPosition[j + 1][definedLine[i][j + 1]];
							CreateLinePart(linePartHolder, i, j, new Vector3(previousPosition.x, previousPosition.y, startPosition[i].z), lineEndPoint);
							CreateDotPart(dotPartHolder, i, j, lineEndPoint);
						}
					}
				}

				//nest dots under the line
				dotPartHolder.transform.SetParent(linePartHolder.transform, false);
				createTempLine[i] = linePartHolder;
				// Lines are hidden when isActive is false. They can be shown again with
				// SetAllLineActive.
				linePartHolder.SetActive(isActive);
			}

			//rename new line holder to the actual name and delete old one

			if (linesHolder != null)
			{
				DestroyImmediate(linesHolder);
			}
			DestroyImmediate(lineEndPoint);
			GameObject clearLines;
			// GameObject.Find searches the whole scene. This removes every active object with this
			// name, not only the one this component created.
			while ((clearLines = GameObject.Find(lineHolderName)) != null)
			{
				DestroyImmediate(clearLines);
			}
			newLineHolder.name = lineHolderName;
			linesHolder = newLineHolder;
			winLine = createTempLine;
			// The line manager receives the same array, indexed by line number.
			lineManager.reelsLine = winLine;
		}


		/// <summary>
		/// Clean up the line and make a new one with OLD COLOR.
		/// </summary>
		public virtual void ResetColor()
		{
			// After DestroyImmediate, winLine entries compare equal to null. SetColor then falls
			// back to GameObject.Find, and uses defaultColor if that finds nothing.
			DestroyImmediate(linesHolder);
			linesHolder = null;
			GenerateLine();
		}

		/// <summary>
		/// Create the dot for each part.
		/// </summary>
		/// <param name='lineIndex'>
		/// Line index.
		/// </param>
		/// <param name='partIndex'>
		/// Part index.
		/// </param>
		protected void CreateDotPart(GameObject dotHolder, int lineIndex, int partIndex, GameObject endPositionReferences)
		{
			if (dotPrefab != null)
			{
				GameObject newLinePart = GameObject.Instantiate(dotPrefab);
				newLinePart.transform.SetParent(dotHolder.transform, false);
				newLinePart.transform.localScale = Vector3.one;
				newLinePart.transform.position = endPositionReferences.transform.position;
				// The world position places the dot. Its local z is then zeroed to flatten it onto
				// the holder plane.
				newLinePart.transform.localPosition = new Vector3(newLinePart.transform.localPosition.x,
																newLinePart.transform.localPosition.y,
																0f);
				newLinePart.name = "dot_" + partIndex.ToString("00");
				SetColor(newLinePart.GetComponent<Image>(), lineIndex);
			}
		}

		/// <summary>
		/// Create the line part.
		/// </summary>
		/// <param name='lineIndex'>
		/// Line index.
		/// </param>
		/// <param name='partIndex'>
		/// Part index.
		/// </param>
		protected void CreateLinePart(GameObject lineHolder, int lineIndex, int partIndex,
									  Vector3 startWorldPosition, GameObject endPositionReferences)
		{
			GameObject newLinePart = GameObject.Instantiate(linePrefab);
			newLinePart.transform.SetParent(lineHolder.transform, false);
			newLinePart.transform.localScale = Vector3.one;
			newLinePart.transform.position = startWorldPosition;
			newLinePart.name = "part_" + partIndex.ToString("00");

			// With a difference of (3, 4), the part is rotated 53.13 degrees and sized 5 wide.
			Vector2 difference = endPositionReferences.transform.localPosition - newLinePart.transform.localPosition;
			newLinePart.transform.eulerAngles = new Vector3(0f, 0f, Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg);
			newLinePart.GetComponent<RectTransform>().sizeDelta = new Vector2(difference.magnitude, defaultLineWidth);
			SetColor(newLinePart.GetComponent<Image>(), lineIndex);
		}

		/// <summary>
		/// Sets the color to have same color as win line.
		/// </summary>
		/// <param name='targetImage'>
		/// Target image.
		/// </param>
		/// <param name='lineIndex'>
		/// Line index.
		/// </param>
		protected void SetColor(Image targetImage, int lineIndex)
		{
			//first, if not found at all, find the line
			if (winLine == null)
			{
				GetPreviousWinLine();
			}
			else if (winLine.Length > lineIndex && winLine[lineIndex] == null)
			{
				GetPreviousWinLine();
			}

			//make sure it is the default one
			targetImage.color = defaultColor;

			//check if found
			if (winLine != null && winLine.Length > lineIndex && winLine[lineIndex] != null)
			{
				// Copies the color of the old line's first child. That child must carry an Image.
				targetImage.color = winLine[lineIndex].transform.GetChild(0).GetComponent<Image>().color;
			}
		}

		/// <summary>
		/// Gets the previous win line and stored it for reusability ASAP.
		/// </summary>
		protected void GetPreviousWinLine()
		{
			linesHolder = GameObject.Find(lineHolderName);

			if (linesHolder == null)
			{
				winLine = null;
				return;
			}
			else
			{
				// Children are taken in sibling order, so child i must be line i. Dot holders are
				// nested inside each line and are not counted.
				winLine = new GameObject[linesHolder.transform.childCount];
				for (int i = 0; i < linesHolder.transform.childCount; i++)
				{
					winLine[i] = linesHolder.transform.GetChild(i).gameObject;
				}
			}
		}

		/// <summary>
		/// Sets the starting position of each line that to be created.
		/// Scanning a gameobject that is holding start point reference, save its transform position.
		/// </summary>
		/// <returns>
		/// <c>true</c>, if starting position was found, <c>false</c> otherwise.
		/// </returns>
		/// <param name='holder'>
		/// Holder.
		/// </param>
		/// <param name='fromleft'>
		/// The flag, determining direction from left/right the line will be drawn.
		/// </param>
		protected bool SetStartingPosition(GameObject holder, bool fromleft)
		{
			for (int i = 0; i < holder.transform.childCount; i++)
			{
				GameObject holderReferencePoint = holder.transform.GetChild(i).gameObject;

				//the name of the gameobject is the line number that will be used as starting point
				int lineNumber = int.Parse(holderReferencePoint.name) - 1;

				if (lineNumber < definedLine.Length)
				{
					// fillChecker_start is shared by both holders, so a line number found in both
					// the left and the right holder fails here.
					if (fillChecker_start[lineNumber])
					{
						Debug.LogError("Cannot have multiple starting position in a line. Line number : " + lineNumber);
						return false;
					}

					startPosition[lineNumber] = holderReferencePoint.transform.position;
					fillChecker_start[lineNumber] = true;
					// Lines from the left holder are drawn left to right, and lines from the right
					// holder right to left.
					this.fromLeft[lineNumber] = fromleft;
				}
			}

			return true;
		}

		/// <summary>
		/// Set the start and end position in each line. Working if line is MEANT to be from A to B only
		/// </summary>
		/// <param name='targetHolder'>
		/// Target holder.
		/// </param>
		protected bool Set2WayPosition(GameObject targetHolder,
										ref Vector3[] positionHolder,
										ref bool[] fillChecker)
		{
			for (int i = 0; i < targetHolder.transform.childCount; i++)
			{
				GameObject holderReferencePoint = targetHolder.transform.GetChild(i).gameObject;

				//the name of the gameobject is the line number that will be used as starting point
				int lineNumber = int.Parse(holderReferencePoint.name) - 1;

				if (lineNumber < definedLine.Length)
				{
					if (fillChecker[lineNumber])
					{
						Debug.LogError("Cannot have multiple starting/ending position in a line. Line number : " + lineNumber);
						return false;
					}

					positionHolder[lineNumber] = holderReferencePoint.transform.position;
					fillChecker[lineNumber] = true;
				}
			}

			return true;
		}

		#region Animation stuff
		/// <summary>
		/// Shows all line.
		/// </summary>
		public void SetAllLineActive()
		{
			if (winLine == null)
			{
				GetPreviousWinLine();
			}
			if (winLine != null)
			{
				for (int j = 0; j < winLine.Length; j++)
				{
					if (winLine[j] != null)
					{
						winLine[j].SetActive(isActive);
					}
				}
			}
		}

		/// <summary>
		/// Plays the line number animation.
		/// </summary>
		/// <param name="line">
		/// Line.
		/// </param>
		public virtual void PlayLineNumberAnimation(int line)
		{
			if (lineNumber_Left[line] != null)
			{
				lineNumber_Left[line].GetComponent<Animator>().Play("Line_" + (line + 1).ToString());
			}
			// The right list may be shorter than the left, so its length is checked.
			if (line < lineNumber_Right.Length && lineNumber_Right[line] != null)
			{
				lineNumber_Right[line].GetComponent<Animator>().Play("Line_" + (line + 1).ToString());
			}
		}

		/// <summary>
		/// Stops the line number animation.
		/// </summary>
		public virtual void StopLineNumberAnimation()
		{
			if (lineNumber_Left.Length > 0)
			{
				for (int i = 0; i < lineNumber_Left.Length; i++)
				{
					if (lineNumber_Left[i] != null)
						lineNumber_Left[i].GetComponent<Animator>().Play("Idle");
				}
			}
			if (lineNumber_Right.Length > 0)
			{
				for (int i = 0; i < lineNumber_Right.Length; i++)
				{
					if (lineNumber_Right[i] != null)
						lineNumber_Right[i].GetComponent<Animator>().Play("Idle");
				}
			}
		}

		/// <summary>
		/// Plays all line number animation.
		/// </summary>
		public virtual void PlayAllLineNumberAnimation()
		{
			if (lineNumber_Left.Length > 0)
			{
				for (int i = 0; i < lineNumber_Left.Length; i++)
				{
					// Unlike StopLineNumberAnimation, every entry here must be non-null and carry
					// an Animator.
					lineNumber_Left[i].GetComponent<Animator>().Play("Line_" + (i + 1).ToString());
					if (i < lineNumber_Right.Length)
						lineNumber_Right[i].GetComponent<Animator>().Play("Line_" + (i + 1).ToString());
				}
			}
		}
		#endregion
	}
}
