/*
 * Lets script-defined component types work with several generic and Type-based
 * UnityEngine.GameObject component calls. Init finds the matching GameObject overloads by
 * reflection and maps each one to a handler here. Each handler reads the GameObject, and any
 * argument, off the interpreter stack, frees those slots and pushes its result into the slot the
 * GameObject held. Host types (CLRType) go straight to the native Unity call. Script types
 * (ILType) are carried by the MonoBehaviour Adapter component, whose ILInstance field links it to
 * the script object, so lookups scan Adapter components and return the matching ILInstance rather
 * than the Adapter.
 */
using System;
using UnityEngine;
using ILRuntime.Reflection;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.Runtime.Stack;
using ILRuntime.CLR.Utils;
using System.Collections.Generic;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;
using Adapter = ILRuntimeCrossScript.MonoBehaviourAdapter.Adapter;

public class GameObjectRedirection
{
    /// <summary>
    /// Called once from ILRunTimeAgent.LoadAssembly while the domain is being set up. Each public
    /// GameObject method is run through every test below on its own, and a method that matches none
    /// is not registered here.
    /// </summary>
    public static unsafe void Init(AppDomain appDomain)
    {
        foreach (System.Reflection.MethodInfo method in typeof(UnityEngine.GameObject).GetMethods())
        {
            // AddComponent<T>() is recognised by its single generic argument; it takes no
            // parameters, so it cannot also match the Type-parameter test that follows.
            if (method.Name == "AddComponent" && method.GetGenericArguments().Length == 1)
            {
                appDomain.RegisterCLRMethodRedirection(method, AddComponent);
            }

            if (method.Name == "AddComponent")
            {
                System.Reflection.ParameterInfo[] param = method.GetParameters();
                if (param != null && param.Length == 1)
                {
                    // Overloads are told apart by the simple name of the parameter's type, so only
                    // the overload whose one parameter is a Type is sent to AddComponentType.
                    if (param[0].ParameterType.Name == "Type")
                    {
                        appDomain.RegisterCLRMethodRedirection(method, AddComponentType);
                    }
                }
            }

            if (method.Name == "GetComponent" && method.GetGenericArguments().Length == 1)
            {
                appDomain.RegisterCLRMethodRedirection(method, GetComponent);
            }

            if (method.Name == "GetComponent")
            {
                System.Reflection.ParameterInfo[] param = method.GetParameters();
                if (param != null && param.Length == 1)
                {
                    if (param[0].ParameterType.Name == "Type")
                    {
                        appDomain.RegisterCLRMethodRedirection(method, GetComponentType);
                    }
                }
            }

            // Only the parameterless form and the form taking one Boolean are redirected; the
            // Boolean form goes to GetComponentInChildren_NoActive.
            if (method.Name == "GetComponentInChildren" && method.GetGenericArguments().Length == 1)
            {
                System.Reflection.ParameterInfo[] param = method.GetParameters();
                if (param == null || param.Length == 0)
                {
                    appDomain.RegisterCLRMethodRedirection(method, GetComponentInChildren);
                }
                else if (param != null && param.Length == 1)
                {
                    if (param[0].ParameterType.Name == "Boolean")
                    {
                        appDomain.RegisterCLRMethodRedirection(method, GetComponentInChildren_NoActive);
                    }
                }
            }

            // Only the parameterless generic form is registered here; other overloads of this
            // method are not.
            if (method.Name == "GetComponentsInChildren" && method.GetGenericArguments().Length == 1)
            {
                System.Reflection.ParameterInfo[] param = method.GetParameters();
                if (param == null || param.Length == 0)
                {
                    appDomain.RegisterCLRMethodRedirection(method, GetComponentsInChildren);
                }
            }

            if (method.Name == "GetComponentInParent" && method.GetGenericArguments().Length == 1)
            {
                System.Reflection.ParameterInfo[] param = method.GetParameters();
                if (param == null || param.Length == 0)
                {
                    appDomain.RegisterCLRMethodRedirection(method, GetComponentInParent);
                }
            }
        }
    }

