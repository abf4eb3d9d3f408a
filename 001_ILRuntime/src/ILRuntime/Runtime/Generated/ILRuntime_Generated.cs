/*
 * Registers handlers so that interpreted script code calling certain host constructors runs a
 * direct C# new expression instead of a reflective invoke. The constructors covered are
 * MonsterSkin, NpcActorModel, NpcSkin, PetActorModel, PetSkin and two PlayerActorModel overloads.
 * Each binding class has a Register method that looks up one constructor by its exact parameter
 * types and hands the AppDomain a static Ctor_N handler for it. When the interpreter reaches that
 * constructor, the handler reads the arguments back from the interpreter stack, last argument
 * first, and converts each to its CLR type. It then builds the object and pushes it into the slot
 * where the first argument lay. Register has to run on the AppDomain before these handlers can be
 * used.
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
    /// Binding that lets interpreted scripts construct PelnoTra.MonsterSkin through its
    /// four-argument constructor instead of going through reflection at call time.
    /// </summary>
    class PelnoTra_MonsterSkin_Binding
    {
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // Public with Instance, Static and DeclaredOnly limits the search to public members
            // declared on the type itself, so GetConstructor below matches only a public
            // MonsterSkin constructor with exactly the listed parameter types.
            System.Reflection.BindingFlags flag = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly;
            System.Reflection.MethodBase method;
            System.Type[] args;
            Type type = typeof(global::PelnoTra.MonsterSkin);
            // The parameter types must be in declaration order, and Ctor_0 counts back from the
            // stack top in this same order, so changing this list means changing the reads there
            // too.
            args = new Type[]{typeof(global::PelroTo.IEntitySkinPlugin), typeof(global::UserAssetUsageScopeMask), typeof(global::Career), typeof(global::Gender)};
            method = type.GetConstructor(flag, null, args, null);
            // Ties the found constructor to Ctor_0 in the domain; each overload needs its own
            // registration.
            app.RegisterCLRMethodRedirection(method, Ctor_0);
        }

        /// <summary>
        /// The interpreter calls this in place of the constructor: __esp points just past the last
        /// pushed argument, and __mStack holds the managed objects that stack slots refer to. The
        /// returned pointer is the new stack top after the result is pushed.
        /// </summary>
        static unsafe StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // With four arguments the first one sits at __esp - 4, and the result is written
            // there, so after the call the four argument slots collapse into one result slot.
            StackObject* __ret = ILIntepreter.Minus(__esp, 4);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The last argument, gender, is on top at __esp - 1. It is taken as an object and
            // passed through CheckCLRTypes with the enum and value-type flags so the stored value
            // is brought to the Gender type before the cast.
            global::Gender @gender = (global::Gender)typeof(global::Gender).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            // Each slot read through ToObject is passed to Free once its value has been taken,
            // before the region is reused for the result.
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::Career @career = (global::Career)typeof(global::Career).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            global::UserAssetUsageScopeMask @initScopeMask = (global::UserAssetUsageScopeMask)typeof(global::UserAssetUsageScopeMask).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            // The plugin is the first parameter, so it is read last, from the same slot __ret
            // points to. CheckCLRTypes gets no flags here because the parameter is an interface
            // type rather than an enum.
            global::PelroTo.IEntitySkinPlugin @plugin = (global::PelroTo.IEntitySkinPlugin)typeof(global::PelroTo.IEntitySkinPlugin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            // The arguments are passed back in declaration order, which is the reverse of the
            // order they were read.
            var result_of_this_method = new global::PelnoTra.MonsterSkin(@plugin, @initScopeMask, @career, @gender);
            // PushObject stores the new object at __ret, the old first-argument slot, and its
            // return value becomes the interpreter's new stack top.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
    /// <summary>
    /// Follows the same pattern as the skin binding, for the NpcActorModel constructor that takes a
    /// single Int32.
    /// </summary>
    class PelnoTra_NpcActorModel_Binding
    {
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            System.Reflection.BindingFlags flag = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly;
            System.Reflection.MethodBase method;
            System.Type[] args;
            Type type = typeof(global::PelnoTra.NpcActorModel);
            args = new Type[]{typeof(System.Int32)};
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);
        }

        static unsafe StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // With one argument, the result slot and the argument slot are both __esp - 1, so the
            // id must be read before PushObject overwrites that slot.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Int32 arguments are held inline in the slot's Value field, so no ToObject conversion
            // or Free call is made for them.
            System.Int32 @npcId = ptr_of_this_method->Value;

            var result_of_this_method = new global::PelnoTra.NpcActorModel(@npcId);
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
    /// <summary>
    /// Same four-argument layout and read order as the MonsterSkin binding, with NpcSkin as the
    /// type being built.
    /// </summary>
    class PelnoTra_NpcSkin_Binding
    {
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            System.Reflection.BindingFlags flag = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly;
            System.Reflection.MethodBase method;
            System.Type[] args;
            Type type = typeof(global::PelnoTra.NpcSkin);
            args = new Type[]{typeof(global::PelroTo.IEntitySkinPlugin), typeof(global::UserAssetUsageScopeMask), typeof(global::Career), typeof(global::Gender)};
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);
        }

        static unsafe StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // NpcSkin also takes four arguments, so the result again replaces the plugin slot at
            // __esp - 4.
            StackObject* __ret = ILIntepreter.Minus(__esp, 4);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::Gender @gender = (global::Gender)typeof(global::Gender).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::Career @career = (global::Career)typeof(global::Career).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            global::UserAssetUsageScopeMask @initScopeMask = (global::UserAssetUsageScopeMask)typeof(global::UserAssetUsageScopeMask).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            global::PelroTo.IEntitySkinPlugin @plugin = (global::PelroTo.IEntitySkinPlugin)typeof(global::PelroTo.IEntitySkinPlugin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            var result_of_this_method = new global::PelnoTra.NpcSkin(@plugin, @initScopeMask, @career, @gender);
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
    /// <summary>
    /// Same as the NpcActorModel binding, but for the PetActorModel constructor that takes one
    /// Int32.
    /// </summary>
    class PelnoTra_PetActorModel_Binding
    {
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            System.Reflection.BindingFlags flag = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly;
            System.Reflection.MethodBase method;
            System.Type[] args;
            Type type = typeof(global::PelnoTra.PetActorModel);
            args = new Type[]{typeof(System.Int32)};
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);
        }

        static unsafe StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The id is read inline from Value before the same slot receives the new
            // PetActorModel.
            System.Int32 @petId = ptr_of_this_method->Value;

            var result_of_this_method = new global::PelnoTra.PetActorModel(@petId);
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
    /// <summary>
    /// The PetSkin constructor has no Career parameter, so this binding works on three slots rather
    /// than four.
    /// </summary>
    class PelnoTra_PetSkin_Binding
    {
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            System.Reflection.BindingFlags flag = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly;
            System.Reflection.MethodBase method;
            System.Type[] args;
            Type type = typeof(global::PelnoTra.PetSkin);
            args = new Type[]{typeof(global::PelroTo.IEntitySkinPlugin), typeof(global::UserAssetUsageScopeMask), typeof(global::Gender)};
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);
        }

        static unsafe StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // With three arguments the layout is plugin at __esp - 3, scope mask at __esp - 2 and
            // gender at __esp - 1, and the result replaces the plugin slot.
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::Gender @gender = (global::Gender)typeof(global::Gender).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::UserAssetUsageScopeMask @initScopeMask = (global::UserAssetUsageScopeMask)typeof(global::UserAssetUsageScopeMask).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            global::PelroTo.IEntitySkinPlugin @plugin = (global::PelroTo.IEntitySkinPlugin)typeof(global::PelroTo.IEntitySkinPlugin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            var result_of_this_method = new global::PelnoTra.PetSkin(@plugin, @initScopeMask, @gender);
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
    /// <summary>
    /// Binds two PlayerActorModel overloads, each to its own handler; the handler number follows
    /// the order of registration below.
    /// </summary>
    class PelnoTra_PlayerActorModel_Binding
    {
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            System.Reflection.BindingFlags flag = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly;
            System.Reflection.MethodBase method;
            System.Type[] args;
            Type type = typeof(global::PelnoTra.PlayerActorModel);
            args = new Type[]{typeof(global::Career), typeof(global::Gender)};
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);
            // The five-argument overload is looked up by its own type list and given Ctor_1, so a
            // script call to either overload reaches the handler matching that overload's stack
            // layout.
            args = new Type[]{typeof(global::Career), typeof(System.Int32), typeof(System.Int32), typeof(System.Int32), typeof(global::Gender)};
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_1);
        }

        static unsafe StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // With two arguments, career is at __esp - 2 and gender at __esp - 1, and the result
            // is written over career.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::Gender @gender = (global::Gender)typeof(global::Gender).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::Career @career = (global::Career)typeof(global::Career).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            var result_of_this_method = new global::PelnoTra.PlayerActorModel(@career, @gender);
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static unsafe StackObject* Ctor_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The layout for this overload is gender at __esp - 1, lv at - 2, hp at - 3,
            // powerValue at - 4 and career at - 5, which is the parameter list (Career, Int32,
            // Int32, Int32, Gender) read backwards.
            StackObject* __ret = ILIntepreter.Minus(__esp, 5);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::Gender @gender = (global::Gender)typeof(global::Gender).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // The three Int32 values come straight from Value and are not passed to Free; only the
            // two enum slots go through ToObject and Free.
            System.Int32 @lv = ptr_of_this_method->Value;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            System.Int32 @hp = ptr_of_this_method->Value;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            System.Int32 @powerValue = ptr_of_this_method->Value;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 5);
            global::Career @career = (global::Career)typeof(global::Career).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            // The arguments are reassembled in declaration order: career, powerValue, hp, lv,
            // gender. Since all three ints share a type, swapping any two reads would still
            // compile but pass the values to the wrong parameters.
            var result_of_this_method = new global::PelnoTra.PlayerActorModel(@career, @powerValue, @hp, @lv, @gender);
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
}
