// Stand-in for the Unity engine's input device and screen as a person uses them here: the command
// interpreter of the player and the tests (clicks, keys, waits) and the text renderer of the visible UI.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// Commands, one a line: wait &lt;seconds&gt;, click &lt;name or path&gt;, clickat &lt;name&gt;, hover &lt;name&gt;,
    /// key &lt;KeyCode&gt;, hold &lt;KeyCode&gt; &lt;seconds&gt;, scroll &lt;amount&gt;, slider &lt;name&gt; &lt;value&gt;, screen, quit.
    /// Each is echoed as "&gt; line" to Engine.Out before it runs.
    /// </summary>
    public static class CommandPlayer
    {
        private static GameObject s_Hovered;

        /// <summary>Runs one command per line (blank lines and # comments skipped) until the end or quit.</summary>
        public static void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (!Execute(line)) return;
            }
        }

        /// <summary>Runs one command; false once the game has quit. Errors are logged, not thrown.</summary>
        public static bool Execute(string line)
        {
            line = (line ?? "").Trim();
            if (line.Length == 0 || line.StartsWith("#")) return !Engine.QuitRequested;
            Engine.Out.WriteLine("> " + line);
            int sp = line.IndexOf(' ');
            string cmd = sp < 0 ? line : line.Substring(0, sp);
            string arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            int last = arg.LastIndexOf(' ');
            string head = last < 0 ? arg : arg.Substring(0, last).Trim(), tail = last < 0 ? "" : arg.Substring(last + 1);
            try
            {
                switch (cmd)
                {
                    case "wait": if (Number(arg, line, out float s)) Engine.RunSeconds(s); break;
                    case "click": Click(arg); break;
                    case "clickat": ClickAt(arg); break;
                    case "hover": Hover(arg); break;
                    case "key": if (Key(arg, line, out KeyCode k)) { InputDevice.PressKey(k); Engine.Step(); } break;
                    case "hold":
                        if (Key(head, line, out KeyCode h) && Number(tail, line, out float hs))
                        {
                            InputDevice.HoldKey(h, true);
                            Engine.RunSeconds(hs);
                            InputDevice.HoldKey(h, false);
                        }
                        break;
                    case "scroll": if (Number(arg, line, out float a)) { InputDevice.SetScroll(new Vector2(0f, a)); Engine.Step(); } break;
                    case "slider": if (Number(tail, line, out float v)) SetSlider(head, v); break;
                    case "screen": Engine.Out.Write(DescribeScreen()); break;
                    case "quit": Application.Quit(); break;
                    default: Engine.Out.WriteLine("unknown command: " + line); break;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return !Engine.QuitRequested;
        }

        private static bool Number(string s, string line, out float value)
        {
            if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return true;
            Engine.Out.WriteLine("bad number: " + line);
            return false;
        }

        private static bool Key(string s, string line, out KeyCode key)
        {
            if (s.Length > 0 && !char.IsDigit(s[0]) && Enum.TryParse(s, true, out key)) return true;
            key = KeyCode.None;
            Engine.Out.WriteLine("bad key: " + line);
            return false;
        }

        /// <summary>A left mouse click on a UI object: a pointer click through ExecuteEvents at the centre of its
        /// screen rectangle (the mouse moves there), then one frame. A click on an object not visible is made, with a note.</summary>
        private static void Click(string arg)
        {
            GameObject go = Find(arg);
            if (go == null) { Engine.Out.WriteLine("not found: " + arg); return; }
            if (!Shown(go.transform)) Engine.Out.WriteLine("note: " + arg + " is not visible");
            Vector2 pos = ScreenCentre(go);
            InputDevice.SetMousePosition(pos);
            var ev = new PointerEventData(EventSystem.current) { position = pos, button = PointerEventData.InputButton.Left };
            ExecuteEvents.ExecuteHierarchy(go, ev, ExecuteEvents.pointerClickHandler);
            Engine.Step();
        }

        /// <summary>A mouse click (button 0) on the screen point of a world object: the centre of its renderers' bounds, or its position.</summary>
        private static void ClickAt(string arg)
        {
            GameObject go = Find(arg);
            Camera cam = Camera.main;
            if (go == null || cam == null) { Engine.Out.WriteLine(go == null ? "not found: " + arg : "no main camera"); return; }
            Vector3 p = go.transform.position;
            Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
            if (renderers.Length > 0)
            {
                Bounds b = renderers[0].bounds;
                foreach (Renderer r in renderers) b.Encapsulate(r.bounds);
                p = b.center;
            }
            Vector3 s = cam.WorldToScreenPoint(p);
            InputDevice.SetMousePosition(new Vector3(s.x, s.y, 0f));
            InputDevice.PressMouseButton(0);
            Engine.Step();
            Engine.Step();
        }

        /// <summary>Moves the mouse to the centre of a UI object (pointer exit / enter sent), then one frame.</summary>
        private static void Hover(string arg)
        {
            GameObject go = Find(arg);
            if (go == null) { Engine.Out.WriteLine("not found: " + arg); return; }
            Vector2 pos = ScreenCentre(go);
            InputDevice.SetMousePosition(pos);
            var ev = new PointerEventData(EventSystem.current) { position = pos };
            if (s_Hovered != go)
            {
                if (s_Hovered != null) ExecuteEvents.ExecuteHierarchy(s_Hovered, ev, ExecuteEvents.pointerExitHandler);
                ExecuteEvents.ExecuteHierarchy(go, ev, ExecuteEvents.pointerEnterHandler);
                s_Hovered = go;
            }
            Engine.Step();
        }

        private static void SetSlider(string name, float value)
        {
            GameObject go = Find(name);
            Slider slider = go == null ? null : go.GetComponentInChildren<Slider>();
            if (slider == null) { Engine.Out.WriteLine("not found: " + name); return; }
            if (!slider.IsActive() || !slider.IsInteractable()) { Engine.Out.WriteLine("not interactable: " + name); return; }
            slider.value = value;
            Engine.Step();
        }

        private static Vector2 ScreenCentre(GameObject go)
        {
            if (go.transform is RectTransform rt && rt.GetScreenRect(out Rect r)) return r.center;
            Camera cam = Camera.main;
            return cam == null ? Vector2.zero : (Vector2)cam.WorldToScreenPoint(go.transform.position);
        }

        // ---- lookup ----

        /// <summary>Every active root and its active objects, in hierarchy order (pre-order, roots in creation order).</summary>
        private static List<Transform> Hierarchy()
        {
            var all = new List<Transform>();
            void Walk(Transform t)
            {
                all.Add(t);
                for (int i = 0; i < t.childCount; i++)
                {
                    if (t.GetChild(i).gameObject.activeSelf) Walk(t.GetChild(i));
                }
            }
            foreach (Transform t in Object.FindObjectsOfType<Transform>())
            {
                if (t.parent == null) Walk(t);
            }
            return all;
        }

        private static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

        /// <summary>The active object whose name is nameOrPath or whose path ("Root/Parent/Child") ends with it; of several,
        /// a visible one before one under an enabled canvas before any other, then the front-most (overlay canvases, higher
        /// sorting order, later in the hierarchy). Failing that, a shown button or toggle labelled nameOrPath.</summary>
        public static GameObject Find(string nameOrPath)
        {
            string key = (nameOrPath ?? "").Trim().Trim('/');
            if (key.Length == 0) return null;
            List<Transform> all = Hierarchy();
            GameObject best = null;
            var bestRank = (0, 0, 0, int.MinValue, -1);
            for (int i = 0; i < all.Count; i++)
            {
                Transform t = all[i];
                if (t.name != key && !(key.Contains("/") && ("/" + PathOf(t)).EndsWith("/" + key))) continue;
                Canvas c = Canvas.Nearest(t);
                Canvas root = c == null ? null : c.rootCanvas;
                var rank = (Shown(t) ? 1 : 0, c != null && c.isActiveAndEnabled ? 1 : 0, root != null && root.IsOverlay ? 1 : 0,
                            c == null ? int.MinValue : c.EffectiveSortingOrder, i);
                if (best == null || rank.CompareTo(bestRank) > 0) { best = t.gameObject; bestRank = rank; }
            }
            // Else a shown button or toggle whose label is that text (copies of one prefab share a name), the last one.
            for (int i = all.Count - 1; best == null && i >= 0; i--)
            {
                if (all[i].GetComponent<Selectable>() is Button or Toggle && Shown(all[i]) && all[i].GetComponentInChildren<Text>()?.text == key) best = all[i].gameObject;
            }
            return best;
        }

        // ---- the renderer ----

        private static bool OnScreen(Transform t)
        {
            return t is RectTransform rt && rt.GetScreenRect(out Rect r) && r.xMax > 0f && r.xMin < Screen.width && r.yMax > 0f && r.yMin < Screen.height;
        }

        /// <summary>Drawn: under a canvas, every canvas above enabled, canvas groups not transparent, no zero scale, on the screen.</summary>
        private static bool Shown(Transform t)
        {
            if (!t.gameObject.activeInHierarchy || Canvas.Nearest(t) == null || CanvasGroup.Alpha(t) <= 0f) return false;
            for (Transform p = t; p != null; p = p.parent)
            {
                Canvas c = p.GetComponent<Canvas>();
                if (c != null && !c.enabled) return false;
            }
            Vector3 s = t.lossyScale;
            return s.x != 0f && s.y != 0f && OnScreen(t);
        }

        private sealed class Line
        {
            public int Level;
            public string Group, Head;
            public bool Disabled;
            public readonly List<string> Labels = new List<string>();

            public override string ToString()
            {
                var sb = new StringBuilder().Append(' ', 2 * (Level + (Group == null ? 1 : 2)));
                if (Head == null) return sb.Append(Labels[0]).ToString();
                sb.Append('[').Append(Head);
                foreach (string l in Labels) sb.Append(' ').Append(l);
                return sb.Append(Disabled ? " (disabled)]" : "]").ToString();
            }
        }

        private static readonly Regex s_RichText = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>");

        /// <summary>
        /// The visible UI as text. Root canvases back to front (camera and world-space canvases, then overlay ones; lower
        /// sorting order first), so the front-most canvas comes LAST. Each as "[canvas Name]", then its elements in
        /// hierarchy order: those directly under the canvas indented 2 spaces; those deeper are grouped under a
        /// "Name:" line for the canvas child that holds them (2 spaces) and indented 4; a control inside a control 2 more.
        /// Elements: visible texts as "text" (rich-text tags removed, line breaks as " | "), [button Name "label"],
        /// [toggle Name on|off "label"], [slider Name value], with " (disabled)" before the closing bracket when not
        /// interactable; a control's label is the visible text below it. Canvases with nothing visible are left out.
        /// </summary>
        public static string DescribeScreen()
        {
            List<Transform> all = Hierarchy();
            var canvases = new List<(Canvas Canvas, int Order)>();
            for (int i = 0; i < all.Count; i++)
            {
                Canvas c = all[i].GetComponent<Canvas>();
                if (c != null && c.enabled && c.isRootCanvas) canvases.Add((c, i));
            }
            canvases.Sort((a, b) =>
            {
                int r = a.Canvas.IsOverlay.CompareTo(b.Canvas.IsOverlay);
                if (r == 0) r = a.Canvas.sortingOrder.CompareTo(b.Canvas.sortingOrder);
                return r != 0 ? r : a.Order.CompareTo(b.Order);
            });
            var sb = new StringBuilder();
            foreach (var (canvas, _) in canvases)
            {
                canvas.Fit();
                var lines = new List<Line>();
                Walk(canvas.transform, 0, 0, null, null, lines);
                if (lines.Count == 0) continue;
                sb.Append("[canvas ").Append(canvas.name).Append("]\n");
                string group = null;
                foreach (Line l in lines)
                {
                    if (l.Group != null && l.Group != group) sb.Append("  ").Append(l.Group).Append(":\n");
                    group = l.Group;
                    sb.Append(l).Append('\n');
                }
            }
            return sb.Length == 0 ? "(nothing on screen)\n" : sb.ToString();
        }

        private static void Walk(Transform t, int depth, int level, string group, Line owner, List<Line> lines)
        {
            Canvas canvas = t.GetComponent<Canvas>();
            Vector3 scale = t.localScale;
            if (!t.gameObject.activeSelf || (canvas != null && !canvas.enabled) || scale.x == 0f || scale.y == 0f) return;
            foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
            {
                if (g.enabled && g.alpha <= 0f) return;
            }
            Line mine = null;
            Selectable sel = t.GetComponent<Selectable>();
            Text text = t.GetComponent<Text>();
            if (sel != null && sel.enabled && (sel is Button || sel is Toggle || sel is Slider) && OnScreen(t))
            {
                string head = sel is Button ? "button " + t.name
                    : sel is Toggle tg ? "toggle " + t.name + (tg.isOn ? " on" : " off")
                    : "slider " + t.name + " " + ((Slider)sel).value.ToString("0.###", CultureInfo.InvariantCulture);
                mine = new Line { Level = level, Group = group, Head = head, Disabled = !sel.IsInteractable() };
                lines.Add(mine);
            }
            else if (text != null && text.enabled && text.text.Length > 0 && text.color.a * text.m_RendererAlpha > 0f && OnScreen(t))
            {
                string shown = "\"" + s_RichText.Replace(text.text, "").Replace("\r\n", "\n").Replace("\n", " | ") + "\"";
                if (owner != null)
                {
                    owner.Labels.Add(shown);
                }
                else
                {
                    var l = new Line { Level = level, Group = group };
                    l.Labels.Add(shown);
                    lines.Add(l);
                }
            }
            if (depth == 1 && mine == null) group = t.name;
            for (int i = 0; i < t.childCount; i++)
            {
                Walk(t.GetChild(i), depth + 1, mine == null ? level : level + 1, group, mine ?? owner, lines);
            }
        }
    }
}
