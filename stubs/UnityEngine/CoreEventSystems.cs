// Stand-in for the Unity engine's UnityEngine.EventSystems (no Unity here): the pointer handler interfaces and their event data; UnityStub.Player.Tap sends them.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public class PointerEventData
    {
        internal PointerEventData() { }

        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }

        public int pointerId { get; set; }

        public GameObject pointerPress { get; set; }
    }
}
