/*
 * A component that also runs in edit mode. On Awake and OnDestroy it runs the assigned callback,
 * or logs the event when none is assigned; a callback replaces the log line rather than adding to
 * it.
 */
using UnityEngine;
using System;

namespace CalraBex
{
    // To Track How often the monobehaviours are destroyed.
    [ExecuteInEditMode]
    public class MonoBehaviourTracker : MonoBehaviour
    {
        public Action onAwake;
        public Action onDestroy;

        void Awake()
        {
            if (onAwake != null)
            {
                // Any exception from the hook is caught and dropped without being logged.
                try
                {
                    onAwake();
                }
                catch
                {
                }
                return;
            }

            LogFile.Instance.Log("MonoBehaviourTracker.Awake");
        }

        void OnDestroy()
        {
            if (onDestroy != null)
            {
                try
                {
                    onDestroy();
                }
                catch
                {
                }
                return;
            }

            LogFile.Instance.Log("MonoBehaviourTracker.OnDestroy");
        }
    }
}
