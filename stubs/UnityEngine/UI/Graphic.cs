// Stand-in for Unity UI's Graphic (no Unity here, nothing is drawn): the colour of a UI element, which sits on the object's RectTransform.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }
}
