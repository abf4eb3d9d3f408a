/*
 * Replaces the hook delegates inside Unity's AttributeHelperEngine with static methods that cache
 * attribute lookups per type. Setup finds the engine type and assigns four delegates; after that
 * the engine asks these methods about editor scripts, exclusive components, required components
 * and default execution order. All lookups go through _GetCustomAttributes, which fills one
 * dictionary per attribute kind, and the walks up the class chain reuse the shared _TypeStack and
 * _TypeList buffers, which are emptied after each call.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;

namespace IxriNix.ArcReactor.Internal
{
    /// <summary>
    /// 提供 Unity 3D 的 <see cref="AttributeHelperEngine"/>。
    /// </summary>
    public class AttributeHelperEngineHack
    {
        #region Private 字段
        /// <summary>
        /// Shared empty sentinel: an empty required-component result is cached as this instance and
        /// recognised by reference, so types without requirements are not scanned again.
        /// </summary>
        private static readonly Type[] _EmptyTypes = new Type[0];
        private static readonly object[] _EmptyCustomAttributes = new object[0];

        private static readonly Stack<Type> _TypeStack = new Stack<Type>();
        private static readonly List<Type> _TypeList = new List<Type>();

        private static Dictionary<Type, object[]> _CustomAttributesCache_ExecuteInEditMode = new Dictionary<Type, object[]>();
        private static Dictionary<Type, object[]> _CustomAttributesCache_DisallowMultipleComponent = new Dictionary<Type, object[]>();
        private static Dictionary<Type, object[]> _CustomAttributesCache_RequireComponent = new Dictionary<Type, object[]>();
        private static Dictionary<Type, object[]> _CustomAttributesCache_DefaultExecutionOrder = new Dictionary<Type, object[]>();
        private static Dictionary<Type, Type[]> _RequiredComponentsCache = new Dictionary<Type, Type[]>();
        #endregion // Private 字段

        #region Private 方法
        /// <summary>
        /// Looks the class up in the given cache and otherwise reads the attributes once and stores
        /// them. Because inherit is false, each class in a chain is queried and cached on its own,
        /// and callers walk BaseType themselves.
        /// </summary>
        static object[] _GetCustomAttributes(
            Type klass, Dictionary<Type, object[]> cache, Type type)
        {
            object[] customAttributes;
            if (cache.TryGetValue(klass, out customAttributes))
                return customAttributes;

            customAttributes = klass.GetCustomAttributes(type
                , inherit: false);
            // Empty results are swapped for one shared array, so types without the attribute share
            // a single cached array.
            if (customAttributes.Length == 0)
                customAttributes = _EmptyCustomAttributes;
            cache.Add(klass, customAttributes);

            return customAttributes;
        }

        static object[] _GetCustomAttributes_ExecuteInEditMode(Type klass)
        {
            return _GetCustomAttributes(klass, _CustomAttributesCache_ExecuteInEditMode
                , typeof(ExecuteInEditMode));
        }

        static object[] _GetCustomAttributes_DisallowMultipleComponent(Type klass)
        {
            return _GetCustomAttributes(klass, _CustomAttributesCache_DisallowMultipleComponent
                , typeof(DisallowMultipleComponent));
        }

        static object[] _GetCustomAttributes_RequireComponent(Type klass)
        {
            return _GetCustomAttributes(klass, _CustomAttributesCache_RequireComponent
                , typeof(RequireComponent));
        }
        #endregion // Private 方法

        #region Private Hook 方法
        [Conditional("UNITY_EDITOR")]
        static void _CheckIsEditorScript(Type klass, ref bool ret)
        {
            for (; klass != null && klass != typeof(MonoBehaviour); klass = klass.BaseType)
            {
                if (_GetCustomAttributes_ExecuteInEditMode(klass).Length != 0)
                {
                    ret = true;
                    break;
                }
            }
        }

        /// <summary>
        /// <c><see cref="AttributeHelperEngine"/>._CheckIsEditorScript_Hook</c> 的替代实现，
        /// 不做任何检查。
        /// </summary>
        /// <param name="klass">因为执行的判断类型。</param>
        /// <returns>
        /// 始终为 <c>false</c>。
        /// </returns>
        static bool CheckIsEditorScript(Type klass)
        {
            // Always reports that the class is not an editor script, whatever attributes it
            // carries.
            return false;
        }

        /// <summary>
        /// 获取需要检查的类型。该类型须在其父类中身先士卒。
        /// <c><see cref="AttributeHelperEngine"/>._GetParentTypeDisallowingMultipleInclusion_Hook</c>
        /// 的默认实现， 随版本改变而改变。
        /// </summary>
        /// <param name="type">因为执行的判断类型。</param>
        /// <returns>
        /// 需要检查的类型，或 <c>null</c> 如果没有定义这个类型。
        /// </returns>
        static Type GetParentTypeDisallowingMultipleInclusion(Type type)
        {
            // The buffer is shared and static; the finally block empties it even if an attribute
            // lookup throws, so the next call starts with an empty stack.
            var stack = _TypeStack;
            try
            {
                // Pushes the class and its ancestors, stopping before MonoBehaviour, so popping
                // visits the most basic class first. For C : B : A : MonoBehaviour with the
                // attribute on A and C, the pushes are C, B, A, A is popped first and A is
                // returned.
                for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
                    stack.Push(type);

                Type ret = null;
                while (stack.Count > 0)
                {
                    ret = stack.Pop();
                    if (_GetCustomAttributes_DisallowMultipleComponent(ret).Length != 0)
                        return ret;
                }
            }
            finally
            {
                _TypeStack.Clear();
            }

            return null;
        }

        /// <summary>
        /// 获取 <paramref name="klass"/> 以及其父类型需要的组件。
        /// </summary>
        /// <param name="klass">因为查询的类型。</param>
        /// <returns>需要的组件类型数组，或 <c>null</c> 如果没有任何需要的组件类型。</returns>
        static Type[] GetRequiredComponents(Type klass)
        {
            if (klass == null)
                return null;

            var key = klass;
            Type[] types;
            // A cached _EmptyTypes means the type was already scanned and had no requirements,
            // which the method reports as null.
            if (_RequiredComponentsCache.TryGetValue(key, out types))
            {
                if (types == _EmptyTypes)
                    return null;
                return types;
            }

            var buffer = _TypeList;
            try
            {
                // Type 的 Equals 和 GetHashCode 都只判断引用，是直接比较指针
                // 参考：System.MonoType._Equals 的实现、MonoType 中的构造函数
                for (; klass != null && klass != typeof(MonoBehaviour); klass = klass.BaseType)
                {
                    // Collects from the class first and then from each base class, taking up to
                    // three types per attribute; null slots are skipped and repeated types are
                    // kept. For a class requiring Rigidbody over a base requiring Collider, the
                    // result is Rigidbody, Collider.
                    foreach (RequireComponent attribute in _GetCustomAttributes_RequireComponent(klass))
                    {
                        if (attribute.m_Type0 != null)
                            buffer.Add(attribute.m_Type0);
                        if (attribute.m_Type1 != null)
                            buffer.Add(attribute.m_Type1);
                        if (attribute.m_Type2 != null)
                            buffer.Add(attribute.m_Type2);
                    }
                }

                if (buffer.Count == 0)
                {
                    // Caches the sentinel rather than null, so the TryGetValue hit above can tell
                    // a scanned-but-empty type apart from one never seen.
                    _RequiredComponentsCache.Add(key, _EmptyTypes);
                    return null;
                }

                //NOTE 添加顺序不管
                types = buffer.ToArray();
                _RequiredComponentsCache.Add(key, types);

                return types;
            }
            finally
            {
                // Clears the shared list after the array is copied out, so the cached array does
                // not change when the buffer is reused.
                buffer.Clear();
            }
        }

        /// <summary>
        /// Reads only the attribute declared directly on the class and uses its first instance; the
        /// order is 0 when none is present.
        /// </summary>
        static int GetDefaultExecutionOrderFor(Type klass)
        {
            var attributes = _GetCustomAttributes(
                    klass, _CustomAttributesCache_DefaultExecutionOrder,
                    typeof(DefaultExecutionOrder));
            var attr = attributes != null && attributes.Length > 0
                ? attributes[0] as DefaultExecutionOrder : null;

            int order = 0;
            if (attr != null)
                order = attr.order;
            return order;
        }
        #endregion // Private Hook 方法

        /// <summary>
        /// 初始化设置。
        /// </summary>
        public static void Setup()
        {
            var ret = false;

            // When the engine type is not found, nothing is replaced and the logged result stays
            // false.
            var clsAttributeHelperEngine = Utils.FindType("UnityEngine.AttributeHelperEngine",
                    "UnityEngine");
            if (clsAttributeHelperEngine != null)
            {
                ret = Utils.RflxSetValue(clsAttributeHelperEngine, "_CheckIsEditorScript_Hook"
                    , (Func<Type, bool>)CheckIsEditorScript);
                // The compound &= always runs its right side, so every hook is still assigned
                // after an earlier failure; ret ends true only if all four assignments report
                // success.
                ret &= Utils.RflxSetValue(clsAttributeHelperEngine
                    , "_GetParentTypeDisallowingMultipleInclusion_Hook"
                    , (Func<Type, Type>)GetParentTypeDisallowingMultipleInclusion);
                ret &= Utils.RflxSetValue(clsAttributeHelperEngine
                    , "_GetRequiredComponents_Hook", (Func<Type, Type[]>)GetRequiredComponents);
                ret &= Utils.RflxSetValue(clsAttributeHelperEngine, "_GetDefaultExecutionOrderFor_Hook"
                    , (Func<Type, int>)GetDefaultExecutionOrderFor);
            }

            LogFile.Instance.Log("AttributeHelperEngineHack Setup: {0}", ret);
        }
    }
}
