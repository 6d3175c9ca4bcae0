/*
 * Creates GameObjects, canvases, widgets, blank art and persistent event calls for building scenes
 * in code. Every object starts in Obj, which names a new GameObject and parents it without keeping
 * world position. Ui adds a RectTransform, then sets size and anchored position. Text and Image
 * build on Ui, and each Button, Toggle and Slider is an Image background carrying its component,
 * with child images or texts under it. Each image gets a fresh sprite, each clip is silent, and
 * Wire adds persistent listeners to events.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Agenda.Scenes
{
    /// <summary>
    /// Creates the objects that the scene and prefab files held: plain objects, canvases, widgets, blank
    /// art, and inspector-wired calls. Positions are anchored at the parent's centre.
    /// </summary>
    public static class SceneKit
    {
        /// <summary>
        /// Passing false to SetParent keeps local values, so a child starts at its parent's origin;
        /// with a null parent the object stays a scene root.
        /// </summary>
        public static GameObject Obj(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        /// <summary>
        /// Each call makes a new object holding just this one component.
        /// </summary>
        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return Obj(name, parent).AddComponent<T>();
        }

        /// <summary>An inactive holder: what is built under it stays dormant, like a prefab asset.</summary>
        public static Transform PrefabHolder(string name)
        {
            GameObject holder = Obj(name);
            // Children keep activeSelf true, so their components stay dormant only while under
            // this holder; Instantiate copies of them are active once placed under an active
            // parent.
            holder.SetActive(false);
            return holder.transform;
        }

        public static RectTransform Ui(string name, Transform parent, Vector2 position, Vector2 size)
        {
            RectTransform rect = Obj(name, parent).AddComponent<RectTransform>();
            rect.sizeDelta = size;
            rect.anchoredPosition = position;
            return rect;
        }

        /// <summary>A full-size UI object stretched over its parent.</summary>
        public static RectTransform Stretch(string name, Transform parent)
        {
            RectTransform rect = Obj(name, parent).AddComponent<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            // With anchors at 0 and 1, a zero sizeDelta makes the rect exactly its parent's size.
            rect.sizeDelta = Vector2.zero;
            rect.anchoredPosition = Vector2.zero;
            return rect;
        }

        public static Canvas OverlayCanvas(string name, int sortingOrder, Transform parent = null)
        {
            Canvas canvas = Obj(name, parent).AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            canvas.sortingOrder = sortingOrder;
            // The GraphicRaycaster lets this canvas's graphics receive pointer events.
            canvas.gameObject.AddComponent<GraphicRaycaster>();
            return canvas;
        }

        public static EventSystem EventSystem()
        {
            EventSystem system = Add<EventSystem>("EventSystem");
            // StandaloneInputModule feeds mouse and keyboard input into the event system.
            system.gameObject.AddComponent<StandaloneInputModule>();
            return system;
        }

        public static Text Text(Transform parent, string name, string text, Vector2 position, Vector2 size)
        {
            Text label = Ui(name, parent, position, size).gameObject.AddComponent<Text>();
            label.text = text;
            // Labels ignore raycasts so they don't catch clicks meant for the button or toggle
            // beneath them.
            label.raycastTarget = false;
            return label;
        }

        public static Image Image(Transform parent, string name, Vector2 position, Vector2 size, Color color)
        {
            Image image = Ui(name, parent, position, size).gameObject.AddComponent<Image>();
            image.color = color;
            // Every image gets its own new sprite, named after the object.
            image.sprite = Sprite(name);
            return image;
        }

        /// <summary>A button with its background image and a child Text named "Text".</summary>
        public static Button Button(Transform parent, string name, string label, Vector2 position, Vector2 size)
        {
            Image background = Image(parent, name, position, size, new Color(0.2f, 0.2f, 0.25f));
            Button button = background.gameObject.AddComponent<Button>();
            button.targetGraphic = background;
            Text(background.transform, "Text", label, Vector2.zero, size);
            return button;
        }

        /// <summary>A toggle with a background, a check mark and a child Text named "Label".</summary>
        public static Toggle Toggle(Transform parent, string name, string label, Vector2 position, ToggleGroup group)
        {
            Vector2 size = new Vector2(200f, 30f);
            Image background = Image(parent, name, position, size, new Color(0.2f, 0.2f, 0.25f));
            Toggle toggle = background.gameObject.AddComponent<Toggle>();
            toggle.targetGraphic = background;
            // The toggle is 200 wide, so its left edge is at -100; the 20-wide mark at -85 spans
            // -95 to -75, and the 170-wide label at 15 spans -70 to 100.
            toggle.graphic = Image(background.transform, "Checkmark", new Vector2(-85f, 0f), new Vector2(20f, 20f), Color.white);
            toggle.group = group;
            Text(background.transform, "Label", label, new Vector2(15f, 0f), new Vector2(170f, 30f));
            return toggle;
        }

        public static Slider Slider(Transform parent, string name, Vector2 position)
        {
            Image background = Image(parent, name, position, new Vector2(200f, 20f), new Color(0.2f, 0.2f, 0.25f));
            Slider slider = background.gameObject.AddComponent<Slider>();
            slider.targetGraphic = background;
            // The fill is the same 200 by 20 size as the background.
            slider.fillRect = Image(background.transform, "Fill", Vector2.zero, new Vector2(200f, 20f), Color.white).rectTransform;
            return slider;
        }

        /// <summary>Blank art: a white 4x4 sprite.</summary>
        public static Sprite Sprite(string name)
        {
            // The sprite covers the full 4 by 4 texture, with a centred pivot.
            Sprite sprite = UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        /// <summary>A silent clip of the given length.</summary>
        public static AudioClip Clip(string name, float seconds = 1f)
        {
            // Mono, 44100 samples per second and not streamed; for example, 0.2 seconds gives
            // (int)8820.0 = 8820 samples, and the cast drops any fraction.
            return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
        }

        /// <summary>An inspector-wired call: kept by Instantiate and pointed at the copy's target.</summary>
        public static void Wire(UnityEvent unityEvent, UnityAction call)
        {
            // A persistent listener is stored in the event's serialized data rather than added at
            // runtime.
            UnityEventTools.AddPersistentListener(unityEvent, call);
        }

        /// <summary>
        /// The form for events with an argument, such as a toggle's bool onValueChanged.
        /// </summary>
        public static void Wire<T>(UnityEvent<T> unityEvent, UnityAction<T> call)
        {
            UnityEventTools.AddPersistentListener(unityEvent, call);
        }
    }
}
