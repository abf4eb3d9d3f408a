/*
 * Redirects the parameterless constructor, ContainsKey, the indexer getter and Add of a dictionary
 * from int to lists of UnityEngine.Vector3, so that interpreted code calls them natively. Each
 * handler reads its arguments from the top of the interpreter stack downward, last argument first,
 * with the dictionary deepest. It frees object slots once their values are taken, calls the
 * dictionary and writes any result into the slot the receiver occupied. Register has to run before
 * interpreted code makes these calls for the redirections to apply.
 */
namespace ILRuntime.Runtime.Generated
{
    using System.Collections.Generic;
    using System.Reflection;
    using ILRuntime.CLR.Method;
    using ILRuntime.Runtime.Enviorment;
    using ILRuntime.Runtime.Intepreter;
    using ILRuntime.Runtime.Stack;
    using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;
    using CLRUtils = ILRuntime.CLR.Utils.Extensions;
    using CLRTypeFlags = ILRuntime.CLR.Utils.Extensions.TypeFlags;
    using PointList = System.Collections.Generic.List<UnityEngine.Vector3>;
    using PointListMap = System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<UnityEngine.Vector3>>;

    internal class System_Collections_Generic_Dictionary_2_Int32_List_1_Vector3_Binding
    {
        public static unsafe void Register(AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            System.Type type = typeof(PointListMap);

            System.Type[] args = new System.Type[] { typeof(int) };
            MethodBase method = type.GetMethod("ContainsKey", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, new CLRRedirectionDelegate(ContainsKey_0));

            args = new System.Type[] { typeof(int) };
            method = type.GetMethod("get_Item", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, new CLRRedirectionDelegate(get_Item_1));

            args = new System.Type[] { typeof(int), typeof(PointList) };
            method = type.GetMethod("Add", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, new CLRRedirectionDelegate(Add_2));

            args = new System.Type[0];
            // The constructor is found with GetConstructor and redirected the same way as the
            // methods.
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, new CLRRedirectionDelegate(Ctor_0));
        }

        private static unsafe StackObject* ContainsKey_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain __domain = __intp.AppDomain;
            // Two entries, the dictionary and the key, are consumed, so the bool lands two slots
            // below the top.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            StackObject* ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // An int argument sits directly in the slot's Value, so it needs no object lookup and
            // no Free.
            int key = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            PointListMap instance_of_this_method = (PointListMap)CLRUtils.CheckCLRTypes(typeof(PointListMap), StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLRTypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            bool result_of_this_method = instance_of_this_method.ContainsKey(key);

            __ret->ObjectType = ObjectTypes.Integer;
            // For example, a key that is present gives Value 1 at the dictionary's old slot, and
            // the returned top is the slot just above it.
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        private static unsafe StackObject* get_Item_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            StackObject* ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            int key = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            PointListMap instance_of_this_method = (PointListMap)CLRUtils.CheckCLRTypes(typeof(PointListMap), StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLRTypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            // Dictionary's indexer throws KeyNotFoundException for a missing key, so interpreted
            // code can test with ContainsKey_0 first. A stored null list is pushed as is.
            PointList result_of_this_method = instance_of_this_method[key];
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method, false);
        }

        private static unsafe StackObject* Add_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain __domain = __intp.AppDomain;
            // Add consumes three slots (dictionary, key and list) and returns nothing, so the
            // handler returns __ret, the dictionary's old slot, as the new top.
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            // The list comes off first because it was pushed last.
            StackObject* ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            PointList value = (PointList)CLRUtils.CheckCLRTypes(typeof(PointList), StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLRTypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            int key = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            PointListMap instance_of_this_method = (PointListMap)CLRUtils.CheckCLRTypes(typeof(PointListMap), StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLRTypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            // Dictionary.Add throws ArgumentException when the key is already present.
            instance_of_this_method.Add(key, value);
            return __ret;
        }

        private static unsafe StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            // With no arguments and no receiver, the new dictionary is pushed at the current top.
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);

            PointListMap result_of_this_method = new PointListMap();
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method, false);
        }
    }
}
