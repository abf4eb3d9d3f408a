/*
 * Lets interpreted script code call six static methods of PelnoTra.EquipTool, and read or replace
 * four of its static delegate fields, through fixed handlers instead of reflection at call time.
 * Register looks each member up by name and exact parameter types and hands the app domain a
 * handler for it. Each method handler takes its arguments off the interpreter's stack from last to
 * first, turns them into CLR values, calls the real method and pushes any result into the slot of
 * the first argument. The field handlers read or replace the static delegates, either as boxed
 * objects or straight from a stack slot.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    /// <summary>
    /// Binds the static members of PelnoTra.EquipTool so interpreted code calls them directly
    /// instead of going through reflection at each call.
    /// </summary>
    unsafe class PelnoTra_EquipTool_Binding
    {
        /// <summary>
        /// Each GetMethod call names the exact parameter types, so only the overload with that
        /// signature is redirected. If no member matches, method or field is null, and that null is
        /// passed straight on to the app domain.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly keeps inherited members out of the lookup. Instance and Static together
            // let one flag set serve every lookup, although every member bound here is static.
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(global::PelnoTra.EquipTool);
            // GetMethod matches parameter types by position, so each Type array must list them in
            // declared order.
            args = new Type[]{typeof(System.String)};
            method = type.GetMethod("MakeResourcePath", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, MakeResourcePath_0);
            args = new Type[]{typeof(System.Int32), typeof(Gender)};
            method = type.GetMethod("GetEquipModel", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetEquipModel_1);
            args = new Type[]{typeof(System.String)};
            method = type.GetMethod("MakeEquipVFXPath", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, MakeEquipVFXPath_2);
            // Usage is a type nested inside EquipTool, so it is named through EquipTool.
            args = new Type[]{typeof(PelroTo.EntitySkin), typeof(global::PelnoTra.EquipTool.Usage)};
            method = type.GetMethod("MakeSkinSuitForUsage", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, MakeSkinSuitForUsage_3);
            args = new Type[]{typeof(System.String), typeof(System.Boolean), typeof(PelroTo.ModelLODLevel), typeof(UserAssetUsageScopeMask)};
            method = type.GetMethod("LoadPlayerEquipModel", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, LoadPlayerEquipModel_4);
            args = new Type[]{typeof(Career), typeof(Gender), typeof(System.Boolean), typeof(PelroTo.ModelLODLevel), typeof(UserAssetUsageScopeMask)};
            method = type.GetMethod("EquipDefaultModel", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, EquipDefaultModel_5);

            // For each field, the getter and setter serve boxed access, while the field binding
            // pair lets the interpreter move the value to and from a stack slot directly.
            field = type.GetField("GetEquipDefaultPathFunc", flag);
            app.RegisterCLRFieldGetter(field, get_GetEquipDefaultPathFunc_0);
            app.RegisterCLRFieldSetter(field, set_GetEquipDefaultPathFunc_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_GetEquipDefaultPathFunc_0, AssignFromStack_GetEquipDefaultPathFunc_0);
            field = type.GetField("GetEquipModelFunc", flag);
            app.RegisterCLRFieldGetter(field, get_GetEquipModelFunc_1);
            app.RegisterCLRFieldSetter(field, set_GetEquipModelFunc_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_GetEquipModelFunc_1, AssignFromStack_GetEquipModelFunc_1);
            field = type.GetField("GetEquipDefaultModelIdFunc", flag);
            app.RegisterCLRFieldGetter(field, get_GetEquipDefaultModelIdFunc_2);
            app.RegisterCLRFieldSetter(field, set_GetEquipDefaultModelIdFunc_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_GetEquipDefaultModelIdFunc_2, AssignFromStack_GetEquipDefaultModelIdFunc_2);
            field = type.GetField("GetEquipDefaultWeaponIdFunc", flag);
            app.RegisterCLRFieldGetter(field, get_GetEquipDefaultWeaponIdFunc_3);
            app.RegisterCLRFieldSetter(field, set_GetEquipDefaultWeaponIdFunc_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_GetEquipDefaultWeaponIdFunc_3, AssignFromStack_GetEquipDefaultWeaponIdFunc_3);


        }


        /// <summary>
        /// With one argument, the string sits at __esp - 1, which is also __ret. The result
        /// therefore overwrites the argument's slot, and the stack ends one slot above __ret.
        /// </summary>
        static StackObject* MakeResourcePath_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // ToObject resolves the slot to an object through the managed object list __mStack,
            // and CheckCLRTypes adapts it to the named CLR type before the cast.
            System.String @body = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.Default);
            // The value has already been copied into a local, so the slot is cleared here before
            // the call, leaving it free to take the result.
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = global::PelnoTra.EquipTool.MakeResourcePath(@body);

            // PushObject writes the returned string at __ret and returns the new stack top just
            // above it.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// The caller pushed model and then gender, so gender is at __esp - 1 and model at __esp -
        /// 2. __ret equals __esp - 2, so the returned string replaces model.
        /// </summary>
        static StackObject* GetEquipModel_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Enum arguments arrive as slot values and are converted with the enum and value-type
            // flags before the cast.
            Gender @gender = (Gender)typeof(Gender).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.IsEnum | CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // An int is stored inline in the slot's Value field, so it is read directly and this
            // slot is not freed.
            System.Int32 @model = ptr_of_this_method->Value;

            // The arguments were read in reverse, but they are passed in declared order, model
            // first.
            var result_of_this_method = global::PelnoTra.EquipTool.GetEquipModel(@model, @gender);

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Same shape as MakeResourcePath_0: one string argument in, one string result written over
        /// it.
        /// </summary>
        static StackObject* MakeEquipVFXPath_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.String @res = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = global::PelnoTra.EquipTool.MakeEquipVFXPath(@res);

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Two arguments: use is at __esp - 1 and skin at __esp - 2, which is also __ret.
        /// </summary>
        static StackObject* MakeSkinSuitForUsage_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelnoTra.EquipTool.Usage @use = (global::PelnoTra.EquipTool.Usage)typeof(global::PelnoTra.EquipTool.Usage).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.IsEnum | CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            PelroTo.EntitySkin @skin = (PelroTo.EntitySkin)typeof(PelroTo.EntitySkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            global::PelnoTra.EquipTool.MakeSkinSuitForUsage(@skin, @use);

            // The method returns nothing, so nothing is pushed. Returning __ret, the first
            // argument's slot, drops both arguments and leaves the stack where it was before they
            // were pushed.
            return __ret;
        }

        /// <summary>
        /// Four arguments, taken last to first: the mask at __esp - 1, the LOD level at __esp - 2,
        /// the bool at __esp - 3 and the path at __esp - 4. The path slot is also __ret.
        /// </summary>
        static StackObject* LoadPlayerEquipModel_4(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 4);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            UserAssetUsageScopeMask @usageScopeMask = (UserAssetUsageScopeMask)typeof(UserAssetUsageScopeMask).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.IsEnum | CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            PelroTo.ModelLODLevel @levelDetail = (PelroTo.ModelLODLevel)typeof(PelroTo.ModelLODLevel).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.IsEnum | CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            // A bool is held inline as an int. Only 1 reads as true, so 0 or any other value gives
            // false, and no Free is needed.
            System.Boolean @isSelf = ptr_of_this_method->Value == 1;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            System.String @path = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            // The returned object is pushed at __ret, where the path argument was.
            var result_of_this_method = global::PelnoTra.EquipTool.LoadPlayerEquipModel(@path, @isSelf, @levelDetail, @usageScopeMask);

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Five arguments, taken last to first: the mask at __esp - 1, the LOD level at __esp - 2,
        /// the bool at __esp - 3, gender at __esp - 4 and career at __esp - 5. The career slot is
        /// also __ret.
        /// </summary>
        static StackObject* EquipDefaultModel_5(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 5);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            UserAssetUsageScopeMask @usageScopeMask = (UserAssetUsageScopeMask)typeof(UserAssetUsageScopeMask).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.IsEnum | CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            PelroTo.ModelLODLevel @levelDetail = (PelroTo.ModelLODLevel)typeof(PelroTo.ModelLODLevel).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.IsEnum | CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            // Read inline like the other bools: only a stored 1 counts as true.
            System.Boolean @isLoadMainRole = ptr_of_this_method->Value == 1;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            Gender @gender = (Gender)typeof(Gender).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.IsEnum | CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 5);
            Career @career = (Career)typeof(Career).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.IsEnum | CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            // The values go back into declared order, career first, and the result replaces the
            // career slot.
            var result_of_this_method = global::PelnoTra.EquipTool.EquipDefaultModel(@career, @gender, @isLoadMainRole, @levelDetail, @usageScopeMask);

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }


        /// <summary>
        /// The field is static, so o is ignored. This returns whatever delegate is currently
        /// stored, including null.
        /// </summary>
        static object get_GetEquipDefaultPathFunc_0(ref object o)
        {
            return global::PelnoTra.EquipTool.GetEquipDefaultPathFunc;
        }

        /// <summary>
        /// Pushes the current delegate at __ret and returns the slot above it.
        /// </summary>
        static StackObject* CopyToStack_GetEquipDefaultPathFunc_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.EquipTool.GetEquipDefaultPathFunc;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// This is a plain cast with no CheckCLRTypes step. A value of another type throws
        /// InvalidCastException, while null clears the field.
        /// </summary>
        static void set_GetEquipDefaultPathFunc_0(ref object o, object v)
        {
            global::PelnoTra.EquipTool.GetEquipDefaultPathFunc = (System.Func<Career, Gender, PelnoTra.RoleSkin.EquipType, System.String>)v;
        }

        /// <summary>
        /// Reads the object in the given slot, adapts it with the delegate flag, casts it to the
        /// Func type and stores it in the static field. The slot is not freed here.
        /// </summary>
        static StackObject* AssignFromStack_GetEquipDefaultPathFunc_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.Func<Career, Gender, PelnoTra.RoleSkin.EquipType, System.String> @GetEquipDefaultPathFunc = (System.Func<Career, Gender, PelnoTra.RoleSkin.EquipType, System.String>)typeof(System.Func<Career, Gender, PelnoTra.RoleSkin.EquipType, System.String>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.IsDelegate);
            global::PelnoTra.EquipTool.GetEquipDefaultPathFunc = @GetEquipDefaultPathFunc;
            // Returns the same pointer, so assigning the field does not move the stack.
            return ptr_of_this_method;
        }

        /// <summary>
        /// Same four handler shapes as GetEquipDefaultPathFunc, for a Func from Int32 and Gender to
        /// String.
        /// </summary>
        static object get_GetEquipModelFunc_1(ref object o)
        {
            return global::PelnoTra.EquipTool.GetEquipModelFunc;
        }

        static StackObject* CopyToStack_GetEquipModelFunc_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.EquipTool.GetEquipModelFunc;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_GetEquipModelFunc_1(ref object o, object v)
        {
            // The cast must match Func<Int32, Gender, String> exactly. A delegate with the same
            // parameters but another declared type still throws.
            global::PelnoTra.EquipTool.GetEquipModelFunc = (System.Func<System.Int32, Gender, System.String>)v;
        }

        static StackObject* AssignFromStack_GetEquipModelFunc_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.Func<System.Int32, Gender, System.String> @GetEquipModelFunc = (System.Func<System.Int32, Gender, System.String>)typeof(System.Func<System.Int32, Gender, System.String>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.IsDelegate);
            global::PelnoTra.EquipTool.GetEquipModelFunc = @GetEquipModelFunc;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Same handler shapes again, for a Func from Career to Int32.
        /// </summary>
        static object get_GetEquipDefaultModelIdFunc_2(ref object o)
        {
            return global::PelnoTra.EquipTool.GetEquipDefaultModelIdFunc;
        }

        static StackObject* CopyToStack_GetEquipDefaultModelIdFunc_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.EquipTool.GetEquipDefaultModelIdFunc;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_GetEquipDefaultModelIdFunc_2(ref object o, object v)
        {
            // GetEquipDefaultWeaponIdFunc below has the same Func<Career, Int32> type, so one
            // delegate can be stored in both fields.
            global::PelnoTra.EquipTool.GetEquipDefaultModelIdFunc = (System.Func<Career, System.Int32>)v;
        }

        static StackObject* AssignFromStack_GetEquipDefaultModelIdFunc_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Takes the delegate from the slot through CheckCLRTypes with the delegate flag, as
            // the other AssignFromStack handlers do.
            System.Func<Career, System.Int32> @GetEquipDefaultModelIdFunc = (System.Func<Career, System.Int32>)typeof(System.Func<Career, System.Int32>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.IsDelegate);
            global::PelnoTra.EquipTool.GetEquipDefaultModelIdFunc = @GetEquipDefaultModelIdFunc;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Last field, same pattern: boxed getter, stack copy, plain cast setter and stack
        /// assignment.
        /// </summary>
        static object get_GetEquipDefaultWeaponIdFunc_3(ref object o)
        {
            return global::PelnoTra.EquipTool.GetEquipDefaultWeaponIdFunc;
        }

        static StackObject* CopyToStack_GetEquipDefaultWeaponIdFunc_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelnoTra.EquipTool.GetEquipDefaultWeaponIdFunc;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_GetEquipDefaultWeaponIdFunc_3(ref object o, object v)
        {
            global::PelnoTra.EquipTool.GetEquipDefaultWeaponIdFunc = (System.Func<Career, System.Int32>)v;
        }

        static StackObject* AssignFromStack_GetEquipDefaultWeaponIdFunc_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.Func<Career, System.Int32> @GetEquipDefaultWeaponIdFunc = (System.Func<Career, System.Int32>)typeof(System.Func<Career, System.Int32>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.IsDelegate);
            // Replaces the stored delegate. Later reads through any of these handlers see the new
            // value.
            global::PelnoTra.EquipTool.GetEquipDefaultWeaponIdFunc = @GetEquipDefaultWeaponIdFunc;
            return ptr_of_this_method;
        }



    }
}
