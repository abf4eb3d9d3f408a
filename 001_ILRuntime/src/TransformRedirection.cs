using System;
using UnityEngine;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.Runtime.Stack;
using ILRuntime.CLR.Utils;
using System.Collections.Generic;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;
using Adapter = ILRuntimeCrossScript.MonoBehaviourAdapter.Adapter;

/// <summary>
/// The Transform counterpart of GameObjectRedirection: routes the script runtime's calls to the
/// component lookups on a Transform (GetComponent*, which Transform has from Component) through
/// handlers that also find script-defined components, held on the object by Adapter components.
/// Script types match as in GameObjectRedirection: GetComponent by exact type, the InChildren and
/// InParent lookups also by assignable type.
/// </summary>
public class TransformRedirection
{
    /// <summary>
    /// Must run on the domain before scripts call these methods. Overloads are picked as in
    /// GameObjectRedirection.Init: by name, generic arity and parameter count and type name.
    /// </summary>
    public static unsafe void Init(AppDomain appDomain)
    {
        foreach (System.Reflection.MethodInfo method in typeof(UnityEngine.Transform).GetMethods())
        {
            System.Reflection.ParameterInfo[] param = method.GetParameters();
            bool generic = method.GetGenericArguments().Length == 1;

            if (method.Name == "GetComponent" && generic && param.Length == 0)
            {
                appDomain.RegisterCLRMethodRedirection(method, GetComponent);
            }

            if (method.Name == "GetComponent" && !generic && param.Length == 1 && param[0].ParameterType.Name == "Type")
            {
                appDomain.RegisterCLRMethodRedirection(method, GetComponentType);
            }

            if (method.Name == "GetComponentInChildren" && generic)
            {
                if (param.Length == 0)
                {
                    appDomain.RegisterCLRMethodRedirection(method, GetComponentInChildren);
                }
                else if (param.Length == 1 && param[0].ParameterType.Name == "Boolean")
                {
                    appDomain.RegisterCLRMethodRedirection(method, GetComponentInChildren_NoActive);
                }
            }

            if (method.Name == "GetComponentsInChildren" && generic && param.Length == 0)
            {
                appDomain.RegisterCLRMethodRedirection(method, GetComponentsInChildren);
            }

            if (method.Name == "GetComponentInParent" && generic && param.Length == 0)
            {
                appDomain.RegisterCLRMethodRedirection(method, GetComponentInParent);
            }
        }
    }

    /// <summary>The receiver at ptr, freed; a null one throws as a call on null would.</summary>
    static unsafe UnityEngine.Transform Receiver(ILIntepreter __intp, StackObject* ptr, IList<object> __mStack)
    {
        UnityEngine.Transform instance_of_this_method = (UnityEngine.Transform)typeof(UnityEngine.Transform).CheckCLRTypes(StackObject.ToObject(ptr, __intp.AppDomain, __mStack));
        if (instance_of_this_method == null)
        {
            throw new System.NullReferenceException();
        }
        __intp.Free(ptr);
        return instance_of_this_method;
    }

    /// <summary>Whether the Adapter holds a script object of type t (exactly, or assignable when not exact).</summary>
    static bool Matches(Adapter i, IType t, bool exact)
    {
        if (i.ILInstance == null)
            return false;
        if (i.ILInstance.Type == t)
            return true;
        return !exact && t.ReflectionType.IsAssignableFrom(i.ILInstance.Type.ReflectionType);
    }

    static object First(Adapter[] arr, IType t, bool exact)
    {
        foreach (var i in arr)
        {
            if (Matches(i, t, exact))
            {
                return i.ILInstance;
            }
        }
        return null;
    }

