// Unity エンジンの代役: UI (Image・Text・Button・Slider) と EventSystem (ポインタの当たり判定とハンドラへの配送)
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        /// <summary>画面上の四角の大きさ (Unity の RectTransform の代わり)。位置は transform.position</summary>
        public Vector2 size = new Vector2(100, 100);

        internal bool Contains(Vector2 point)
        {
            Vector3 p = transform.position, s = transform.lossyScale;
            return Mathf.Abs(point.x - p.x) <= Mathf.Abs(size.x * s.x) / 2 && Mathf.Abs(point.y - p.y) <= Mathf.Abs(size.y * s.y) / 2;
        }
    }

    public sealed class Image : Graphic
    {
        public Sprite sprite;
    }

    public sealed class Text : Graphic
    {
        public string text = string.Empty;
        public TextAnchor alignment;
    }

    public sealed class Button : Behaviour
    {
        public sealed class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public sealed class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }

    public class EventSystem
    {
        /// <summary>
        /// Unity's EventSystem is a component, and current stays null until one is enabled in a
        /// scene; here it is a plain class and current starts as a ready instance.
        /// </summary>
        public static EventSystem current { get; set; } = new EventSystem();

        GameObject hovered, pressed;

        /// <summary>ホスト用: ボタンを名前で押すとき、当たり判定の代わりにこのオブジェクトを押す</summary>
        public GameObject target;

        /// <summary>点を含む有効な Image と Text を、上に描かれるもの (階層の後ろ、sortingOrder の高い Canvas) から順に返す</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var hits = new List<(int order, int index, GameObject g)>();
            int index = 0;
            foreach (GameObject root in Engine.Objects.Where(g => g.transform.parent == null && g.activeInHierarchy && !g.asset))
                foreach (Transform t in root.transform.Tree())
                {
                    index++;
                    Graphic graphic = t.gameObject.GetComponent<Graphic>();
                    if (graphic != null && graphic.enabled && graphic.raycastTarget && t.gameObject.activeInHierarchy && graphic.Contains(eventData.position))
                        hits.Add((t.gameObject.GetComponentInParent<Canvas>()?.sortingOrder ?? 0, index, t.gameObject));
                }
            foreach (var hit in hits.OrderByDescending(h => h.order).ThenByDescending(h => h.index))
                raycastResults.Add(new RaycastResult { gameObject = hit.g });
        }

        static T Handler<T>(GameObject g) where T : class
        {
            for (Transform t = g?.transform; t != null; t = t.parent)
            {
                T h = t.gameObject.GetComponent<T>();
                if (h != null) return h;
            }
            return null;
        }

        // Unity と同じく、受け手を持ついちばん近いオブジェクトの受け手すべてへ配る
        static T[] Handlers<T>(GameObject g) where T : class
        {
            for (Transform t = g?.transform; t != null; t = t.parent)
            {
                T[] h = t.gameObject.GetComponents<T>();
                if (h.Length > 0) return h;
            }
            return new T[0];
        }

        // ポインタの入る・出る・押す・離す・クリックを、いちばん上のものとその親へ配る
        internal void Process()
        {
            // Only enter, exit, down, up and Button clicks are sent; none of the drag, drop,
            // scroll, select, submit, cancel or move interfaces above is ever called here, while
            // Unity's input modules send them.
            PointerEventData data = new PointerEventData(this) { position = Input.mousePosition };
            List<RaycastResult> results = new List<RaycastResult>();
            RaycastAll(data, results);
            GameObject top = target ?? (results.Count > 0 ? results[0].gameObject : null);
            if (Input.touchScreen && !Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0)) top = null;
            if (top != hovered)
            {
                // Unity sends enter and exit to every object on the parent chain up to a shared
                // parent; here only the nearest object with a handler gets them.
                if (hovered) foreach (IPointerExitHandler h in Handlers<IPointerExitHandler>(hovered)) h.OnPointerExit(data);
                hovered = top;
                if (top) foreach (IPointerEnterHandler h in Handlers<IPointerEnterHandler>(top)) h.OnPointerEnter(data);
            }
            if (Input.GetMouseButtonDown(0))
            {
                pressed = top;
                if (top) foreach (IPointerDownHandler h in Handlers<IPointerDownHandler>(top)) h.OnPointerDown(data);
            }
            if (Input.GetMouseButtonUp(0) && pressed)
            {
                foreach (IPointerUpHandler h in Handlers<IPointerUpHandler>(pressed)) h.OnPointerUp(data);
                Button button = Handler<Button>(pressed);
                // Unity's Button clicks only when it is active and interactable; this Button has
                // no interactable, and its enabled state is not checked.
                if (button != null && button == Handler<Button>(top)) button.onClick.Invoke();
                pressed = null;
            }
        }
    }
}
