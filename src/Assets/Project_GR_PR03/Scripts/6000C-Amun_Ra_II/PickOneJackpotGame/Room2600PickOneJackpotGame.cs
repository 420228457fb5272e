/*
 * Adapts a pick-one jackpot game to this room's layout. SetSelectionChildrenIndex maps the
 * children of each holder (effect at 0, clickable at 1, collectable at 2) into selection entries,
 * and ResetSelectionObject puts them back to their unpicked look. A pick draws its result from
 * jackpotHandler, shows the matching sprite, and starts the item's animator and the coroutine that
 * reveals the others. The UnSelect responders tint unpicked items 0.6 grey.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.Game
{
    public class Room2600PickOneJackpotGame : PickOneJackpotGame
    {
        protected override void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            base.PrepareJackpotGame(jackpotType, size, clickNeeded);
            // After the base setup, help page index 6 is shown through the HelpManagerV1 instance.
            HelpManagerV1.GetInstance().Show(6, true);
        }

        /// <summary>
        /// Each item is restored: the clickable is active and white at the origin, and its Animator
        /// is turned off until a pick turns it on. The collectable is hidden, but its parent is
        /// shown at the origin at 0.15 scale.
        /// </summary>
        protected override void ResetSelectionObject()
        {
            for (int i = 0; i < selection.Length; i++)
            {
                selection[i].clickable.SetActive(true);
                selection[i].clickable.transform.parent.GetComponent<Animator>().enabled = false;
                if (selection[i].collectable != null)
                {
                    
                    selection[i].collectable.SetActive(false);
                    selection[i].collectable.transform.parent.gameObject.SetActive(true);
                    selection[i].collectable.transform.parent.gameObject.transform.localPosition = Vector3.zero;
                    selection[i].collectable.transform.localRotation = Quaternion.identity;
                    selection[i].collectable.transform.parent.localScale = new Vector3(0.15f, 0.15f, 0.15f);
                }
                if (selection[i].effect != null)
                {
                    selection[i].effect.SetActive(false);
                }
                selection[i].hasClicked = false;
                selection[i].clickable.GetComponent<CanvasGroup>().alpha = selection[i].defaultClickableAlpha;
                // Every child of the collectable's parent, including the collectable itself, is
                // hidden and tinted white again, which undoes the 0.6 grey left by
                // CollectableRespond_UnSelect.
                for (int a = 0; a < selection[i].collectable.transform.parent.childCount; a++)
                {
                    selection[i].collectable.transform.parent.transform.GetChild(a).gameObject.SetActive(false);
                    selection[i].collectable.transform.parent.transform.GetChild(a).gameObject.GetComponent<Image>().color = new Color(1f, 1f, 1f);
                }
                selection[i].clickable.GetComponent<Image>().color = new Color(1f, 1f, 1f);
                selection[i].clickable.transform.localPosition = Vector3.zero;
                selection[i].clickable.transform.localRotation = Quaternion.identity;
            }
        }

        protected override void SetSelectionChildrenIndex()
        {
            SetupSelection(1,2,0);
        }

        /// <summary>
        /// A fresh selection array is built with one entry per holder. An index that falls outside
        /// 0 to childCount - 1 leaves that field null; for example, a holder with two children and
        /// indices (1, 2, 0) gets a clickable and an effect but no collectable.
        /// </summary>
        protected override void SetupSelection(int clickableIndex = -1, int collectableIndex = -1, int effectIndex = -1)
        {
            selection = new GameSpaceObject[selectionHolder.Length];
            int childCount;
            for (int i = 0; i < selection.Length; i++)
            {
                childCount = selectionHolder[i].transform.childCount;
                selection[i] = new GameSpaceObject();
                if (clickableIndex >= 0 && clickableIndex < childCount)
                {
                    selection[i].clickable = selectionHolder[i].transform.GetChild(clickableIndex).gameObject;
                    // Reset uses this alpha later; it falls back to 1 when the clickable has no
                    // Image.
                    selection[i].defaultClickableAlpha = selection[i].clickable.GetComponent<Image>() == null ? 1f : selection[i].clickable.GetComponent<Image>().color.a;
                }
                if (collectableIndex >= 0 && collectableIndex < childCount)
                {
                    selection[i].collectable = selectionHolder[i].transform.GetChild(collectableIndex).gameObject;
                    // The collectable is the last child of the child at collectableIndex, not that
                    // child itself, so the sprite swap and reset act on that innermost object.
                    selection[i].collectable = selection[i].collectable.transform.GetChild(selection[i].collectable.transform.childCount-1).gameObject;
                }
                if (effectIndex >= 0 && effectIndex < childCount)
                {
                    selection[i].effect = selectionHolder[i].transform.GetChild(effectIndex).gameObject;
                }
            }
        }

        /// <summary>
        /// This is empty on purpose, since the picked clickable is animated by enabling its
        /// Animator in OnClickSelectionRespond.
        /// </summary>
        protected override void ClickableRespond(GameObject clickable)
        {
        }

        protected override void CollectableRespond(GameObject collectable)
        {
            collectable.SetActive(true);
        }

        protected override void ClickableRespond_UnSelect(GameObject clickable)
        {
            // Unpicked clickables are dimmed to 0.6 grey, and ResetSelectionObject sets them back
            // to white.
            clickable.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f);
        }

        protected override void CollectableRespond_UnSelect(GameObject collectable)
        {
            collectable.SetActive(true);
            collectable.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f);
        }

        protected override void OnClickSelectionRespond(int index)
        {
            // The first accepted click sets disableClick, so any later click returns here until
            // something clears it.
            if (disableClick)
                return;

            selection[index].hasClicked = true;
            selection[index].buttonComponent.onClick.RemoveAllListeners();
            disableClick = true;

            JackpotGameManagerV2.CollectableType cType =
                (JackpotGameManagerV2.CollectableType)jackpotHandler.PickOneFromTheGame();
            if (selection[index].collectable != null)
            {
                selection[index].collectable.GetComponent<Image>().sprite = collectableSprite.GetSprite(cType);
            }

            ClickableRespond(selection[index].clickable);
            if (selection[index].collectable != null)
                CollectableRespond(selection[index].collectable);
            if (selection[index].effect != null)
                EffectRespond(selection[index].effect);
            if (onClickClickableSfx != null)
            {
                audioManager.PlaySfx(onClickClickableSfx, null, false);
            }

            selection[index].clickable.transform.parent.GetComponent<Animator>().enabled = true;
            // The reveal coroutine starts before CheckJackpotWin runs; its handle is kept in
            // revealOtherResultCo.
            revealOtherResultCo = StartCoroutine(RevealOtherCollectable());
            CheckJackpotWin();
        }

    }
}
