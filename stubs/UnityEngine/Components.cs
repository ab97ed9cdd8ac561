// Stand-in for Unity's built-in components that the game uses as plain state: UI (Image, Text, Button,
// Slider, CanvasGroup, Canvas, GraphicRaycaster, LayoutRebuilder), event-system types, renderers,
// Camera with one plain screen/world mapping, Animator, AudioSource/AudioClip on the frame clock,
// Texture2D, Material, Sprite and Font. Nothing is drawn; physics and pointers are delivered by the host.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Sprite : Object
    {
        /// <summary>
        /// Ignores texture, rect and pivot and returns an empty Sprite, while Unity's keeps all
        /// three on the sprite it makes.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public void SetInt(string name, int value) => ints[name] = value;
        public int GetInt(string name) => ints.TryGetValue(name, out var v) ? v : 0;
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum TextureFormat { RGBA32 = 4 }

    public class Texture : Object
    {
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
    }

    public class Texture2D : Texture
    {
        byte[] data;
        // Held as four bytes a pixel with no mip chain, whatever the format.
        public Texture2D(int width, int height) { Resize(width, height, TextureFormat.RGBA32, false); }
        public int width { get; private set; }
        public int height { get; private set; }
        public TextureFormat format { get; private set; }
        public int mipmapCount => 1;
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            (this.width, this.height, this.format, data) = (width, height, format, new byte[width * height * 4]);
            return true;
        }
        public byte[] GetRawTextureData() => (byte[])data.Clone();
        /// <summary>
        /// Takes an array of any length and keeps it as given; Unity throws when the array holds
        /// fewer bytes than the size and format need.
        /// </summary>
        public void LoadRawTextureData(byte[] raw) => data = (byte[])raw.Clone();
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class TrailRenderer : Renderer
    {
        public int clearCount { get; private set; }
        public void Clear() => clearCount++;
    }

    public class AnimationCurve { }
    public class Collider : Component { }
    public class Collider2D : Behaviour { }
    public class Collision { }
    public class Collision2D { }
    public class Joint2D { }
    public class StateMachineBehaviour : ScriptableObject { }

    public class Animator : Behaviour
    {
        readonly List<string> triggers = new List<string>();
        public float speed { get; set; } = 1;
        /// <summary>Triggers set and not yet consumed, in order.</summary>
        public IReadOnlyList<string> SetTriggers => triggers;
        /// <summary>
        /// Keeps any name, in order, with no controller to check or consume it; Unity's sets the
        /// controller's trigger parameter.
        /// </summary>
        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        // One plain mapping: the screen's centre is the camera's position, its height 2 * orthographicSize world units.
        float PixelsPerUnit => Screen.height / (2 * orthographicSize);
        /// <summary>
        /// Reads only the camera's position and ignores its rotation, projection and viewport rect,
        /// all of which Unity's mapping uses.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) / PixelsPerUnit, c.y + (p.y - Screen.height / 2f) / PixelsPerUnit, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3((w.x - c.x) * PixelsPerUnit + Screen.width / 2f, (w.y - c.y) * PixelsPerUnit + Screen.height / 2f, w.z - c.z);
        }
    }

    public class AudioClip : Object
    {
        float[] data;
        public int samples => data.Length / Math.Max(1, channels);
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency == 0 ? 0 : (float)samples / frequency;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
        public bool GetData(float[] buffer, int offsetSamples) { Array.Copy(data, offsetSamples * channels, buffer, 0, Math.Min(buffer.Length, data.Length - offsetSamples * channels)); return true; }
        public bool SetData(float[] buffer, int offsetSamples) { Array.Copy(buffer, 0, data, offsetSamples * channels, Math.Min(buffer.Length, data.Length - offsetSamples * channels)); return true; }
    }

    // Plays for its clip's length on the frame clock, unless looping.
    public class AudioSource : Behaviour
    {
        float startedAt = float.NaN;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying => !float.IsNaN(startedAt) && clip != null && (loop || Time.time - startedAt < clip.length);
        public void Play() => startedAt = Time.time;
        public void Stop() => startedAt = float.NaN;
    }
}

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEventBase
    {
        /// <summary>
        /// Holds only listeners added in code; Unity's event also serializes and calls persistent
        /// listeners set in the inspector.
        /// </summary>
        [NonSerialized] protected List<Delegate> listeners;
        protected List<Delegate> Listeners => listeners ??= new List<Delegate>();
    }

    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Listeners.Add(call);
        public void RemoveListener(UnityAction call) => Listeners.Remove(call);
        public void Invoke() { foreach (UnityAction a in Listeners.ToList()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => Listeners.Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Listeners.ToList()) a(arg0); }
    }

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);
    /// <summary>
    /// This event has no Invoke, and neither do the three- and four-argument events; Unity's all
    /// have one.
    /// </summary>
    [Serializable] public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Listeners.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Listeners.Remove(call);
    }
    [Serializable] public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => Listeners.Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => Listeners.Remove(call);
    }
    [Serializable] public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) => Listeners.Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) => Listeners.Remove(call);
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
    public class EventSystem : UIBehaviour { public static EventSystem current => Object.FindObjectOfType<EventSystem>(); }

    public class BaseEventData
    {
        /// <summary>
        /// The event system passed in is dropped; Unity's keeps it for currentInputModule and
        /// selectedObject.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class AxisEventData : BaseEventData { public AxisEventData(EventSystem e) : base(e) { } public Vector2 moveVector; }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float fill = 1;
        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        public float alphaHitTestMinimumThreshold { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        /// <summary>
        /// Setting isOn sends no onValueChanged here; Unity's setter sends it when the value
        /// changes.
        /// </summary>
        public bool isOn { get; set; }
    }

    public class Slider : Selectable
    {
        float current;
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float value
        {
            get => current;
            // Clamped to 0..1, since this stub has no minValue, maxValue or wholeNumbers; Unity's
            // clamps to its set range and rounds to whole numbers when that option is on.
            set { var v = Mathf.Clamp01(value); if (v == current) return; current = v; onValueChanged.Invoke(v); }
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        /// <summary>
        /// Neither clamped nor announced here; Unity's setter clamps to 0..1 and sends
        /// onValueChanged.
        /// </summary>
        public float value { get; set; }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public Vector2 normalizedPosition { get; set; }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        /// <summary>
        /// Setting text sends no onValueChanged here; Unity's setter sends it when the text
        /// changes.
        /// </summary>
        public string text { get; set; } = "";
    }

    public class GraphicRaycaster : UIBehaviour { }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Does nothing; Unity's recomputes the layout of the given RectTransform and its children
        /// at once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }
}
