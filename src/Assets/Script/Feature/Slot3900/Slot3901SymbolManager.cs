/*
 * Animates one slot symbol: it plays the symbol's sprite animation once, shows the matching
 * overlay from the wild array and, for icons above 100, the win frame. StopAnimateIcon undoes all
 * of this by hiding the overlays and the animation object's children, restoring scale and
 * cancelling tweens. The animation object is found by name under this symbol and cached after the
 * first successful lookup.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Slot3901SymbolManager : SymbolManager
    {
        public GameObject[] wild;
        private Room3901SpinManager spinManager;
        public string animatePrefabName;
        GameObject _animateSymbol;
        /// <summary>
        /// The lookup runs only while nothing is cached, so a missing child yields null and is
        /// searched for again on the next access.
        /// </summary>
        GameObject animateSymbol
        {
            get
            {
                if(_animateSymbol == null)
                {
                    Transform iter = transform.Find(animatePrefabName);
                    if(iter != null)
                    {
                        _animateSymbol = iter.gameObject;
                    }
                }
                return _animateSymbol;
            }
        }

        public override void Awake()
        {
            base.Awake();
            spinManager = FindObjectOfType<Room3901SpinManager>();
            SYMBOL_FRAME = "WinFrame"; //set win frame game object's name
            // Assigned in code after base.Awake, so any name set in the inspector is replaced.
            animatePrefabName = "Room3900AnimationSymbolPrefab";
            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        public override void AnimateIcon()
        {
             // During a big win nothing changes and no finish callback is sent.
             if (currentSlotMachine.spinManager.inBigWin)
                return;

            if (!currentSlotMachine.customOption.playIconAnimation)
            {
                StopAnimateIcon();
                OnFinishAnimateIcon(null);
                return;
            }

            // isAnimationPlayed keeps the sprite animation from restarting on repeat calls, which
            // only report finish with null.
            if (!isAnimationPlayed)
            {
                spriteAnimator.StopAndResetFrame();
                spriteAnimator.Play(this.Icon + "-Animate");
                isAnimationPlayed = true;
                OnFinishAnimateIcon(spriteAnimator);
            }
            else
            {
                OnFinishAnimateIcon(null);
            }

            // Maps each special icon to a slot in the wild array from 0 to 7; other icons leave
            // the overlays as they are.
            switch (Icon)
            {
                case (int)IconList.SndeWild:
                    PlaySpecialWild(7);
                    break;
                case (int)IconList.BookHand:
                    PlaySpecialWild(0);
                    break;
                case (int)IconList.BookEagle:
                    PlaySpecialWild(1);
                    break;
                case (int)IconList.BookGoddess:
                    PlaySpecialWild(2);
                    break;
                case (int)IconList.BookMask:
                    PlaySpecialWild(3);
                    break;
                case (int)IconList.BookPanda:
                    PlaySpecialWild(4);
                    break;
                case (int)IconList.BookBear:
                    PlaySpecialWild(5);
                    break;
                case (int)IconList.BookRabbit:
                    PlaySpecialWild(6);
                    break;
            }

            if (GetFrame() != null && Icon > 100)
            {
                GetFrame().SetActive(true);
            }
        }

        public override void StopAnimateIcon()
        {
            base.StopAnimateIcon();
            if (animateSymbol != null)
            {
                for (int i = 0; i < animateSymbol.transform.childCount; i++)
                {
                    animateSymbol.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
            // Overlays are touched only when the array has at least three entries.
            if (wild.Length > 2)
            {
                for (int i = 0; i < wild.Length; i++)
                {
                    wild[i].SetActive(false);
                }
            }
            GetSymbolObject().transform.localScale = new Vector3(1f, 1f, 1f);
            LeanTween.cancel(GetSymbolObject());

            if (GetFrame() != null)
            {
                GetFrame().SetActive(false);
            }
        }

        private void PlaySpecialWild(int index)
        {
            // Turns on only the overlay at index and turns off the rest; an index past the end of
            // the array leaves every overlay off.
            if (wild.Length > 2)
            {
                for (int i = 0; i < wild.Length; i++)
                {
                    if (i == index)
                    {
                        wild[i].SetActive(true);
                    }
                    else
                    {
                        wild[i].SetActive(false);
                    }
                }
            }
        }

        public override void AnimateFreeSpinIcon()
        {
            // Since && binds before ||, this matches icons 20 through 29.
            if (Icon == 25 || Icon >= 20 && Icon < 30)
            {
                spriteAnimator.Play(this.Icon + "-Animate");
            }
        }
    }
}
