/*
 * Lets interpreted scripts read, write, copy and construct PelnoTra.VisualEquip through direct
 * delegates instead of reflection. Register pairs each field with a boxed getter and setter and
 * with stack-level CopyToStack and AssignFromStack routines. The shown Int32 handlers move values
 * through the raw Value of a stack slot, while the Career and Gender handlers go through object
 * conversion and PushObject. Setters and stack assignments cast the boxed object, change one field
 * and store the result back into the ref parameter, so an edited value-type copy replaces the
 * caller's box. WriteBackInstance returns a changed instance to wherever a stack reference points.
 */
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.Reflection;
using ILRuntime.CLR.Utils;
using System;
using System.Collections.Generic;
using System.Reflection;


namespace ILRuntime.Runtime.Generated
{
    unsafe partial class PelnoTra_VisualEquip_Binding
    {
        /// <summary>
        /// Registers reflection-free accessors for PelnoTra.VisualEquip so interpreted scripts can
        /// read and write its fields and build it directly. Each field gets a boxed getter and
        /// setter plus a stack-level pair; playerID gets only the boxed pair, so its stack access
        /// takes the slower path.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly limits every lookup to members declared on VisualEquip itself, and
            // Public plus NonPublic lets GetField and GetConstructor match members of any access.
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(PelnoTra.VisualEquip);
            
            // Each field is registered in the same order: boxed getter, boxed setter, then the
            // stack pair. The numeric suffix on each handler name follows the field's position in
            // this list.
            field = type.GetField("breastplate", flag);
            app.RegisterCLRFieldGetter(field, get_breastplate_0);
            app.RegisterCLRFieldSetter(field, set_breastplate_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_breastplate_0, AssignFromStack_breastplate_0);
            // career is an enum, so its handlers convert through objects instead of reading the
            // slot's raw integer as the Int32 fields do.
            field = type.GetField("career", flag);
            app.RegisterCLRFieldGetter(field, get_career_1);
            app.RegisterCLRFieldSetter(field, set_career_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_career_1, AssignFromStack_career_1);
            field = type.GetField("offhand", flag);
            app.RegisterCLRFieldGetter(field, get_offhand_2);
            app.RegisterCLRFieldSetter(field, set_offhand_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_offhand_2, AssignFromStack_offhand_2);
            field = type.GetField("weapon", flag);
            app.RegisterCLRFieldGetter(field, get_weapon_3);
            app.RegisterCLRFieldSetter(field, set_weapon_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_weapon_3, AssignFromStack_weapon_3);
            field = type.GetField("playerID", flag);
            app.RegisterCLRFieldGetter(field, get_playerID_4);
            app.RegisterCLRFieldSetter(field, set_playerID_4);
            app.RegisterCLRFieldBinding(field, CopyToStack_playerID_4, AssignFromStack_playerID_4);
            field = type.GetField("wingId", flag);
            app.RegisterCLRFieldGetter(field, get_wingId_5);
            app.RegisterCLRFieldSetter(field, set_wingId_5);
            app.RegisterCLRFieldBinding(field, CopyToStack_wingId_5, AssignFromStack_wingId_5);
            field = type.GetField("totemId", flag);
            app.RegisterCLRFieldGetter(field, get_totemId_6);
            app.RegisterCLRFieldSetter(field, set_totemId_6);
            app.RegisterCLRFieldBinding(field, CopyToStack_totemId_6, AssignFromStack_totemId_6);
            field = type.GetField("fashion_wingId", flag);
            app.RegisterCLRFieldGetter(field, get_fashion_wingId_7);
            app.RegisterCLRFieldSetter(field, set_fashion_wingId_7);
            app.RegisterCLRFieldBinding(field, CopyToStack_fashion_wingId_7, AssignFromStack_fashion_wingId_7);
            field = type.GetField("mountId", flag);
            app.RegisterCLRFieldGetter(field, get_mountId_8);
            app.RegisterCLRFieldSetter(field, set_mountId_8);
            app.RegisterCLRFieldBinding(field, CopyToStack_mountId_8, AssignFromStack_mountId_8);
            field = type.GetField("polymorphId", flag);
            app.RegisterCLRFieldGetter(field, get_polymorphId_9);
            app.RegisterCLRFieldSetter(field, set_polymorphId_9);
            app.RegisterCLRFieldBinding(field, CopyToStack_polymorphId_9, AssignFromStack_polymorphId_9);
            // gender is the second enum field and is handled the same way as career.
            field = type.GetField("gender", flag);
            app.RegisterCLRFieldGetter(field, get_gender_10);
            app.RegisterCLRFieldSetter(field, set_gender_10);
            app.RegisterCLRFieldBinding(field, CopyToStack_gender_10, AssignFromStack_gender_10);

