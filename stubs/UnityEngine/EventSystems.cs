// Stand-in for Unity's UnityEngine.EventSystems: pointer handler interfaces and the pointer event
// the host passes to them.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        // Screen pixels, origin bottom-left; delta is the movement since the previous event.
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }
}
