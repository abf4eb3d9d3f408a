using UnityEngine;

/// <summary>
/// Base class for custom script components that need queries gesture recognizers
/// on a per-frame basis.
/// </summary>
public abstract class FGComponent : MonoBehaviour
{
    public delegate void EventDelegate<T>(T source) where T : FGComponent;

    /// <summary>
    /// Called every frame during the game update once the gestures have been
    /// processed.
    /// </summary>
    /// <param name="touches">The list of current finger touches</param>
    protected abstract void OnUpdate( FingerGestures.IFingerList touches );

    /// <summary>
    /// These are empty virtual methods, so subclasses can override them and still call base safely.
    /// </summary>
    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnEnable()
    {
        // The subscription lasts only while enabled, so disabled components get no OnUpdate. An
        // override must call base, or the handler stays attached to the static event.
        FingerGestures.OnFingersUpdated += FingerGestures_OnFingersUpdated;
    }

    protected virtual void OnDisable()
    {
        FingerGestures.OnFingersUpdated -= FingerGestures_OnFingersUpdated;
    }

    void FingerGestures_OnFingersUpdated()
    {
        OnUpdate( FingerGestures.Touches );
    }
}
