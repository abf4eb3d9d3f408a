/*
 * Connects the ILRuntime interpreter to the host type PelroTo.ModelInfoCache, so interpreted
 * script code can call some of its methods and property accessors and read or write its fields
 * without reflection at call time. Register must run on an AppDomain before scripts use the type.
 * It looks up each member by name and exact parameter types and hands the matching static function
 * below to the domain. Method redirections pop their arguments from the interpreter stack and call
 * the real member, pushing any result at the lowest popped slot. Each field gets boxed getter and
 * setter delegates, plus a pair that copies straight between the field and a stack slot.
 */
namespace ILRuntime.Runtime.Generated
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    using ILRuntime.CLR.Method;
    using ILRuntime.CLR.Utils;
    using ILRuntime.Runtime.Enviorment;
    using ILRuntime.Runtime.Intepreter;
    using ILRuntime.Runtime.Stack;

    unsafe partial class PelroTo_ModelInfoCache_Binding
    {
        /// <summary>
        /// Wires every member of ModelInfoCache that scripts may touch to a handler in this class.
        /// The domain stores these handlers, and the interpreter later calls them instead of
        /// running the member through reflection. Registration order does not matter, but each
        /// lookup must find the member: name and parameter types must match the compiled host type
        /// exactly.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // Combining both visibilities with both Static and Instance lets one lookup find any
            // member, private or static, that the handlers below use.
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(PelroTo.ModelInfoCache);

            // An empty type array selects the parameterless overload. Property accessors are
            // looked up by their compiled names, get_X and set_X, because that is how they exist
            // as methods.
            args = new Type[]{};
            method = type.GetMethod("get_animClipBank", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_animClipBank_0);
            args = new Type[]{typeof(Int32)};
            method = type.GetMethod("set_globalVFXLOD", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, set_globalVFXLOD_1);
            // The setter's single parameter type must equal the property's declared type, here
            // Single, or GetMethod finds no match.
            args = new Type[]{typeof(Single)};
            method = type.GetMethod("set_particleDensity", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, set_particleDensity_2);
            // Parameter types are listed in declaration order, so the handler can pop them from
            // the stack in the reverse of this order.
            args = new Type[]{typeof(UnityEngine.Transform), typeof(CalraBex.AxisMask)};
            method = type.GetMethod("InitSerializeFields", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, InitSerializeFields_3);
            args = new Type[]{};
            method = type.GetMethod("get_classOverrideHandler", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_classOverrideHandler_4);
            // The setter is found by the exact closed generic delegate type the static property
            // holds.
            args = new Type[]{typeof(Func<PelroTo.ModelInfoCache, bool>)};
            method = type.GetMethod("set_classOverrideHandler", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, set_classOverrideHandler_5);

            // Each field is registered three ways. Getter and setter work on boxed objects for
            // reflective access. The binding pair moves the value directly between the field and
            // an interpreter stack slot, avoiding a box for value types.
            field = type.GetField("m_modelHeight", flag);
            app.RegisterCLRFieldGetter(field, get_m_modelHeight_0);
            app.RegisterCLRFieldSetter(field, set_m_modelHeight_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_modelHeight_0, AssignFromStack_m_modelHeight_0);
            field = type.GetField("m_mainRenderers", flag);
            app.RegisterCLRFieldGetter(field, get_m_mainRenderers_1);
            app.RegisterCLRFieldSetter(field, set_m_mainRenderers_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_mainRenderers_1, AssignFromStack_m_mainRenderers_1);
            field = type.GetField("m_otherRenderers", flag);
            app.RegisterCLRFieldGetter(field, get_m_otherRenderers_2);
            app.RegisterCLRFieldSetter(field, set_m_otherRenderers_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_otherRenderers_2, AssignFromStack_m_otherRenderers_2);
            field = type.GetField("m_isPlaceholder", flag);
            app.RegisterCLRFieldGetter(field, get_m_isPlaceholder_3);
            app.RegisterCLRFieldSetter(field, set_m_isPlaceholder_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_isPlaceholder_3, AssignFromStack_m_isPlaceholder_3);
            field = type.GetField("m_classOverride", flag);
            app.RegisterCLRFieldGetter(field, get_m_classOverride_4);
            app.RegisterCLRFieldSetter(field, set_m_classOverride_4);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_classOverride_4, AssignFromStack_m_classOverride_4);
            field = type.GetField("m_defaultVFXLOD", flag);
            app.RegisterCLRFieldGetter(field, get_m_defaultVFXLOD_5);
            app.RegisterCLRFieldSetter(field, set_m_defaultVFXLOD_5);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_defaultVFXLOD_5, AssignFromStack_m_defaultVFXLOD_5);
            field = type.GetField("m_skinnedMeshInfos", flag);
            app.RegisterCLRFieldGetter(field, get_m_skinnedMeshInfos_6);
            app.RegisterCLRFieldSetter(field, set_m_skinnedMeshInfos_6);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_skinnedMeshInfos_6, AssignFromStack_m_skinnedMeshInfos_6);
            field = type.GetField("m_subSlots", flag);
            app.RegisterCLRFieldGetter(field, get_m_subSlots_7);
            app.RegisterCLRFieldSetter(field, set_m_subSlots_7);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_subSlots_7, AssignFromStack_m_subSlots_7);
            field = type.GetField("m_collider", flag);
            app.RegisterCLRFieldGetter(field, get_m_collider_8);
            app.RegisterCLRFieldSetter(field, set_m_collider_8);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_collider_8, AssignFromStack_m_collider_8);
            field = type.GetField("m_animation", flag);
            app.RegisterCLRFieldGetter(field, get_m_animation_9);
            app.RegisterCLRFieldSetter(field, set_m_animation_9);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_animation_9, AssignFromStack_m_animation_9);
            field = type.GetField("m_particleSystems", flag);
            app.RegisterCLRFieldGetter(field, get_m_particleSystems_10);
            app.RegisterCLRFieldSetter(field, set_m_particleSystems_10);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_particleSystems_10, AssignFromStack_m_particleSystems_10);
            field = type.GetField("m_particleSystemsInfo", flag);
            app.RegisterCLRFieldGetter(field, get_m_particleSystemsInfo_11);
            app.RegisterCLRFieldSetter(field, set_m_particleSystemsInfo_11);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_particleSystemsInfo_11, AssignFromStack_m_particleSystemsInfo_11);
            field = type.GetField("m_trailRenderers", flag);
            app.RegisterCLRFieldGetter(field, get_m_trailRenderers_12);
            app.RegisterCLRFieldSetter(field, set_m_trailRenderers_12);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_trailRenderers_12, AssignFromStack_m_trailRenderers_12);
            field = type.GetField("m_trailRenderersInfo", flag);
            app.RegisterCLRFieldGetter(field, get_m_trailRenderersInfo_13);
            app.RegisterCLRFieldSetter(field, set_m_trailRenderersInfo_13);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_trailRenderersInfo_13, AssignFromStack_m_trailRenderersInfo_13);
        }


        /// <summary>
        /// Handler for the instance property animClipBank. The only stack input is the instance
        /// itself, one slot below esp. The result is pushed into that same slot, so the stack depth
        /// stays the same across the call.
        /// </summary>
        static StackObject* get_animClipBank_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // With one input slot, the return position is esp minus 1. For example, if esp points
            // just past the instance, the result lands exactly where the instance was.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // StackObject.ToObject resolves the slot to a managed object, which may sit in
            // __mStack. CheckCLRTypes then converts any interpreter-side representation into the
            // CLR type before the cast.
            PelroTo.ModelInfoCache instance_of_this_method = (PelroTo.ModelInfoCache)typeof(PelroTo.ModelInfoCache).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // The slot is freed before the result is written, so its old object reference is
            // released and the slot can be reused for the return value.
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.animClipBank;

            // PushObject stores the result in the managed object list, points the slot at it, and
            // returns the next free slot. That becomes the new stack top.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Handler for the static setter globalVFXLOD. There is no instance slot, only the one int
        /// argument. The return pointer equals that argument's slot, so the call pops one slot and
        /// pushes nothing.
        /// </summary>
        static StackObject* set_globalVFXLOD_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Integers live directly in the slot's Value field, so no managed object lookup or
            // Free is needed to read one.
            Int32 @value = ptr_of_this_method->Value;
            // The assignment goes to a static member, so it affects every ModelInfoCache at once.
            PelroTo.ModelInfoCache.globalVFXLOD = value;
            return __ret;
        }

        /// <summary>
        /// Handler for the instance method InitSerializeFields(Transform, AxisMask). It consumes
        /// three slots: the instance, then slotRoot, then axis, pushed in that order. It returns
        /// nothing.
        /// </summary>
        static StackObject* InitSerializeFields_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The instance plus two arguments gives three slots. The stack top after the call is
            // the slot where the instance was.
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            // Arguments are pushed left to right, so the last parameter, axis, sits on top at esp
            // minus 1 and is read first.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The enum may arrive in interpreter form. The IsEnum and IsValueType flags let
            // CheckCLRTypes turn it into a real CalraBex.AxisMask before the unboxing cast; a
            // plain cast would fail on that value.
            CalraBex.AxisMask axis = (CalraBex.AxisMask)typeof(CalraBex.AxisMask).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            // slotRoot is the first declared parameter, one slot deeper than axis.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            UnityEngine.Transform slotRoot = (UnityEngine.Transform)typeof(UnityEngine.Transform).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // The instance is pushed before any argument, so it is the deepest of the three slots.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            PelroTo.ModelInfoCache instance_of_this_method = (PelroTo.ModelInfoCache)typeof(PelroTo.ModelInfoCache).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // The real method runs only after all three slots are read and freed. A void result
            // means __ret is returned without pushing anything.
            instance_of_this_method.InitSerializeFields(slotRoot, axis);

            return __ret;
        }

        /// <summary>
        /// Handler for the static getter classOverrideHandler. It takes no arguments, so the return
        /// slot is esp itself. The delegate is pushed on top, and the stack grows by one slot.
        /// </summary>
        static StackObject* get_classOverrideHandler_4(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);


            // The value read is a static member, the same for every instance.
            var result_of_this_method = PelroTo.ModelInfoCache.classOverrideHandler;

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Handler for the static setter classOverrideHandler. It pops the single delegate argument
        /// and pushes nothing.
        /// </summary>
        static StackObject* set_classOverrideHandler_5(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The IsDelegate flag tells CheckCLRTypes to treat the slot's value as a delegate.
            // That lets it convert a script-side delegate to the Func type before the cast; a
            // plain cast could fail on such a value.
            System.Func<PelroTo.ModelInfoCache, System.Boolean> @value = (System.Func<PelroTo.ModelInfoCache, System.Boolean>)typeof(System.Func<PelroTo.ModelInfoCache, System.Boolean>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            __intp.Free(ptr_of_this_method);

            // The handler is stored statically, so every ModelInfoCache shares the same delegate
            // after this call.
            PelroTo.ModelInfoCache.classOverrideHandler = value;
            return __ret;
        }


        /// <summary>
        /// Boxed getter for m_modelHeight. The float is returned boxed as object.
        /// </summary>
        static object get_m_modelHeight_0(ref object o)
        {
            return ((PelroTo.ModelInfoCache)o).m_modelHeight;
        }

        /// <summary>
        /// Unboxing requires v to be exactly a boxed Single. A boxed double or int here throws
        /// InvalidCastException instead of converting.
        /// </summary>
        static void set_m_modelHeight_0(ref object o, object v)
        {
            ((PelroTo.ModelInfoCache)o).m_modelHeight = (Single)v;
        }

        /// <summary>
        /// Boxed getter for m_mainRenderers. It returns the array reference itself, so element
        /// changes made through it show up in the instance.
        /// </summary>
        static object get_m_mainRenderers_1(ref object o)
        {
            return ((PelroTo.ModelInfoCache)o).m_mainRenderers;
        }

        /// <summary>
        /// Pushes the field's current array reference onto the interpreter stack at __ret and
        /// returns the next free slot. A null field is pushed as null.
        /// </summary>
        static StackObject* CopyToStack_m_mainRenderers_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelroTo.ModelInfoCache)o).m_mainRenderers;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Reference cast: null is accepted, while an object of any other array type throws.
        /// </summary>
        static void set_m_mainRenderers_1(ref object o, object v)
        {
            ((PelroTo.ModelInfoCache)o).m_mainRenderers = (Common.Graphics.RendererInfo[])v;
        }

        /// <summary>
        /// Reads the slot at ptr_of_this_method, converts it with CheckCLRTypes, and stores it in
        /// the field. The same pointer is returned, and the slot is not freed here.
        /// </summary>
        static StackObject* AssignFromStack_m_mainRenderers_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            Common.Graphics.RendererInfo[] @m_mainRenderers = (Common.Graphics.RendererInfo[])typeof(Common.Graphics.RendererInfo[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((PelroTo.ModelInfoCache)o).m_mainRenderers = @m_mainRenderers;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Boxed getter for m_otherRenderers, the second RendererInfo array. It works the same way
        /// as the main renderers field.
        /// </summary>
        static object get_m_otherRenderers_2(ref object o)
        {
            return ((PelroTo.ModelInfoCache)o).m_otherRenderers;
        }

        /// <summary>
        /// Pushes the m_otherRenderers reference at __ret and returns the slot after it.
        /// </summary>
        static StackObject* CopyToStack_m_otherRenderers_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelroTo.ModelInfoCache)o).m_otherRenderers;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Stores v into m_otherRenderers by reference cast; null is accepted.
        /// </summary>
        static void set_m_otherRenderers_2(ref object o, object v)
        {
            ((PelroTo.ModelInfoCache)o).m_otherRenderers = (Common.Graphics.RendererInfo[])v;
        }

        /// <summary>
        /// Stores the stack value into m_otherRenderers after CheckCLRTypes conversion and returns
        /// the pointer unchanged.
        /// </summary>
        static StackObject* AssignFromStack_m_otherRenderers_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            Common.Graphics.RendererInfo[] @m_otherRenderers = (Common.Graphics.RendererInfo[])typeof(Common.Graphics.RendererInfo[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((PelroTo.ModelInfoCache)o).m_otherRenderers = @m_otherRenderers;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Boxed getter for m_isPlaceholder. The bool is returned boxed.
        /// </summary>
        static object get_m_isPlaceholder_3(ref object o)
        {
            return ((PelroTo.ModelInfoCache)o).m_isPlaceholder;
        }

        /// <summary>
        /// Bools travel on the interpreter stack as Integer slots, so this writes the slot directly
        /// instead of using PushObject. No managed list entry is used.
        /// </summary>
        static StackObject* CopyToStack_m_isPlaceholder_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelroTo.ModelInfoCache)o).m_isPlaceholder;
            __ret->ObjectType = ObjectTypes.Integer;
            // true becomes 1 and false becomes 0. Advancing __ret by one marks the slot as filled.
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// Unboxing needs an actual boxed Boolean; a boxed int such as 1 throws here.
        /// </summary>
        static void set_m_isPlaceholder_3(ref object o, object v)
        {
            ((PelroTo.ModelInfoCache)o).m_isPlaceholder = (Boolean)v;
        }

        /// <summary>
        /// Reads a bool back from an Integer slot without touching __mStack.
        /// </summary>
        static StackObject* AssignFromStack_m_isPlaceholder_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Only the exact value 1 reads as true. Zero and any other integer, such as 2, give
            // false.
            Boolean @m_isPlaceholder = ptr_of_this_method->Value == 1;
            ((PelroTo.ModelInfoCache)o).m_isPlaceholder = @m_isPlaceholder;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Boxed getter for the string field m_classOverride.
        /// </summary>
        static object get_m_classOverride_4(ref object o)
        {
            return ((PelroTo.ModelInfoCache)o).m_classOverride;
        }

        /// <summary>
        /// Strings are managed objects, so the reference goes through PushObject into the managed
        /// list.
        /// </summary>
        static StackObject* CopyToStack_m_classOverride_4(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelroTo.ModelInfoCache)o).m_classOverride;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Reference cast to String; null passes through unchanged.
        /// </summary>
        static void set_m_classOverride_4(ref object o, object v)
        {
            ((PelroTo.ModelInfoCache)o).m_classOverride = (String)v;
        }

        /// <summary>
        /// Converts the slot to a String via CheckCLRTypes and stores it. The pointer is returned
        /// unchanged.
        /// </summary>
        static StackObject* AssignFromStack_m_classOverride_4(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            String @m_classOverride = (String)typeof(String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((PelroTo.ModelInfoCache)o).m_classOverride = @m_classOverride;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Boxed getter for m_defaultVFXLOD. The int is returned boxed.
        /// </summary>
        static object get_m_defaultVFXLOD_5(ref object o)
        {
            return ((PelroTo.ModelInfoCache)o).m_defaultVFXLOD;
        }

        /// <summary>
        /// The int is written straight into the slot as an Integer. For example, a field value of 3
        /// gives ObjectType Integer and Value 3. The return of __ret plus 1 moves past the filled
        /// slot.
        /// </summary>
        static StackObject* CopyToStack_m_defaultVFXLOD_5(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelroTo.ModelInfoCache)o).m_defaultVFXLOD;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Unboxing requires a boxed Int32 exactly; a boxed long or short throws.
        /// </summary>
        static void set_m_defaultVFXLOD_5(ref object o, object v)
        {
            ((PelroTo.ModelInfoCache)o).m_defaultVFXLOD = (Int32)v;
        }

        /// <summary>
        /// Reads the int directly from the slot's Value and stores it without any conversion.
        /// </summary>
        static StackObject* AssignFromStack_m_defaultVFXLOD_5(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            Int32 @m_defaultVFXLOD = ptr_of_this_method->Value;
            ((PelroTo.ModelInfoCache)o).m_defaultVFXLOD = @m_defaultVFXLOD;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Boxed getter for the SkinnedMeshInfo array field. It returns the array reference.
        /// </summary>
        static object get_m_skinnedMeshInfos_6(ref object o)
        {
            return ((PelroTo.ModelInfoCache)o).m_skinnedMeshInfos;
        }

        /// <summary>
        /// Pushes the m_skinnedMeshInfos reference at __ret and returns the next slot.
        /// </summary>
        static StackObject* CopyToStack_m_skinnedMeshInfos_6(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelroTo.ModelInfoCache)o).m_skinnedMeshInfos;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Stores v as a SkinnedMeshInfo array by reference cast; null is accepted.
        /// </summary>
        static void set_m_skinnedMeshInfos_6(ref object o, object v)
        {
            ((PelroTo.ModelInfoCache)o).m_skinnedMeshInfos = (Common.Graphics.SkinnedMeshInfo[])v;
        }

        /// <summary>
        /// Converts the stack value with CheckCLRTypes, stores it into m_skinnedMeshInfos, and
        /// returns the pointer unchanged.
        /// </summary>
        static StackObject* AssignFromStack_m_skinnedMeshInfos_6(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            Common.Graphics.SkinnedMeshInfo[] @m_skinnedMeshInfos = (Common.Graphics.SkinnedMeshInfo[])typeof(Common.Graphics.SkinnedMeshInfo[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((PelroTo.ModelInfoCache)o).m_skinnedMeshInfos = @m_skinnedMeshInfos;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Boxed getter for the Transform array m_subSlots.
        /// </summary>
        static object get_m_subSlots_7(ref object o)
        {
            return ((PelroTo.ModelInfoCache)o).m_subSlots;
        }

        /// <summary>
        /// Pushes the m_subSlots array reference onto the stack at __ret.
        /// </summary>
        static StackObject* CopyToStack_m_subSlots_7(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelroTo.ModelInfoCache)o).m_subSlots;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Stores v into m_subSlots by reference cast.
        /// </summary>
        static void set_m_subSlots_7(ref object o, object v)
        {
            ((PelroTo.ModelInfoCache)o).m_subSlots = (UnityEngine.Transform[])v;
        }

        /// <summary>
        /// Converts and stores the stack value into m_subSlots. The slot is left as is for the
        /// caller.
        /// </summary>
        static StackObject* AssignFromStack_m_subSlots_7(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            UnityEngine.Transform[] @m_subSlots = (UnityEngine.Transform[])typeof(UnityEngine.Transform[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((PelroTo.ModelInfoCache)o).m_subSlots = @m_subSlots;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Boxed getter for the Collider reference m_collider.
        /// </summary>
        static object get_m_collider_8(ref object o)
        {
            return ((PelroTo.ModelInfoCache)o).m_collider;
        }

        /// <summary>
        /// Pushes the Collider reference through the managed object list.
        /// </summary>
        static StackObject* CopyToStack_m_collider_8(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelroTo.ModelInfoCache)o).m_collider;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Stores v as a Collider; a different component type throws InvalidCastException.
        /// </summary>
        static void set_m_collider_8(ref object o, object v)
        {
            ((PelroTo.ModelInfoCache)o).m_collider = (UnityEngine.Collider)v;
        }

        /// <summary>
        /// Converts the slot to a Collider with CheckCLRTypes and stores it.
        /// </summary>
        static StackObject* AssignFromStack_m_collider_8(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            UnityEngine.Collider @m_collider = (UnityEngine.Collider)typeof(UnityEngine.Collider).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((PelroTo.ModelInfoCache)o).m_collider = @m_collider;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Boxed getter for the Animation component reference m_animation.
        /// </summary>
        static object get_m_animation_9(ref object o)
        {
            return ((PelroTo.ModelInfoCache)o).m_animation;
        }

        /// <summary>
        /// Pushes the Animation reference at __ret and returns the slot after it.
        /// </summary>
        static StackObject* CopyToStack_m_animation_9(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelroTo.ModelInfoCache)o).m_animation;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Stores v as an Animation by reference cast.
        /// </summary>
        static void set_m_animation_9(ref object o, object v)
        {
            ((PelroTo.ModelInfoCache)o).m_animation = (UnityEngine.Animation)v;
        }

        /// <summary>
        /// Converts the slot to an Animation and stores it, returning the pointer unchanged.
        /// </summary>
        static StackObject* AssignFromStack_m_animation_9(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            UnityEngine.Animation @m_animation = (UnityEngine.Animation)typeof(UnityEngine.Animation).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((PelroTo.ModelInfoCache)o).m_animation = @m_animation;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Boxed getter for the ParticleSystem array m_particleSystems.
        /// </summary>
        static object get_m_particleSystems_10(ref object o)
        {
            return ((PelroTo.ModelInfoCache)o).m_particleSystems;
        }

        /// <summary>
        /// Pushes the ParticleSystem array reference onto the interpreter stack.
        /// </summary>
        static StackObject* CopyToStack_m_particleSystems_10(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelroTo.ModelInfoCache)o).m_particleSystems;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Stores v as a ParticleSystem array; null is accepted.
        /// </summary>
        static void set_m_particleSystems_10(ref object o, object v)
        {
            ((PelroTo.ModelInfoCache)o).m_particleSystems = (UnityEngine.ParticleSystem[])v;
        }

        /// <summary>
        /// Converts and stores the stack value into m_particleSystems.
        /// </summary>
        static StackObject* AssignFromStack_m_particleSystems_10(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            UnityEngine.ParticleSystem[] @m_particleSystems = (UnityEngine.ParticleSystem[])typeof(UnityEngine.ParticleSystem[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((PelroTo.ModelInfoCache)o).m_particleSystems = @m_particleSystems;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Boxed getter for the VFXInfo_PS array m_particleSystemsInfo.
        /// </summary>
        static object get_m_particleSystemsInfo_11(ref object o)
        {
            return ((PelroTo.ModelInfoCache)o).m_particleSystemsInfo;
        }

        /// <summary>
        /// Pushes the m_particleSystemsInfo reference at __ret.
        /// </summary>
        static StackObject* CopyToStack_m_particleSystemsInfo_11(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelroTo.ModelInfoCache)o).m_particleSystemsInfo;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Stores v into m_particleSystemsInfo by reference cast.
        /// </summary>
        static void set_m_particleSystemsInfo_11(ref object o, object v)
        {
            ((PelroTo.ModelInfoCache)o).m_particleSystemsInfo = (Common.Graphics.VFXInfo_PS[])v;
        }

        /// <summary>
        /// Converts the slot with CheckCLRTypes and assigns it to m_particleSystemsInfo.
        /// </summary>
        static StackObject* AssignFromStack_m_particleSystemsInfo_11(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            Common.Graphics.VFXInfo_PS[] @m_particleSystemsInfo = (Common.Graphics.VFXInfo_PS[])typeof(Common.Graphics.VFXInfo_PS[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((PelroTo.ModelInfoCache)o).m_particleSystemsInfo = @m_particleSystemsInfo;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Boxed getter for the TrailRenderer array m_trailRenderers.
        /// </summary>
        static object get_m_trailRenderers_12(ref object o)
        {
            return ((PelroTo.ModelInfoCache)o).m_trailRenderers;
        }

        /// <summary>
        /// Pushes the TrailRenderer array reference and returns the next free slot.
        /// </summary>
        static StackObject* CopyToStack_m_trailRenderers_12(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelroTo.ModelInfoCache)o).m_trailRenderers;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Stores v as a TrailRenderer array; null is accepted.
        /// </summary>
        static void set_m_trailRenderers_12(ref object o, object v)
        {
            ((PelroTo.ModelInfoCache)o).m_trailRenderers = (UnityEngine.TrailRenderer[])v;
        }

        /// <summary>
        /// Converts and stores the stack value into m_trailRenderers, returning the same pointer.
        /// </summary>
        static StackObject* AssignFromStack_m_trailRenderers_12(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            UnityEngine.TrailRenderer[] @m_trailRenderers = (UnityEngine.TrailRenderer[])typeof(UnityEngine.TrailRenderer[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((PelroTo.ModelInfoCache)o).m_trailRenderers = @m_trailRenderers;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Boxed getter for the VFXInfo_TR array m_trailRenderersInfo.
        /// </summary>
        static object get_m_trailRenderersInfo_13(ref object o)
        {
            return ((PelroTo.ModelInfoCache)o).m_trailRenderersInfo;
        }

        /// <summary>
        /// Pushes the m_trailRenderersInfo reference at __ret.
        /// </summary>
        static StackObject* CopyToStack_m_trailRenderersInfo_13(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelroTo.ModelInfoCache)o).m_trailRenderersInfo;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Stores v into m_trailRenderersInfo by reference cast.
        /// </summary>
        static void set_m_trailRenderersInfo_13(ref object o, object v)
        {
            ((PelroTo.ModelInfoCache)o).m_trailRenderersInfo = (Common.Graphics.VFXInfo_TR[])v;
        }

        /// <summary>
        /// Converts the slot and assigns it to m_trailRenderersInfo. Like every AssignFromStack
        /// here, it returns ptr_of_this_method unchanged and leaves freeing the slot to the caller.
        /// </summary>
        static StackObject* AssignFromStack_m_trailRenderersInfo_13(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            Common.Graphics.VFXInfo_TR[] @m_trailRenderersInfo = (Common.Graphics.VFXInfo_TR[])typeof(Common.Graphics.VFXInfo_TR[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((PelroTo.ModelInfoCache)o).m_trailRenderersInfo = @m_trailRenderersInfo;
            return ptr_of_this_method;
        }


    }
}
