// Stand-in for Unity's UnityEngine.EventSystems: the pointer handler interfaces (markers only:
// nothing here calls a handler) and the pointer event data that a caller (or a test) passes to the
// handlers' methods; there is no input module.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
    }

    public interface IDragHandler : IEventSystemHandler
    {
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
    }

    public interface IDropHandler : IEventSystemHandler
    {
    }

    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public bool dragging { get; set; }
        public GameObject pointerDrag { get; set; }
    }
}
