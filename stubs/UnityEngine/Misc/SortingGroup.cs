// Stand-in for Unity's SortingGroup (UnityEngine.Rendering): holds the group's sorting order; nothing is drawn.
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }
}
