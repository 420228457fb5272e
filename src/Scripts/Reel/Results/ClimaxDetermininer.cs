/*
 * Marks, for each step of the show sequence, whether that reel should play the near-trigger
 * suspense and which symbol ids could trigger it. Setup stores the conditions and the sequence.
 * EvaluateAll walks each condition over the reels in show order, counting the symbols revealed so
 * far. RefreshEvaluation or Setup clears the stored result. IdTriggerCondition holds a condition's
 * counting rules, and ReelClimaxInfos holds the answer for one step.
 */
using System.Collections.Generic;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    /// <summary>
    /// Works out, for a spin result, which reels stop with a climax (the near-trigger suspense): a reel is a climax
    /// when, over the reels shown before it, the symbols of a trigger condition are one reel short of its required
    /// count, and the reel is one the condition counts on. Reels are taken in their show sequence.
    /// </summary>
    [System.Serializable]
    public class ClimaxDetermininer
    {
        public class IdTriggerCondition
        {
            public int[] symbolIds;
            public int minRequiredCount;
            public int[] activatedReelIndexes;
            public int maxRevealCountOnReel;
            public bool linked;

            public IdTriggerCondition(int[] symbolIds, int minRequiredCount, int[] activatedReelIndexes, int maxRevealCountOnReel, bool linked)
            {
                this.symbolIds = symbolIds;
                this.minRequiredCount = minRequiredCount;
                this.activatedReelIndexes = activatedReelIndexes;
                this.maxRevealCountOnReel = maxRevealCountOnReel;
                this.linked = linked;
            }

            public bool IsActivatedReel(int reelIndex)
            {
                // A condition with no reel list counts on every reel.
                return activatedReelIndexes == null || activatedReelIndexes.Length == 0 || System.Array.IndexOf(activatedReelIndexes, reelIndex) >= 0;
            }

            public int CountOnReel(int[] reelIds)
            {
                int count = 0;
                for (int i = 0; i < reelIds.Length; i++)
                {
                    if (System.Array.IndexOf(symbolIds, reelIds[i]) >= 0)
                    {
                        count++;
                    }
                }

                // Counts the reel's symbols that are in symbolIds, capped at maxRevealCountOnReel
                // when that is positive; with cap 1, three matches give 1.
                return maxRevealCountOnReel > 0 && count > maxRevealCountOnReel ? maxRevealCountOnReel : count;
            }
        }

        public class ReelClimaxInfos
        {
            public bool isClimax;
            public int[] possibleTriggerIds;

            public ReelClimaxInfos(bool isClimax, int[] possibleTriggerIds)
            {
                this.isClimax = isClimax;
                this.possibleTriggerIds = possibleTriggerIds;
            }
        }

        private IdTriggerCondition[] triggerConditions;
        private int[] reelIndexShowSequence;
        private ReelClimaxInfos[] evaluatedInfos;

        public void Setup(IdTriggerCondition[] triggerConditions, int[] reelIndexShowSequence)
        {
            this.triggerConditions = triggerConditions;
            this.reelIndexShowSequence = reelIndexShowSequence;
            evaluatedInfos = null;
        }

        public void RefreshEvaluation()
        {
            evaluatedInfos = null;
        }

        /// <param name="ids">The result's symbol ids, [reel][row].</param>
        /// <returns>One entry per execution index (the position in the show sequence).</returns>
        public ReelClimaxInfos[] EvaluateAll(int[][] ids)
        {
            // With no show sequence the reels are shown in index order, one step per reel.
            int executionCount = reelIndexShowSequence != null && reelIndexShowSequence.Length != 0 ? reelIndexShowSequence.Length : ids.Length;
            List<int>[] triggerIds = new List<int>[executionCount];
            for (int i = 0; i < executionCount; i++)
            {
                triggerIds[i] = new List<int>();
            }

            for (int c = 0; triggerConditions != null && c < triggerConditions.Length; c++)
            {
                IdTriggerCondition condition = triggerConditions[c];
                // perReel is how many symbols one reel can add: the cap, or 1 when uncapped. It
                // sets how close to minRequiredCount the count must be for a reel to be a climax.
                int perReel = condition.maxRevealCountOnReel > 0 ? condition.maxRevealCountOnReel : 1;
                int revealed = 0;
                bool chainBroken = false;
                for (int i = 0; i < executionCount; i++)
                {
                    int reelIndex = reelIndexShowSequence != null && reelIndexShowSequence.Length != 0 ? reelIndexShowSequence[i] : i;
                    // Reels out of range or not counted by the condition are skipped; they neither
                    // add to the count nor break a linked chain.
                    if (reelIndex < 0 || reelIndex >= ids.Length || !condition.IsActivatedReel(reelIndex))
                    {
                        continue;
                    }

                    // The check runs before this reel's own symbols are added, so it looks only at
                    // earlier reels. Example: minRequiredCount 3 and perReel 1; after two matches
                    // revealed is 2, and 2 < 3 and 2 >= 2, so the next counted reel is a climax.
                    if (!chainBroken && revealed < condition.minRequiredCount && revealed >= condition.minRequiredCount - perReel)
                    {
                        triggerIds[i].AddRange(condition.symbolIds);
                    }

                    int count = condition.CountOnReel(ids[reelIndex]);
                    revealed += count;
                    // For a linked condition, a counted reel with none of the symbols ends
                    // climaxes on all later reels.
                    if (condition.linked && count == 0)
                    {
                        chainBroken = true;
                    }
                }
            }

            evaluatedInfos = new ReelClimaxInfos[executionCount];
            for (int i = 0; i < executionCount; i++)
            {
                // A step is a climax when any condition added ids to it; ids from several
                // conditions are joined and may repeat.
                evaluatedInfos[i] = new ReelClimaxInfos(triggerIds[i].Count > 0, triggerIds[i].ToArray());
            }

            return evaluatedInfos;
        }
    }
}
