/*
 * Shows, places and animates the oversized wild symbols of one slot room: four large wild objects
 * (4x4, 3x3, 4x1, 2x2) and a set of 1x1 wild objects, one per row position, whose Animators are
 * cached in Awake. Callers pass a SYM_LOGIC_INDEX value, and DetermineAnimator and
 * DetermineWildObject map it to the matching animator or object. The public Play methods start a
 * named animation state only when that object is active in the hierarchy, and isFreeSpinAppearWild
 * decides whether the hit or the appear animation may run. RepositionWild switches a wild on and
 * then calls SetPosition, which sets its local y from inspector-filled arrays chosen by totalRow
 * and rowPos.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Room5600SpecialWild : MonoBehaviour
    {
        public GameObject wild4x4;
        public GameObject wild3x3;
        public GameObject wild4x1;
        public GameObject wild2x2;
        /// <summary>
        /// One object per row position 0 to 3, indexed by rowPos; everywhere in this class the set
        /// is ignored unless it holds more than one element.
        /// </summary>
        public GameObject[] wild1x1;
        /// <summary>
        /// Splits the hit and appear animations: PlaySymHit runs only while this is false and
        /// PlaySymAppear only while it is true.
        /// </summary>
        public bool isFreeSpinAppearWild;
        /// <summary>
        /// Local y values read by SetPosition for the 4x4 wild; posAbove4x4 needs three entries and
        /// posBelow4x4 needs four.
        /// </summary>
        public float[] posAbove4x4;
        public float[] posBelow4x4;

        /// <summary>
        /// Both 3x3 arrays need three entries for SetPosition.
        /// </summary>
        public float[] posAbove3x3;
        public float[] posBelow3x3;

        /// <summary>
        /// posAbove4x1 needs three entries and posBelow4x1 four, indexed the same way as the 4x4
        /// arrays.
        /// </summary>
        public float[] posAbove4x1;
        public float[] posBelow4x1;

        /// <summary>
        /// posAbove2x2 needs three entries and posBelow2x2 two.
        /// </summary>
        public float[] posAbove2x2;
        public float[] posBelow2x2;

        /// <summary>
        /// Cached in Awake; a 1x1 slot stays null when its object has no Animator component, and
        /// the Play methods treat a null animator as nothing to play.
        /// </summary>
        Animator anim4x4;
        Animator anim4x1;
        Animator anim3x3;
        Animator anim2x2;
        Animator[] anim1x1;
        /// <summary>
        /// Looked up once in Awake; DetermineWildObject reads its enterFreeSpinMode flag to decide
        /// whether a 1x1 wild can be returned.
        /// </summary>
        SpinManager spinManager;

        void Awake()
        {
            spinManager = FindObjectOfType<SpinManager>();
            // GetComponent is called directly on each large wild, so all four objects must be
            // assigned in the inspector before Awake runs.
            anim4x4 = wild4x4.GetComponent<Animator>();
            anim4x1 = wild4x1.GetComponent<Animator>();
            anim3x3 = wild3x3.GetComponent<Animator>();
            anim2x2 = wild2x2.GetComponent<Animator>();
            // Four slots match the four row cases in SetWild1x1Animator, while the fill loop walks
            // wild1x1.Length, so the inspector array is expected to hold at most four objects.
            anim1x1 = new Animator[4];
            if (wild1x1.Length > 1)
            {
                for (int i = 0; i < wild1x1.Length; i++)
                {
                    if (wild1x1[i].GetComponent<Animator>() != null)
                    {
                        anim1x1[i] = wild1x1[i].GetComponent<Animator>();
                    }
                }
            }
        }

        /// <summary>
        /// State names shared by every wild animator; Play looks them up by name, so renaming a
        /// state in a controller means changing the string here too.
        /// </summary>
        string idle = "Idle", wildTrigger = "WildTrigger", wildHit = "Hit";
        string wildDim = "WildDim", wildWinLoop = "WildWinLoop", wildAppear = "WildAppear";

        /// <summary>
        /// Maps a symbol index to its cached animator. rowPos matters only for WILD_1X1 and
        /// defaults to -1, which SetWild1x1Animator turns into null, so callers that pass no row
        /// (hit, trigger, win loop, dim) never animate a 1x1 wild. Unknown indexes log a warning
        /// and return null.
        /// </summary>
        Animator DetermineAnimator(int symIndex, int rowPos = -1)
        {
            Animator anim = null;

            switch (symIndex)
            {
                case (int)SYM_LOGIC_INDEX.WILD_1X1: anim = SetWild1x1Animator(rowPos); break;
                case (int)SYM_LOGIC_INDEX.WILD_4X1: anim = anim4x1; break;
                case (int)SYM_LOGIC_INDEX.WILD_2X2:anim = anim2x2;break;
                case (int)SYM_LOGIC_INDEX.WILD_3X3:anim = anim3x3;break;
                case (int)SYM_LOGIC_INDEX.WILD_4X4:anim = anim4x4; break;
                default: Debug.LogWarning("Wrong Symbol Index: " + symIndex);break;
            }
            return anim;
        }

        /// <summary>
        /// Same mapping as DetermineAnimator but returns the GameObject. A 1x1 wild is returned
        /// only while spinManager reports free spin mode and the 1x1 set has more than one object;
        /// otherwise the result is null and RepositionWild activates nothing.
        /// </summary>
        GameObject DetermineWildObject(int symIndex,int rowPos)
        {
            GameObject wild = null;

            switch (symIndex)
            {
                case (int)SYM_LOGIC_INDEX.WILD_1X1:
                    {
                        if (spinManager.enterFreeSpinMode && wild1x1.Length > 1)
                        {
                            wild = SetWild1x1Pos(rowPos);
                        } 
                    }
                    break;
                case (int)SYM_LOGIC_INDEX.WILD_4X1:
                    wild = wild4x1;
                    break;
                case (int)SYM_LOGIC_INDEX.WILD_2X2:
                    wild = wild2x2;
                    break;
                case (int)SYM_LOGIC_INDEX.WILD_3X3: 
                    wild = wild3x3;
                    break;
                case (int)SYM_LOGIC_INDEX.WILD_4X4: 
                    wild = wild4x4;
                    break;
                default: Debug.LogWarning("Wrong Symbol Index: " + symIndex); 
                    break;
            }
            return wild;
        }

        /// <summary>
        /// Picks the 1x1 object for rowPos 0 to 3; any other row, including -1, yields null.
        /// Reading wild1x1[i] assumes the array has an element at that index.
        /// </summary>
        GameObject SetWild1x1Pos(int rowPos)
        {
            GameObject wild = null;

            switch (rowPos)
            {
                case 0: if (wild1x1[0].gameObject != null)
                    {
                        wild = wild1x1[0].gameObject;
                    }
                    break;
                case 1:
                    if (wild1x1[1].gameObject != null)
                    {
                        wild = wild1x1[1].gameObject;
                    }
                    break;
                case 2:
                    if (wild1x1[2].gameObject != null)
                    {
                        wild = wild1x1[2].gameObject;
                    }
                    break;
                case 3:
                    if (wild1x1[3].gameObject != null)
                    {
                        wild = wild1x1[3].gameObject;
                    }
                    break;
                default:
                    wild = null;
                    break;
            }

            return wild;
        }

        /// <summary>
        /// Mirrors SetWild1x1Pos: it tests the object at the row but returns the cached animator,
        /// which can still be null when that object had no Animator.
        /// </summary>
        Animator SetWild1x1Animator(int rowPos)
        {
            Animator anim = null;

            switch (rowPos)
            {
                case 0:
                    if (wild1x1[0].gameObject != null)
                    {
                        anim = anim1x1[0];
                    }
                    break;
                case 1:
                    if (wild1x1[1].gameObject != null)
                    {
                        anim = anim1x1[1];
                    }
                    break;
                case 2:
                    if (wild1x1[2].gameObject != null)
                    {
                        anim = anim1x1[2];
                    }
                    break;
                case 3:
                    if (wild1x1[3].gameObject != null)
                    {
                        anim = anim1x1[3];
                    }
                    break;
                default:
                    anim = null;
                    break;
            }
            return anim;
        }
        /// <summary>
        /// True when any of the four large wilds is active in the hierarchy; the 1x1 objects are
        /// not checked, so a visible 1x1 wild on its own gives false.
        /// </summary>
        public bool IsObjectActive()
        {
            if (wild4x4.activeInHierarchy == false && wild3x3.activeInHierarchy == false && wild2x2.activeInHierarchy == false && wild4x1.activeInHierarchy == false)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// BLANK returns early without the warning DetermineAnimator would log. The whole call is
        /// skipped while isFreeSpinAppearWild is true.
        /// </summary>
        public void PlaySymHit(int symIndex)
        {
            if (symIndex == (int)SYM_LOGIC_INDEX.BLANK)
            {
                return;
            }
            Animator anim = DetermineAnimator(symIndex);

            if (anim != null && isFreeSpinAppearWild == false && anim.gameObject.activeInHierarchy == true)
            {
                // Idle is requested before the target state here and in PlaySymTrigger and
                // PlaySymWinLoop; PlaySymDim and PlaySymAppear play their state directly.
                anim.Play(idle);
                anim.Play(wildHit);
            }
        }

        public void PlaySymTrigger(int symIndex)
        {
            if (symIndex == (int)SYM_LOGIC_INDEX.BLANK)
            {
                return;
            }
            Animator anim = DetermineAnimator(symIndex);

            if (anim != null && anim.gameObject.activeInHierarchy == true)
            {
                anim.Play(idle);
                anim.Play(wildTrigger);
            }
        }

        /// <summary>
        /// The only Play method that forwards rowPos, so a 1x1 wild at row 0 to 3 can animate here.
        /// It needs the object already active, so for a newly shown wild RepositionWild must run
        /// first.
        /// </summary>
        public void PlaySymAppear(int symIndex, int rowPos)
        {
            if (symIndex == (int)SYM_LOGIC_INDEX.BLANK)
            {
                return;
            }
            Animator anim = DetermineAnimator(symIndex, rowPos);

            if (anim != null && isFreeSpinAppearWild && anim.gameObject.activeInHierarchy == true)
            {
                anim.Play(wildAppear);
            }
        }

        /// <summary>
        /// Like PlaySymTrigger, but ends in the WildWinLoop state; WILD_1X1 resolves to no animator
        /// because no row is passed.
        /// </summary>
        public void PlaySymWinLoop(int symIndex)
        {
            if (symIndex == (int)SYM_LOGIC_INDEX.BLANK)
            {
                return;
            }
            Animator anim = DetermineAnimator(symIndex);

            if (anim != null && anim.gameObject.activeInHierarchy == true)
            {
                anim.Play(idle);
                anim.Play(wildWinLoop);
            }
        }

        /// <summary>
        /// Plays WildDim without resetting to Idle first; inactive or missing animators are
        /// skipped.
        /// </summary>
        public void PlaySymDim(int symIndex)
        {
            if (symIndex == (int)SYM_LOGIC_INDEX.BLANK)
            {
                return;
            }
            Animator anim = DetermineAnimator(symIndex);

            if (anim != null && anim.gameObject.activeInHierarchy == true)
            {
                anim.Play(wildDim);
            }
        }


        /// <summary>
        /// Returns every active wild, large and 1x1, to Idle; inactive objects are left untouched.
        /// </summary>
        public void PlayIdle()
        {
            if (anim4x1 != null && anim4x1.gameObject.activeInHierarchy == true)
            {
                anim4x1.Play(idle);
            }

            if (anim2x2 != null && anim2x2.gameObject.activeInHierarchy == true)
            {
                anim2x2.Play(idle);
            }

            if (anim3x3 != null && anim3x3.gameObject.activeInHierarchy == true)
            {
                anim3x3.Play(idle);
            }

            if (anim4x4 != null && anim4x4.gameObject.activeInHierarchy == true)
            {
                anim4x4.Play(idle);
            }

            // Same more-than-one guard as Awake; anim1x1 shares the wild1x1 index, so both arrays
            // stay aligned.
            if (wild1x1.Length > 1)
            {
                for (int i = 0; i < wild1x1.Length; i++)
                {
                    if (anim1x1[i] != null && anim1x1[i].gameObject.activeInHierarchy == true)
                    {
                        anim1x1[i].Play(idle);
                    }
                }
            }

        }

        /// <summary>
        /// Hides the four large wilds and, when the set holds more than one object, every 1x1 wild.
        /// </summary>
        public void DeactivateWildObj()
        {
            wild4x1.SetActive(false);
            wild2x2.SetActive(false);
            wild3x3.SetActive(false);
            wild4x4.SetActive(false);

            if (wild1x1.Length > 1)
            {
                for (int i = 0; i < wild1x1.Length; i++)
                {
                    wild1x1[i].SetActive(false);
                }
            }
        }

        public void Reset()
        {
            DeactivateWildObj();
            PlayIdle();
        }

        /// <summary>
        /// The lookup is repeated inside SetPosition, so an unknown icon logs the
        /// DetermineWildObject warning more than once. A null lookup, such as a 1x1 wild outside
        /// free spin mode, skips activation.
        /// </summary>
        public void RepositionWild(int icon,int totalRow,int rowPos)
        {
            if (DetermineWildObject(icon, rowPos) != null)
            {
                DetermineWildObject(icon, rowPos).SetActive(true);
            }
            SetPosition(icon, totalRow, rowPos);
        }

        /// <summary>
        /// Changes only the local y of the chosen wild and keeps its x and z; totalRow and rowPos
        /// together pick one entry from the above or below arrays. Icons without a case, including
        /// WILD_1X1, are left where they are. For the handled icons the object must be non-null,
        /// since its transform is read directly.
        /// </summary>
        void SetPosition(int icon, int totalRow,int rowPos)
        {
            Vector3 pos = new Vector3();
            GameObject wild = DetermineWildObject(icon, rowPos);
            switch (icon)
            {
                // Worked case: totalRow 3 with rowPos MIDDLE reads posBelow4x1[1], and any other
                // row reads posAbove4x1[0]; totalRow 4 ignores rowPos. A totalRow outside 1 to 4
                // leaves pos at Vector3 zero, which is still assigned and moves the object to its
                // parent's origin.
                case (int)SYM_LOGIC_INDEX.WILD_4X1:
                    if (totalRow == 4)
                    {
                        pos = new Vector3(wild.transform.localPosition.x, posBelow4x1[0],
                        wild.transform.localPosition.z);
                    }
                    else if (totalRow == 3)
                    {
                        if (rowPos == (int)SYM_ROW_INDEX.MIDDLE)
                        {
                            pos = new Vector3(wild.transform.localPosition.x, posBelow4x1[1],
                            wild.transform.localPosition.z);
                        }
                        else
                        {
                            pos = new Vector3(wild.transform.localPosition.x, posAbove4x1[0],
                            wild.transform.localPosition.z);
                        }
                    }
                    else if (totalRow == 2)
                    {
                        if (rowPos == (int)SYM_ROW_INDEX.TOP)
                        {
                            pos = new Vector3(wild.transform.localPosition.x, posAbove4x1[1],
                            wild.transform.localPosition.z);
                        }
                        else
                        {
                            pos = new Vector3(wild.transform.localPosition.x, posBelow4x1[2],
                            wild.transform.localPosition.z);
                        }
                    }
                    else if (totalRow == 1)
                    {
                        if (rowPos == (int)SYM_ROW_INDEX.TOP)
                        {
                            pos = new Vector3(wild.transform.localPosition.x, posAbove4x1[2],
                            wild.transform.localPosition.z);
                        }
                        else
                        {
                            pos = new Vector3(wild.transform.localPosition.x, posBelow4x1[3],
                            wild.transform.localPosition.z);
                        }
                    }
                    wild.transform.localPosition = pos;
                    break;
                // Only totalRow 2 is checked: there BOTTOM reads posBelow2x2[0], MIDDLE
                // posAbove2x2[0] and any other row posAbove2x2[1]. Every other totalRow uses
                // posAbove2x2[2] for TOP and posBelow2x2[1] otherwise.
                case (int)SYM_LOGIC_INDEX.WILD_2X2:

                    if (totalRow == 2)
                    {
                        if (rowPos == (int)SYM_ROW_INDEX.BOTTOM)
                        {
                            pos = new Vector3(wild.transform.localPosition.x, posBelow2x2[0],
                            wild.transform.localPosition.z);
                        }
                        else if (rowPos == (int)SYM_ROW_INDEX.MIDDLE)
                        {
                            pos = new Vector3(wild.transform.localPosition.x, posAbove2x2[0],
                            wild.transform.localPosition.z);
                        }
                        else
                        {
                            pos = new Vector3(wild.transform.localPosition.x, posAbove2x2[1],
                            wild.transform.localPosition.z);
                        }
  
                    }
                    else
                    {
                        if (rowPos == (int)SYM_ROW_INDEX.TOP)
                        {
                            pos = new Vector3(wild.transform.localPosition.x, posAbove2x2[2],
                            wild.transform.localPosition.z);
                        }
                        else
                        {
                            pos = new Vector3(wild.transform.localPosition.x, posBelow2x2[1],
                            wild.transform.localPosition.z);
                        }
                    }

                    wild.transform.localPosition = pos;
                    break;
                // totalRow 3 and 2 each split on one row; any other totalRow takes the last
                // branch, for example totalRow 1 with TOP reads posAbove3x3[2] and with any other
                // row posBelow3x3[2].
                case (int)SYM_LOGIC_INDEX.WILD_3X3:
                    if (totalRow == 3)
                    {
                        if (rowPos == (int)SYM_ROW_INDEX.MIDDLE)
                        {
                            pos = new Vector3(wild.transform.localPosition.x, posBelow3x3[0],
                            wild.transform.localPosition.z);
                        }
                        else
                        {
                            pos = new Vector3(wild.transform.localPosition.x, posAbove3x3[0],
                            wild.transform.localPosition.z);
                        }
                    }
                    else if (totalRow == 2)
                    {
                        if (rowPos == (int)SYM_ROW_INDEX.BOTTOM)
                        {
                            pos = new Vector3(wild.transform.localPosition.x, posBelow3x3[1],
                            wild.transform.localPosition.z);
                        }
                        else
                        {
                            pos = new Vector3(wild.transform.localPosition.x, posAbove3x3[1],
                            wild.transform.localPosition.z);
                        }
                    }
                    else
                    {
                        if (rowPos == (int)SYM_ROW_INDEX.TOP)
                        {
                            pos = new Vector3(wild.transform.localPosition.x, posAbove3x3[2],
                            wild.transform.localPosition.z);
                        }
                        else
                        {
                            pos = new Vector3(wild.transform.localPosition.x, posBelow3x3[2],
                            wild.transform.localPosition.z);
                        }
                    }
                    wild.transform.localPosition = pos;
                    break;
                // Uses the same array indexes as the 4x1 case, except that any totalRow other than
                // 4, 3 or 2 takes the last branch instead of keeping Vector3 zero.
                case (int)SYM_LOGIC_INDEX.WILD_4X4:
                    if (totalRow == 4)
                    {
                        pos = new Vector3(wild.transform.localPosition.x, posBelow4x4[0],
                        wild.transform.localPosition.z);
                    }
                    else if (totalRow == 3)
                    {
                        if (rowPos == (int)SYM_ROW_INDEX.MIDDLE)
                        {
                            pos = new Vector3(wild.transform.localPosition.x, posBelow4x4[1],
                            wild.transform.localPosition.z);
                        }
                        else
                        {
                            pos = new Vector3(wild.transform.localPosition.x, posAbove4x4[0],
                            wild.transform.localPosition.z);
                        }
                    }
                    else if (totalRow == 2)
                    {
                        if (rowPos == (int)SYM_ROW_INDEX.TOP)
                        {
                            pos = new Vector3(wild.transform.localPosition.x, posAbove4x4[1],
                            wild.transform.localPosition.z);
                        }
                        else
                        {
                            pos = new Vector3(wild.transform.localPosition.x, posBelow4x4[2],
                            wild.transform.localPosition.z);
                        }
                    }
                    else
                    {
                        if (rowPos == (int)SYM_ROW_INDEX.TOP)
                        {
                            pos = new Vector3(wild.transform.localPosition.x, posAbove4x4[2],
                            wild.transform.localPosition.z);
                        }
                        else
                        {
                            pos = new Vector3(wild.transform.localPosition.x, posBelow4x4[3],
                            wild.transform.localPosition.z);
                        }
                    }
                    wild.transform.localPosition = pos;
                    break;
            }
        }
    }
}
