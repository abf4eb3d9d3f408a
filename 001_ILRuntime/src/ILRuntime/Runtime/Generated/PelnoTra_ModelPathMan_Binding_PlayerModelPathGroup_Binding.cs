/*
 * Lets interpreted scripts use PlayerModelPathGroup without reflection on each access. Register
 * looks up the type's parameterless Check method, its nine instance fields and its parameterless
 * constructor once, then hands the interpreter a static stub for each. Method and constructor
 * stubs read their arguments straight off the interpreter's StackObject stack and push results
 * back. Each field gets four stubs: two work on boxed objects, and two move the value between the
 * object and a stack slot. The stubs share no state and work only after Register has run on the
 * AppDomain that executes the scripts.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Utils;
namespace ILRuntime.Runtime.Generated
{
    /// <summary>
    /// Holds only static members; unsafe is required because every stub takes and returns raw
    /// StackObject pointers into the interpreter's stack.
    /// </summary>
    unsafe class PelnoTra_ModelPathMan_Binding_PlayerModelPathGroup_Binding
    {
        /// <summary>
        /// Call this once per AppDomain before interpreted code touches PlayerModelPathGroup. Every
        /// lookup below is by exact name, so renaming Check or any of the fields in
        /// PlayerModelPathGroup makes GetMethod or GetField return null here.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly limits lookups to members declared on PlayerModelPathGroup itself, so
            // an inherited Check or field would not be found. Instance, Static, Public and
            // NonPublic together let private and static members match as well.
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(PelnoTra.ModelPathMan.PlayerModelPathGroup);

            // An empty parameter array selects the overload of Check that takes no arguments,
            // which is the only shape Check_0 can serve because it pops nothing but the instance.
            args = new Type[]{};
            method = type.GetMethod("Check", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Check_0);

            // The field variable is reused for every field. Each group of calls registers the
            // boxed getter and setter for one field, then its stack-based copy and assign pair;
            // the numeric suffix ties those four stubs to that field.
            field = type.GetField("career", flag);
            app.RegisterCLRFieldGetter(field, get_career_0);
            app.RegisterCLRFieldSetter(field, set_career_0);
            // The binding pair lets the interpreter read or write the field directly through stack
            // slots, without boxing the value through the getter and setter above.
            app.RegisterCLRFieldBinding(field, CopyToStack_career_0, AssignFromStack_career_0);
            field = type.GetField("baseWeaponModelName", flag);
            app.RegisterCLRFieldGetter(field, get_baseWeaponModelName_1);
            app.RegisterCLRFieldSetter(field, set_baseWeaponModelName_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_baseWeaponModelName_1, AssignFromStack_baseWeaponModelName_1);
            field = type.GetField("baseOffhandModelName", flag);
            app.RegisterCLRFieldGetter(field, get_baseOffhandModelName_2);
            app.RegisterCLRFieldSetter(field, set_baseOffhandModelName_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_baseOffhandModelName_2, AssignFromStack_baseOffhandModelName_2);
            field = type.GetField("baseMaleBodyModelName", flag);
            app.RegisterCLRFieldGetter(field, get_baseMaleBodyModelName_3);
            app.RegisterCLRFieldSetter(field, set_baseMaleBodyModelName_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_baseMaleBodyModelName_3, AssignFromStack_baseMaleBodyModelName_3);
            field = type.GetField("baseFemaleBodyModelName", flag);
            app.RegisterCLRFieldGetter(field, get_baseFemaleBodyModelName_4);
            app.RegisterCLRFieldSetter(field, set_baseFemaleBodyModelName_4);
            app.RegisterCLRFieldBinding(field, CopyToStack_baseFemaleBodyModelName_4, AssignFromStack_baseFemaleBodyModelName_4);
            field = type.GetField("baseWeaponPath", flag);
            app.RegisterCLRFieldGetter(field, get_baseWeaponPath_5);
            app.RegisterCLRFieldSetter(field, set_baseWeaponPath_5);
            app.RegisterCLRFieldBinding(field, CopyToStack_baseWeaponPath_5, AssignFromStack_baseWeaponPath_5);
            field = type.GetField("baseOffhandPath", flag);
            app.RegisterCLRFieldGetter(field, get_baseOffhandPath_6);
            app.RegisterCLRFieldSetter(field, set_baseOffhandPath_6);
            app.RegisterCLRFieldBinding(field, CopyToStack_baseOffhandPath_6, AssignFromStack_baseOffhandPath_6);
            field = type.GetField("baseMaleBodyPath", flag);
            app.RegisterCLRFieldGetter(field, get_baseMaleBodyPath_7);
            app.RegisterCLRFieldSetter(field, set_baseMaleBodyPath_7);
            app.RegisterCLRFieldBinding(field, CopyToStack_baseMaleBodyPath_7, AssignFromStack_baseMaleBodyPath_7);
            field = type.GetField("baseFemaleBodyPath", flag);
            app.RegisterCLRFieldGetter(field, get_baseFemaleBodyPath_8);
            app.RegisterCLRFieldSetter(field, set_baseFemaleBodyPath_8);
            app.RegisterCLRFieldBinding(field, CopyToStack_baseFemaleBodyPath_8, AssignFromStack_baseFemaleBodyPath_8);
            field = type.GetField("baseWingModelPath", flag);
            app.RegisterCLRFieldGetter(field, get_baseWingModelPath_9);
            app.RegisterCLRFieldSetter(field, set_baseWingModelPath_9);
            app.RegisterCLRFieldBinding(field, CopyToStack_baseWingModelPath_9, AssignFromStack_baseWingModelPath_9);


            // Lets script code allocate PlayerModelPathGroup arrays of length s directly. A
            // negative s throws OverflowException, as any C# array creation does.
            app.RegisterCLRCreateArrayInstance(type, s => new PelnoTra.ModelPathMan.PlayerModelPathGroup[s]);

            // Only the parameterless constructor is redirected; a constructor that takes arguments
            // would not match this empty list.
            args = new Type[]{};
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);
        }


        /// <summary>
        /// Stub for instance.Check(). The instance is the single argument and sits one slot below
        /// the stack top __esp.
        /// </summary>
        static StackObject* Check_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Check returns void, so the result slot is the one the instance occupied, and
            // returning it shrinks the stack by one. For example, with __esp at slot 5 the
            // instance sits in slot 4, and slot 4 becomes the new top.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // ToObject resolves the slot, which can refer into __mStack for managed objects, and
            // CheckCLRTypes adapts the value before the cast. A null instance makes the call below
            // throw NullReferenceException.
            PelnoTra.ModelPathMan.PlayerModelPathGroup instance_of_this_method = (PelnoTra.ModelPathMan.PlayerModelPathGroup)typeof(PelnoTra.ModelPathMan.PlayerModelPathGroup).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // The slot is released before the call because no result is written back into it; the
            // instance is already held in the local.
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.Check();

            // Nothing is pushed, so the caller sees the stack one slot lower than before the call.
            return __ret;
        }


        /// <summary>
        /// Boxed getter used when the interpreter reads the field through an object reference. A
        /// null o throws NullReferenceException, and an o of another type throws
        /// InvalidCastException.
        /// </summary>
        static object get_career_0(ref object o)
        {
            return ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).career;
        }

        /// <summary>
        /// Reads career from o and pushes it into the slot at __ret. The pointer PushObject returns
        /// is handed back to the interpreter as its new stack position.
        /// </summary>
        static StackObject* CopyToStack_career_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).career;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Boxed setter: the cast to Career unboxes v, so v must hold a Career value; a null v
        /// throws NullReferenceException.
        /// </summary>
        static void set_career_0(ref object o, object v)
        {
            ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).career = (Career)v;
        }

        /// <summary>
        /// Stack-based setter: takes the new value from the slot at ptr_of_this_method and stores
        /// it into o.
        /// </summary>
        static StackObject* AssignFromStack_career_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The IsEnum and IsValueType flags tell CheckCLRTypes that the target is an enum value
            // type, so the stored value is converted to Career before the cast.
            Career @career = (Career)typeof(Career).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).career = @career;
            // Returns the same pointer it was given; moving the stack is left to the caller.
            return ptr_of_this_method;
        }

        /// <summary>
        /// Same pattern as career, but for a string field: a null field value is returned as null.
        /// </summary>
        static object get_baseWeaponModelName_1(ref object o)
        {
            return ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseWeaponModelName;
        }

        /// <summary>
        /// Strings are references, so the field's reference itself goes onto the stack through
        /// __mStack.
        /// </summary>
        static StackObject* CopyToStack_baseWeaponModelName_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseWeaponModelName;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// The string cast accepts null, so assigning null clears the field; any non-string object
        /// throws InvalidCastException.
        /// </summary>
        static void set_baseWeaponModelName_1(ref object o, object v)
        {
            ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseWeaponModelName = (System.String)v;
        }

        /// <summary>
        /// Stack-based setter for the string field; it works the same way as
        /// AssignFromStack_career_0.
        /// </summary>
        static StackObject* AssignFromStack_baseWeaponModelName_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Unlike career, no type flags are passed, because string is neither an enum nor a
            // value type.
            System.String @baseWeaponModelName = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseWeaponModelName = @baseWeaponModelName;
            // The slot is not freed here; the caller still owns it.
            return ptr_of_this_method;
        }

        static object get_baseOffhandModelName_2(ref object o)
        {
            return ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseOffhandModelName;
        }

        static StackObject* CopyToStack_baseOffhandModelName_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseOffhandModelName;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_baseOffhandModelName_2(ref object o, object v)
        {
            ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseOffhandModelName = (System.String)v;
        }

        static StackObject* AssignFromStack_baseOffhandModelName_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.String @baseOffhandModelName = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseOffhandModelName = @baseOffhandModelName;
            return ptr_of_this_method;
        }

        static object get_baseMaleBodyModelName_3(ref object o)
        {
            return ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseMaleBodyModelName;
        }

        static StackObject* CopyToStack_baseMaleBodyModelName_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseMaleBodyModelName;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_baseMaleBodyModelName_3(ref object o, object v)
        {
            ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseMaleBodyModelName = (System.String)v;
        }

        static StackObject* AssignFromStack_baseMaleBodyModelName_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.String @baseMaleBodyModelName = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseMaleBodyModelName = @baseMaleBodyModelName;
            return ptr_of_this_method;
        }

        static object get_baseFemaleBodyModelName_4(ref object o)
        {
            return ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseFemaleBodyModelName;
        }

        static StackObject* CopyToStack_baseFemaleBodyModelName_4(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseFemaleBodyModelName;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_baseFemaleBodyModelName_4(ref object o, object v)
        {
            ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseFemaleBodyModelName = (System.String)v;
        }

        static StackObject* AssignFromStack_baseFemaleBodyModelName_4(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.String @baseFemaleBodyModelName = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseFemaleBodyModelName = @baseFemaleBodyModelName;
            return ptr_of_this_method;
        }

        /// <summary>
        /// The path fields that follow use the same string handling as the model-name fields; only
        /// the field read or written differs.
        /// </summary>
        static object get_baseWeaponPath_5(ref object o)
        {
            return ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseWeaponPath;
        }

        static StackObject* CopyToStack_baseWeaponPath_5(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseWeaponPath;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_baseWeaponPath_5(ref object o, object v)
        {
            ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseWeaponPath = (System.String)v;
        }

        /// <summary>
        /// Writes whatever string the slot holds, including null, into baseWeaponPath.
        /// </summary>
        static StackObject* AssignFromStack_baseWeaponPath_5(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.String @baseWeaponPath = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseWeaponPath = @baseWeaponPath;
            return ptr_of_this_method;
        }

        static object get_baseOffhandPath_6(ref object o)
        {
            return ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseOffhandPath;
        }

        static StackObject* CopyToStack_baseOffhandPath_6(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseOffhandPath;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_baseOffhandPath_6(ref object o, object v)
        {
            ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseOffhandPath = (System.String)v;
        }

        static StackObject* AssignFromStack_baseOffhandPath_6(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.String @baseOffhandPath = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseOffhandPath = @baseOffhandPath;
            return ptr_of_this_method;
        }

        static object get_baseMaleBodyPath_7(ref object o)
        {
            return ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseMaleBodyPath;
        }

        static StackObject* CopyToStack_baseMaleBodyPath_7(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseMaleBodyPath;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_baseMaleBodyPath_7(ref object o, object v)
        {
            ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseMaleBodyPath = (System.String)v;
        }

        static StackObject* AssignFromStack_baseMaleBodyPath_7(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.String @baseMaleBodyPath = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseMaleBodyPath = @baseMaleBodyPath;
            return ptr_of_this_method;
        }

        static object get_baseFemaleBodyPath_8(ref object o)
        {
            return ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseFemaleBodyPath;
        }

        static StackObject* CopyToStack_baseFemaleBodyPath_8(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseFemaleBodyPath;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_baseFemaleBodyPath_8(ref object o, object v)
        {
            ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseFemaleBodyPath = (System.String)v;
        }

        static StackObject* AssignFromStack_baseFemaleBodyPath_8(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.String @baseFemaleBodyPath = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseFemaleBodyPath = @baseFemaleBodyPath;
            return ptr_of_this_method;
        }

        /// <summary>
        /// This is the last of the nine fields; its suffix 9 matches the final block in Register.
        /// </summary>
        static object get_baseWingModelPath_9(ref object o)
        {
            return ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseWingModelPath;
        }

        static StackObject* CopyToStack_baseWingModelPath_9(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseWingModelPath;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_baseWingModelPath_9(ref object o, object v)
        {
            ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseWingModelPath = (System.String)v;
        }

        /// <summary>
        /// The last of the stack-based string setters, with the same null and cast behaviour as the
        /// others.
        /// </summary>
        static StackObject* AssignFromStack_baseWingModelPath_9(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.String @baseWingModelPath = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((PelnoTra.ModelPathMan.PlayerModelPathGroup)o).baseWingModelPath = @baseWingModelPath;
            return ptr_of_this_method;
        }


        /// <summary>
        /// Stub for new PlayerModelPathGroup(). The constructor takes no arguments, so nothing is
        /// read from the stack.
        /// </summary>
        static StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Subtracting zero makes the result slot the current top __esp, so pushing the new
            // object grows the stack by one, unlike Check_0, which shrinks it.
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);
            var result_of_this_method = new PelnoTra.ModelPathMan.PlayerModelPathGroup();
            // The new instance is pushed through __mStack because it is a managed object, not a
            // primitive stored inline.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
}
