// Stand-in for the TouchKit gesture library: a hidden runner that feeds the engine's touches to the
// registered recognizers once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TouchKit : MonoBehaviour
{
    private static TouchKit _instance;
    private readonly List<TKAbstractGestureRecognizer> _recognizers = new List<TKAbstractGestureRecognizer>();

    private static TouchKit Instance
    {
        get
        {
            if (_instance == null)
            {
                var holder = new GameObject("TouchKit");
                DontDestroyOnLoad(holder);
                _instance = holder.AddComponent<TouchKit>();
            }
            return _instance;
        }
    }

    public static void addGestureRecognizer(TKAbstractGestureRecognizer recognizer)
    {
        Instance._recognizers.Add(recognizer);
    }

    private void Update()
    {
        var touches = new Touch[Input.touchCount];
        for (int i = 0; i < touches.Length; i++)
            touches[i] = Input.GetTouch(i);
        foreach (var recognizer in _recognizers.ToArray())
        {
            try { recognizer.Process(touches); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}

/// <summary>Base of the recognizers; raises its event to listeners whose object still lives.</summary>
public abstract class TKAbstractGestureRecognizer
{
    internal abstract void Process(Touch[] touches);

    protected static Vector2 Centroid(Touch[] touches)
    {
        Vector2 sum = Vector2.zero;
        foreach (var touch in touches)
            sum += touch.position;
        return touches.Length == 0 ? sum : sum / touches.Length;
    }

    protected void Raise<T>(Action<T> handlers, T recognizer)
    {
        if (handlers == null)
            return;
        foreach (Action<T> handler in handlers.GetInvocationList())
        {
            var owner = handler.Target as UnityEngine.Object;
            if (ReferenceEquals(owner, null) || owner != null)
                handler(recognizer);
        }
    }
}

/// <summary>
/// Recognizes a tap of numberOfTouchesRequired fingers (the game asks for one tap): it begins and
/// ends within MaxDuration seconds of unscaled time and moves less than MaxMovement pixels.
/// </summary>
public class TKTapRecognizer : TKAbstractGestureRecognizer
{
    public const float MaxDuration = 0.5f, MaxMovement = 20f;
    public int numberOfTapsRequired = 1;
    public int numberOfTouchesRequired = 1;
    public event Action<TKTapRecognizer> gestureRecognizedEvent;

    private bool _tracking;
    private float _elapsed;
    private Vector2 _start, _location;

    public Vector2 touchLocation()
    {
        return _location;
    }

    internal override void Process(Touch[] touches)
    {
        _elapsed += Time.unscaledDeltaTime;
        if (!_tracking)
        {
            if (touches.Length == numberOfTouchesRequired && Array.Exists(touches, t => t.phase == TouchPhase.Began))
            {
                _tracking = true;
                _elapsed = 0f;
                _start = Centroid(touches);
            }
            return;
        }
        if (touches.Length == 0 || touches.Length > numberOfTouchesRequired || _elapsed > MaxDuration
            || (Centroid(touches) - _start).magnitude > MaxMovement || Array.Exists(touches, t => t.phase == TouchPhase.Canceled))
        {
            _tracking = false;
            return;
        }
        if (!Array.TrueForAll(touches, t => t.phase == TouchPhase.Ended))
            return;
        _tracking = false;
        _location = Centroid(touches);
        Raise(gestureRecognizedEvent, this);
    }
}

/// <summary>
/// Recognizes one or more moving touches (up to maximumNumberOfTouches) once they have moved
/// minPanDistance pixels, then every frame they move;
/// deltaTranslation is this frame's movement of their centre in pixels.
/// </summary>
public class TKPanRecognizer : TKAbstractGestureRecognizer
{
    public int maximumNumberOfTouches = 2;
    public Vector2 deltaTranslation;
    public event Action<TKPanRecognizer> gestureRecognizedEvent;

    private readonly float _minPanDistance;
    private int _count;
    private bool _recognized;
    private Vector2 _start, _last;

    public TKPanRecognizer(float minPanDistance = 0.5f)
    {
        _minPanDistance = minPanDistance;
    }

    internal override void Process(Touch[] touches)
    {
        int count = Array.FindAll(touches, t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled).Length;
        if (count < 1 || count > maximumNumberOfTouches)
        {
            _count = 0;
            _recognized = false;
            return;
        }
        Vector2 centre = Centroid(touches);
        if (count != _count)
        {
            _count = count;
            _start = _last = centre;
            return;
        }
        deltaTranslation = centre - _last;
        _last = centre;
        if (!_recognized && (centre - _start).magnitude >= _minPanDistance && deltaTranslation != Vector2.zero)
            _recognized = true;
        if (_recognized && deltaTranslation != Vector2.zero)
            Raise(gestureRecognizedEvent, this);
    }
}

/// <summary>
/// Recognizes two touches whose distance changes; deltaScale is this frame's change of the
/// distance relative to the previous frame's (0.1 = spread 10% wider).
/// </summary>
public class TKPinchRecognizer : TKAbstractGestureRecognizer
{
    public float deltaScale;
    public event Action<TKPinchRecognizer> gestureRecognizedEvent;

    private float _distance;

    internal override void Process(Touch[] touches)
    {
        if (touches.Length != 2 || Array.Exists(touches, t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled))
        {
            _distance = 0f;
            return;
        }
        float distance = (touches[0].position - touches[1].position).magnitude;
        float previous = _distance;
        _distance = distance;
        if (previous <= 0f || Mathf.Approximately(distance, previous))
            return;
        deltaScale = (distance - previous) / previous;
        Raise(gestureRecognizedEvent, this);
    }
}
