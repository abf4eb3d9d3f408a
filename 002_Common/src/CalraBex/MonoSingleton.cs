/*
 * Gives a component type one shared instance, found in the scene or created on first access, then
 * renamed to "[TypeName]", parented under Root.node and registered with MonoSingletonSaver. Awake
 * keeps the first instance and destroys any later one; OnDestroy and Destroy clear the static
 * reference.
 */
using UnityEngine;
using Common;

namespace CalraBex
{
    /// <summary>
    /// 可以在MonoBehaviour继承类中使用FindObjectOfType保存当前的Instance
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : Component
    {
        public static bool valid
        {
            get { return _sharedInstance != null; }
        }

        public static T sharedInstance
        {
            get
            {
                // Creates an instance only when none is held and either quit has not happened or
                // the editor is not playing; after quit in play mode the getter returns null.
                if (_sharedInstance == null && (!_hasQuit || false == Application.isPlaying))
                {
                    string strName = typeof(T).Name;

                    LogFile.Instance.Log("Base => Initialize MonoSingleton {0}...", strName);
                    _sharedInstance = FindObjectOfType(typeof(T)) as T;
                    if (_sharedInstance == null)
                    {
                        LogFile.Instance.Log("new MonoSingleton: {0}", strName);
                        _sharedInstance = new GameObject(strName).AddComponent<T>();
                    }

                    _sharedInstance.name = "[" + strName + "]";
                    _sharedInstance.transform.parent = Root.node.transform;

                    MonoSingletonSaver.Save(_sharedInstance);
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
            if (_sharedInstance != null)
            {
                // Unregisters before destroying, and clears the reference at once instead of
                // waiting for OnDestroy.
                MonoSingletonSaver.Remove(_sharedInstance);
                GameObject.Destroy(_sharedInstance.gameObject);
            }

            _sharedInstance = null;
        }

        protected virtual void OnInitialize() { }
        protected virtual void OnUninitialize() { }
        protected virtual void OnAppQuit() { }

        protected void Awake()
        {
            // A later instance destroys its own GameObject; Unity defers Destroy, so OnInitialize
            // below still runs for it.
            if (_sharedInstance != null && _sharedInstance.gameObject != base.gameObject)
            {
                Destroy(base.gameObject);
            }
            else if (_sharedInstance == null)
            {
                // A scene-placed instance adopts itself here without being renamed or registered
                // with MonoSingletonSaver.
                _sharedInstance = GetComponent<T>();
            }

            OnInitialize();
        }

        protected void OnApplicationQuit()
        {
            _hasQuit = true;
            OnAppQuit();
        }

        protected void OnDestroy()
        {
            LogFile.Instance.Log("MonoSingleton<{0}>.OnDestroy()", typeof(T).Name);

            OnUninitialize();

            // Clears the reference only when the destroyed object holds the shared instance, so
            // destroying a duplicate leaves it in place.
            if (_sharedInstance != null && _sharedInstance.gameObject == base.gameObject)
            {
                _sharedInstance = null;
            }
        }


        private static T _sharedInstance = null;
        private static bool _hasQuit = false;
    };
}
