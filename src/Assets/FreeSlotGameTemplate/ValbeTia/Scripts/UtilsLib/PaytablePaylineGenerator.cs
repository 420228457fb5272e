/*
 * Builds, in edit mode, a UI grid of small payline diagrams from the slot machine's line
 * definitions. Each line gets a background Image, one cell Image per reel position coloured by
 * whether the line passes through it, and a line number Text on its left. GenerateAllWinPattern
 * first destroys objects still carrying the build-time names, then lays the patterns out in
 * centred rows of patternPerRow and scales the whole group. It then hands the group to the
 * patternHolder setter, which deletes every other object named WinLinePattern and gives the new
 * group that name.
 */
namespace ValbeTia.Utils
{
    using UnityEngine;
    using UnityEngine.UI;
    using ValbeTia.SlotMachine;

    /******
     * This script does NOT handle the scale-aware logic in sprite slot.
     * If the symbol grids aren't square, you must handle it manually.
     * The square grid contained GameObject localPosition will be better than the other shapes.
     ******/

    [ExecuteInEditMode]
    public class PaytablePaylineGenerator : MonoBehaviour
    {
        [Space(15)]
        public Vector2 overallScale = Vector2.one;

        [Space(5)]
        public Vector2 patternDistance = Vector2.one * 100;
        public int patternPerRow = 5;

        [Header("WinPattern")]
        public float cellSize = 20;
        public float cellSpacing = 4;
        public float borderSize = 4;

        [Space(5)]
        public Color patternBackgroundColor = Color.gray;
        public Color winningCellColor = Color.yellow;
        public Color otherCellColor = Color.black;

        [Header("WinLineText")]
        public float textSpaceFromPattern = 4;
        public int fontSize = 80;
        public Color textColor = Color.white;

        private SlotMachineCore _slotMachine;
        private GameObject _patternHolder;

        /// <summary>
        /// Found once with FindObjectOfType and cached; the generator needs a SlotMachineCore in
        /// the scene.
        /// </summary>
        private SlotMachineCore slotMachine
        {
            get
            {
                if (_slotMachine == null)
                {
                    _slotMachine = FindObjectOfType<SlotMachineCore>();
                }

                return _slotMachine;
            }
        }

        private GameObject patternHolder
        {
            get
            {
                if (_patternHolder == null)
                {
                    _patternHolder = GameObject.Find("WinLinePattern");
                }

                return _patternHolder;
            }

            // Destroys the cached holder and every object named WinLinePattern, then renames and
            // caches the new value. The value must not already be named WinLinePattern, or the
            // loop would destroy it too.
            set
            {
                DestroyImmediate(_patternHolder);

                GameObject existing;

                while ((existing = GameObject.Find("WinLinePattern")) != null)
                {
                    DestroyImmediate(existing);
                }

                value.name = "WinLinePattern";

                _patternHolder = value;
            }
        }

        public void GenerateAllWinPattern()
        {
            // Guards the division and modulo by patternPerRow below.
            if (patternPerRow < 1)
            {
                Debug.LogError("patternPerRow cannot smaller than 1.");

                return;
            }

            GameObject existing;

            // Each loop calls Find again until no active object with that name remains.
            while ((existing = GameObject.Find("PaytablePayline_NewPattern")) != null)
            {
                DestroyImmediate(existing);
            }

            while ((existing = GameObject.Find("PaytablePayline_newBg")) != null)
            {
                DestroyImmediate(existing);
            }

            while ((existing = GameObject.Find("PaytablePayline_newCell")) != null)
            {
                DestroyImmediate(existing);
            }

            while ((existing = GameObject.Find("PaytablePayline_newNumberText")) != null)
            {
                DestroyImmediate(existing);
            }

            // One array per payline with one entry per column, giving that column's row index; 0
            // is the top row.
            int[][] lineDef = slotMachine.LineDefinition();

            GameObject allPattern = new GameObject("PaytablePayline_NewPattern");

            allPattern.transform.SetParent(gameObject.transform, false);

            allPattern.AddComponent<RectTransform>().sizeDelta = Vector2.zero;
            allPattern.transform.localPosition = Vector3.zero;
            allPattern.transform.localRotation = Quaternion.identity;
            allPattern.transform.localScale = Vector3.one;

            // Rounds up: 20 lines at 5 per row give 4 rows, and 22 give 5.
            int lineCountDividedByLinesPerRow = lineDef.Length / patternPerRow + (lineDef.Length % patternPerRow > 0 ? 1 : 0);

            // Centre of the top-left pattern. With 5 per row, a distance of 100 and 5 rows, this
            // gives (-200, 200).
            Vector2 startWinLinePos = new Vector2((patternPerRow - 1) * -patternDistance.x, (lineCountDividedByLinesPerRow - 1) * patternDistance.y) / 2;
            // Handle the last row if some lines are not drawn yet
            int remainLinesInLastRow = (lineDef.Length % patternPerRow > 0 ? lineDef.Length % patternPerRow - 1 : 0);
            float remainLinesXPosition = remainLinesInLastRow * patternDistance.x / -2;

            float lastRowStartX = (lineDef.Length % patternPerRow > 0 ? remainLinesXPosition : startWinLinePos.x);

            for (int i = 0; i < lineDef.Length; i++)
            {
                GameObject linePattern = CreateSinglePattern(i + 1, lineDef[i]);

                linePattern.name = "Line-" + (i + 1).ToString("00");
                linePattern.transform.SetParent(allPattern.transform, false);
                // For example, i = 7 with 5 per row gives row 1, column 2.
                int currentRow = i / patternPerRow;
                int currentColumn = i - (currentRow * patternPerRow);

                // Only the last row uses lastRowStartX, and y falls by patternDistance.y for each
                // row.
                linePattern.transform.localPosition = new Vector3((currentRow == lineCountDividedByLinesPerRow - 1 ?
                    lastRowStartX : startWinLinePos.x) + currentColumn * patternDistance.x,
                    startWinLinePos.y + currentRow * -patternDistance.y);
            }

            // Scaling is applied after positioning, so it shrinks or stretches the whole layout,
            // spacing included.
            allPattern.transform.localScale = new Vector3(overallScale.x, overallScale.y, 1);

            // The PaytablePayline_ cleanup loops above only match objects not yet renamed; earlier
            // output is removed here because it carries the name WinLinePattern.
            patternHolder = allPattern; // In order to avoid deleting it
        }

