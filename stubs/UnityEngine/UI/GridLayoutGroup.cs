// Stand-in for Unity UI's GridLayoutGroup (no Unity here, no layout pass runs): the cell size and spacing the grid is set up with.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing = Vector2.zero;
    }
}
