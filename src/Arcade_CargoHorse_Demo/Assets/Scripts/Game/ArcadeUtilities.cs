/*
 * Looks up a transform by name anywhere below a parent, searching depth first so that a match in
 * an earlier child's subtree wins over a later, shallower match.
 */
using UnityEngine;

namespace Fenrivia.Arcade
{
    public static class ArcadeUtilities
    {
        // The first descendant of parent (depth first) with that name, or null.
        public static Transform FindDeepChild(Transform parent, string name)
        {
            // Each child is tested before its own descendants, so with two matches, one deep under
            // child 0 and one as child 1, the one under child 0 is returned; the parent itself is
            // never compared.
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                if (child.name == name)
                {
                    return child;
                }
                Transform found = FindDeepChild(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
