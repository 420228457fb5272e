using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The unicorn wild of Room3300: each gold unicorn on the reels turns the extra unicorns of its group wild.
    /// The icon codes are the scene's.
    /// </summary>
    public class Room3300UnicornWildEffect : MonoBehaviour
    {
        private const int MAX_EXTRA_PER_GOLD = 3;

        [SerializeField]
        private int goldUnicornIcon;
        [SerializeField]
        private int extraUnicornIcon;
        [SerializeField]
        private int wildIcon;
        [SerializeField]
        private float effectTime = 1f;

        /// <summary>
        /// Finds the gold and the extra unicorns on the reels, reel by reel from the top row. True when every gold
        /// unicorn has an extra one; extra unicorns beyond three a gold unicorn are left as they are.
        /// </summary>
        public bool GetGoldAndExtraUnicorn(out List<SlotIconManager> goldUnicorns, out List<SlotIconManager> extraUnicorns)
        {
            goldUnicorns = new List<SlotIconManager>();
            extraUnicorns = new List<SlotIconManager>();
            ReelSpinManager spinManager = FindObjectOfType<ReelSpinManager>();
            SlotMachineCore slotMachine = FindObjectOfType<SlotMachineCore>();
            foreach (GameObject reelObject in spinManager.slotReelsObject)
            {
                ReelManager reel = reelObject.GetComponent<ReelManager>();
                for (int row = 0; row < slotMachine.Rows(); row++)
                {
                    SlotIconManager icon = reel.GetSlotIconManagerOnRow(row);
                    if (icon.Icon == goldUnicornIcon)
                        goldUnicorns.Add(icon);
                    else if (icon.Icon == extraUnicornIcon)
                        extraUnicorns.Add(icon);
                }
            }
            if (extraUnicorns.Count > goldUnicorns.Count * MAX_EXTRA_PER_GOLD)
                extraUnicorns.RemoveRange(goldUnicorns.Count * MAX_EXTRA_PER_GOLD, extraUnicorns.Count - goldUnicorns.Count * MAX_EXTRA_PER_GOLD);
            return goldUnicorns.Count > 0 && extraUnicorns.Count >= goldUnicorns.Count;
        }

        /// <summary>The gold unicorn plays, then its extra unicorns turn wild; then <paramref name="onFinish"/>.</summary>
        public void PlayWildEffect(SlotIconManager goldUnicorn, List<SlotIconManager> unicornGroup, Action onFinish)
        {
            StartCoroutine(WildEffect(goldUnicorn, unicornGroup, onFinish));
        }

        private IEnumerator WildEffect(SlotIconManager goldUnicorn, List<SlotIconManager> unicornGroup, Action onFinish)
        {
            goldUnicorn.GetSpriteAnimator().Play(goldUnicorn.Icon + "-Animate");
            yield return new WaitForSeconds(effectTime);
            foreach (SlotIconManager unicorn in unicornGroup)
            {
                unicorn.Icon = wildIcon;
                unicorn.GetSpriteAnimator().Play(wildIcon + "-Animate");
            }
            yield return new WaitForSeconds(effectTime);
            if (onFinish != null)
                onFinish();
        }
    }
}
