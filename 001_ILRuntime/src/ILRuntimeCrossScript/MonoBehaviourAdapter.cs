/*
 * Lets a class defined in an ILRuntime script act as a Unity MonoBehaviour. The outer adaptor
 * reports MonoBehaviour as the base type and builds an Adapter around each interpreted object. The
 * Adapter then forwards Unity messages (Awake, Update, OnDestroy and others) and a re-declared set
 * of MonoBehaviour members to the script method of the same name. Each instance forwarder looks
 * the method up once by name and parameter count, caches both the result and the fact that the
 * lookup ran, invokes it through the static AppDomain, and casts the boxed result back. With no
 * object attached, it does nothing or returns the default.
 */
using System;
using UnityEngine;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntimeCrossScript
{
    /// <summary>
    /// Binds interpreted classes that inherit MonoBehaviour to a real CLR type. ILRuntime asks this
    /// adaptor for the base type, for the concrete wrapper type, and for a wrapper instance
    /// whenever such a script object is created.
    /// </summary>
    public class MonoBehaviourAdapter : CrossBindingAdaptor
    {
        /// <summary>
        /// The CLR type that script classes name as their base. Inheriting MonoBehaviour in a
        /// script is matched to this adaptor through it.
        /// </summary>
        public override Type BaseCLRType { get { return typeof(MonoBehaviour); } }
        /// <summary>
        /// The concrete CLR type that stands in for those scripts. It has to derive from
        /// BaseCLRType, and Adapter does by extending MonoBehaviour.
        /// </summary>
        public override Type AdaptorType { get { return typeof(Adapter); } }
        /// <summary>
        /// Wraps a newly created interpreted object. The Adapter here is made with new rather than
        /// through AddComponent, so it is not attached to any GameObject. It receives engine
        /// messages only if a component attached elsewhere is pointed at the same object.
        /// </summary>
        public override object CreateCLRInstance(AppDomain appdomain, ILTypeInstance instance)
        {
            return new Adapter(appdomain, instance);
        }

        // 是unity的MonoBehaviour所有可用的function，见Unity文档：https://docs.unity3d.com/ScriptReference/MonoBehaviour.html
        public class Adapter : MonoBehaviour, CrossBindingAdaptorType
        {
            /// <summary>
            /// Static, so every Adapter shares one value, and each constructor call and each
            /// ILInstance assignment overwrites it. It therefore holds the script type assigned
            /// most recently. Only the static print reads it; instance members use instance.Type
            /// instead.
            /// </summary>
            private static ILType iLType;
            /// <summary>
            /// Static and shared like iLType. The last constructor call or AppDomain assignment
            /// replaces it for every Adapter, and every forwarder invokes through it.
            /// </summary>
            private static AppDomain appdomain;
            /// <summary>
            /// The interpreted object all calls go to. While it is null, every forwarder below
            /// skips its lookup and returns void or the default of its return type.
            /// </summary>
            private ILTypeInstance instance;
            /// <summary>
            /// Public string field, so Unity serializes it and shows it in the Inspector. It is
            /// filled with the script type's full name only in the two-argument constructor.
            /// Assigning ILInstance later leaves it holding the old name.
            /// </summary>
            public string m_className;
            /// <summary>
            /// Result of looking up a parameterless Awake on the script. A null value after the
            /// lookup means the script has none.
            /// </summary>
            private IMethod mAwakeMethod;
            /// <summary>
            /// Set once the lookup has run, even when it found nothing. Keeping this flag apart
            /// from the method field lets a missing method stay cached as null instead of being
            /// searched for again on each call.
            /// </summary>
            private bool mAwakeMethodGot;

            /// <summary>
            /// Same cache pair for Start. Unity calls Start once per enabled component, so the flag
            /// mostly matters for the null case.
            /// </summary>
            private IMethod mStartMethod;
            private bool mStartMethodGot;

            // Update在MonoBehaviour中被每帧调用到来更新逻辑
            private IMethod mUpdateMethod;
            /// <summary>
            /// Update runs every frame, so this flag keeps the per-frame cost to one field check
            /// and, when present, one invoke. After the first frame no name lookup happens, whether
            /// or not the script defines Update.
            /// </summary>
            private bool mUpdateMethodGot;

            /// <summary>
            /// Cache pair for FixedUpdate, which Unity calls on the fixed physics step and can
            /// therefore run several times in one frame.
            /// </summary>
            private IMethod mFixedUpdateMethod;
            private bool mFixedUpdateMethodGot;

            // LateUpdate是在MonoBehaviour中，在Update执行逻辑后，来执行一些逻辑
            private IMethod mLateUpdateMethod;
            /// <summary>
            /// Set after the first LateUpdate lookup, like the other flags.
            /// </summary>
            private bool mLateUpdateMethodGot;

            /// <summary>
            /// The next three pairs cache the enable, disable and destroy handlers. Each is looked
            /// up with zero parameters.
            /// </summary>
            private IMethod mOnDisableMethod;
            private bool mOnDisableMethodGot;
            private IMethod mOnEnableMethod;
            private bool mOnEnableMethodGot;
            private IMethod mOnDestroyMethod;
            private bool mOnDestroyMethodGot;

            /// <summary>
            /// Pairs from here on put the flag first and name it differently, but the rule is the
            /// same. The flag records that the lookup ran, and the method field holds its possibly
            /// null result.
            /// </summary>
            private bool m_bIfGotMethod_IsInvoking;
            private IMethod m_Method_IsInvoking;

            private bool m_bIfGotMethod_CancelInvoke;
            private IMethod m_Method_CancelInvoke;

            /// <summary>
            /// Cache pair for the two-argument Invoke forwarder. It is unrelated to
            /// appdomain.Invoke, which the forwarders use for dispatch.
            /// </summary>
            private bool m_bIfGotMethod_Invoke;
            private IMethod m_Method_Invoke;

            private bool m_bIfGotMethod_InvokeRepeating;
            private IMethod m_Method_InvokeRepeating;

            private bool m_bIfGotMethod_StartCoroutine;
            private IMethod m_Method_StartCoroutine;

            /// <summary>
            /// Separate from the StartCoroutine pair because the script method is looked up under a
            /// different name.
            /// </summary>
            private bool m_bIfGotMethod_StartCoroutine_Auto;
            private IMethod m_Method_StartCoroutine_Auto;

            private bool m_bIfGotMethod_StopCoroutine;
            private IMethod m_Method_StopCoroutine;

            private bool m_bIfGotMethod_StopAllCoroutines;
            private IMethod m_Method_StopAllCoroutines;

            /// <summary>
            /// Property accessors get one pair each: the get_ pair for the getter and the set_ pair
            /// for the setter. The two lookups are independent, so a script can provide one without
            /// the other.
            /// </summary>
            private bool m_bIfGotMethod_get_useGUILayout;
            private IMethod m_Method_get_useGUILayout;

            private bool m_bIfGotMethod_set_useGUILayout;
            private IMethod m_Method_set_useGUILayout;

            private bool m_bIfGotMethod_get_runInEditMode;
            private IMethod m_Method_get_runInEditMode;

            private bool m_bIfGotMethod_set_runInEditMode;
            private IMethod m_Method_set_runInEditMode;

            /// <summary>
            /// Static pair, because print is static. The cache is shared by all Adapters and filled
            /// once per process, from whatever type iLType held at the first call.
            /// </summary>
            private static bool m_bIfGotMethod_print;
            private static IMethod m_Method_print;

            /// <summary>
            /// Pairs for members that re-declare inherited Behaviour, Component and Object members
            /// by the same names. They are reached only through an Adapter-typed reference.
            /// </summary>
            private bool m_bIfGotMethod_get_enabled;
            private IMethod m_Method_get_enabled;

            private bool m_bIfGotMethod_set_enabled;
            private IMethod m_Method_set_enabled;

            private bool m_bIfGotMethod_get_isActiveAndEnabled;
            private IMethod m_Method_get_isActiveAndEnabled;

            private bool m_bIfGotMethod_get_transform;
            private IMethod m_Method_get_transform;

            private bool m_bIfGotMethod_get_gameObject;
            private IMethod m_Method_get_gameObject;

            /// <summary>
            /// GetComponent(Type) and GetComponent&lt;T&gt;() keep separate pairs because their
            /// lookups use different parameter counts, one and zero.
            /// </summary>
            private bool m_bIfGotMethod_GetComponent;
            private IMethod m_Method_GetComponent;

            private bool m_bIfGotMethod_GetComponentT;
            private IMethod m_Method_GetComponentT;

            private bool m_bIfGotMethod_GetComponentInChildren;
            private IMethod m_Method_GetComponentInChildren;

            private bool m_bIfGotMethod_GetComponentsInChildren;
            private IMethod m_Method_GetComponentsInChildren;

            private bool m_bIfGotMethod_GetComponentInParent;
            private IMethod m_Method_GetComponentInParent;

            private bool m_bIfGotMethod_GetComponentsInParent;
            private IMethod m_Method_GetComponentsInParent;

            private bool m_bIfGotMethod_GetComponents;
            private IMethod m_Method_GetComponents;

            private bool m_bIfGotMethod_get_tag;
            private IMethod m_Method_get_tag;

            private bool m_bIfGotMethod_set_tag;
            private IMethod m_Method_set_tag;

            private bool m_bIfGotMethod_CompareTag;
            private IMethod m_Method_CompareTag;

            private bool m_bIfGotMethod_SendMessageUpwards;
            private IMethod m_Method_SendMessageUpwards;

            private bool m_bIfGotMethod_SendMessage;
            private IMethod m_Method_SendMessage;

            private bool m_bIfGotMethod_BroadcastMessage;
            private IMethod m_Method_BroadcastMessage;

            /// <summary>
            /// Pairs for the component shortcut properties further down. Each of those forwarders
            /// returns a plain Component.
            /// </summary>
            private bool m_bIfGotMethod_get_rigidbody;
            private IMethod m_Method_get_rigidbody;

            private bool m_bIfGotMethod_get_rigidbody2D;
            private IMethod m_Method_get_rigidbody2D;

            private bool m_bIfGotMethod_get_camera;
            private IMethod m_Method_get_camera;

            private bool m_bIfGotMethod_get_light;
            private IMethod m_Method_get_light;

            private bool m_bIfGotMethod_get_animation;
            private IMethod m_Method_get_animation;

            private bool m_bIfGotMethod_get_constantForce;
            private IMethod m_Method_get_constantForce;

            private bool m_bIfGotMethod_get_renderer;
            private IMethod m_Method_get_renderer;

            private bool m_bIfGotMethod_get_audio;
            private IMethod m_Method_get_audio;

            private bool m_bIfGotMethod_get_guiText;
            private IMethod m_Method_get_guiText;

            private bool m_bIfGotMethod_get_networkView;
            private IMethod m_Method_get_networkView;

            private bool m_bIfGotMethod_get_guiElement;
            private IMethod m_Method_get_guiElement;

            private bool m_bIfGotMethod_get_guiTexture;
            private IMethod m_Method_get_guiTexture;

            private bool m_bIfGotMethod_get_collider;
            private IMethod m_Method_get_collider;

            private bool m_bIfGotMethod_get_collider2D;
            private IMethod m_Method_get_collider2D;

            private bool m_bIfGotMethod_get_hingeJoint;
            private IMethod m_Method_get_hingeJoint;

            private bool m_bIfGotMethod_get_particleSystem;
            private IMethod m_Method_get_particleSystem;

            /// <summary>
            /// Pairs for object-level members: instance ID, hash code, equality, name, hide flags,
            /// text form and type.
            /// </summary>
            private bool m_bIfGotMethod_GetInstanceID;
            private IMethod m_Method_GetInstanceID;

            private bool m_bIfGotMethod_GetHashCode;
            private IMethod m_Method_GetHashCode;

            private bool m_bIfGotMethod_Equals;
            private IMethod m_Method_Equals;

            private bool m_bIfGotMethod_get_name;
            private IMethod m_Method_get_name;

            private bool m_bIfGotMethod_set_name;
            private IMethod m_Method_set_name;

            private bool m_bIfGotMethod_get_hideFlags;
            private IMethod m_Method_get_hideFlags;

            private bool m_bIfGotMethod_set_hideFlags;
            private IMethod m_Method_set_hideFlags;

            private bool m_bIfGotMethod_ToString;
            private IMethod m_Method_ToString;

            private bool m_bIfGotMethod_GetType;
            private IMethod m_Method_GetType;

            /// <summary>
            /// Cache pairs for the application focus, pause and quit messages. Focus and pause are
            /// looked up with one parameter, and quit with none.
            /// </summary>
            private IMethod mOnApplicationFocusMethod;
            private bool mOnApplicationFocusMethodGot;

            private IMethod mOnApplicationPauseMethod;
            private bool mOnApplicationPauseMethodGot;

            private IMethod mOnApplicationQuitMethod;
            private bool mOnApplicationQuitMethodGot;

            /// <summary>
            /// Leaves instance null, so the Adapter stays inert until ILInstance and AppDomain are
            /// assigned. Components that Unity creates itself, as through AddComponent, can only be
            /// built this way, without constructor arguments.
            /// </summary>
            public Adapter() { }

            /// <summary>
            /// Wraps an existing interpreted object. It also replaces the static type and domain
            /// seen by every other Adapter.
            /// </summary>
            public Adapter(AppDomain _appdomain, ILTypeInstance _instance)
            {
                iLType = _instance.Type;
                appdomain = _appdomain;
                instance = _instance;
                // Stores the namespace-qualified type name of the script class for display. It is
                // not used by any lookup.
                m_className = instance.Type.FullName;
            }
            /// <summary>
            /// Setting it swaps the target object and the shared static type. Lookups already
            /// cached in this Adapter keep the methods found on the previous object's type.
            /// Assigning null throws NullReferenceException when value.Type is read.
            /// </summary>
            public ILTypeInstance ILInstance { get { return instance; } set { instance = value; iLType = value.Type; } }
            /// <summary>
            /// Reads and writes the static field, so setting it through one Adapter changes the
            /// domain used by all of them.
            /// </summary>
            public AppDomain AppDomain { get { return appdomain; } set { appdomain = value; } }
            /// <summary>
            /// Unity sends Awake once when the component is created or first activated. If instance
            /// is still null at that moment, nothing is forwarded, and assigning ILInstance
            /// afterwards does not replay it.
            /// </summary>
            public void Awake()
            {
                if (instance != null)
                {
                    if (!mAwakeMethodGot)
                    {
                        // The lookup matches by name and parameter count only, not parameter
                        // types. The third argument false means the search is not restricted to
                        // methods declared on the type itself.
                        mAwakeMethod = instance.Type.GetMethod("Awake", 0, false);
                        // Set whether or not a method was found, so a script without Awake is
                        // never searched again by this Adapter.
                        mAwakeMethodGot = true;
                    }

                    if (mAwakeMethod != null)
                    {
                        // Passes a null argument array because Awake takes no parameters.
                        appdomain.Invoke(mAwakeMethod, instance, null);
                    }
                }
            }

            /// <summary>
            /// Forwarded once, before the component's first Update, and only while instance is set.
            /// </summary>
            public void Start()
            {
                if (instance != null)
                {
                    if (!mStartMethodGot)
                    {
                        mStartMethod = instance.Type.GetMethod("Start", 0, false);
                        mStartMethodGot = true;
                    }

                    if (mStartMethod != null)
                    {
                        appdomain.Invoke(mStartMethod, instance, null);
                    }
                }
            }

            /// <summary>
            /// Example of the cache across frames. On frame 1 the flag is false, so the lookup runs
            /// and the flag becomes true. From frame 2 on, only the null check remains. If the
            /// script has no Update, each frame costs just the two field checks.
            /// </summary>
            public void Update()
            {
                if (instance != null)
                {
                    if (!mUpdateMethodGot)
                    {
                        mUpdateMethod = instance.Type.GetMethod("Update", 0, false);
                        mUpdateMethodGot = true;
                    }

                    if (mUpdateMethod != null)
                    {
                        appdomain.Invoke(mUpdateMethod, instance, null);
                    }
                }
            }

            /// <summary>
            /// Forwarded on each physics step. The cached lookup means repeated steps within one
            /// frame do not repeat the search.
            /// </summary>
            public void FixedUpdate()
            {
                if (instance != null)
                {
                    if (!mFixedUpdateMethodGot)
                    {
                        mFixedUpdateMethod = instance.Type.GetMethod("FixedUpdate", 0, false);
                        mFixedUpdateMethodGot = true;
                    }

                    if (mFixedUpdateMethod != null)
                    {
                        appdomain.Invoke(mFixedUpdateMethod, instance, null);
                    }
                }
            }

            /// <summary>
            /// Forwarded after Update has run for the frame, using the same lookup-once cache.
            /// </summary>
            public void LateUpdate()
            {
                if (instance != null)
                {
                    if (!mLateUpdateMethodGot)
                    {
                        mLateUpdateMethod = instance.Type.GetMethod("LateUpdate", 0, false);
                        mLateUpdateMethodGot = true;
                    }

                    if (mLateUpdateMethod != null)
                    {
                        appdomain.Invoke(mLateUpdateMethod, instance, null);
                    }
                }
            }

            /// <summary>
            /// Forwarded when the component is disabled or its GameObject deactivated. It is also
            /// sent before OnDestroy when an enabled component is destroyed.
            /// </summary>
            public void OnDisable()
            {
                if (instance != null)
                {
                    if (!mOnDisableMethodGot)
                    {
                        mOnDisableMethod = instance.Type.GetMethod("OnDisable", 0, false);
                        mOnDisableMethodGot = true;
                    }

                    if (mOnDisableMethod != null)
                    {
                        appdomain.Invoke(mOnDisableMethod, instance, null);
                    }
                }
            }

            /// <summary>
            /// Forwarded each time the component becomes enabled and active. The first such call
            /// looks the method up.
            /// </summary>
            public void OnEnable()
            {
                if (instance != null)
                {
                    if (!mOnEnableMethodGot)
                    {
                        mOnEnableMethod = instance.Type.GetMethod("OnEnable", 0, false);
                        mOnEnableMethodGot = true;
                    }

                    if (mOnEnableMethod != null)
                    {
                        appdomain.Invoke(mOnEnableMethod, instance, null);
                    }
                }
            }

            /// <summary>
            /// Forwarded when the component or its GameObject is destroyed. This is the last Unity
            /// message the script receives through this Adapter.
            /// </summary>
            public void OnDestroy()
            {
                if (instance != null)
                {
                    if (!mOnDestroyMethodGot)
                    {
                        mOnDestroyMethod = instance.Type.GetMethod("OnDestroy", 0, false);
                        mOnDestroyMethodGot = true;
                    }

                    if (mOnDestroyMethod != null)
                    {
                        appdomain.Invoke(mOnDestroyMethod, instance, null);
                    }
                }
            }

            /// <summary>
            /// Declares a new parameterless IsInvoking that hides MonoBehaviour's. A caller holding
            /// a MonoBehaviour reference reaches Unity's version, not this one.
            /// </summary>
            public bool IsInvoking()
            {
                if (instance != null)
                {
                    if (!m_bIfGotMethod_IsInvoking)
                    {
                        m_Method_IsInvoking = instance.Type.GetMethod("IsInvoking", 0, false);
                        m_bIfGotMethod_IsInvoking = true;
                    }

                    if (m_Method_IsInvoking != null)
                    {
                        // The object returned by the script is unboxed to bool. A script method
                        // returning another type makes this cast throw.
                        return (bool)appdomain.Invoke(m_Method_IsInvoking, instance, new object[] { });
                    }
                }

                // False both when no object is attached and when the script lacks the method.
                return default(bool);
            }

            /// <summary>
            /// Hides the parameterless CancelInvoke. It forwards with an empty argument array.
            /// </summary>
            public void CancelInvoke()
            {
                if (instance != null)
                {
                    if (!m_bIfGotMethod_CancelInvoke)
                    {
                        m_Method_CancelInvoke = instance.Type.GetMethod("CancelInvoke", 0, false);
                        m_bIfGotMethod_CancelInvoke = true;
                    }

                    if (m_Method_CancelInvoke != null)
                    {
                        appdomain.Invoke(m_Method_CancelInvoke, instance, new object[] { });
                    }
                }
            }
            /// <summary>
            /// Hides MonoBehaviour.Invoke(string, float). The string and float are boxed into a
            /// two-element array, for example Invoke("Fire", 0.5f) passes { "Fire", 0.5f }.
            /// </summary>
            public void Invoke(string arg0, float arg1)
            {
                if (instance != null)
                {
                    if (!m_bIfGotMethod_Invoke)
                    {
                        // Any two-parameter method named Invoke on the script matches, whatever
                        // its parameter types.
                        m_Method_Invoke = instance.Type.GetMethod("Invoke", 2, false);
                        m_bIfGotMethod_Invoke = true;
                    }

                    if (m_Method_Invoke != null)
                    {
                        appdomain.Invoke(m_Method_Invoke, instance, new object[] { arg0, arg1 });
                    }
                }
            }
            /// <summary>
            /// Three-parameter version: the method name, the first delay and the repeat interval
            /// are boxed in that order.
            /// </summary>
            public void InvokeRepeating(string arg0, float arg1, float arg2)
            {
                if (instance != null)
                {
                    if (!m_bIfGotMethod_InvokeRepeating)
                    {
                        // Matches the script's three-parameter InvokeRepeating. A script overload
                        // with a different parameter count is never selected here.
                        m_Method_InvokeRepeating = instance.Type.GetMethod("InvokeRepeating", 3, false);
                        m_bIfGotMethod_InvokeRepeating = true;
                    }

                    if (m_Method_InvokeRepeating != null)
                    {
                        appdomain.Invoke(m_Method_InvokeRepeating, instance, new object[] { arg0, arg1, arg2 });
                    }
                }
            }
            /// <summary>
            /// Returns whatever Coroutine the script's one-parameter StartCoroutine gives back, or
            /// null when nothing is forwarded.
            /// </summary>
            public Coroutine StartCoroutine(string arg0)
            {
                if (instance != null)
                {
                    if (!m_bIfGotMethod_StartCoroutine)
                    {
                        // A script with several one-parameter StartCoroutine overloads is matched
                        // by count alone. Which overload is found is decided by the lookup, not by
                        // the string argument.
                        m_Method_StartCoroutine = instance.Type.GetMethod("StartCoroutine", 1, false);
                        m_bIfGotMethod_StartCoroutine = true;
                    }

                    if (m_Method_StartCoroutine != null)
                    {
                        return (Coroutine)appdomain.Invoke(m_Method_StartCoroutine, instance, new object[] { arg0 });
                    }
                }

                return default(Coroutine);
            }
            /// <summary>
            /// Forwards to a script method literally named StartCoroutine_Auto taking one
            /// parameter, passing the enumerator through unchanged.
            /// </summary>
            public Coroutine StartCoroutine_Auto(System.Collections.IEnumerator arg0)
            {
                if (instance != null)
                {
                    if (!m_bIfGotMethod_StartCoroutine_Auto)
                    {
                        m_Method_StartCoroutine_Auto = instance.Type.GetMethod("StartCoroutine_Auto", 1, false);
                        m_bIfGotMethod_StartCoroutine_Auto = true;
                    }

                    if (m_Method_StartCoroutine_Auto != null)
                    {
                        return (Coroutine)appdomain.Invoke(m_Method_StartCoroutine_Auto, instance, new object[] { arg0 });
                    }
                }

                return default(Coroutine);
            }
            /// <summary>
            /// Hides the IEnumerator overload of StopCoroutine. The enumerator is passed to the
            /// script as given.
            /// </summary>
            public void StopCoroutine(System.Collections.IEnumerator arg0)
            {
                if (instance != null)
                {
                    if (!m_bIfGotMethod_StopCoroutine)
                    {
                        m_Method_StopCoroutine = instance.Type.GetMethod("StopCoroutine", 1, false);
                        m_bIfGotMethod_StopCoroutine = true;
                    }

                    if (m_Method_StopCoroutine != null)
                    {
                        appdomain.Invoke(m_Method_StopCoroutine, instance, new object[] { arg0 });
                    }
                }
            }
            /// <summary>
            /// Forwards with no arguments. The script method, if any, decides which coroutines
            /// stop.
            /// </summary>
            public void StopAllCoroutines()
            {
                if (instance != null)
                {
                    if (!m_bIfGotMethod_StopAllCoroutines)
                    {
                        m_Method_StopAllCoroutines = instance.Type.GetMethod("StopAllCoroutines", 0, false);
                        m_bIfGotMethod_StopAllCoroutines = true;
                    }

                    if (m_Method_StopAllCoroutines != null)
                    {
                        appdomain.Invoke(m_Method_StopAllCoroutines, instance, new object[] { });
                    }
                }
            }
            /// <summary>
            /// Property accessors compile to methods named get_X and set_X, so the getter looks up
            /// get_useGUILayout with zero parameters and the setter looks up set_useGUILayout with
            /// one.
            /// </summary>
            public bool useGUILayout
            {
                get
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_get_useGUILayout)
                        {
                            m_Method_get_useGUILayout = instance.Type.GetMethod("get_useGUILayout", 0, false);
                            m_bIfGotMethod_get_useGUILayout = true;
                        }

                        if (m_Method_get_useGUILayout != null)
                        {
                            // The getter unboxes the script's result to bool, and returns false
                            // when nothing is forwarded.
                            return (bool)appdomain.Invoke(m_Method_get_useGUILayout, instance, new object[] { });
                        }
                    }

                    return default(bool);
                }

                set
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_set_useGUILayout)
                        {
                            m_Method_set_useGUILayout = instance.Type.GetMethod("set_useGUILayout", 1, false);
                            m_bIfGotMethod_set_useGUILayout = true;
                        }

                        if (m_Method_set_useGUILayout != null)
                        {
                            // value is boxed into a one-element array. If the script has no
                            // setter, the assignment is silently dropped.
                            appdomain.Invoke(m_Method_set_useGUILayout, instance, new object[] { value });
                        }
                    }
                }
            }
            /// <summary>
            /// Same get_/set_ accessor scheme as useGUILayout, for runInEditMode.
            /// </summary>
            public bool runInEditMode
            {
                get
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_get_runInEditMode)
                        {
                            m_Method_get_runInEditMode = instance.Type.GetMethod("get_runInEditMode", 0, false);
                            m_bIfGotMethod_get_runInEditMode = true;
                        }

                        if (m_Method_get_runInEditMode != null)
                        {
                            return (bool)appdomain.Invoke(m_Method_get_runInEditMode, instance, new object[] { });
                        }
                    }

                    // Without an object or a script getter, reads as false.
                    return default(bool);
                }

                set
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_set_runInEditMode)
                        {
                            m_Method_set_runInEditMode = instance.Type.GetMethod("set_runInEditMode", 1, false);
                            m_bIfGotMethod_set_runInEditMode = true;
                        }

                        if (m_Method_set_runInEditMode != null)
                        {
                            appdomain.Invoke(m_Method_set_runInEditMode, instance, new object[] { value });
                        }
                    }
                }
            }
            /// <summary>
            /// Static member. It uses the static type and domain fields, so it works without any
            /// Adapter instance, but only after at least one Adapter has been given a script.
            /// </summary>
            public static void print(UnityEngine.Object arg0)
            {
                // The lookup runs against the static iLType, not against any Adapter's instance.
                // Once the flag is set, later changes of iLType do not redo it.
                if (!m_bIfGotMethod_print)
                {
                    m_Method_print = iLType.GetMethod("print", 1, false);
                    m_bIfGotMethod_print = true;
                }

                if (m_Method_print != null)
                {
                    // A null target, because print is static on the script side.
                    appdomain.Invoke(m_Method_print, null, new object[] { arg0 });
                }
            }
            /// <summary>
            /// Hides Behaviour.enabled. Through an Adapter reference, get and set reach the
            /// script's accessors and leave the inherited component state untouched. Through a
            /// Behaviour reference, Unity's own property is used.
            /// </summary>
            public bool enabled
            {
                get
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_get_enabled)
                        {
                            m_Method_get_enabled = instance.Type.GetMethod("get_enabled", 0, false);
                            m_bIfGotMethod_get_enabled = true;
                        }

                        if (m_Method_get_enabled != null)
                        {
                            // Reads false when nothing is forwarded, even if the Unity component
                            // itself is enabled.
                            return (bool)appdomain.Invoke(m_Method_get_enabled, instance, new object[] { });
                        }
                    }

                    return default(bool);
                }

                set
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_set_enabled)
                        {
                            m_Method_set_enabled = instance.Type.GetMethod("set_enabled", 1, false);
                            m_bIfGotMethod_set_enabled = true;
                        }

                        if (m_Method_set_enabled != null)
                        {
                            appdomain.Invoke(m_Method_set_enabled, instance, new object[] { value });
                        }
                    }
                }
            }
            /// <summary>
            /// Read-only here, so only get_isActiveAndEnabled is looked up. There is no setter to
            /// forward.
            /// </summary>
            public bool isActiveAndEnabled
            {
                get
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_get_isActiveAndEnabled)
                        {
                            m_Method_get_isActiveAndEnabled = instance.Type.GetMethod("get_isActiveAndEnabled", 0, false);
                            m_bIfGotMethod_get_isActiveAndEnabled = true;
                        }

                        if (m_Method_get_isActiveAndEnabled != null)
                        {
                            return (bool)appdomain.Invoke(m_Method_get_isActiveAndEnabled, instance, new object[] { });
                        }
                    }

                    return default(bool);
                }
            }
            /// <summary>
            /// Hides Component.transform. Through an Adapter reference the script's getter decides
            /// the result, and null comes back when no object or getter exists.
            /// </summary>
            public Transform transform
            {
                get
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_get_transform)
                        {
                            m_Method_get_transform = instance.Type.GetMethod("get_transform", 0, false);
                            m_bIfGotMethod_get_transform = true;
                        }

                        if (m_Method_get_transform != null)
                        {
                            return (Transform)appdomain.Invoke(m_Method_get_transform, instance, new object[] { });
                        }
                    }

                    return default(Transform);
                }
            }
            /// <summary>
            /// Hides Component.gameObject in the same way. It returns null rather than the
            /// GameObject the component is attached to when nothing is forwarded.
            /// </summary>
            public GameObject gameObject
            {
                get
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_get_gameObject)
                        {
                            m_Method_get_gameObject = instance.Type.GetMethod("get_gameObject", 0, false);
                            m_bIfGotMethod_get_gameObject = true;
                        }

                        if (m_Method_get_gameObject != null)
                        {
                            return (GameObject)appdomain.Invoke(m_Method_get_gameObject, instance, new object[] { });
                        }
                    }

                    return default(GameObject);
                }
            }
            /// <summary>
            /// Forwards the Type argument unchanged and casts the result to Component. A
            /// non-Component result makes the cast throw.
            /// </summary>
            public Component GetComponent(Type arg0)
            {
                if (instance != null)
                {
                    if (!m_bIfGotMethod_GetComponent)
                    {
                        m_Method_GetComponent = instance.Type.GetMethod("GetComponent", 1, false);
                        m_bIfGotMethod_GetComponent = true;
                    }

                    if (m_Method_GetComponent != null)
                    {
                        return (Component)appdomain.Invoke(m_Method_GetComponent, instance, new object[] { arg0 });
                    }
                }

                return default(Component);
            }
            /// <summary>
            /// T is not passed to the script. The zero-parameter GetComponent is looked up once per
            /// Adapter and reused for every T, and T only drives the cast. A mismatched result
            /// throws InvalidCastException; a null result with a value-type T throws
            /// NullReferenceException on unboxing.
            /// </summary>
            public T GetComponent<T>()
            {
                if (instance != null)
                {
                    if (!m_bIfGotMethod_GetComponentT)
                    {
                        m_Method_GetComponentT = instance.Type.GetMethod("GetComponent", 0, false);
                        m_bIfGotMethod_GetComponentT = true;
                    }

                    if (m_Method_GetComponentT != null)
                    {
                        return (T)appdomain.Invoke(m_Method_GetComponentT, instance, new object[] { });
                    }
                }

                return default(T);
            }
            /// <summary>
            /// Two-argument version: the type to search for and the bool flag are boxed in that
            /// order.
            /// </summary>
            public Component GetComponentInChildren(Type arg0, bool arg1)
            {
                if (instance != null)
                {
                    if (!m_bIfGotMethod_GetComponentInChildren)
                    {
                        m_Method_GetComponentInChildren = instance.Type.GetMethod("GetComponentInChildren", 2, false);
                        m_bIfGotMethod_GetComponentInChildren = true;
                    }

                    if (m_Method_GetComponentInChildren != null)
                    {
                        return (Component)appdomain.Invoke(m_Method_GetComponentInChildren, instance, new object[] { arg0, arg1 });
                    }
                }

                return default(Component);
            }
            /// <summary>
            /// Casts to Component[]. A script returning another array type makes the cast throw,
            /// and null is returned when nothing is forwarded.
            /// </summary>
            public Component[] GetComponentsInChildren(Type arg0, bool arg1)
            {
                if (instance != null)
                {
                    if (!m_bIfGotMethod_GetComponentsInChildren)
                    {
                        m_Method_GetComponentsInChildren = instance.Type.GetMethod("GetComponentsInChildren", 2, false);
                        m_bIfGotMethod_GetComponentsInChildren = true;
                    }

                    if (m_Method_GetComponentsInChildren != null)
                    {
                        return (Component[])appdomain.Invoke(m_Method_GetComponentsInChildren, instance, new object[] { arg0, arg1 });
                    }
                }

                return default(Component[]);
            }
            /// <summary>
            /// One-parameter lookup. Only the Type is passed; there is no flag argument here,
            /// unlike GetComponentsInParent.
            /// </summary>
            public Component GetComponentInParent(Type arg0)
            {
                if (instance != null)
                {
                    if (!m_bIfGotMethod_GetComponentInParent)
                    {
                        m_Method_GetComponentInParent = instance.Type.GetMethod("GetComponentInParent", 1, false);
                        m_bIfGotMethod_GetComponentInParent = true;
                    }

                    if (m_Method_GetComponentInParent != null)
                    {
                        return (Component)appdomain.Invoke(m_Method_GetComponentInParent, instance, new object[] { arg0 });
                    }
                }

                return default(Component);
            }
            /// <summary>
            /// Two-parameter lookup, with the Type and the bool forwarded as given.
            /// </summary>
            public Component[] GetComponentsInParent(Type arg0, bool arg1)
            {
                if (instance != null)
                {
                    if (!m_bIfGotMethod_GetComponentsInParent)
                    {
                        m_Method_GetComponentsInParent = instance.Type.GetMethod("GetComponentsInParent", 2, false);
                        m_bIfGotMethod_GetComponentsInParent = true;
                    }

                    if (m_Method_GetComponentsInParent != null)
                    {
                        return (Component[])appdomain.Invoke(m_Method_GetComponentsInParent, instance, new object[] { arg0, arg1 });
                    }
                }

                return default(Component[]);
            }
            /// <summary>
            /// One-parameter lookup returning Component[], or null when nothing is forwarded.
            /// </summary>
            public Component[] GetComponents(Type arg0)
            {
                if (instance != null)
                {
                    if (!m_bIfGotMethod_GetComponents)
                    {
                        m_Method_GetComponents = instance.Type.GetMethod("GetComponents", 1, false);
                        m_bIfGotMethod_GetComponents = true;
                    }

                    if (m_Method_GetComponents != null)
                    {
                        return (Component[])appdomain.Invoke(m_Method_GetComponents, instance, new object[] { arg0 });
                    }
                }

                return default(Component[]);
            }
            /// <summary>
            /// Hides Component.tag, with separate cached lookups for get_tag and set_tag.
            /// </summary>
            public string tag
            {
                get
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_get_tag)
                        {
                            m_Method_get_tag = instance.Type.GetMethod("get_tag", 0, false);
                            m_bIfGotMethod_get_tag = true;
                        }

                        if (m_Method_get_tag != null)
                        {
                            return (string)appdomain.Invoke(m_Method_get_tag, instance, new object[] { });
                        }
                    }

                    // Null rather than any tag string when nothing is forwarded.
                    return default(string);
                }

                set
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_set_tag)
                        {
                            m_Method_set_tag = instance.Type.GetMethod("set_tag", 1, false);
                            m_bIfGotMethod_set_tag = true;
                        }

                        if (m_Method_set_tag != null)
                        {
                            appdomain.Invoke(m_Method_set_tag, instance, new object[] { value });
                        }
                    }
                }
            }
            /// <summary>
            /// Hides Component.CompareTag. It returns false when no script method exists, so every
            /// tag comparison fails on an inert Adapter.
            /// </summary>
            public bool CompareTag(string arg0)
            {
                if (instance != null)
                {
                    if (!m_bIfGotMethod_CompareTag)
                    {
                        m_Method_CompareTag = instance.Type.GetMethod("CompareTag", 1, false);
                        m_bIfGotMethod_CompareTag = true;
                    }

                    if (m_Method_CompareTag != null)
                    {
                        return (bool)appdomain.Invoke(m_Method_CompareTag, instance, new object[] { arg0 });
                    }
                }

                return default(bool);
            }
            /// <summary>
            /// The SendMessageOptions enum value is boxed along with the name and the Object, in
            /// that order.
            /// </summary>
            public void SendMessageUpwards(string arg0, UnityEngine.Object arg1, SendMessageOptions arg2)
            {
                if (instance != null)
                {
                    if (!m_bIfGotMethod_SendMessageUpwards)
                    {
                        m_Method_SendMessageUpwards = instance.Type.GetMethod("SendMessageUpwards", 3, false);
                        m_bIfGotMethod_SendMessageUpwards = true;
                    }

                    if (m_Method_SendMessageUpwards != null)
                    {
                        appdomain.Invoke(m_Method_SendMessageUpwards, instance, new object[] { arg0, arg1, arg2 });
                    }
                }
            }
            /// <summary>
            /// Two-parameter form: the message name and an Object argument.
            /// </summary>
            public void SendMessage(string arg0, UnityEngine.Object arg1)
            {
                if (instance != null)
                {
                    if (!m_bIfGotMethod_SendMessage)
                    {
                        m_Method_SendMessage = instance.Type.GetMethod("SendMessage", 2, false);
                        m_bIfGotMethod_SendMessage = true;
                    }

                    if (m_Method_SendMessage != null)
                    {
                        appdomain.Invoke(m_Method_SendMessage, instance, new object[] { arg0, arg1 });
                    }
                }
            }
            /// <summary>
            /// Same three-argument layout as SendMessageUpwards, looked up under the
            /// BroadcastMessage name.
            /// </summary>
            public void BroadcastMessage(string arg0, UnityEngine.Object arg1, SendMessageOptions arg2)
            {
                if (instance != null)
                {
                    if (!m_bIfGotMethod_BroadcastMessage)
                    {
                        m_Method_BroadcastMessage = instance.Type.GetMethod("BroadcastMessage", 3, false);
                        m_bIfGotMethod_BroadcastMessage = true;
                    }

                    if (m_Method_BroadcastMessage != null)
                    {
                        appdomain.Invoke(m_Method_BroadcastMessage, instance, new object[] { arg0, arg1, arg2 });
                    }
                }
            }
            /// <summary>
            /// Typed as Component rather than a concrete physics type, so callers must cast the
            /// result. It is null when nothing is forwarded.
            /// </summary>
            public Component rigidbody
            {
                get
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_get_rigidbody)
                        {
                            m_Method_get_rigidbody = instance.Type.GetMethod("get_rigidbody", 0, false);
                            m_bIfGotMethod_get_rigidbody = true;
                        }

                        if (m_Method_get_rigidbody != null)
                        {
                            return (Component)appdomain.Invoke(m_Method_get_rigidbody, instance, new object[] { });
                        }
                    }

                    return default(Component);
                }
            }
            public Component rigidbody2D
            {
                get
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_get_rigidbody2D)
                        {
                            m_Method_get_rigidbody2D = instance.Type.GetMethod("get_rigidbody2D", 0, false);
                            m_bIfGotMethod_get_rigidbody2D = true;
                        }

                        if (m_Method_get_rigidbody2D != null)
                        {
                            return (Component)appdomain.Invoke(m_Method_get_rigidbody2D, instance, new object[] { });
                        }
                    }

                    return default(Component);
                }
            }
            /// <summary>
            /// Each shortcut property from here through particleSystem uses the same get_-only
            /// scheme. The script getter is looked up once, and its result is cast to Component.
            /// </summary>
            public Component camera
            {
                get
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_get_camera)
                        {
                            m_Method_get_camera = instance.Type.GetMethod("get_camera", 0, false);
                            m_bIfGotMethod_get_camera = true;
                        }

                        if (m_Method_get_camera != null)
                        {
                            return (Component)appdomain.Invoke(m_Method_get_camera, instance, new object[] { });
                        }
                    }

                    return default(Component);
                }
            }
            public Component light
            {
                get
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_get_light)
                        {
                            m_Method_get_light = instance.Type.GetMethod("get_light", 0, false);
                            m_bIfGotMethod_get_light = true;
                        }

                        if (m_Method_get_light != null)
                        {
                            return (Component)appdomain.Invoke(m_Method_get_light, instance, new object[] { });
                        }
                    }

                    return default(Component);
                }
            }
            public Component animation
            {
                get
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_get_animation)
                        {
                            m_Method_get_animation = instance.Type.GetMethod("get_animation", 0, false);
                            m_bIfGotMethod_get_animation = true;
                        }

                        if (m_Method_get_animation != null)
                        {
                            return (Component)appdomain.Invoke(m_Method_get_animation, instance, new object[] { });
                        }
                    }

                    return default(Component);
                }
            }
            public Component constantForce
            {
                get
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_get_constantForce)
                        {
                            m_Method_get_constantForce = instance.Type.GetMethod("get_constantForce", 0, false);
                            m_bIfGotMethod_get_constantForce = true;
                        }

                        if (m_Method_get_constantForce != null)
                        {
                            return (Component)appdomain.Invoke(m_Method_get_constantForce, instance, new object[] { });
                        }
                    }

                    return default(Component);
                }
            }
            public Component renderer
            {
                get
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_get_renderer)
                        {
                            m_Method_get_renderer = instance.Type.GetMethod("get_renderer", 0, false);
                            m_bIfGotMethod_get_renderer = true;
                        }

                        if (m_Method_get_renderer != null)
                        {
                            return (Component)appdomain.Invoke(m_Method_get_renderer, instance, new object[] { });
                        }
                    }

                    return default(Component);
                }
            }
            public Component audio
            {
                get
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_get_audio)
                        {
                            m_Method_get_audio = instance.Type.GetMethod("get_audio", 0, false);
                            m_bIfGotMethod_get_audio = true;
                        }

                        if (m_Method_get_audio != null)
                        {
                            return (Component)appdomain.Invoke(m_Method_get_audio, instance, new object[] { });
                        }
                    }

                    return default(Component);
                }
            }
            /// <summary>
            /// Like the other shortcuts, only a getter is declared, so assignments to guiText
            /// through an Adapter reference do not compile.
            /// </summary>
            public Component guiText
            {
                get
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_get_guiText)
                        {
                            m_Method_get_guiText = instance.Type.GetMethod("get_guiText", 0, false);
                            m_bIfGotMethod_get_guiText = true;
                        }

                        if (m_Method_get_guiText != null)
                        {
                            return (Component)appdomain.Invoke(m_Method_get_guiText, instance, new object[] { });
                        }
                    }

                    return default(Component);
                }
            }
            public Component networkView
            {
                get
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_get_networkView)
                        {
                            m_Method_get_networkView = instance.Type.GetMethod("get_networkView", 0, false);
                            m_bIfGotMethod_get_networkView = true;
                        }

                        if (m_Method_get_networkView != null)
                        {
                            return (Component)appdomain.Invoke(m_Method_get_networkView, instance, new object[] { });
                        }
                    }

                    return default(Component);
                }
            }
            public Component guiElement
            {
                get
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_get_guiElement)
                        {
                            m_Method_get_guiElement = instance.Type.GetMethod("get_guiElement", 0, false);
                            m_bIfGotMethod_get_guiElement = true;
                        }

                        if (m_Method_get_guiElement != null)
                        {
                            return (Component)appdomain.Invoke(m_Method_get_guiElement, instance, new object[] { });
                        }
                    }

                    return default(Component);
                }
            }
            public Component guiTexture
            {
                get
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_get_guiTexture)
                        {
                            m_Method_get_guiTexture = instance.Type.GetMethod("get_guiTexture", 0, false);
                            m_bIfGotMethod_get_guiTexture = true;
                        }

                        if (m_Method_get_guiTexture != null)
                        {
                            return (Component)appdomain.Invoke(m_Method_get_guiTexture, instance, new object[] { });
                        }
                    }

                    return default(Component);
                }
            }
            public Component collider
            {
                get
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_get_collider)
                        {
                            m_Method_get_collider = instance.Type.GetMethod("get_collider", 0, false);
                            m_bIfGotMethod_get_collider = true;
                        }

                        if (m_Method_get_collider != null)
                        {
                            return (Component)appdomain.Invoke(m_Method_get_collider, instance, new object[] { });
                        }
                    }

                    return default(Component);
                }
            }
            public Component collider2D
            {
                get
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_get_collider2D)
                        {
                            m_Method_get_collider2D = instance.Type.GetMethod("get_collider2D", 0, false);
                            m_bIfGotMethod_get_collider2D = true;
                        }

                        if (m_Method_get_collider2D != null)
                        {
                            return (Component)appdomain.Invoke(m_Method_get_collider2D, instance, new object[] { });
                        }
                    }

                    return default(Component);
                }
            }
            public Component hingeJoint
            {
                get
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_get_hingeJoint)
                        {
                            m_Method_get_hingeJoint = instance.Type.GetMethod("get_hingeJoint", 0, false);
                            m_bIfGotMethod_get_hingeJoint = true;
                        }

                        if (m_Method_get_hingeJoint != null)
                        {
                            return (Component)appdomain.Invoke(m_Method_get_hingeJoint, instance, new object[] { });
                        }
                    }

                    return default(Component);
                }
            }
            /// <summary>
            /// The last Component-typed shortcut. It follows the same get_-only scheme.
            /// </summary>
            public Component particleSystem
            {
                get
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_get_particleSystem)
                        {
                            m_Method_get_particleSystem = instance.Type.GetMethod("get_particleSystem", 0, false);
                            m_bIfGotMethod_get_particleSystem = true;
                        }

                        if (m_Method_get_particleSystem != null)
                        {
                            return (Component)appdomain.Invoke(m_Method_get_particleSystem, instance, new object[] { });
                        }
                    }

                    return default(Component);
                }
            }
            /// <summary>
            /// Hides Object.GetInstanceID. It yields 0 whenever nothing is forwarded, rather than
            /// the engine's ID for this component.
            /// </summary>
            public int GetInstanceID()
            {
                if (instance != null)
                {
                    if (!m_bIfGotMethod_GetInstanceID)
                    {
                        m_Method_GetInstanceID = instance.Type.GetMethod("GetInstanceID", 0, false);
                        m_bIfGotMethod_GetInstanceID = true;
                    }

                    if (m_Method_GetInstanceID != null)
                    {
                        return (int)appdomain.Invoke(m_Method_GetInstanceID, instance, new object[] { });
                    }
                }

                return default(int);
            }
            /// <summary>
            /// A real override, so hash-based collections and object-typed callers reach it too.
            /// With no object or no script method it returns 0. For example, two inert Adapters
            /// both hash to 0 and share a bucket, and object.Equals, which this class does not
            /// override, then tells them apart.
            /// </summary>
            public override int GetHashCode()
            {
                if (instance != null)
                {
                    if (!m_bIfGotMethod_GetHashCode)
                    {
                        m_Method_GetHashCode = instance.Type.GetMethod("GetHashCode", 0, false);
                        m_bIfGotMethod_GetHashCode = true;
                    }

                    if (m_Method_GetHashCode != null)
                    {
                        return (int)appdomain.Invoke(m_Method_GetHashCode, instance, new object[] { });
                    }
                }

                return default(int);
            }
            /// <summary>
            /// An overload, not an override: it takes UnityEngine.Object, so calls resolved to
            /// Equals(object) never reach the script. It returns false when nothing is forwarded.
            /// </summary>
            public bool Equals(UnityEngine.Object arg0)
            {
                if (instance != null)
                {
                    if (!m_bIfGotMethod_Equals)
                    {
                        m_Method_Equals = instance.Type.GetMethod("Equals", 1, false);
                        m_bIfGotMethod_Equals = true;
                    }

                    if (m_Method_Equals != null)
                    {
                        return (bool)appdomain.Invoke(m_Method_Equals, instance, new object[] { arg0 });
                    }
                }

                return default(bool);
            }
            /// <summary>
            /// Hides Object.name. Reads null and ignores writes when there is no object or no
            /// matching script accessor.
            /// </summary>
            public string name
            {
                get
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_get_name)
                        {
                            m_Method_get_name = instance.Type.GetMethod("get_name", 0, false);
                            m_bIfGotMethod_get_name = true;
                        }

                        if (m_Method_get_name != null)
                        {
                            return (string)appdomain.Invoke(m_Method_get_name, instance, new object[] { });
                        }
                    }

                    return default(string);
                }

                set
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_set_name)
                        {
                            m_Method_set_name = instance.Type.GetMethod("set_name", 1, false);
                            m_bIfGotMethod_set_name = true;
                        }

                        if (m_Method_set_name != null)
                        {
                            appdomain.Invoke(m_Method_set_name, instance, new object[] { value });
                        }
                    }
                }
            }
            /// <summary>
            /// Hides Object.hideFlags. The getter unboxes to the HideFlags enum, so the script
            /// getter must return that enum type.
            /// </summary>
            public HideFlags hideFlags
            {
                get
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_get_hideFlags)
                        {
                            m_Method_get_hideFlags = instance.Type.GetMethod("get_hideFlags", 0, false);
                            m_bIfGotMethod_get_hideFlags = true;
                        }

                        if (m_Method_get_hideFlags != null)
                        {
                            return (HideFlags)appdomain.Invoke(m_Method_get_hideFlags, instance, new object[] { });
                        }
                    }

                    // Returns HideFlags' zero value when nothing is forwarded.
                    return default(HideFlags);
                }

                set
                {
                    if (instance != null)
                    {
                        if (!m_bIfGotMethod_set_hideFlags)
                        {
                            m_Method_set_hideFlags = instance.Type.GetMethod("set_hideFlags", 1, false);
                            m_bIfGotMethod_set_hideFlags = true;
                        }

                        if (m_Method_set_hideFlags != null)
                        {
                            appdomain.Invoke(m_Method_set_hideFlags, instance, new object[] { value });
                        }
                    }
                }
            }
            /// <summary>
            /// Overrides object.ToString, so even object-typed callers get the script's text. It
            /// returns null when nothing is forwarded.
            /// </summary>
            public override string ToString()
            {
                if (instance != null)
                {
                    if (!m_bIfGotMethod_ToString)
                    {
                        m_Method_ToString = instance.Type.GetMethod("ToString", 0, false);
                        m_bIfGotMethod_ToString = true;
                    }

                    if (m_Method_ToString != null)
                    {
                        return (string)appdomain.Invoke(m_Method_ToString, instance, new object[] { });
                    }
                }

                return default(string);
            }
            /// <summary>
            /// Declared with new, so only calls through an Adapter-typed reference reach it. Calls
            /// through object or any base type still get the CLR runtime type. It returns null when
            /// nothing is forwarded.
            /// </summary>
            public new Type GetType()
            {
                if (instance != null)
                {
                    if (!m_bIfGotMethod_GetType)
                    {
                        m_Method_GetType = instance.Type.GetMethod("GetType", 0, false);
                        m_bIfGotMethod_GetType = true;
                    }

                    if (m_Method_GetType != null)
                    {
                        return (Type)appdomain.Invoke(m_Method_GetType, instance, new object[] { });
                    }
                }

                return default(Type);
            }

            /// <summary>
            /// Forwarded when the application gains or loses focus. bIfFocus carries the new state.
            /// </summary>
            public void OnApplicationFocus(bool bIfFocus)
            {
                if (instance != null)
                {
                    if (!mOnApplicationFocusMethodGot)
                    {
                        mOnApplicationFocusMethod = instance.Type.GetMethod("OnApplicationFocus", 1, false);
                        mOnApplicationFocusMethodGot = true;
                    }

                    if (mOnApplicationFocusMethod != null)
                    {
                        // The bool goes through the params array of appdomain.Invoke, so the call
                        // becomes a one-element array holding the boxed value.
                        appdomain.Invoke(mOnApplicationFocusMethod, instance, bIfFocus);
                    }
                }
            }

            /// <summary>
            /// Forwarded when the application pauses or resumes. bIfPause is passed the same way as
            /// the focus flag.
            /// </summary>
            public void OnApplicationPause(bool bIfPause)
            {
                if (instance != null)
                {
                    if (!mOnApplicationPauseMethodGot)
                    {
                        mOnApplicationPauseMethod = instance.Type.GetMethod("OnApplicationPause", 1, false);
                        mOnApplicationPauseMethodGot = true;
                    }

                    if (mOnApplicationPauseMethod != null)
                    {
                        appdomain.Invoke(mOnApplicationPauseMethod, instance, bIfPause);
                    }
                }
            }

            /// <summary>
            /// Forwarded when the application quits, with no arguments, using the same lookup-once
            /// cache.
            /// </summary>
            public void OnApplicationQuit()
            {
                if (instance != null)
                {
                    if (!mOnApplicationQuitMethodGot)
                    {
                        mOnApplicationQuitMethod = instance.Type.GetMethod("OnApplicationQuit", 0, false);
                        mOnApplicationQuitMethodGot = true;
                    }

                    if (mOnApplicationQuitMethod != null)
                    {
                        appdomain.Invoke(mOnApplicationQuitMethod, instance, null);
                    }
                }
            }
        }
    }
}