    /// <summary>
    /// Handles AddComponent&lt;T&gt;(): the GameObject is the only stack entry, and the component
    /// type comes from the method's generic argument rather than from the stack.
    /// </summary>
    static unsafe StackObject* AddComponent(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
    {
        AppDomain __domain = __intp.AppDomain;
        StackObject* ptr_of_this_method;

        // With no ordinary parameters, the GameObject the call is made on is the topmost stack
        // entry.
        ptr_of_this_method = __esp - 1;
        UnityEngine.GameObject instance_of_this_method = StackObject.ToObject(ptr_of_this_method, __domain, __mStack) as UnityEngine.GameObject;
        if (instance_of_this_method == null)
        {
            throw new System.NullReferenceException();
        }

        // The slot is released once the GameObject has been read, so the return value can be
        // pushed into it.
        __intp.Free(ptr_of_this_method);

        IType[] genericArguments = __method.GenericArguments;
        // With anything other than exactly one generic argument, no result is pushed and __esp is
        // returned unchanged.
        if (genericArguments != null && genericArguments.Length == 1)
        {
            IType t = genericArguments[0];
            object res;
            if (t is CLRType)
            {
                // A host component type needs no adapter: Unity adds the real component, and that
                // Component is the result.
                res = instance_of_this_method.AddComponent(t.TypeForCLR);
            }
            else
            {
                // A script type is hosted by an Adapter component. The new ILTypeInstance and the
                // Adapter are linked both ways, through ILInstance and CLRInstance, so each side
                // can reach the other.
                ILTypeInstance ilInstance = new ILTypeInstance(t as ILType, false);
                Adapter monoClass = instance_of_this_method.AddComponent<Adapter>();
                monoClass.ILInstance = ilInstance;
                monoClass.AppDomain = __domain;
                monoClass.m_className = ilInstance.Type.FullName;
                ilInstance.CLRInstance = monoClass;
                // Script code receives its own object, the ILInstance, not the Adapter, which
                // matches what the GetComponent handlers return for script types.
                res = monoClass.ILInstance;

                // Awake and OnEnable run only when the object is active in the hierarchy, and only
                // after the links above are set; on an inactive object neither is called here.
                if (instance_of_this_method.activeInHierarchy)
                {
                    //calls awake before addComponet return
                    monoClass.Awake();
                    monoClass.OnEnable();
                }
            }

            return ILIntepreter.PushObject(ptr_of_this_method, __mStack, res);
        }

        return __esp;
    }

    /// <summary>
    /// Handles AddComponent(Type): the GameObject is at __esp - 2 and the Type argument at __esp -
    /// 1. __ret marks the lower slot, where the result replaces both arguments.
    /// </summary>
    static unsafe StackObject* AddComponentType(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
    {
        AppDomain __domain = __intp.AppDomain;
        StackObject* ptr_of_this_method;
        StackObject* __ret = __esp - 2;

        ptr_of_this_method = __esp - 2;
        UnityEngine.GameObject instance_of_this_method = StackObject.ToObject(ptr_of_this_method, __domain, __mStack) as UnityEngine.GameObject;
        if (instance_of_this_method == null)
        {
            throw new System.NullReferenceException();
        }

        __intp.Free(ptr_of_this_method);

        ptr_of_this_method = __esp - 1;
        object instance_of_System_Type = StackObject.ToObject(ptr_of_this_method, __domain, __mStack);
        // The type is resolved from the Type object's hash code through the domain's GetType(int).
        // A null Type argument throws here at GetHashCode.
        int systemTypeHashCode = instance_of_System_Type.GetHashCode();
        __intp.Free(ptr_of_this_method);

        IType t = __domain.GetType(systemTypeHashCode);
        // If the hash resolves to no type, nothing is pushed and __esp is returned unchanged.
        if (t != null)
        {
            object res;
            if (t is CLRType)
            {
                res = instance_of_this_method.AddComponent(t.TypeForCLR);
            }
            else
            {
                // Same adapter creation as in AddComponent<T>(), including the early Awake and
                // OnEnable calls on active objects.
                ILTypeInstance ilInstance = new ILTypeInstance(t as ILType, false);
                Adapter monoClass = instance_of_this_method.AddComponent<Adapter>();
                monoClass.ILInstance = ilInstance;
                monoClass.AppDomain = __domain;
                monoClass.m_className = ilInstance.Type.FullName;
                ilInstance.CLRInstance = monoClass;

                res = monoClass.ILInstance;

                if (instance_of_this_method.activeInHierarchy)
                {
                    //calls awake before addComponet return
                    monoClass.Awake();
                    monoClass.OnEnable();
                }
            }

            return ILIntepreter.PushObject(__ret, __mStack, res);
        }

        return __esp;
    }

    /// <summary>
    /// Handles GetComponent&lt;T&gt;(): same stack layout as AddComponent&lt;T&gt;(). The result,
    /// which may be null, is pushed into the GameObject's slot.
    /// </summary>
    static unsafe StackObject* GetComponent(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
    {
        AppDomain __domain = __intp.AppDomain;
        StackObject* ptr_of_this_method;

        ptr_of_this_method = __esp - 1;
        UnityEngine.GameObject instance_of_this_method = StackObject.ToObject(ptr_of_this_method, __domain, __mStack) as UnityEngine.GameObject;
        if (instance_of_this_method == null)
        {
            throw new System.NullReferenceException();
        }

        __intp.Free(ptr_of_this_method);

        IType[] genericArguments = __method.GenericArguments;
        if (genericArguments != null && genericArguments.Length == 1)
        {
            IType t = genericArguments[0];
            object res = null;
            if (t is CLRType)
            {
                res = instance_of_this_method.GetComponent(t.TypeForCLR);
            }
            else
            {
                // Script components are found by scanning every Adapter on this GameObject and
                // taking the first whose ILInstance type equals T exactly, so subclasses of T do
                // not match here, unlike in the InChildren and InParent handlers. Example: with
                // Adapters for script types A and B attached, GetComponent<B>() skips A and
                // returns B's instance; with neither attached, null is pushed.
                var arr = instance_of_this_method.GetComponents<Adapter>();
                foreach (var i in arr)
                {
                    if (i.ILInstance != null && i.ILInstance.Type == t)
                    {
                        res = i.ILInstance;
                        break;
                    }
                }
            }

            return ILIntepreter.PushObject(ptr_of_this_method, __mStack, res);
        }

        return __esp;
    }

    /// <summary>
    /// Handles GetComponent(Type): reads the GameObject and the Type like AddComponentType and
    /// resolves the type the same way, then searches exactly as GetComponent&lt;T&gt;() does.
    /// </summary>
    static unsafe StackObject* GetComponentType(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
    {
        AppDomain __domain = __intp.AppDomain;
        StackObject* ptr_of_this_method;
        StackObject* __ret = __esp - 2;

        ptr_of_this_method = __esp - 2;
        UnityEngine.GameObject instance_of_this_method = StackObject.ToObject(ptr_of_this_method, __domain, __mStack) as UnityEngine.GameObject;
        if (instance_of_this_method == null)
        {
            throw new System.NullReferenceException();
        }

        __intp.Free(ptr_of_this_method);

        ptr_of_this_method = __esp - 1;
        object instance_of_System_Type = StackObject.ToObject(ptr_of_this_method, __domain, __mStack);
        int systemTypeHashCode = instance_of_System_Type.GetHashCode();
        __intp.Free(ptr_of_this_method);

        IType t = __domain.GetType(systemTypeHashCode);

        if (t != null)
        {
            object res = null;
            if (t is CLRType)
            {
                res = instance_of_this_method.GetComponent(t.TypeForCLR);
            }
            else
            {
                var arr = instance_of_this_method.GetComponents<Adapter>();
                foreach (var i in arr)
                {
                    if (i.ILInstance != null && i.ILInstance.Type == t)
                    {
                        res = i.ILInstance;
                        break;
                    }
                }
            }

            return ILIntepreter.PushObject(__ret, __mStack, res);
        }

        return __esp;
    }

    /// <summary>
    /// Handles GetComponentInChildren&lt;T&gt;(). The GameObject is converted with CheckCLRTypes
    /// and a cast instead of the explicit null test used in the handlers above.
    /// </summary>
    static unsafe StackObject* GetComponentInChildren(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
    {
        AppDomain __domain = __intp.AppDomain;
        StackObject* ptr_of_this_method;
        // __ret and the GameObject share the slot at __esp - 1, so the result overwrites the freed
        // argument.
        StackObject* __ret = ILIntepreter.Minus(__esp, 1);

        ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
        UnityEngine.GameObject instance_of_this_method = (UnityEngine.GameObject)typeof(UnityEngine.GameObject).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));

        __intp.Free(ptr_of_this_method);

        IType[] genericArguments = __method.GenericArguments;
        if (genericArguments != null && genericArguments.Length == 1)
        {
            IType t = genericArguments[0];

            if (t is CLRType)
            {
                var res = instance_of_this_method.GetComponentInChildren(t.TypeForCLR);
                return ILIntepreter.PushObject(__ret, __mStack, res);
            }
            else
            {
                object res = null;
                Type type = t.ReflectionType;
                // Unity's GetComponentsInChildren<Adapter>() covers this object and its active
                // descendants. The first Adapter whose script type is T, or is assignable to T,
                // wins, so T can also be a base class or interface of the script type. Example: if
                // script class C derives from B, GetComponentInChildren<B>() can return a C
                // instance.
                var arr = instance_of_this_method.GetComponentsInChildren<Adapter>();
                foreach (var i in arr)
                {
                    // Adapters whose ILInstance has not been set are skipped.
                    if (i.ILInstance != null)
                    {
                        Type instanceType = i.ILInstance.Type.ReflectionType;

                        bool isRightTypeObject = type.IsAssignableFrom(instanceType);
                        if (i.ILInstance.Type == t || isRightTypeObject)
                        {
                            res = i.ILInstance;
                            break;
                        }
                    }
                }

                return ILIntepreter.PushObject(__ret, __mStack, res);
            }
        }
        return __esp;
    }

    /// <summary>
    /// Handles GetComponentInChildren&lt;T&gt;(bool): the GameObject is at __esp - 2 and the
    /// Boolean at __esp - 1, and the result goes into the lower slot.
    /// </summary>
    static unsafe StackObject* GetComponentInChildren_NoActive(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
    {
        AppDomain __domain = __intp.AppDomain;
        StackObject* ptr_of_this_method;
        StackObject* __ret = ILIntepreter.Minus(__esp, 2);

        ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
        UnityEngine.GameObject instance_of_this_method = (UnityEngine.GameObject)typeof(UnityEngine.GameObject).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));

        __intp.Free(ptr_of_this_method);

        ptr_of_this_method = __esp - 1;
        // The Boolean is read from the slot's integer Value, and only 1 counts as true.
        bool arg_1 = ptr_of_this_method->Value == 1;
        __intp.Free(ptr_of_this_method);

        IType[] genericArguments = __method.GenericArguments;
        if (genericArguments != null && genericArguments.Length == 1)
        {
            IType t = genericArguments[0];

            if (t is CLRType)
            {
                // The flag is passed to Unity as includeInactive, both for host types and for the
                // Adapter scan below.
                var res = instance_of_this_method.GetComponentInChildren(t.TypeForCLR, arg_1);
                return ILIntepreter.PushObject(__ret, __mStack, res);
            }
            else
            {
                object res = null;
                Type type = t.ReflectionType;
                var arr = instance_of_this_method.GetComponentsInChildren<Adapter>(arg_1);
                foreach (var i in arr)
                {
                    if (i.ILInstance != null)
                    {
                        Type instanceType = i.ILInstance.Type.ReflectionType;
                        bool isRightTypeObject = type.IsAssignableFrom(instanceType);

                        if (i.ILInstance.Type == t || isRightTypeObject)
                        {
                            res = i.ILInstance;
                            break;
                        }
                    }
                }

                return ILIntepreter.PushObject(__ret, __mStack, res);
            }
        }
        return __esp;
    }

    /// <summary>
    /// Handles GetComponentsInChildren&lt;T&gt;() and returns every match rather than only the
    /// first.
    /// </summary>
    static unsafe StackObject* GetComponentsInChildren(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
    {
        AppDomain __domain = __intp.AppDomain;
        StackObject* ptr_of_this_method;
        StackObject* __ret = ILIntepreter.Minus(__esp, 1);

        ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
        UnityEngine.GameObject instance_of_this_method = (UnityEngine.GameObject)typeof(UnityEngine.GameObject).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));

        __intp.Free(ptr_of_this_method);

        IType[] genericArguments = __method.GenericArguments;
        if (genericArguments != null && genericArguments.Length == 1)
        {
            IType t = genericArguments[0];

            if (t is CLRType)
            {
                // For host types the non-generic Unity call is used, so the pushed result is a
                // Component array.
                var res = instance_of_this_method.GetComponentsInChildren(t.TypeForCLR);
                return ILIntepreter.PushObject(__ret, __mStack, res);
            }
            else
            {
                Type type = t.ReflectionType;
                // Matches are collected in the order Unity returns the Adapters, using the same
                // exact-or-assignable test as GetComponentInChildren.
                List<object> res = new List<object>();
                var arr = instance_of_this_method.GetComponentsInChildren<Adapter>();

                foreach (var i in arr)
                {
                    if (i.ILInstance == null)
                        continue;
                    Type instanceType = i.ILInstance.Type.ReflectionType;
                    bool isRightTypeObject = type.IsAssignableFrom(instanceType);

                    if (i.ILInstance.Type == t || isRightTypeObject)
                    {
                        res.Add(i.ILInstance);
                    }
                }
                // When nothing matches, null is pushed rather than an empty array. Otherwise an
                // object[] of the matching ILInstances is pushed.
                if (res.Count > 0)
                {
                    return ILIntepreter.PushObject(__ret, __mStack, res.ToArray());
                }
                else
                {
                    return ILIntepreter.PushObject(__ret, __mStack, null);
                }
            }
        }
        return __esp;
    }

    /// <summary>
    /// Handles GetComponentInParent&lt;T&gt;(): GetComponentsInParent&lt;Adapter&gt;() covers this
    /// object and its ancestors. The first Adapter that passes the exact-or-assignable test
    /// supplies the result; if none does, the result is null.
    /// </summary>
    static unsafe StackObject* GetComponentInParent(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
    {
        AppDomain __domain = __intp.AppDomain;
        StackObject* ptr_of_this_method;
        StackObject* __ret = ILIntepreter.Minus(__esp, 1);

        ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
        UnityEngine.GameObject instance_of_this_method = (UnityEngine.GameObject)typeof(UnityEngine.GameObject).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));

        __intp.Free(ptr_of_this_method);

        IType[] genericArguments = __method.GenericArguments;
        if (genericArguments != null && genericArguments.Length == 1)
        {
            IType t = genericArguments[0];

            if (t is CLRType)
            {
                var res = instance_of_this_method.GetComponentInParent(t.TypeForCLR);
                return ILIntepreter.PushObject(__ret, __mStack, res);
            }
            else
            {
                object res = null;
                Type type = t.ReflectionType;
                var arr = instance_of_this_method.GetComponentsInParent<Adapter>();
                foreach (var i in arr)
                {
                    if (i.ILInstance != null)
                    {
                        Type instanceType = i.ILInstance.Type.ReflectionType;
                        bool isRightTypeObject = type.IsAssignableFrom(instanceType);

                        if (i.ILInstance.Type == t || isRightTypeObject)
                        {
                            res = i.ILInstance;
                            break;
                        }
                    }
                }
                return ILIntepreter.PushObject(__ret, __mStack, res);
            }
        }
        return __esp;
    }
}
