/*
 * Connects interpreted script code to the compiled AnimationClipBank and AnimationPlayer classes,
 * so that script calls into them run as direct native calls and not through reflective invocation.
 * Each Register method looks up public methods by exact name and parameter types and maps each one
 * to a static handler with RegisterCLRMethodRedirection. Register has to run against the AppDomain
 * for these handlers to be used. Each handler reads its arguments from the interpreter stack slots
 * below __esp, last argument first and the target instance last, then converts and frees them,
 * makes the call, and writes any result into the lowest slot. Bool results are stored as the
 * integers 1 or 0, object and enum results go through PushObject, and void calls return the stack
 * pointer with no value.
 */
using ILRuntime.CLR.Utils;

namespace ILRuntime.Runtime.Generated
{
    /// <summary>
    /// Holds the redirection handlers for AnimationClipBank; it keeps no state, and each handler
    /// works only on the stack slots it is given.
    /// </summary>
    unsafe class PelroTo_AnimationClipBank_Binding
    {
        /// <summary>
        /// Binds AnimationClipBank.Get(string) and EnsureClip(Animation, string) to Get_0 and
        /// EnsureClip_1; the flags match public instance or static members declared on the type
        /// itself, so an inherited method of the same name would not be found.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            System.Reflection.BindingFlags flag = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.DeclaredOnly;
            System.Type[] args;
            System.Type type = typeof(PelroTo.AnimationClipBank);
            System.Reflection.MethodBase method;
            // The Type array picks the overload by exact parameter types; a method with the same
            // name but other parameters is not matched.
            args = new System.Type[]{typeof(System.String)};
            method = type.GetMethod("Get", flag, null, args, null);
            // From here on the interpreter calls Get_0 in place of the reflected Get and hands it
            // the evaluation stack directly.
            app.RegisterCLRMethodRedirection(method, Get_0);
            args = new System.Type[]{typeof(UnityEngine.Animation), typeof(System.String)};
            method = type.GetMethod("EnsureClip", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, EnsureClip_1);
        }


        /// <summary>
        /// Handles script calls to instance.Get(animName); the call occupies two slots, the
        /// instance at __esp-2 and the string at __esp-1.
        /// </summary>
        static ILRuntime.Runtime.Stack.StackObject* Get_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, System.Collections.Generic.IList<System.Object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // The return slot is the lowest slot the call consumes, here the instance's: one
            // argument plus this takes 2 slots, and the result replaces them.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);

            // The top slot holds the last pushed argument, so arguments are read from the top of
            // the stack downward.
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            // ToObject fetches the managed value the slot refers to in __mStack, and CheckCLRTypes
            // converts it to the declared CLR type before the cast.
            System.String animName = (System.String)typeof(System.String).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // Freeing releases the slot once its value is held in a local; the same read-then-free
            // pattern repeats for each argument below.
            __intp.Free(ptr_of_this_method);

            // The instance was pushed before its arguments, so it sits lowest, at __esp minus the
            // total slot count.
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            PelroTo.AnimationClipBank instance_of_this_method = (PelroTo.AnimationClipBank)typeof(PelroTo.AnimationClipBank).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // The call runs on the native object; if the resolved instance is null, the call
            // throws NullReferenceException.
            var result_of_this_method = instance_of_this_method.Get(animName);

            // PushObject writes the returned reference into __ret and returns the stack pointer
            // just past it, leaving one value for the caller.
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Handles instance.EnsureClip(anim, animName) across three slots: the instance at __esp-3,
        /// the Animation at __esp-2 and the name at __esp-1.
        /// </summary>
        static ILRuntime.Runtime.Stack.StackObject* EnsureClip_1(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, System.Collections.Generic.IList<System.Object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // Two arguments plus this give 3 slots, so the result lands in the instance's slot at
            // __esp-3.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 3);

            // animName is the second parameter, so it was pushed last and is read first.
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            System.String animName = (System.String)typeof(System.String).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            // The Animation argument is a Unity object reference, resolved through __mStack and
            // CheckCLRTypes the same way as the string.
            UnityEngine.Animation anim = (UnityEngine.Animation)typeof(UnityEngine.Animation).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 3);
            PelroTo.AnimationClipBank instance_of_this_method = (PelroTo.AnimationClipBank)typeof(PelroTo.AnimationClipBank).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // The arguments go back into declaration order here, anim first and then animName,
            // matching the (Animation, String) signature used in Register.
            var result_of_this_method = instance_of_this_method.EnsureClip(anim, animName);

