/*
 * Lifecycle methods named after Unity's MonoBehaviour messages, plus Create, which returns an
 * IMonoBehaviour for a GameObject.
 */
using UnityEngine;

namespace CalraBex
{
    public interface IMonoBehaviour
    {
        void Awake();

        IMonoBehaviour Create(GameObject gameObject);

        void OnApplicationQuit();

        void OnDestroy();

        void OnGUI();

        void Update();

        void OnApplicationPause(bool status);
    }
}
