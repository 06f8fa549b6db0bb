// Stand-in for Unity's UnityEngine.EventSystems drag events: the handler interfaces, the event data,
// and a small EventSystem that drags one object onto another, calling the handlers as Unity's would
// after its UI raycast found the target under the pointer.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    public static class EventSystem
    {
        /// <summary>Drags <paramref name="dragged"/> (or the nearest parent that handles drags) onto
        /// <paramref name="target"/>; a null target is empty space, where the raycast finds nothing.</summary>
        public static void Drag(GameObject dragged, GameObject target)
        {
            var t = dragged.transform;
            while (t != null && t.GetComponent<IBeginDragHandler>() == null) t = t.parent;
            if (t == null) return;
            var go = t.gameObject;
            var at = target != null ? target.transform.position : t.position;
            var data = new PointerEventData
            {
                position = at,
                pointerCurrentRaycast = new RaycastResult { gameObject = target }
            };
            foreach (var h in go.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(data);
            data.position = at;
            foreach (var h in go.GetComponents<IDragHandler>()) h.OnDrag(data);
            foreach (var h in go.GetComponents<IEndDragHandler>()) h.OnEndDrag(data);
        }
    }
}
