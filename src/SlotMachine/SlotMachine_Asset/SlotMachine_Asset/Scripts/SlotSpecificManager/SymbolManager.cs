/*
 * Base symbol cell that picks which sprite clip to show from the current icon number and a blur
 * flag. Setting Icon or isBlur, randomising and stopping can all end in PlayBlurSymbol, while
 * isAnimationPlayed keeps a running win clip from being replaced by a blur change.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class SymbolManager : SlotIconManager
    {
        private GameObject symbol;
        private GameObject frame;
        protected string SYMBOL_OBJECT = "symbol";
        protected string SYMBOL_FRAME = "frame";

        protected bool _isBlur = false;
        public bool isBlur
        {
            get
            {
                return _isBlur;
            }
            set
            {
                _isBlur = value;

                // Skipped while a win clip runs; the stored flag is applied later, when Icon is
                // set or the animation stops.
                if (!isAnimationPlayed)
                {
                    PlayBlurSymbol(_isBlur, _selectedIcon);
                }
            }
        }

        protected virtual void PlayBlurSymbol(bool _isBlur, int icon)
        {
            // The clip name is the icon number, with "-Blur" appended when blurred, so icon 5
            // gives "5" or "5-Blur".
            spriteAnimator.Play(icon + (_isBlur ? "-Blur" : ""));
        }

        #region Symbol
        public override int Icon
        {
            get
            {
                return base.Icon;
            }
            set
            {
                isAnimationPlayed = false;
                _selectedIcon = value;
                if (!DoOnSetIcon())
                {
                    spriteAnimator.StopAndResetFrame();
                    PlayBlurSymbol(_isBlur, _selectedIcon);
                }
            }
        }

        public override void RandomizeIcon(int[] randomPool)
        {
            StopAnimateIcon();
            // Range with int arguments excludes the upper bound, so the index covers the whole
            // pool. An empty pool gives index 0, and the lookup throws.
            int index = UnityEngine.Random.Range(0, randomPool.Length);
            int symbol = randomPool[index];

            // Writes the backing field directly instead of going through Icon, so
            // isAnimationPlayed and DoOnSetIcon are not touched.
            _selectedIcon = symbol;
            PlayBlurSymbol(_isBlur, _selectedIcon);
        }

        public override GameObject GetSymbolObject()
        {
            if (symbol == null)
            {
                // Cached after the first lookup. If the "symbol" child is missing, Find returns
                // null and this line throws.
                symbol = transform.Find(SYMBOL_OBJECT).gameObject;
            }

            return symbol;
        }

        public GameObject GetFrame()
        {
            if (frame == null)
            {
                // A missing frame child is allowed and gives null, and the search is repeated on
                // each call.
                var frameTransform = transform.Find(SYMBOL_FRAME);

                if (frameTransform != null)
                {
                    frame = frameTransform.gameObject;
                }
            }

            return frame;
        }

        public override void StopAnimateIcon()
        {
            base.StopAnimateIcon();
            PlayBlurSymbol(_isBlur, _selectedIcon);
        }

        #endregion
    }
}
