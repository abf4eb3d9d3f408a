/*
 * Routes per-object UI event callbacks to assignable delegate fields and ties the lifetime of
 * extra disposable objects to the listener. Each message-style method (OnClick, OnPress, OnDrag
 * and so on) invokes its matching delegate, when set, with this component's GameObject plus any
 * event data. Callers obtain the component through Get, subscribe by assigning fields, and may
 * register IDisposable objects with EnCacheExternalObject. ClearAll, run from OnFinish, drops
 * every handler and the parameter, then disposes and forgets all registered objects.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// 扩展原有组件功能
/// 增加双击事件、拖拽结束等
/// </summary>

public class UIEventListenerEx : NGUIMonoBehaviour
{
    /// <summary>
    /// Every delegate type takes the listener's GameObject first, so one handler can serve several
    /// objects and tell them apart; the second argument, where present, carries the event's data.
    /// </summary>
    public delegate void VoidDelegate(GameObject go);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void ObjectDelegate(GameObject go, GameObject draggedObject);
    public delegate void KeyCodeDelegate(GameObject go, KeyCode key);
    public delegate void StringDelegate(GameObject go, string key);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void FloatDelegate(GameObject go, float delta);

    /// <summary>
    /// 参数
    /// </summary>
    public object parameter;

    /// <summary>
    /// 提交事件
    /// </summary>
    public VoidDelegate onSubmit;
    /// <summary>
    /// 单击事件
    /// </summary>
    public VoidDelegate onClick;
    /// <summary>
    /// 双击事件
    /// </summary>
    public VoidDelegate onDoubleClick;
    /// <summary>
    /// 物体悬空事件
    /// </summary>
    public BoolDelegate onHover;
    /// <summary>
    /// 物体按压事件
    /// </summary>
    public BoolDelegate onPress;
    /// <summary>
    /// 物体选中事件
    /// </summary>
    public BoolDelegate onSelect;
    /// <summary>
    /// 鼠标滑轮滚动事件
    /// </summary>
    public FloatDelegate onScroll;
    /// <summary>
    /// 拖动事件
    /// </summary>
    public VectorDelegate onDrag;
    /// <summary>
    /// 拖动悬空事件
    /// </summary>
    public VoidDelegate onDragOver;
    /// <summary>
    /// 拖出事件
    /// </summary>
    public VoidDelegate onDragOut;
    /// <summary>
    /// 投入事件
    /// </summary>
    public ObjectDelegate onDrop;
    /// <summary>
    /// 键盘事件
    /// </summary>
    public KeyCodeDelegate onKey;
    /// <summary>
    /// 气泡提示事件
    /// </summary>
    public BoolDelegate onTooltip;

    /// <summary>
    /// Disposables whose lifetime follows this listener; the set is created only on the first
    /// successful registration and is disposed and set back to null in ClearAll.
    /// </summary>
    HashSet<IDisposable> _externalObjects;

    /// <summary>
    /// Each handler checks for null first, so an event with no subscriber is silently ignored
    /// rather than throwing.
    /// </summary>
    void OnSubmit()
    {
        if (onSubmit != null) onSubmit(gameObject);
    }

    void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }

    void OnDoubleClick()
    {
        if (onDoubleClick != null) onDoubleClick(gameObject);
    }

    void OnHover(bool isOver)
    {
        if (onHover != null) onHover(gameObject, isOver);
    }

    void OnPress(bool isPressed)
    {
        if (onPress != null) onPress(gameObject, isPressed);
    }

    void OnSelect(bool selected)
    {
        if (onSelect != null) onSelect(gameObject, selected);
    }

    void OnScroll(float delta)
    {
        if (onScroll != null) onScroll(gameObject, delta);
    }

    void OnDrag(Vector2 delta)
    {
        if (onDrag != null) onDrag(gameObject, delta);
    }

    void OnDragOver()
    {
        if (onDragOver != null) onDragOver(gameObject);
    }

    void OnDragOut()
    {
        if (onDragOut != null) onDragOut(gameObject);
    }

    /// <summary>
    /// The receiving object comes first and the object that was dropped onto it second, matching
    /// ObjectDelegate's parameter order.
    /// </summary>
    void OnDrop(GameObject go)
    {
        if (onDrop != null) onDrop(gameObject, go);
    }

    void OnKey(KeyCode key)
    {
        if (onKey != null) onKey(gameObject, key);
    }

    void OnTooltip(bool show)
    {
        if (onTooltip != null) onTooltip(gameObject, show);
    }

    /// <summary>
    /// Returns the listener already attached to go, adding a new component only when the lookup
    /// returns null.
    /// </summary>
    static public UIEventListenerEx Get(GameObject go)
    {
        UIEventListenerEx listener = NGUIMonoBehaviour.GetComponent<UIEventListenerEx>(go);
        if (listener == null) listener = go.AddComponent<UIEventListenerEx>();
        return listener;
    }

    /// <summary>
    /// Returns false for null and, through HashSet.Add, for an object already registered, so one
    /// object is never disposed twice by ClearAll.
    /// </summary>
    public bool EnCacheExternalObject(IDisposable obj)
    {
        if (obj != null)
        {
            if (_externalObjects == null) _externalObjects = new HashSet<IDisposable>();
            return _externalObjects.Add(obj);
        }
        return false;
    }

    /// <summary>
    /// Returns false when obj is null, when nothing was ever registered, or when obj is not in the
    /// set; a removed object is no longer disposed by ClearAll.
    /// </summary>
    public bool DeCacheExternalObject(IDisposable obj)
    {
        if (obj != null)
        {
            if (_externalObjects != null)
                return _externalObjects.Remove(obj);
        }
        return false;
    }

    /// <summary>
    /// Handlers and disposables are released before the base class finishes its own teardown.
    /// </summary>
    protected override void OnFinish()
    {
        ClearAll();
        base.OnFinish();
    }

    public void ClearAll()
    {
        parameter = null;

        onSubmit = null;
        onClick = null;
        onDoubleClick = null;
        onHover = null;
        onPress = null;
        onSelect = null;
        onScroll = null;
        onDrag = null;
        onDragOver = null;
        onDragOut = null;
        onDrop = null;
        onKey = null;
        onTooltip = null;
        // The set is copied to an array before disposing, so a Dispose that calls
        // DeCacheExternalObject on this listener does not change the set while it is being walked.
        if (_externalObjects != null && _externalObjects.Count > 0)
        {
            IDisposable[] objects = new IDisposable[_externalObjects.Count];
            _externalObjects.CopyTo(objects);
            for (int idx = 0; idx < objects.Length; ++idx)
            {
                IDisposable obj = objects[idx];
                if (obj != null)
                    obj.Dispose();
            }
            // Clear then null means a later EnCacheExternalObject starts a fresh set.
            _externalObjects.Clear();
            _externalObjects = null;
        }
    }
}
