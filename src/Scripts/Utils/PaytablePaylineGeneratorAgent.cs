/*
 * Builds, also in edit mode, a grid of UI thumbnails, one per payline, each a cell grid with one
 * highlighted cell per column and the line number to its left. GenerateAllWinPattern first removes
 * leftovers of earlier runs by their build-time names and creates a root under this object. It
 * then asks CreateSinglePattern for each line and places the results in rows of patternPerRow,
 * centred on the root. The finished root is stored through patternHolder, whose setter destroys
 * every other object named "WinLinePattern" and gives the root that name, so only one generated
 * set remains.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils{
	[ExecuteInEditMode]
	public class PaytablePaylineGeneratorAgent : MonoBehaviour
	{
		private GameObject _patternHolder;
		/// <summary>
		/// Looks the holder up by name on first use and caches it.
		/// </summary>
		private GameObject patternHolder {
			get{
				if (this._patternHolder == null)
					this._patternHolder = GameObject.Find ("WinLinePattern");

				return this._patternHolder;
			}

			set{
				// DestroyImmediate removes each object at once; with a deferred destroy, Find
				// would keep returning the same object and the loop would not end.
				Object.DestroyImmediate (this._patternHolder);
				GameObject g;
				while ((g=GameObject.Find ("WinLinePattern")) != null) {
					Object.DestroyImmediate (g);
				}

				value.name = "WinLinePattern";
				this._patternHolder = value;
			}
		}

		[Space(15)]
		public Vector2 overallScale = Vector2.one;

		[Space(5)]
		public Vector2 patternDistance = Vector2.one * 100F;
		public int patternPerRow = 5;

		// WINPATTERN
		[Header("WinPattern")]
		public float cellSize = 20;
		public float cellSpacing = 4;
		public float borderSize = 4;

		[Space(5)]
		public Color patternBackgroundColor = Color.gray;
		public Color winningCellColor = Color.yellow;
		public Color otherCellColor = Color.black;

		// WINLINETEXT
		[Header("WinLineText")]
		public float textSpaceFromPattern = 4;
		public int fontSize = 80;
		public Color textColor = Color.white;

		public List<GameObject> GenerateAllWinPattern(int[][] lineDefiner, int rowCount)
		{
			// Below 1 the row arithmetic further down would divide by zero.
			if (this.patternPerRow < 1) {
				Debug.LogError ("patternPerRow cannot smaller than 1.");
				return null;
			}

			// Columns are taken from the first line, and each line is read as one row index per
			// column.
			int colCount = lineDefiner[0].Length;

			List<GameObject> glist = new List<GameObject> ();

			// Delete all created StuffForTesting in editor
			GameObject g;
			// Pieces carry these names only while being built and are renamed afterwards, so these
			// loops catch objects left under the build-time names.
			while ((g=GameObject.Find("PaytablePayline_NewPattern")) != null)
			{
				Object.DestroyImmediate(g);
			}
			while ((g=GameObject.Find("PaytablePayline_newBg"))!=null)
			{
				Object.DestroyImmediate(g);
			}
			while ((g=GameObject.Find("PaytablePayline_newCell"))!=null)
			{
				Object.DestroyImmediate(g);
			}
			while ((g=GameObject.Find("PaytablePayline_newNumberText"))!=null)
			{
				Object.DestroyImmediate(g);
			}

			int[][] linePatterns = lineDefiner;

			GameObject rootObj = new GameObject("PaytablePayline_NewPattern");
			rootObj.transform.SetParent(this.gameObject.transform, false);
			rootObj.AddComponent<RectTransform>().sizeDelta = Vector2.zero;
			rootObj.transform.localPosition = Vector3.zero;
			rootObj.transform.localRotation = Quaternion.identity;
			rootObj.transform.localScale = Vector3.one;

			// Ceiling division, e.g. 7 lines at 5 per row gives 1 + 1 = 2 rows.
			int tRow = linePatterns.Length / this.patternPerRow + (linePatterns.Length%this.patternPerRow>0? 1 : 0);
			// Centre of the top-left thumbnail, e.g. 5 per row, distance (100,100), 2 rows: (-400,
			// 100) / 2 = (-200, 50).
			Vector2 basis = new Vector2 ((this.patternPerRow - 1) * -this.patternDistance.x, (tRow-1) * this.patternDistance.y) / 2;

			// Centres a shorter last row, e.g. 7 lines at 5 per row leave 2, so x starts at (2 -
			// 1) * 100 / -2 = -50.
			float lastRowXBasis = linePatterns.Length % this.patternPerRow > 0 ? (linePatterns.Length % this.patternPerRow - 1) * this.patternDistance.x / -2F : basis.x;
			// create one-by-one generation
			for (int i = 0; i < linePatterns.Length; i++) {
				GameObject patternObj = CreateSinglePattern (i + 1, linePatterns [i], rowCount, colCount);
				patternObj.name = "Line-" + (i + 1).ToString ("00");
				patternObj.transform.SetParent(rootObj.transform, false);

				// change the position basis
				int rowLevel = i / this.patternPerRow;
				// Same as i modulo patternPerRow.
				int colLevel = i - (rowLevel * this.patternPerRow);

				// Columns step right from the row's start x, and rows step downward from the top.
				patternObj.transform.localPosition = new Vector3 (((rowLevel == tRow - 1) ? lastRowXBasis : basis.x) + (colLevel * this.patternDistance.x), basis.y + (rowLevel * -this.patternDistance.y), 0F);

				glist.Add (patternObj);
			}

			// Scaling the root after placement scales the whole set about its centre.
			rootObj.transform.localScale = new Vector3 (this.overallScale.x, this.overallScale.y, 1);
			this.patternHolder = rootObj;

			return glist;
		}

		public GameObject CreateSinglePattern(int lineNumber, int[] pattern, int rowCount, int colCount)
		{
			// Create the main object
			GameObject mainObj = new GameObject();
			mainObj.AddComponent<RectTransform> ().sizeDelta = Vector2.zero;
			int row = rowCount;
			int col = colCount;

			// bg image
			GameObject bgImg = new GameObject("PaytablePayline_newBg");
			bgImg.AddComponent<Image>();
			bgImg.transform.SetParent(mainObj.transform, false);
			bgImg.transform.localPosition = Vector3.zero;
			// Cells plus the gaps between them plus a border on each side, e.g. 5 columns, 3 rows,
			// cell 20, spacing 4, border 4: 124 by 76.
			bgImg.GetComponent<RectTransform>().sizeDelta = new Vector2(col * cellSize + (col - 1) * cellSpacing + borderSize * 2, row * cellSize + (row - 1) * cellSpacing + borderSize * 2);
			bgImg.GetComponent<Image>().color = patternBackgroundColor;
			// each cell
			float cellBasis = this.cellSize + this.cellSpacing;
			// Centre of the bottom-left cell, e.g. 5 columns at step 24 gives x = 4 * -24 / 2 =
			// -48.
			Vector2 basis = new Vector2(col- 1, row- 1) * -cellBasis / 2;

			for (int i = 0; i < col; i++)
			{
				for (int j = 0; j < row; j++)
				{
					GameObject cellObj = new GameObject("PaytablePayline_newCell");
					cellObj.AddComponent<Image>();
					cellObj.transform.SetParent(bgImg.transform, false);
					cellObj.GetComponent<RectTransform>().sizeDelta = new Vector2(cellSize, cellSize);
					cellObj.transform.localPosition = new Vector3(basis.x + i * cellBasis, basis.y + j * cellBasis);
					// set color by win pattern
					cellObj.GetComponent<Image>().color = (pattern[i] == row - 1 - j) ? winningCellColor : otherCellColor;
					cellObj.name = "Cell";
				}
			}

			// text
			GameObject textObj = new GameObject("PaytablePayline_newNumberText");
			Text lineNumberText = textObj.AddComponent<Text> ();
			RectTransform textObjTrans = textObj.GetComponent<RectTransform> ();
			textObj.transform.SetParent (mainObj.transform, false);
			// A right-middle pivot with right alignment makes the number extend leftward from a
			// point textSpaceFromPattern left of the background's edge.
			textObjTrans.pivot = new Vector2 (1F, 0.5F);
			textObjTrans.localPosition = new Vector3 (-bgImg.GetComponent<RectTransform> ().sizeDelta.x / 2 - this.textSpaceFromPattern, 0F, 0F);
			textObjTrans.localScale = Vector3.one / 2;

			lineNumberText.text = lineNumber.ToString ();
			lineNumberText.alignment = TextAnchor.MiddleRight;
			lineNumberText.horizontalOverflow = HorizontalWrapMode.Overflow;
			lineNumberText.verticalOverflow = VerticalWrapMode.Overflow;
			lineNumberText.fontSize = fontSize;
			lineNumberText.color = textColor;

			// Rename all created objs
			bgImg.name = "Image_Bg";
			textObj.name = "Text_Number";

			return mainObj;
		}
	}

}