    /// <summary>Handles GetComponent&lt;T&gt;(): the receiver is the only argument, its slot takes the result.</summary>
    static unsafe StackObject* GetComponent(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
    {
        StackObject* __ret = ILIntepreter.Minus(__esp, 1);
        UnityEngine.Transform instance_of_this_method = Receiver(__intp, __ret, __mStack);

        IType[] genericArguments = __method.GenericArguments;
        if (genericArguments != null && genericArguments.Length == 1)
        {
            IType t = genericArguments[0];
            object res = t is CLRType ? instance_of_this_method.GetComponent(t.TypeForCLR) : First(instance_of_this_method.GetComponents<Adapter>(), t, true);
            return ILIntepreter.PushObject(__ret, __mStack, res);
        }
        return __esp;
    }

    /// <summary>Handles GetComponent(Type): the receiver at __esp - 2, the Type at __esp - 1.</summary>
    static unsafe StackObject* GetComponentType(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
    {
        AppDomain __domain = __intp.AppDomain;
        StackObject* __ret = ILIntepreter.Minus(__esp, 2);
        UnityEngine.Transform instance_of_this_method = Receiver(__intp, __ret, __mStack);

        StackObject* ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
        object instance_of_System_Type = StackObject.ToObject(ptr_of_this_method, __domain, __mStack);
        int systemTypeHashCode = instance_of_System_Type.GetHashCode();
        __intp.Free(ptr_of_this_method);

        IType t = __domain.GetType(systemTypeHashCode);
        if (t != null)
        {
            object res = t is CLRType ? instance_of_this_method.GetComponent(t.TypeForCLR) : First(instance_of_this_method.GetComponents<Adapter>(), t, true);
            return ILIntepreter.PushObject(__ret, __mStack, res);
        }
        return __esp;
    }

    /// <summary>Handles GetComponentInChildren&lt;T&gt;(): the object and its active children.</summary>
    static unsafe StackObject* GetComponentInChildren(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
    {
        StackObject* __ret = ILIntepreter.Minus(__esp, 1);
        UnityEngine.Transform instance_of_this_method = Receiver(__intp, __ret, __mStack);

        IType[] genericArguments = __method.GenericArguments;
        if (genericArguments != null && genericArguments.Length == 1)
        {
            IType t = genericArguments[0];
            object res = t is CLRType ? instance_of_this_method.GetComponentInChildren(t.TypeForCLR) : First(instance_of_this_method.GetComponentsInChildren<Adapter>(), t, false);
            return ILIntepreter.PushObject(__ret, __mStack, res);
        }
        return __esp;
    }

    /// <summary>Handles GetComponentInChildren&lt;T&gt;(bool includeInactive): the receiver at __esp - 2.</summary>
    static unsafe StackObject* GetComponentInChildren_NoActive(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
    {
        StackObject* __ret = ILIntepreter.Minus(__esp, 2);
        UnityEngine.Transform instance_of_this_method = Receiver(__intp, __ret, __mStack);

        StackObject* ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
        bool arg_1 = ptr_of_this_method->Value == 1;
        __intp.Free(ptr_of_this_method);

        IType[] genericArguments = __method.GenericArguments;
        if (genericArguments != null && genericArguments.Length == 1)
        {
            IType t = genericArguments[0];
            object res = t is CLRType ? instance_of_this_method.GetComponentInChildren(t.TypeForCLR, arg_1) : First(instance_of_this_method.GetComponentsInChildren<Adapter>(arg_1), t, false);
            return ILIntepreter.PushObject(__ret, __mStack, res);
        }
        return __esp;
    }

    /// <summary>
    /// Handles GetComponentsInChildren&lt;T&gt;(): for a script type every match as an object[],
    /// null when none matches (as GameObjectRedirection does).
    /// </summary>
    static unsafe StackObject* GetComponentsInChildren(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
    {
        StackObject* __ret = ILIntepreter.Minus(__esp, 1);
        UnityEngine.Transform instance_of_this_method = Receiver(__intp, __ret, __mStack);

        IType[] genericArguments = __method.GenericArguments;
        if (genericArguments != null && genericArguments.Length == 1)
        {
            IType t = genericArguments[0];
            if (t is CLRType)
            {
                return ILIntepreter.PushObject(__ret, __mStack, instance_of_this_method.GetComponentsInChildren(t.TypeForCLR));
            }
            List<object> res = new List<object>();
            foreach (var i in instance_of_this_method.GetComponentsInChildren<Adapter>())
            {
                if (Matches(i, t, false))
                {
                    res.Add(i.ILInstance);
                }
            }
            return ILIntepreter.PushObject(__ret, __mStack, res.Count > 0 ? res.ToArray() : null);
        }
        return __esp;
    }

    /// <summary>Handles GetComponentInParent&lt;T&gt;(): the object and its active ancestors.</summary>
    static unsafe StackObject* GetComponentInParent(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
    {
        StackObject* __ret = ILIntepreter.Minus(__esp, 1);
        UnityEngine.Transform instance_of_this_method = Receiver(__intp, __ret, __mStack);

        IType[] genericArguments = __method.GenericArguments;
        if (genericArguments != null && genericArguments.Length == 1)
        {
            IType t = genericArguments[0];
            object res = t is CLRType ? instance_of_this_method.GetComponentInParent(t.TypeForCLR) : First(instance_of_this_method.GetComponentsInParent<Adapter>(), t, false);
            return ILIntepreter.PushObject(__ret, __mStack, res);
        }
        return __esp;
    }
}
