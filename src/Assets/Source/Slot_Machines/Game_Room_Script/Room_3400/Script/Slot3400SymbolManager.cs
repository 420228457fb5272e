using UnityEngine;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// A symbol of Room3400: in free spins a symbol can be marked as a mystery scatter (framed), and when the
    /// mystery plays every marked symbol turns into the free spin's scatter.
    /// </summary>
    public class Slot3400SymbolManager : SymbolManager
    {
        private const string MYSTERY_FRAME = "MysteryFrame";
        private const int NO_MYSTERY = -1;

        private int mysteryIcon = NO_MYSTERY;

        public void ActivateMysteryFrame(bool active)
        {
            Transform mysteryFrame = transform.Find(MYSTERY_FRAME);
            if (mysteryFrame != null)
                mysteryFrame.gameObject.SetActive(active);
        }

        /// <summary>Marks this symbol as a mystery of that scatter.</summary>
        public void SetMysterySymbol(int iconCode)
        {
            mysteryIcon = iconCode;
        }

        /// <summary>A marked symbol turns into the scatter and plays it.</summary>
        public void PlayMysterySymbol(int iconCode)
        {
            if (mysteryIcon == NO_MYSTERY)
                return;
            Icon = iconCode;
            GetSpriteAnimator().Play(iconCode + "-Animate");
        }

        public void DisableMysterySymbol()
        {
            mysteryIcon = NO_MYSTERY;
            ActivateMysteryFrame(false);
        }

        public void DimIcon()
        {
            GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1);
        }
    }
}
