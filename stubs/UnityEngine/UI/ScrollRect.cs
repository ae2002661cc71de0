// Stand-in for Unity UI's ScrollRect (no Unity here, nothing scrolls by itself): the content it moves and its current velocity.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        public class ScrollRectEvent : UnityEngine.Events.UnityEvent<Vector2>
        {
        }

        public RectTransform content;
        public Vector2 velocity;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
    }
}
