/// <summary>
/// A plain (non-component) singleton: the first sharedInstance access builds T and runs
/// Initialize; Destroy runs Uninitialize and lets the next access build a new one.
/// </summary>
public class Singleton<T> where T : Singleton<T>, new()
{
    private static T _sharedInstance;

    public static bool valid
    {
        get { return _sharedInstance != null; }
    }

    public static T sharedInstance
    {
        get
        {
            if (_sharedInstance == null)
            {
                _sharedInstance = new T();
                _sharedInstance.Initialize();
            }
            return _sharedInstance;
        }
    }

    public static T Create()
    {
        return sharedInstance;
    }

    public static void Destroy()
    {
        var inst = _sharedInstance;
        _sharedInstance = null;
        if (inst != null)
            inst.Uninitialize();
    }

    public virtual void Initialize() { }

    public virtual void Uninitialize() { }
}
