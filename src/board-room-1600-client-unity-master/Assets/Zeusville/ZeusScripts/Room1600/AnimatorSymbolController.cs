/*
 * Puts a copy of the animated-symbol prefab in every reel cell and switches on the child that
 * matches a symbol code. Initialize, run from Start, builds a flat table of each cell's prefab
 * children and a map from numeric child names to child indices. ShowAnimateSymbol then turns a
 * reel, row and symbol into a table lookup and toggles that child, so it can only be used after
 * Start.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine;

public class AnimatorSymbolController : MonoBehaviour
{
    [Space(15)]
    public GameObject animateSymbolPrefab;
    public float zPosition = -0.05f;

    private ReelSpinManager spinManager;
    private SlotMachineCore currentSlotMachine;

    /// <summary>
    /// Flattened per cell as reel * Rows + row; for example with 3 rows, reel 2 row 1 is index 7.
    /// Each entry holds that cell's prefab children.
    /// </summary>
    private GameObject[][] animateSymbol;

    /// <summary>
    /// Maps a symbol ID parsed from a child's name to that child's position inside the prefab.
    /// </summary>
    private Dictionary<int, int> symbolCode;

    private void Start()
    {
        spinManager = FindObjectOfType<ReelSpinManager>();
        currentSlotMachine = FindObjectOfType<SlotMachineCore>();

        Initialize();
    }

    private void Initialize()
    {
        // Assumes at least one cell, because the symbol map below reads cell 0.
        animateSymbol = new GameObject[currentSlotMachine.Cols() * currentSlotMachine.Rows()][];

        int symbolID;
        for (int i = 0; i < currentSlotMachine.Cols(); i++)
        {
            var reelManager = spinManager.slotReelsObject[i].GetComponent<ReelManagerV3>();

            for (int j = 0; j < currentSlotMachine.Rows(); j++)
            {
                GameObject animateSymbolObject = Instantiate(animateSymbolPrefab);
                animateSymbolObject.name = animateSymbolPrefab.name;
                // Parented to the slot for row j, so the animation follows that slot as the reel
                // moves.
                animateSymbolObject.transform.SetParent(reelManager.slotReels[j].transform, false);
                animateSymbolObject.transform.localScale = Vector3.one;
                animateSymbolObject.transform.localRotation = Quaternion.identity;
                animateSymbolObject.transform.localPosition = new Vector3(0, 0, zPosition);

                int index = i * currentSlotMachine.Rows() + j;
                animateSymbol[index] = new GameObject[animateSymbolObject.transform.childCount];

                for (int children = 0; children < animateSymbolObject.transform.childCount; children++)
                {
                    animateSymbol[index][children] = animateSymbolObject.transform.GetChild(children).gameObject;
                    // Every animated child starts hidden.
                    ShowAnimateSymbolByIndex(index, children, false);
                }
            }
        }

        symbolCode = new Dictionary<int, int>();
        // Built only from cell 0, relying on every cell's prefab having the same child order;
        // children whose names are not integers are skipped, and for duplicate IDs the first child
        // is kept.
        for (int i = 0; i < animateSymbol[0].Length; i++)
        {
            if (int.TryParse(animateSymbol[0][i].name, out symbolID))
            {
                if (!symbolCode.ContainsKey(symbolID))
                {
                    symbolCode.Add(symbolID, i);
                }
            }
        }
    }

    /// <summary>
    /// Unknown symbols log an error and change nothing.
    /// </summary>
    public void ShowAnimateSymbol(int reelIndex, int row, int symbol, bool isShow)
    {
        if (!symbolCode.ContainsKey(symbol))
        {
            Debug.LogError("Symbol not found : " + symbol);
            return;
        }

        ShowAnimateSymbolByIndex(reelIndex * currentSlotMachine.Rows() + row, symbolCode[symbol], isShow);
    }

    /// <summary>
    /// Virtual, so subclasses can change how a child is shown; the indices are not range-checked.
    /// </summary>
    protected virtual void ShowAnimateSymbolByIndex(int positionIndex, int symbolIndex, bool isShow)
    {
        animateSymbol[positionIndex][symbolIndex].SetActive(isShow);
    }
}
