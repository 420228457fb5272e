using UnityEngine;

namespace ValbeTia
{
    /// <summary>Marks a field that the inspector shows and does not let edit.</summary>
    public class ReadOnlyAttribute : PropertyAttribute
    {
    }
}