            // Routes MemberwiseClone on this type to PerformMemberwiseClone instead of a
            // reflective copy.
            app.RegisterCLRMemberwiseClone(type, PerformMemberwiseClone);

            // Gives the runtime a delegate that creates a default VisualEquip without reflection.
            app.RegisterCLRCreateDefaultInstance(type, () => new PelnoTra.VisualEquip());
            // GetConstructor matches only when these types appear in exactly the constructor's
            // parameter order: Career, Gender, a run of Int32 values, then one UInt64. If that
            // signature changes, GetConstructor returns null and no matching constructor is found.
            args = new Type[]{typeof(Career), typeof(Gender), typeof(System.Int32), typeof(System.Int32), typeof(System.Int32), typeof(System.Int32), typeof(System.Int32), typeof(System.Int32), typeof(System.Int32), typeof(System.Int32), typeof(System.Int32), typeof(System.Int32), typeof(System.Int32), typeof(System.Int32), typeof(System.Int32), typeof(System.Int32), typeof(System.Int32), typeof(System.Int32), typeof(System.Int32), typeof(System.UInt64)};
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);
        }

        /// <summary>
        /// Stores a possibly modified instance back into the location that a stack entry refers to,
        /// so edits made to a copy become visible to the interpreter. The entry's ObjectType picks
        /// the kind of target, and Value and ValueLow locate it. Entry kinds not listed in the
        /// switch fall through, and nothing is written.
        /// </summary>
        static void WriteBackInstance(ILRuntime.Runtime.Enviorment.AppDomain __domain, StackObject* ptr_of_this_method, IList<object> __mStack, ref PelnoTra.VisualEquip instance_of_this_method)
        {
            // The entry may itself point to another entry, so it is resolved first and the switch
            // inspects the final target.
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            switch(ptr_of_this_method->ObjectType)
            {
                // A plain object slot: Value indexes the managed stack, and the instance replaces
                // whatever is stored there.
                case ObjectTypes.Object:
                    {
                        __mStack[ptr_of_this_method->Value] = instance_of_this_method;
                    }
                    break;
                // An instance field: Value indexes the owning object on the managed stack, and
                // ValueLow is the field index inside that owner.
                case ObjectTypes.FieldReference:
                    {
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        // Script-defined objects keep their fields in indexed slots. A CLR owner
                        // instead has its field set through the CLRType the domain maps it to.
                        if(___obj is ILTypeInstance)
                        {
                            ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = instance_of_this_method;
                        }
                        else
                        {
                            var t = __domain.GetType(___obj.GetType()) as CLRType;
                            t.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, instance_of_this_method);
                        }
                    }
                    break;
                // A static field: Value is a type id that the domain resolves, and ValueLow is the
                // field index. Script types keep statics in StaticInstance, while CLR types set
                // them through CLRType.
                case ObjectTypes.StaticFieldReference:
                    {
                        var t = __domain.GetType(ptr_of_this_method->Value);
                        if(t is ILType)
                        {
                            ((ILType)t).StaticInstance[ptr_of_this_method->ValueLow] = instance_of_this_method;
                        }
                        else
                        {
                            ((CLRType)t).SetStaticFieldValue(ptr_of_this_method->ValueLow, instance_of_this_method);
                        }
                    }
                    break;
                 case ObjectTypes.ArrayReference:
                    {
                        // An array element: Value indexes the array on the managed stack, and
                        // ValueLow is the element index. The store relies on that object being a
                        // VisualEquip array.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as PelnoTra.VisualEquip[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = instance_of_this_method;
                    }
                    break;
            }
        }


        static object get_breastplate_0(ref object o)
        {
            // Boxed getter for the int field, used wherever the runtime needs the value as a plain
            // object.
            return ((PelnoTra.VisualEquip)o).breastplate;
        }

        /// <summary>
        /// Writes the int straight into the slot at __ret, tagged Integer, without touching the
        /// managed stack, then returns the next free slot. For example, breastplate 7 leaves
        /// ObjectType Integer, Value 7, and the stack advances by one slot.
        /// </summary>
        static StackObject* CopyToStack_breastplate_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelnoTra.VisualEquip)o).breastplate;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// The cast (System.Int32)v unboxes, so v must be a boxed Int32; a boxed long or short
        /// throws InvalidCastException instead of converting.
        /// </summary>
        static void set_breastplate_0(ref object o, object v)
        {
            var instance_of_this_method = (PelnoTra.VisualEquip)o;
            instance_of_this_method.breastplate = (System.Int32)v;
            // Assigning back to o matters if VisualEquip is a value type, because the cast
            // produced a copy; without this line the change would stay in that copy.
            o = instance_of_this_method;
        }

        /// <summary>
        /// Reads the new value from the slot's Value with no type check, so the interpreter must
        /// have left an Integer entry there. The pointer is returned unchanged, so this routine
        /// does not pop the slot.
        /// </summary>
        static StackObject* AssignFromStack_breastplate_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            var @breastplate = ptr_of_this_method->Value;
            var instance_of_this_method = (PelnoTra.VisualEquip)o;
            instance_of_this_method.breastplate = @breastplate;
            o = instance_of_this_method;
            return ptr_of_this_method;
        }

        static object get_career_1(ref object o)
        {
            return ((PelnoTra.VisualEquip)o).career;
        }

        /// <summary>
        /// Unlike the int fields, the enum is passed to PushObject, which decides how it is laid
        /// out on the stack and returns the next free slot.
        /// </summary>
        static StackObject* CopyToStack_career_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelnoTra.VisualEquip)o).career;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_career_1(ref object o, object v)
        {
            var instance_of_this_method = (PelnoTra.VisualEquip)o;
            // v must be a boxed Career for this unbox to succeed.
            instance_of_this_method.career = (Career)v;
            o = instance_of_this_method;
        }

        static StackObject* AssignFromStack_career_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The slot is first turned into an object by StackObject.ToObject. CheckCLRTypes with
            // the IsEnum and IsValueType flags then converts it to a CLR Career before the final
            // cast.
            Career @career = (Career)typeof(Career).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            var instance_of_this_method = (PelnoTra.VisualEquip)o;
            instance_of_this_method.career = @career;
            // Stored back into o for the same reason as the int setters: the change must reach the
            // caller's box, not only the local copy.
            o = instance_of_this_method;
            return ptr_of_this_method;
        }

        static object get_offhand_2(ref object o)
        {
            return ((PelnoTra.VisualEquip)o).offhand;
        }

        static StackObject* CopyToStack_offhand_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            // offhand uses the same single-slot Integer layout as breastplate, with no
            // managed-stack entry.
            var result_of_this_method = ((PelnoTra.VisualEquip)o).offhand;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static void set_offhand_2(ref object o, object v)
        {
            var instance_of_this_method = (PelnoTra.VisualEquip)o;
            instance_of_this_method.offhand = (System.Int32)v;
            o = instance_of_this_method;
        }

        static StackObject* AssignFromStack_offhand_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Value holds the int directly, so a slot holding 3 sets offhand to 3 with no
            // conversion step.
            var @offhand = ptr_of_this_method->Value;
            var instance_of_this_method = (PelnoTra.VisualEquip)o;
            instance_of_this_method.offhand = @offhand;
            o = instance_of_this_method;
            return ptr_of_this_method;
        }

        static object get_weapon_3(ref object o)
        {
            return ((PelnoTra.VisualEquip)o).weapon;
        }

        static StackObject* CopyToStack_weapon_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            // weapon is copied to the stack as a raw Integer, the same as the other Int32 fields.
            var result_of_this_method = ((PelnoTra.VisualEquip)o).weapon;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static void set_weapon_3(ref object o, object v)
        {
            var instance_of_this_method = (PelnoTra.VisualEquip)o;
            instance_of_this_method.weapon = (System.Int32)v;
            o = instance_of_this_method;
        }

        static StackObject* AssignFromStack_weapon_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The routine expects an Integer slot at ptr_of_this_method; the caller stays
            // responsible for moving the stack pointer.
            var @weapon = ptr_of_this_method->Value;
            var instance_of_this_method = (PelnoTra.VisualEquip)o;
            instance_of_this_method.weapon = @weapon;
            o = instance_of_this_method;
            return ptr_of_this_method;
        }

        static object get_playerID_4(ref object o)
        {
            // The UInt64 field comes back boxed as a ulong.
            return ((PelnoTra.VisualEquip)o).playerID;
        }

        static void set_playerID_4(ref object o, object v)
        {
            var instance_of_this_method = (PelnoTra.VisualEquip)o;
            // The unbox requires v to be exactly a boxed UInt64; a boxed int or long throws
            // InvalidCastException rather than widening.
            instance_of_this_method.playerID = (System.UInt64)v;
            // Reassigning o keeps the new playerID when VisualEquip is a value type held in a box.
            o = instance_of_this_method;
        }

        static object get_wingId_5(ref object o)
        {
            return ((PelnoTra.VisualEquip)o).wingId;
        }

        static StackObject* CopyToStack_wingId_5(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            // wingId travels in one Integer slot; for example, 12 is written as Value 12, and
            // __ret + 1 is the next free slot.
            var result_of_this_method = ((PelnoTra.VisualEquip)o).wingId;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static void set_wingId_5(ref object o, object v)
        {
            var instance_of_this_method = (PelnoTra.VisualEquip)o;
            instance_of_this_method.wingId = (System.Int32)v;
            o = instance_of_this_method;
        }

        static StackObject* AssignFromStack_wingId_5(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // No range or type check is made on the slot; any value in Value becomes the new
            // wingId.
            var @wingId = ptr_of_this_method->Value;
            var instance_of_this_method = (PelnoTra.VisualEquip)o;
            instance_of_this_method.wingId = @wingId;
            o = instance_of_this_method;
            return ptr_of_this_method;
        }

        static object get_totemId_6(ref object o)
        {
            return ((PelnoTra.VisualEquip)o).totemId;
        }

        static StackObject* CopyToStack_totemId_6(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            // totemId uses the raw Integer path shared by every Int32 field here.
            var result_of_this_method = ((PelnoTra.VisualEquip)o).totemId;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static void set_totemId_6(ref object o, object v)
        {
            var instance_of_this_method = (PelnoTra.VisualEquip)o;
            instance_of_this_method.totemId = (System.Int32)v;
            o = instance_of_this_method;
        }

        static StackObject* AssignFromStack_totemId_6(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The field is set on a local copy, which only takes effect once o is reassigned
            // below.
            var @totemId = ptr_of_this_method->Value;
            var instance_of_this_method = (PelnoTra.VisualEquip)o;
            instance_of_this_method.totemId = @totemId;
            o = instance_of_this_method;
            return ptr_of_this_method;
        }

        static object get_fashion_wingId_7(ref object o)
        {
            return ((PelnoTra.VisualEquip)o).fashion_wingId;
        }

        static StackObject* CopyToStack_fashion_wingId_7(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            // fashion_wingId is written into the slot directly and tagged Integer so later reads
            // interpret Value as an int.
            var result_of_this_method = ((PelnoTra.VisualEquip)o).fashion_wingId;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static void set_fashion_wingId_7(ref object o, object v)
        {
            var instance_of_this_method = (PelnoTra.VisualEquip)o;
            instance_of_this_method.fashion_wingId = (System.Int32)v;
            o = instance_of_this_method;
        }

        static StackObject* AssignFromStack_fashion_wingId_7(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Reads Value directly, like the other Int32 fields, with no conversion through the
            // managed stack.
            var @fashion_wingId = ptr_of_this_method->Value;
            var instance_of_this_method = (PelnoTra.VisualEquip)o;
            instance_of_this_method.fashion_wingId = @fashion_wingId;
            o = instance_of_this_method;
            return ptr_of_this_method;
        }

        static object get_mountId_8(ref object o)
        {
            return ((PelnoTra.VisualEquip)o).mountId;
        }

        static StackObject* CopyToStack_mountId_8(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            // mountId takes one stack slot, and the returned pointer is the first slot after it.
            var result_of_this_method = ((PelnoTra.VisualEquip)o).mountId;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static void set_mountId_8(ref object o, object v)
        {
            var instance_of_this_method = (PelnoTra.VisualEquip)o;
            instance_of_this_method.mountId = (System.Int32)v;
            o = instance_of_this_method;
        }

        static StackObject* AssignFromStack_mountId_8(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The expected slot holds an Integer; for example, Value 5 sets mountId to 5.
            var @mountId = ptr_of_this_method->Value;
            var instance_of_this_method = (PelnoTra.VisualEquip)o;
            instance_of_this_method.mountId = @mountId;
            o = instance_of_this_method;
            return ptr_of_this_method;
        }

        static object get_polymorphId_9(ref object o)
        {
            return ((PelnoTra.VisualEquip)o).polymorphId;
        }

        static StackObject* CopyToStack_polymorphId_9(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            // polymorphId is copied into the slot as a raw Integer.
            var result_of_this_method = ((PelnoTra.VisualEquip)o).polymorphId;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static void set_polymorphId_9(ref object o, object v)
        {
            var instance_of_this_method = (PelnoTra.VisualEquip)o;
            instance_of_this_method.polymorphId = (System.Int32)v;
            o = instance_of_this_method;
        }

        static StackObject* AssignFromStack_polymorphId_9(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Reads Value directly and returns the same pointer, leaving stack cleanup to the
            // caller.
            var @polymorphId = ptr_of_this_method->Value;
            var instance_of_this_method = (PelnoTra.VisualEquip)o;
            instance_of_this_method.polymorphId = @polymorphId;
            o = instance_of_this_method;
            return ptr_of_this_method;
        }

        static object get_gender_10(ref object o)
        {
            return ((PelnoTra.VisualEquip)o).gender;
        }

        static StackObject* CopyToStack_gender_10(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelnoTra.VisualEquip)o).gender;
            // Like career, gender goes through PushObject rather than the raw Integer layout.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_gender_10(ref object o, object v)
        {
            var instance_of_this_method = (PelnoTra.VisualEquip)o;
            // v must be a boxed Gender for this unbox to succeed.
            instance_of_this_method.gender = (Gender)v;
            o = instance_of_this_method;
        }

        static StackObject* AssignFromStack_gender_10(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Converted the same way as career: ToObject yields an object, and CheckCLRTypes turns
            // it into a CLR Gender before the cast.
            Gender @gender = (Gender)typeof(Gender).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            var instance_of_this_method = (PelnoTra.VisualEquip)o;
            instance_of_this_method.gender = @gender;
            // Stored back into o so the new gender reaches the caller's box and not only the local
            // copy.
            o = instance_of_this_method;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Casting to VisualEquip and returning it as object re-boxes the value if VisualEquip is a
        /// value type, which gives an independent copy. If it is a class, the same reference comes
        /// back.
        /// </summary>
        static object PerformMemberwiseClone(ref object o)
        {
            return (PelnoTra.VisualEquip)o;
        }
    }
}
