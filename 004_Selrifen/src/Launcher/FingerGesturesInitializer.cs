/*
 * Creates the FingerGestures input object on demand and controls whether it is active. Ensure
 * creates this singleton when no FingerGestures instance exists. Its OnInitialize loads the mouse
 * gestures prefab from Resources, instantiates it under the common root, renames it and clears the
 * static gesture handlers. The desired active state lives in a static flag, applied right after
 * creation and whenever the flag changes while an instance exists, so it can be set before the
 * object is built.
 */
using UnityEngine;

namespace Launcher
{
    public class FingerGesturesInitializer : CalraBex.MonoSingleton<FingerGesturesInitializer>
    {
        /// <summary>
        /// Desired active state; it is kept even when no instance exists.
        /// </summary>
        static bool m_fingerGesturesActive = true;

        public static bool initialized
        {
            get
            {
                return FingerGestures.Instance != null;
            }
        }

        public static void Ensure()
        {
            if (!initialized)
            {
                var initializer = CalraBex.MonoSingleton<FingerGesturesInitializer>.Create();
                // Applies the stored flag only if creation really produced a FingerGestures
                // instance.
                if (initializer != null && initialized)
                {
                    FingerGestures.Instance.gameObject.SetActive(m_fingerGesturesActive);
                }
            }
        }

        public FingerGestures fingerGestures
        {
            get
            {
                // Reading the property builds the object if needed.
                Ensure();
                return FingerGestures.Instance;
            }
        }
        public static bool fingerGesturesActive
        {
            get { return m_fingerGesturesActive; }
            set
            {
                // Setting the same value again does nothing.
                if (m_fingerGesturesActive != value)
                {
                    m_fingerGesturesActive = value;

                    if (initialized)
                    {
                        FingerGestures.Instance.gameObject.SetActive(m_fingerGesturesActive);
                    }
                }
            }
        }

        const string MouseGesturesPath = "Default/System/FingerGestures/Prefabs/Mouse Gestures";
        const string TouchScreenGesturesPath = "Default/System/FingerGestures/Prefabs/TouchScreen Gestures";

        static string prefabPath { get { return MouseGesturesPath; } }
        static string fingerGesturesName { get { return "[MouseGestures]"; } }

        public static void Clear()
        {
            // Drops every subscriber from the static events, but only while an instance exists;
            // with none, the handlers are kept.
            if (FingerGestures.Instance != null)
            {
                FingerGestures.OnFingerDown = null;
                FingerGestures.OnFingerUp = null;
                FingerGestures.OnFingerStationaryBegin = null;
                FingerGestures.OnFingerStationary = null;
                FingerGestures.OnFingerStationaryEnd = null;
                FingerGestures.OnFingerMoveBegin = null;
                FingerGestures.OnFingerMove = null;
                FingerGestures.OnFingerMoveEnd = null;
                FingerGestures.OnFingerLongPress = null;
                FingerGestures.OnFingerLongPressing = null;
                FingerGestures.OnFingerDragBegin = null;
                FingerGestures.OnFingerDragMove = null;
                FingerGestures.OnFingerDragEnd = null;
                FingerGestures.OnFingerTap = null;
                FingerGestures.OnFingerDoubleTap = null;
                FingerGestures.OnFingerSwipe = null;

                FingerGestures.OnLongPress = null;
                FingerGestures.OnLongPressing = null;
                FingerGestures.OnDragBegin = null;
                FingerGestures.OnDragMove = null;
                FingerGestures.OnDragEnd = null;
                FingerGestures.OnTap = null;
                FingerGestures.OnDoubleTap = null;
                FingerGestures.OnSwipe = null;

                FingerGestures.OnPinchBegin = null;
                FingerGestures.OnPinchMove = null;
                FingerGestures.OnPinchEnd = null;
                FingerGestures.OnRotationBegin = null;
                FingerGestures.OnRotationMove = null;
                FingerGestures.OnRotationEnd = null;
            }
        }

        protected override void OnInitialize()
        {
            // Does nothing if an instance already exists, so no duplicate is made. A missing
            // prefab, or one that is not a GameObject, leaves no instance, and Ensure then skips
            // applying the active flag.
            if (!FingerGestures.Instance)
            {
                var fingerGesturesPrefab = Resources.Load(prefabPath);
                if (fingerGesturesPrefab != null)
                {
                    GameObject fingerGesturesGameObject = Instantiate(fingerGesturesPrefab) as GameObject;
                    if (fingerGesturesGameObject != null)
                    {
                        // Setting name through the component renames its GameObject.
                        fingerGesturesGameObject.GetComponent<FingerGestures>().name = fingerGesturesName;

                        // Clear acts only if FingerGestures.Instance is already non-null at this
                        // point.
                        Clear();

                        fingerGesturesGameObject.transform.parent = Common.Root.root;
                        LogFile.Instance.Log("Creating FingerGestures using " + fingerGesturesName);
                    }
                }
            }
        }

        protected override void OnUninitialize()
        {
            if (FingerGestures.Instance)
            {
                // Destroys the whole GameObject, not just the component.
                GameObject.Destroy(FingerGestures.Instance.gameObject);
            }
        }
    }
}
