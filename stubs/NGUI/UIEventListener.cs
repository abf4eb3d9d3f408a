// Stand-in for the project's customized NGUI: EventDelegate (callback lists) and the components that
// react to the UI events NGUI delivers by SendMessage (OnClick):
// UIEventListener, UIButton, UIToggle, UIInput and UIProgressBar. Nothing reads devices here: whoever
// plays the input sends those messages to the object.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    /// <summary>
    /// A one-shot delegate is removed from its list once it has run.
    /// </summary>
    public bool oneShot = false;

    Callback mCallback;

    public EventDelegate() { }

    public EventDelegate(Callback call) { mCallback = call; }

    public bool Execute()
    {
        if (mCallback == null) return false;
        mCallback();
        return true;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count;)
        {
            EventDelegate del = list[i];
            if (del == null) { ++i; continue; }
            del.Execute();
            if (i >= list.Count) break;
            if (list[i] != del) continue;
            if (del.oneShot) { list.RemoveAt(i); continue; }
            ++i;
        }
    }

    /// <summary>
    /// Adds the callback unless the list holds it already; returns its entry.
    /// </summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        foreach (EventDelegate existing in list)
            if (existing != null && existing.mCallback == callback) return existing;
        EventDelegate del = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(del);
        return del;
    }
}

/// <summary>
/// Hands the UI events its object receives to delegates.
/// </summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VoidDelegate onClick;

    void OnClick() { if (onClick != null) onClick(gameObject); }

    /// <summary>
    /// The listener on go, added when it has none.
    /// </summary>
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

/// <summary>
/// A clickable button: runs onClick when clicked; normalSprite is the sprite its target shows.
/// </summary>
public class UIButton : MonoBehaviour
{
    public static UIButton current;

    public GameObject tweenTarget;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    [HideInInspector][SerializeField] string mNormalSprite;

    /// <summary>
    /// The sprite the target shows in its normal state; setting it changes the target's sprite.
    /// </summary>
    public string normalSprite
    {
        get
        {
            if (string.IsNullOrEmpty(mNormalSprite))
            {
                UISprite sprite = tweenTarget != null ? tweenTarget.GetComponent<UISprite>() : null;
                if (sprite != null) mNormalSprite = sprite.spriteName;
            }
            return mNormalSprite;
        }
        set
        {
            mNormalSprite = value;
            UISprite sprite = tweenTarget != null ? tweenTarget.GetComponent<UISprite>() : null;
            if (sprite != null) sprite.spriteName = value;
        }
    }

    void Awake()
    {
        if (tweenTarget == null) tweenTarget = gameObject;
    }

    void OnClick()
    {
        if (current != null || !enabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}

/// <summary>
/// A check box or, with a group number, one option of a group of which one is on at a time.
/// Clicking it flips it; every change runs onChange with UIToggle.current set.
/// </summary>
public class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    static readonly List<UIToggle> s_list = new List<UIToggle>();

    public int group = 0;
    public bool startsActive = false;
    public bool optionCanBeNone = false;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [System.NonSerialized] bool mIsActive = true;
    [System.NonSerialized] bool mStarted = false;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone || !mIsActive) Set(value, true);
        }
    }

    void OnEnable() { s_list.Add(this); }

    void OnDisable() { s_list.Remove(this); }

    void Start()
    {
        mStarted = true;
        mIsActive = !startsActive;
        Set(startsActive, true);
    }

    void OnClick()
    {
        if (enabled) value = !value;
    }

    void Set(bool state, bool notify)
    {
        if (mIsActive == state) return;
        if (state && group != 0)
        {
            foreach (UIToggle other in s_list.ToArray())
                if (other != this && other != null && other.group == group && other.mStarted) other.Set(false, true);
        }
        mIsActive = state;
        if (!notify) return;
        UIToggle previous = current;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = previous; }
    }
}

/// <summary>
/// A text field: value is the text typed (shown on label), defaultText what the label shows while
/// it is empty.
/// </summary>
public class UIInput : MonoBehaviour
{
    public delegate char OnValidate(string text, int charIndex, char addedChar);

    public UILabel label;

    [HideInInspector][SerializeField] string mValue = "";
    [System.NonSerialized] string mDefaultText;

    public string defaultText
    {
        get { return mDefaultText != null ? mDefaultText : (label != null ? label.text : ""); }
        set
        {
            mDefaultText = value;
            if (string.IsNullOrEmpty(mValue) && label != null) label.text = value;
        }
    }

    public string value
    {
        get { return mValue; }
        set
        {
            if (value == null) value = "";
            if (mDefaultText == null) mDefaultText = label != null ? label.text : "";
            if (mValue == value) return;
            mValue = value;
            if (label != null) label.text = string.IsNullOrEmpty(value) ? mDefaultText : value;
        }
    }
}

/// <summary>
/// A progress bar: value (0 to 1) fills its foreground widget
/// (fillAmount of a filled sprite, otherwise the drawn part of the widget).
/// </summary>
public class UIProgressBar : MonoBehaviour
{
    public delegate void OnDragFinished();

    public static UIProgressBar current;

    public UIWidget foregroundWidget;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [HideInInspector][SerializeField] protected float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mValue == val) return;
            mValue = val;
            ForceUpdate();
            UIProgressBar previous = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = previous; }
        }
    }

    void Start() { ForceUpdate(); }

    public void ForceUpdate()
    {
        if (foregroundWidget == null) return;
        UIBasicSprite sprite = foregroundWidget as UIBasicSprite;
        if (sprite != null && sprite.type == UIBasicSprite.Type.Filled) sprite.fillAmount = value;
        else
        {
            foregroundWidget.drawRegion = new Vector4(0f, 0f, value, 1f);
            foregroundWidget.MarkAsChanged();
        }
    }
}
