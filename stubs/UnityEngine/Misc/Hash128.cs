// Stand-in for Unity's Hash128: a 128-bit value (an asset bundle's version); the scripts only hold one.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Hash128
    {
        ulong high, low;
        public bool isValid => high != 0 || low != 0;
    }
}