            // Whatever EnsureClip returns is pushed as an object reference into the instance's
            // former slot.
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }



    }

    unsafe partial class PelroTo_AnimationPlayer_Binding
    {
        /// <summary>
        /// Binds the AnimationPlayer members to their handlers; each lookup pairs a name with an
        /// exact parameter list, and property accessors are looked up by their accessor method
        /// names, such as set_cullingType.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            System.Reflection.BindingFlags flag = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.DeclaredOnly;
            System.Type[] args;
            System.Type type = typeof(PelroTo.AnimationPlayer);
            System.Reflection.MethodBase method;
            args = new System.Type[]{typeof(System.String)};
            method = type.GetMethod("HasClip", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, HasClip_0);
            // HasClip and GetClipLength share the parameter list (string), so only the name tells
            // the two lookups apart.
            args = new System.Type[]{typeof(System.String)};
            method = type.GetMethod("GetClipLength", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetClipLength_1);
            // An empty Type array selects the parameterless overload.
            args = new System.Type[]{};
            method = type.GetMethod("Stop", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Stop_2);
            // Play is matched only with all seven parameters in this order: string, WrapMode,
            // float, float, bool, float, int.
            args = new System.Type[]{typeof(System.String), typeof(UnityEngine.WrapMode), typeof(System.Single), typeof(System.Single), typeof(System.Boolean), typeof(System.Single), typeof(System.Int32)};
            method = type.GetMethod("Play", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Play_3);
            args = new System.Type[]{typeof(System.String)};
            method = type.GetMethod("CheckAnimation", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, CheckAnimation_4);
            args = new System.Type[]{};
            method = type.GetMethod("IsPlaying", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, IsPlaying_5);
            args = new System.Type[]{};
            method = type.GetMethod("GetCurrentPlayingAnimationState", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetCurrentPlayingAnimationState_6);
            args = new System.Type[]{typeof(System.Int32)};
            method = type.GetMethod("ContainsTag", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ContainsTag_7);
            args = new System.Type[]{};
            method = type.GetMethod("Sample", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Sample_8);
            args = new System.Type[]{typeof(UnityEngine.AnimationCullingType)};
            // cullingType is a property, so its setter and getter are registered as separate
            // methods with their own handlers.
            method = type.GetMethod("set_cullingType", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, set_cullingType_9);
            args = new System.Type[]{typeof(System.Single)};
            method = type.GetMethod("SetCurrentSpeed", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetCurrentSpeed_10);
            args = new System.Type[]{typeof(System.String)};
            method = type.GetMethod("GetAnimationState", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetAnimationState_11);
            args = new System.Type[]{};
            method = type.GetMethod("get_cullingType", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_cullingType_12);
            args = new System.Type[]{};
            method = type.GetMethod("GetCurrentPlayingAnimation", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetCurrentPlayingAnimation_13);
            args = new System.Type[]{};
            method = type.GetMethod("get_baseSpeed", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_baseSpeed_14);
            args = new System.Type[]{typeof(System.Single)};
            method = type.GetMethod("SetSpeed", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetSpeed_15);

            // Supplies a factory so the interpreter can create an AnimationPlayer array of a
            // requested length s directly; for example, s = 4 gives new AnimationPlayer[4].
            app.RegisterCLRCreateArrayInstance(type, s => new PelroTo.AnimationPlayer[s]);


        }


        /// <summary>
        /// Handles instance.HasClip(name); with one argument, the instance sits at __esp-2 and the
        /// name at __esp-1.
        /// </summary>
        static ILRuntime.Runtime.Stack.StackObject* HasClip_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, System.Collections.Generic.IList<System.Object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            System.String name = (System.String)typeof(System.String).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            PelroTo.AnimationPlayer instance_of_this_method = (PelroTo.AnimationPlayer)typeof(PelroTo.AnimationPlayer).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.HasClip(name);

            // A bool result is not pushed as an object: the slot is marked Integer and holds 1 for
            // true and 0 for false.
            __ret->ObjectType = ILRuntime.Runtime.Stack.ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            // Returning one slot past __ret leaves exactly one value, the result, on the stack.
            return __ret + 1;
        }

        /// <summary>
        /// Handles the parameterless instance.Stop(); its only slot is the instance at __esp-1,
        /// which is also the return position.
        /// </summary>
        static ILRuntime.Runtime.Stack.StackObject* Stop_2(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, System.Collections.Generic.IList<System.Object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            PelroTo.AnimationPlayer instance_of_this_method = (PelroTo.AnimationPlayer)typeof(PelroTo.AnimationPlayer).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.Stop();

            // Stop returns nothing, so __ret itself is returned: the instance slot is consumed and
            // no value replaces it.
            return __ret;
        }

        /// <summary>
        /// Handles instance.CheckAnimation(name) with the same two-slot layout as HasClip and the
        /// same 1/0 encoding of its bool result.
        /// </summary>
        static ILRuntime.Runtime.Stack.StackObject* CheckAnimation_4(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, System.Collections.Generic.IList<System.Object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            System.String name = (System.String)typeof(System.String).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            PelroTo.AnimationPlayer instance_of_this_method = (PelroTo.AnimationPlayer)typeof(PelroTo.AnimationPlayer).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.CheckAnimation(name);

            __ret->ObjectType = ILRuntime.Runtime.Stack.ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// Handles instance.IsPlaying(); with no arguments, the single slot at __esp-1 is read as
        /// the instance and then reused for the 1/0 result.
        /// </summary>
        static ILRuntime.Runtime.Stack.StackObject* IsPlaying_5(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, System.Collections.Generic.IList<System.Object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            PelroTo.AnimationPlayer instance_of_this_method = (PelroTo.AnimationPlayer)typeof(PelroTo.AnimationPlayer).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.IsPlaying();

            __ret->ObjectType = ILRuntime.Runtime.Stack.ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// Handles instance.GetCurrentPlayingAnimationState(); PushObject replaces the instance
        /// slot at __esp-1 with the returned object.
        /// </summary>
        static ILRuntime.Runtime.Stack.StackObject* GetCurrentPlayingAnimationState_6(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, System.Collections.Generic.IList<System.Object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            PelroTo.AnimationPlayer instance_of_this_method = (PelroTo.AnimationPlayer)typeof(PelroTo.AnimationPlayer).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.GetCurrentPlayingAnimationState();

            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Handles instance.ContainsTag(tag), with the instance at __esp-2 and the int at __esp-1.
        /// </summary>
        static ILRuntime.Runtime.Stack.StackObject* ContainsTag_7(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, System.Collections.Generic.IList<System.Object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            // The int is stored inline in the slot's Value field, so it is read directly, not
            // resolved through __mStack, and this slot is not passed to Free.
            System.Int32 tag = ptr_of_this_method->Value;

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            PelroTo.AnimationPlayer instance_of_this_method = (PelroTo.AnimationPlayer)typeof(PelroTo.AnimationPlayer).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.ContainsTag(tag);

            __ret->ObjectType = ILRuntime.Runtime.Stack.ObjectTypes.Integer;
            // For example, if ContainsTag returns false, the slot at __esp-2 becomes Integer 0 and
            // a pointer to __esp-1 is returned.
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// Handles instance.Sample(), a void call with no arguments: one slot is consumed and
        /// nothing is left on the stack.
        /// </summary>
        static ILRuntime.Runtime.Stack.StackObject* Sample_8(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, System.Collections.Generic.IList<System.Object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            PelroTo.AnimationPlayer instance_of_this_method = (PelroTo.AnimationPlayer)typeof(PelroTo.AnimationPlayer).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.Sample();

            return __ret;
        }

        /// <summary>
        /// Handles assignment to instance.cullingType; the setter's value argument is at __esp-1
        /// and the instance at __esp-2.
        /// </summary>
        static ILRuntime.Runtime.Stack.StackObject* set_cullingType_9(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, System.Collections.Generic.IList<System.Object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            // The enum is fetched from __mStack like an object; the IsEnum and IsValueType flags
            // describe the target type to CheckCLRTypes, and the object it returns is unboxed to
            // AnimationCullingType.
            UnityEngine.AnimationCullingType value = (UnityEngine.AnimationCullingType)typeof(UnityEngine.AnimationCullingType).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            PelroTo.AnimationPlayer instance_of_this_method = (PelroTo.AnimationPlayer)typeof(PelroTo.AnimationPlayer).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // A property setter returns nothing, so __ret is returned with no value pushed.
            instance_of_this_method.cullingType = value;

            return __ret;
        }

        /// <summary>
        /// Handles instance.GetAnimationState(animName); the returned object overwrites the
        /// instance slot at __esp-2.
        /// </summary>
        static ILRuntime.Runtime.Stack.StackObject* GetAnimationState_11(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, System.Collections.Generic.IList<System.Object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            System.String animName = (System.String)typeof(System.String).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            PelroTo.AnimationPlayer instance_of_this_method = (PelroTo.AnimationPlayer)typeof(PelroTo.AnimationPlayer).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.GetAnimationState(animName);

            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Handles reads of instance.cullingType; the getter takes only the instance at __esp-1.
        /// </summary>
        static ILRuntime.Runtime.Stack.StackObject* get_cullingType_12(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, System.Collections.Generic.IList<System.Object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            PelroTo.AnimationPlayer instance_of_this_method = (PelroTo.AnimationPlayer)typeof(PelroTo.AnimationPlayer).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.cullingType;

            // The enum result is passed to PushObject as an object, not written as an Integer slot
            // the way bool results are.
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Handles instance.GetCurrentPlayingAnimation(), reading the instance from __esp-1 and
        /// pushing the returned object in its place.
        /// </summary>
        static ILRuntime.Runtime.Stack.StackObject* GetCurrentPlayingAnimation_13(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, System.Collections.Generic.IList<System.Object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            PelroTo.AnimationPlayer instance_of_this_method = (PelroTo.AnimationPlayer)typeof(PelroTo.AnimationPlayer).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.GetCurrentPlayingAnimation();

            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }



    }
}
