// Stand-in for the Unity engine: UnityEngine.Rendering.SortingGroup (kept as data).
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get { return SortingLayer.IDToName(sortingLayerID); } set { sortingLayerID = SortingLayer.NameToID(value); } }
        public int sortingOrder { get; set; }
    }
}
