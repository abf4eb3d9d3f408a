/*
 * Registers a redirection so that interpreted code calling GetEnumerator on a dictionary from int
 * to lists of SceneElement.UseableObjData runs a native handler. Register finds the public
 * parameterless GetEnumerator by reflection and gives it to the AppDomain. GetEnumerator_0 reads
 * the dictionary from the interpreter stack, calls it and pushes the returned enumerator in the
 * receiver's place.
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
    using UseableObjDataMap = System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<SceneElement.UseableObjData>>;

    internal class System_Collections_Generic_Dictionary_2_Int32_List_1_UseableObjData_Binding
    {
        public static unsafe void Register(AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            System.Type type = typeof(UseableObjDataMap);

            System.Type[] args = new System.Type[0];
            MethodBase method = type.GetMethod("GetEnumerator", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, new CLRRedirectionDelegate(GetEnumerator_0));
        }

        private static unsafe StackObject* GetEnumerator_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain __domain = __intp.AppDomain;
            // The receiver is the only argument, so the result goes into its slot, one below the
            // top.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            StackObject* ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            UseableObjDataMap instance_of_this_method = (UseableObjDataMap)CLRUtils.CheckCLRTypes(typeof(UseableObjDataMap), StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLRTypeFlags.Default);
            // The receiver's slot is freed before the result is pushed into that same slot.
            __intp.Free(ptr_of_this_method);

            UseableObjDataMap.Enumerator result_of_this_method = instance_of_this_method.GetEnumerator();
            // The enumerator is a struct, so the cast to object boxes a copy, and that boxed copy
            // is what interpreted code holds afterwards.
            return ILIntepreter.PushObject(__ret, __mStack, (object)result_of_this_method, false);
        }
    }
}
