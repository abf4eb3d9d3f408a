// Stand-in for the FingerGestures input plug-in: the FingerGestures component (its Instance, the
// finger list and the static gesture handlers) and the GestureRecognizer base. Each frame it reads
// UnityEngine.Input (touches, else the left mouse button as finger 0), tracks the fingers and raises
// down/up, move, stationary, drag, tap, double tap, long press, swipe, pinch and rotation events.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public const int MaxFingers = 5;

    public enum SwipeDirection
    {
        Right,
        Left,
        Up,
        Down,
    }

    public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
    public delegate void FingerStationaryBeginEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerStationaryEventHandler(int fingerIndex, Vector2 fingerPos, float elapsedTime);
    public delegate void FingerStationaryEndEventHandler(int fingerIndex, Vector2 fingerPos, float elapsedTime);
    public delegate void FingerMoveEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerLongPressEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerDragBeginEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 startPos);
    public delegate void FingerDragMoveEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 delta);
    public delegate void FingerDragEndEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerTapEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerSwipeEventHandler(int fingerIndex, Vector2 startPos, Vector2 endPos, SwipeDirection direction, float velocity);
    public delegate void LongPressEventHandler(Vector2 fingerPos);
    public delegate void DragBeginEventHandler(Vector2 fingerPos, Vector2 startPos);
    public delegate void DragMoveEventHandler(Vector2 fingerPos, Vector2 delta);
    public delegate void DragEndEventHandler(Vector2 fingerPos);
    public delegate void TapEventHandler(Vector2 fingerPos);
    public delegate void SwipeEventHandler(Vector2 startPos, SwipeDirection direction, float velocity);
    public delegate void PinchEventHandler(Vector2 fingerPos1, Vector2 fingerPos2);
    public delegate void PinchMoveEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float delta);
    public delegate void RotationBeginEventHandler(Vector2 fingerPos1, Vector2 fingerPos2);
    public delegate void RotationMoveEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float rotationAngleDelta);
    public delegate void RotationEndEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float totalRotationAngle);
    public delegate void FingersUpdatedEventDelegate();

    // per-finger events
    public static FingerDownEventHandler OnFingerDown;
    public static FingerUpEventHandler OnFingerUp;
    public static FingerStationaryBeginEventHandler OnFingerStationaryBegin;
    public static FingerStationaryEventHandler OnFingerStationary;
    public static FingerStationaryEndEventHandler OnFingerStationaryEnd;
    public static FingerMoveEventHandler OnFingerMoveBegin;
    public static FingerMoveEventHandler OnFingerMove;
    public static FingerMoveEventHandler OnFingerMoveEnd;
    public static FingerLongPressEventHandler OnFingerLongPress;
    public static FingerLongPressEventHandler OnFingerLongPressing;
    public static FingerDragBeginEventHandler OnFingerDragBegin;
    public static FingerDragMoveEventHandler OnFingerDragMove;
    public static FingerDragEndEventHandler OnFingerDragEnd;
    public static FingerTapEventHandler OnFingerTap;
    public static FingerTapEventHandler OnFingerDoubleTap;
    public static FingerSwipeEventHandler OnFingerSwipe;

    // single-finger gestures (only while exactly one finger is down)
    public static LongPressEventHandler OnLongPress;
    public static LongPressEventHandler OnLongPressing;
    public static DragBeginEventHandler OnDragBegin;
    public static DragMoveEventHandler OnDragMove;
    public static DragEndEventHandler OnDragEnd;
    public static TapEventHandler OnTap;
    public static TapEventHandler OnDoubleTap;
    public static SwipeEventHandler OnSwipe;

    // two-finger gestures
    public static PinchEventHandler OnPinchBegin;
    public static PinchMoveEventHandler OnPinchMove;
    public static PinchEventHandler OnPinchEnd;
    public static RotationBeginEventHandler OnRotationBegin;
    public static RotationMoveEventHandler OnRotationMove;
    public static RotationEndEventHandler OnRotationEnd;

    // raised at the end of every frame's update, after the gesture events
    public static event FingersUpdatedEventDelegate OnFingersUpdated;

    // thresholds (pixels, seconds, degrees)
    public float moveThreshold = 5f;
    public float longPressDuration = 1f;
    public float doubleTapInterval = 0.3f;
    public float doubleTapMaxDistance = 20f;
    public float swipeMinDistance = 20f;
    public float swipeMinVelocity = 100f;
    public float pinchThreshold = 5f;
    public float rotationThreshold = 1f;

    public static FingerGestures Instance { get; private set; }

    public class Finger
    {
        internal Finger(int index) { Index = index; }

        public int Index { get; private set; }
        public bool IsDown { get; internal set; }
        public bool WasDown { get; internal set; }
        public Vector2 Position { get; internal set; }
        public Vector2 PreviousPosition { get; internal set; }
        public Vector2 StartPosition { get; internal set; }
        public float StarTime { get; internal set; }
        public Vector2 DeltaPosition { get { return Position - PreviousPosition; } }
        public bool IsMoving { get; internal set; }

        internal bool stationary;
        internal float stationaryStart;
        internal bool longPressed;
        internal float lastTapTime = -1000f;
        internal Vector2 lastTapPos;
    }

    public interface IFingerList : IEnumerable<Finger>
    {
        int Count { get; }
    }

    class FingerList : IFingerList
    {
        internal readonly List<Finger> list = new List<Finger>();
        public int Count { get { return list.Count; } }
        public IEnumerator<Finger> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }

    static readonly Finger[] s_fingers = CreateFingers();
    static readonly FingerList s_touches = new FingerList();

    static Finger[] CreateFingers()
    {
        var f = new Finger[MaxFingers];
        for (int i = 0; i < MaxFingers; i++) f[i] = new Finger(i);
        return f;
    }

    // the fingers that are down this frame
    public static IFingerList Touches { get { return s_touches; } }


    bool m_pinching;
    bool m_rotating;
    float m_startGap = -1f;
    float m_lastGap;
    float m_totalRotation;
    Vector2 m_lastDir;

    protected virtual void Awake()
    {
        if (Instance == null) Instance = this;
    }

    protected virtual void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }

    protected virtual void Update()
    {
        bool[] down = new bool[MaxFingers];
        Vector2[] pos = new Vector2[MaxFingers];
        ReadInput(down, pos);

        s_touches.list.Clear();
        int downCount = 0;
        for (int i = 0; i < MaxFingers; i++)
        {
            if (down[i]) downCount++;
        }
        for (int i = 0; i < MaxFingers; i++)
        {
            UpdateFinger(s_fingers[i], down[i], pos[i], downCount == 1 || (!down[i] && downCount == 0));
            if (s_fingers[i].IsDown) s_touches.list.Add(s_fingers[i]);
        }
        UpdateTwoFingers();

        if (OnFingersUpdated != null) OnFingersUpdated();
    }

    // Touches when there are any, else the left mouse button as finger 0.
    static void ReadInput(bool[] down, Vector2[] pos)
    {
        int n = Input.touchCount;
        if (n > 0)
        {
            for (int i = 0; i < n; i++)
            {
                Touch t = Input.GetTouch(i);
                if (t.fingerId < 0 || t.fingerId >= MaxFingers) continue;
                down[t.fingerId] = t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled;
                pos[t.fingerId] = t.position;
            }
        }
        else if (Input.GetMouseButton(0))
        {
            down[0] = true;
            pos[0] = Input.mousePosition;
        }
    }

    void UpdateFinger(Finger f, bool isDown, Vector2 p, bool single)
    {
        f.WasDown = f.IsDown;
        f.IsDown = isDown;
        int i = f.Index;
        float now = Time.time;

        if (isDown && !f.WasDown)
        {
            f.Position = f.PreviousPosition = f.StartPosition = p;
            f.StarTime = now;
            f.IsMoving = false;
            f.stationary = false;
            f.longPressed = false;
            if (OnFingerDown != null) OnFingerDown(i, p);
            return;
        }

        if (isDown)
        {
            f.PreviousPosition = f.Position;
            f.Position = p;
            Vector2 delta = f.DeltaPosition;
            bool movedThisFrame = delta.sqrMagnitude > 0f;

            if (!f.IsMoving && (p - f.StartPosition).magnitude > moveThreshold)
            {
                f.IsMoving = true;
                if (OnFingerMoveBegin != null) OnFingerMoveBegin(i, p);
                if (OnFingerDragBegin != null) OnFingerDragBegin(i, p, f.StartPosition);
                if (single && OnDragBegin != null) OnDragBegin(p, f.StartPosition);
            }
            else if (f.IsMoving && movedThisFrame)
            {
                if (OnFingerMove != null) OnFingerMove(i, p);
                if (OnFingerDragMove != null) OnFingerDragMove(i, p, delta);
                if (single && OnDragMove != null) OnDragMove(p, delta);
            }

            if (!movedThisFrame)
            {
                if (!f.stationary)
                {
                    f.stationary = true;
                    f.stationaryStart = now;
                    if (OnFingerStationaryBegin != null) OnFingerStationaryBegin(i, p);
                }
                if (OnFingerStationary != null) OnFingerStationary(i, p, now - f.stationaryStart);
            }
            else if (f.stationary)
            {
                f.stationary = false;
                if (OnFingerStationaryEnd != null) OnFingerStationaryEnd(i, p, now - f.stationaryStart);
            }

            if (!f.IsMoving && now - f.StarTime >= longPressDuration)
            {
                if (!f.longPressed)
                {
                    f.longPressed = true;
                    if (OnFingerLongPress != null) OnFingerLongPress(i, p);
                    if (single && OnLongPress != null) OnLongPress(p);
                }
                if (OnFingerLongPressing != null) OnFingerLongPressing(i, p);
                if (single && OnLongPressing != null) OnLongPressing(p);
            }
            return;
        }

        if (!f.WasDown) return;

        // released this frame
        Vector2 end = f.Position;
        float held = now - f.StarTime;
        if (f.stationary)
        {
            f.stationary = false;
            if (OnFingerStationaryEnd != null) OnFingerStationaryEnd(i, end, now - f.stationaryStart);
        }
        if (OnFingerUp != null) OnFingerUp(i, end, held);

        if (f.IsMoving)
        {
            if (OnFingerMoveEnd != null) OnFingerMoveEnd(i, end);
            if (OnFingerDragEnd != null) OnFingerDragEnd(i, end);
            if (single && OnDragEnd != null) OnDragEnd(end);

            Vector2 move = end - f.StartPosition;
            float velocity = held > 0f ? move.magnitude / held : 0f;
            if (move.magnitude >= swipeMinDistance && velocity >= swipeMinVelocity)
            {
                SwipeDirection dir = Mathf.Abs(move.x) >= Mathf.Abs(move.y)
                    ? (move.x > 0f ? SwipeDirection.Right : SwipeDirection.Left)
                    : (move.y > 0f ? SwipeDirection.Up : SwipeDirection.Down);
                if (OnFingerSwipe != null) OnFingerSwipe(i, f.StartPosition, end, dir, velocity);
                if (single && OnSwipe != null) OnSwipe(f.StartPosition, dir, velocity);
            }
        }
        else if (!f.longPressed)
        {
            bool isDouble = now - f.lastTapTime <= doubleTapInterval && (end - f.lastTapPos).magnitude <= doubleTapMaxDistance;
            if (isDouble)
            {
                f.lastTapTime = -1000f;
                if (OnFingerDoubleTap != null) OnFingerDoubleTap(i, end);
                if (single && OnDoubleTap != null) OnDoubleTap(end);
            }
            else
            {
                f.lastTapTime = now;
                f.lastTapPos = end;
                if (OnFingerTap != null) OnFingerTap(i, end);
                if (single && OnTap != null) OnTap(end);
            }
        }
        f.IsMoving = false;
    }

    // Pinch (gap between fingers 0 and 1) and rotation (turn of the line between them).
    void UpdateTwoFingers()
    {
        Finger a = s_fingers[0], b = s_fingers[1];
        bool both = a.IsDown && b.IsDown && s_touches.Count == 2;
        if (!both)
        {
            if (m_pinching)
            {
                m_pinching = false;
                if (OnPinchEnd != null) OnPinchEnd(a.Position, b.Position);
            }
            if (m_rotating)
            {
                m_rotating = false;
                if (OnRotationEnd != null) OnRotationEnd(a.Position, b.Position, m_totalRotation);
            }
            m_startGap = -1f;
            return;
        }

        Vector2 dir = b.Position - a.Position;
        float gap = dir.magnitude;
        if (m_startGap < 0f)
        {
            m_startGap = m_lastGap = gap;
            m_lastDir = dir;
            m_totalRotation = 0f;
            return;
        }

        if (!m_pinching && Mathf.Abs(gap - m_startGap) >= pinchThreshold)
        {
            m_pinching = true;
            m_lastGap = gap;
            if (OnPinchBegin != null) OnPinchBegin(a.Position, b.Position);
        }
        else if (m_pinching && gap != m_lastGap)
        {
            float delta = gap - m_lastGap;
            m_lastGap = gap;
            if (OnPinchMove != null) OnPinchMove(a.Position, b.Position, delta);
        }

        float turn = Vector2.SignedAngle(m_lastDir, dir);
        m_lastDir = dir;
        m_totalRotation += turn;
        if (!m_rotating && Mathf.Abs(m_totalRotation) >= rotationThreshold)
        {
            m_rotating = true;
            if (OnRotationBegin != null) OnRotationBegin(a.Position, b.Position);
        }
        else if (m_rotating && turn != 0f)
        {
            if (OnRotationMove != null) OnRotationMove(a.Position, b.Position, turn);
        }
    }
}

// Base of the gesture recognizers: each says how many fingers its gesture needs.
public abstract class GestureRecognizer : MonoBehaviour
{
    protected abstract int GetRequiredFingerCount();
}
