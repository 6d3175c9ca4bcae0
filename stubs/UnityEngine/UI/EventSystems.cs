// Stand-in for the Unity engine's UnityEngine.EventSystems: UIBehaviour, EventSystem, event data, RaycastResult,
// raycasters (GraphicRaycaster hit-tests graphics by their rectangles), ExecuteEvents, the pointer handler
// interfaces and the input module components (which do no processing: CommandPlayer sends clicks).
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public InputButton button { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public BaseRaycaster module;
        public float distance;
        public float index;
        public int depth;
        public int sortingOrder;
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
        /// <summary>Stand-in: overlay raycasters come before camera ones in EventSystem.RaycastAll.</summary>
        internal virtual bool IsOverlay { get { return false; } }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        private Canvas canvas { get { return GetComponent<Canvas>(); } }
        private Camera eventCamera { get { Canvas c = canvas; return c == null || c.rootCanvas.IsOverlay ? null : c.rootCanvas.EventCamera; } }
        internal override bool IsOverlay { get { Canvas c = canvas; return c != null && c.rootCanvas.IsOverlay; } }

        /// <summary>Appends every active, enabled raycast-target Graphic of this canvas (not of nested canvases)
        /// whose screen quad holds the point: front-most (later in the hierarchy) first; graphics facing away are
        /// skipped.</summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas c = canvas;
            if (c == null || !c.isActiveAndEnabled) return;
            Canvas root = c.rootCanvas;
            root.Fit();
            Camera cam = eventCamera;
            Vector3 facing = cam == null ? Vector3.forward : cam.transform.forward;
            Vector2 point = eventData.position;
            Graphic[] graphics = GetComponentsInChildren<Graphic>();
            var corners = new Vector3[4];
            var hits = new List<RaycastResult>();
            for (int i = 0; i < graphics.Length; i++)
            {
                Graphic g = graphics[i];
                if (!g.isActiveAndEnabled || !g.raycastTarget || g.canvas != c) continue;
                if (!g.rectTransform.GetScreenCorners(corners, root) || !InQuad(corners, point)) continue;
                if (Vector3.Dot(facing, g.transform.forward) <= 0f) continue;
                float distance = cam == null ? 0f : Vector3.Dot(g.transform.position - cam.transform.position, facing);
                hits.Add(new RaycastResult
                {
                    gameObject = g.gameObject, module = this, distance = distance, depth = i,
                    sortingOrder = c.EffectiveSortingOrder
                });
            }
            for (int i = hits.Count - 1; i >= 0; i--)
            {
                RaycastResult r = hits[i];
                r.index = resultAppendList.Count;
                resultAppendList.Add(r);
            }
        }

        /// <summary>Stand-in: is the point inside the (convex, non-degenerate) quad, either winding.</summary>
        internal static bool InQuad(Vector3[] q, Vector2 p)
        {
            int sign = 0;
            float area = 0f;
            for (int i = 0; i < 4; i++)
            {
                Vector3 a = q[i], b = q[(i + 1) % 4];
                float cross = (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x);
                area += a.x * b.y - b.x * a.y;
                int s = cross > 0f ? 1 : cross < 0f ? -1 : 0;
                if (s != 0 && sign != 0 && s != sign) return false;
                if (s != 0) sign = s;
            }
            return Mathf.Abs(area) > 1e-6f;
        }
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;

        /// <summary>The last EventSystem enabled.</summary>
        public static EventSystem current { get { return s_Current; } }
        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>
        /// Only the selection is stored here; Unity's EventSystem also sends deselect and select
        /// events to the old and new objects and ignores a call made while a selection is already
        /// under way.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }

        /// <summary>Clears the list, asks every enabled raycaster, and sorts front-most first: overlay canvases,
        /// then higher sorting order, then greater depth (later in the hierarchy), then distance.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (BaseRaycaster r in FindObjectsOfType<BaseRaycaster>())
            {
                if (r.isActiveAndEnabled) r.Raycast(eventData, raycastResults);
            }
            raycastResults.Sort((a, b) =>
            {
                int c = b.module.IsOverlay.CompareTo(a.module.IsOverlay);
                if (c == 0) c = b.sortingOrder.CompareTo(a.sortingOrder);
                if (c == 0 && a.module == b.module) c = b.depth.CompareTo(a.depth);
                if (c == 0) c = a.distance.CompareTo(b.distance);
                return c != 0 ? c : a.index.CompareTo(b.index);
            });
        }

        /// <summary>Is any raycaster hitting something under the mouse.</summary>
        public bool IsPointerOverGameObject()
        {
            // Raycasts afresh at the mouse position here; Unity's version instead asks the current
            // input module whether its last pointer event is over an object.
            var results = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, results);
            return results.Count > 0;
        }

        /// <summary>
        /// Only the last enabled system is kept, so disabling it leaves current null even when
        /// another is enabled; Unity keeps a list of enabled systems and another of them becomes
        /// current.
        /// </summary>
        protected override void OnEnable() { s_Current = this; }

        protected override void OnDisable()
        {
            if (s_Current == this) s_Current = null;
        }
    }

    public abstract class BaseInputModule : UIBehaviour { }
    /// <summary>
    /// Empty here, so no input is read and no pointer events are sent, whereas Unity's
    /// StandaloneInputModule processes mouse, keyboard and touch input each frame.
    /// </summary>
    public class StandaloneInputModule : BaseInputModule { }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static T ValidateEventData<T>(BaseEventData data) where T : class
        {
            if (data is T t) return t;
            throw new ArgumentException(string.Format("Invalid type: {0} passed to event expecting {1}", data?.GetType(), typeof(T)));
        }

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d));
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));

        private static List<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
        {
            var list = new List<T>();
            if (go == null || !go.activeInHierarchy) return list;
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) list.Add(h);
            }
            return list;
        }

        /// <summary>Calls the function on every active and enabled handler of type T on the target; true if there was one.
        /// An exception in a handler is logged and the others still run.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T h in handlers)
            {
                try
                {
                    functor(h, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        /// <summary>Executes on the first object from root upwards that handles T; returns it (or null).</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
            {
                if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
            }
            return null;
        }
    }
}
