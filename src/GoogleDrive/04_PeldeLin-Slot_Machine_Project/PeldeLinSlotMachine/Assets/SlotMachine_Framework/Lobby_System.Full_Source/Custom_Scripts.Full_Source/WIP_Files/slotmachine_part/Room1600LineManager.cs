using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
    public class Room1600LineManager : LineManagerV3, ILanguageManager
    {
        private SlotMachineCore slotMachine;
        private Vector3 defaultLinePos1;
        private Vector3 defaultLinePos2;
        public GameObject[] lineNumberObject;
        public SpriteRenderer[] lineLanguageObject;
        public Sprite[] lineLangSprite;

        protected override void DisableAllLines()
        {
            OnCleanUp();
            ResetLineNumber();
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
                {
                    Color symbolColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(symbolColor.r, symbolColor.g, symbolColor.b, 1f);
                }

                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }
        protected override void Awake()
        {
            slotMachine = FindObjectOfType<SlotMachineCore>();
            defaultLinePos1 = lineNumberObject[0].transform.localPosition;
            defaultLinePos2 = lineNumberObject[1].transform.localPosition;
            base.Awake();
            fiveOfKind.SetActive(false);
            ValbeTia.Utils.LanguageManager.Register(this);
        }
        private void ResetLineNumber()
        {
            lineNumberObject[0].transform.localPosition = defaultLinePos1;
            lineNumberObject[1].transform.localPosition = defaultLinePos2;
            foreach (GameObject lineNumber in lineNumberObject)
            {
                lineNumber.GetComponent<EasyFontTextMesh>().Text = slotMachine.TotalLines().ToString();
            }
            foreach (SpriteRenderer lineText in lineLanguageObject)
            {
                lineText.gameObject.SetActive(true);
            }
        }
        protected override void ShowCurrentWinLine(int i)
        {
            Debug.Log("Show Current Win Line " + i);
            for (int j = 0; j < reelsSymbols.Length; j++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[j] != null && j != i)
                {
                    Color symbolColor = reelsSymbols[j].GetComponent<tk2dSprite>().color;
                    reelsSymbols[j].GetComponent<tk2dSprite>().color = new Color(symbolColor.r, symbolColor.g, symbolColor.b, dimValue);
                }

                if (reelsLine != null && reelsLine.Length != 0)
                {
                    reelsLine[i].SetActive(true);

                    foreach (GameObject lineNumber in lineNumberObject)
                    {
                        lineNumber.transform.localPosition = new Vector3(lineNumber.transform.localPosition.x, 0.268f, lineNumber.transform.localPosition.z);
                        lineNumber.GetComponent<EasyFontTextMesh>().Text = (i + 1).ToString();//first line is 1 therefore not index adjustment is needed
                    }
                    foreach (SpriteRenderer lineText in lineLanguageObject)
                    {
                        lineText.gameObject.SetActive(false);
                    }
                }
            }
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0)//has no win line
                return;

            List<SlotIconManager> uniqueSymbolsInWinLine = new List<SlotIconManager>();

            Debug.Log("Total Win line count: " + winLines.Count);
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length != 0 && reelsSymbols[i] != null)
                {
                    Color symbolColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(symbolColor.r, symbolColor.g, symbolColor.b, dimValue);

                }
            }

            foreach (WinningLine winningLine in winningLineList)
            {
                uniqueSymbolsInWinLine.Clear(); //clear list to be used for another line animation

                int lineIndex = winningLine.Line;
                if (UseNumberGlow && reelsSymbols.Length != 0 && reelsSymbols[lineIndex] != null)
                {
                    Color symbolColor = reelsSymbols[lineIndex].GetComponent<tk2dSprite>().color;
                    reelsSymbols[lineIndex].GetComponent<tk2dSprite>().color = new Color(symbolColor.r, symbolColor.g, symbolColor.b, dimValue + 0.5f);
                    reelsLine[lineIndex].SetActive(true);
                }

                uniqueSymbolsInWinLine = GetHitSymbolsToAnimate(lineIndex, winningLine.NumberOfSymbol, winningLine.Direction);
                AdditionalIconAnimation(uniqueSymbolsInWinLine, lineIndex, true);
            }
        }

        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            foreach (SlotIconManager slotIcon in iconList)
            {
                float zPos = -1;
                slotIcon.transform.localPosition = slotIcon.OriginalPosition + (Vector3.forward * zPos);

                Transform iconChildObj = slotIcon.transform.Find("frame");
                if (iconChildObj != null && slotIcon.Icon != 201 && slotIcon.Icon != 202)
                {
                    iconChildObj.gameObject.SetActive(true);
                }
            }
        }
        protected override void StopAllAdditionalIconAnimation()
        {
            SlotIconManager[] iconList = GameObject.FindObjectsOfType<SlotIconManager>();

            foreach (SlotIconManager icon in iconList)
            {
                icon.transform.localPosition = icon.OriginalPosition;
                Transform iconChildObj = icon.transform.Find("frame");
                if (iconChildObj != null)
                {
                    iconChildObj.gameObject.SetActive(false);
                }
            }
        }
        public override void ResetLineChecking()
        {
            base.ResetLineChecking();
            for (int col = 0; col < currentSlotMachine.Cols(); col++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    reels[col][row].transform.Find("frame").gameObject.SetActive(false);
                }
            }
        }
        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            //call payouttextmanager to show up
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        protected override float WinlineShowDelay()
        {
            return 3;
        }

        #region Five Of A Kind
        protected override float FiveOfKindAnimation()
        {
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);
            StartCoroutine(StopFiveAnimation(3f));
            return 2;
        }

        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            else
            {
                return 0;
            }
        }
        
        IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        #endregion

        public void ChangeLanguage(ValbeTia.Utils.LanguageData data)
        {
            foreach (var item in lineLanguageObject)
            {
                item.sprite = lineLangSprite[(int)data.localeCode];
            }
        }
    }
}