        /// <summary>
        /// pattern needs at least Cols() entries, each between 0 and Rows() - 1, for a winning cell
        /// to show in every column.
        /// </summary>
        public GameObject CreateSinglePattern(int lineNumber, int[] pattern)
        {
            GameObject newGameObject = new GameObject();

            newGameObject.AddComponent<RectTransform>().sizeDelta = Vector2.zero;

            int row = slotMachine.Rows();
            int col = slotMachine.Cols();

            GameObject bg = new GameObject("PaytablePayline_newBg");

            //AddComponent Image
            bg.AddComponent<Image>();

            //Add to the parent whole obj
            bg.transform.SetParent(newGameObject.transform, false);

            bg.transform.localPosition = Vector3.zero;
            // Cells plus gaps plus a border on both sides: 5 columns of 20 with spacing 4 and
            // border 4 give 100 + 16 + 8 = 124 wide.
            bg.GetComponent<RectTransform>().sizeDelta = new Vector2(col * cellSize + (col - 1) * cellSpacing + borderSize * 2, row * cellSize + (row - 1) * cellSpacing + borderSize * 2);

            bg.GetComponent<Image>().color = patternBackgroundColor;

            // Cell related calculation
            float allCellSize = cellSize + cellSpacing;
            // Centre of the bottom-left cell. With a 5 x 3 grid and a pitch of 24 this is (-48,
            // -24), which makes the last column sit at 48.
            Vector2 startPos = new Vector2(col - 1, row - 1) * -allCellSize / 2;

            for (int i = 0; i < col; i++)
            {
                for (int j = 0; j < row; j++)
                {
                    GameObject cellPattern = new GameObject("PaytablePayline_newCell");

                    cellPattern.AddComponent<Image>();

                    cellPattern.transform.SetParent(bg.transform, false);
                    cellPattern.GetComponent<RectTransform>().sizeDelta = new Vector2(cellSize, cellSize);
                    cellPattern.transform.localPosition = new Vector3(startPos.x + i * allCellSize, startPos.y + j * allCellSize);

                    // j runs from the bottom, so row index r is drawn at j = row - 1 - r, which
                    // puts index 0 at the top.
                    cellPattern.GetComponent<Image>().color = (pattern[i] == row - 1 - j ? winningCellColor : otherCellColor);

                    cellPattern.name = "Cell";
                }
            }

            GameObject numberTextObject = new GameObject("PaytablePayline_newNumberText");
            Text numberText = numberTextObject.AddComponent<Text>();

            RectTransform trans = numberTextObject.GetComponent<RectTransform>();

            // Sets the position and the scale properly 
            numberTextObject.transform.SetParent(newGameObject.transform, false);
            // The right-centre pivot puts the text's right edge textSpaceFromPattern units left of
            // the background.
            trans.pivot = new Vector2(1, 0.5f);
            trans.localPosition = new Vector3(-bg.GetComponent<RectTransform>().sizeDelta.x / 2 - textSpaceFromPattern, 0, 0);
            // Halving the scale shows fontSize 80 at the size of 40.
            trans.localScale = Vector3.one / 2;

            numberText.text = lineNumber.ToString();
            numberText.alignment = TextAnchor.MiddleRight;
            numberText.horizontalOverflow = HorizontalWrapMode.Overflow;
            numberText.verticalOverflow = VerticalWrapMode.Overflow;
            numberText.fontSize = this.fontSize;
            numberText.color = this.textColor;

            bg.name = "Image_Bg";
            numberTextObject.name = "Text_Number";

            return newGameObject;
        }
    }
}
