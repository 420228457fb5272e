/*
 * Fills the five winner boxes with one page of jackpot winners for a tier. The list is split into
 * a first page (entries 0 to 4) and a second page (entries 5 to 9), and the inherited nextPage
 * flag selects between them. It also sets the tier's in-flag and updates the previous and next
 * page controls for that tier's button index.
 */
using System.Collections.Generic;
using UnityEngine;

using ValbeTia.Utils;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;

public class SM_JackpotUIManagerV5 : SM_JackpotUIManagerV4 {

    public override void ShowWinnerList(List<DrataVik.Slot.JackpotWinnerData> jackpotWinnerDataList, JackpotUIManager.JackpotType jackpotType)
    {
        // Maps the tier to 0 grand, 1 major, 2 minor, 3 mini, which indexes nextPageButton and
        // SetAllowPreviousPageAction.
        int buttonIndex = -1;

        switch (jackpotType)
        {
            case JackpotUIManager.JackpotType.grand:
                inGrand = true;
                buttonIndex = 0;
                break;

            case JackpotUIManager.JackpotType.major:
                inMajor = true;
                buttonIndex = 1;
                break;

            case JackpotUIManager.JackpotType.minor:
                inMinor = true;
                buttonIndex = 2;
                break;

            case JackpotUIManager.JackpotType.mini:
                inMini = true;
                buttonIndex = 3;
                break;

            default:
                break;
        }

        int maxDataDisplayCount = 5;
        // The offset of the first entry shown: 0 on the first page, 5 on the next.
        int nextPageAddedFactor = nextPage ? maxDataDisplayCount : 0;

        for (int index = 0; index < maxDataDisplayCount; index++)
        {
            // A box shows only if its entry exists. For example, with 7 entries on the next page,
            // boxes 0 and 1 (entries 5 and 6) show and boxes 2 to 4 are hidden.
            winnerBox[index].SetActive(index + nextPageAddedFactor >= jackpotWinnerDataList.Count ? false : true);
        }

        loadingBar.SetActive(false);
        if (!nextPage)
        {
            int totalData = 0;

            for (int index = 0; index < maxDataDisplayCount; index++)
            {
                // Stops filling once the list runs out, so with 3 entries boxes 3 and 4 are left
                // unfilled. Those boxes were already hidden above.
                if (totalData >= jackpotWinnerDataList.Count)
                    continue;

                SetWinnerBoxColor(index, jackpotType);

                winnerThumbnail[index].GetComponent<GrabThumbnailUtility>().GrabImageFor(jackpotWinnerDataList[totalData].slotId, 0, false, 0, null);
                textWinnerName[index].GetComponent<EasyFontTextMesh>().Text = jackpotWinnerDataList[totalData].playerName;
                textWinnerAmount[index].GetComponent<EasyFontTextMesh>().Text = jackpotWinnerDataList[totalData].amount;
                textWinnerDate[index].GetComponent<EasyFontTextMesh>().Text = jackpotWinnerDataList[totalData].date;
                textWinnerTime[index].GetComponent<EasyFontTextMesh>().Text = jackpotWinnerDataList[totalData].time;
                totalData += 1;
            
            }

            SetAllowPreviousPageAction(buttonIndex, false);
            // Next page is offered only when there are more than five entries, for example 6 or
            // more.
            nextPageButton[buttonIndex].SetActive(jackpotWinnerDataList.Count > maxDataDisplayCount);
        }
        else
        {
            // The second page starts reading at entry 5.
            int totalData = maxDataDisplayCount;

            for (int index = 0; index < maxDataDisplayCount; index++)
            {
                if (totalData >= jackpotWinnerDataList.Count)
                    continue;
                
                SetWinnerBoxColor(index, jackpotType);

                winnerThumbnail[index].GetComponent<GrabThumbnailUtility>().GrabImageFor(jackpotWinnerDataList[totalData].slotId, 0, false, 0, null);
                textWinnerName[index].GetComponent<EasyFontTextMesh>().Text = jackpotWinnerDataList[totalData].playerName;
                textWinnerAmount[index].GetComponent<EasyFontTextMesh>().Text = jackpotWinnerDataList[totalData].amount;
                textWinnerDate[index].GetComponent<EasyFontTextMesh>().Text = jackpotWinnerDataList[totalData].date;
                textWinnerTime[index].GetComponent<EasyFontTextMesh>().Text = jackpotWinnerDataList[totalData].time;
                totalData += 1;
            }
            // The previous-page action is allowed only while the second page is shown.
            SetAllowPreviousPageAction(buttonIndex, true);
        }
    }

    
    
}
