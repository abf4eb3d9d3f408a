/*
 * Exposes NGUIText's static methods and fields to interpreted ILRuntime code through direct calls
 * on the interpreter stack, without reflection at call time. Register looks up five methods and
 * nineteen fields by name and gives each one to the AppDomain along with delegates defined below.
 * Each method wrapper reads its arguments from the StackObject stack, calls the real NGUIText
 * method, and writes the result back where the first argument was. Each field gets a boxed
 * getter/setter pair that works through object, and a CopyToStack/AssignFromStack pair that moves
 * the value between the static field and a stack slot. All state is NGUIText's own static fields,
 * so a write from script is visible to every other caller of NGUIText.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.Reflection;
using ILRuntime.CLR.Utils;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class NGUIText_Binding
    {
        /// <summary>
        /// Redirections and field bindings are keyed by the MethodBase or FieldInfo found here.
        /// Each name and argument-type list below must therefore match the real NGUIText
        /// declaration exactly for the delegate to be attached to the intended member.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // Finds public static or instance members declared on NGUIText itself. DeclaredOnly
            // leaves out anything inherited from a base type, and non-public members are never
            // matched.
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(NGUIText);
            // Each args array is the exact parameter list, so GetMethod chooses the overload with
            // that signature. Here it picks EncodeColor(Color) over any other EncodeColor overload
            // that may exist.
            args = new Type[]{typeof(UnityEngine.Color)};
            method = type.GetMethod("EncodeColor", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, EncodeColor_0);
            // The order matters as well as the types: (string, int) matches ParseColor24(text,
            // offset) but not a method that takes the int first.
            args = new Type[]{typeof(System.String), typeof(System.Int32)};
            method = type.GetMethod("ParseColor24", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ParseColor24_1);
            args = new Type[]{typeof(UnityEngine.Color)};
            method = type.GetMethod("EncodeColor24", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, EncodeColor24_2);
            // An empty type array selects the parameterless Update overload.
            args = new Type[]{};
            method = type.GetMethod("Update", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Update_3);
            // The lookup needs a single-string overload of CalculatePrintedSize; overloads with
            // extra parameters are not matched.
            args = new Type[]{typeof(System.String)};
            method = type.GetMethod("CalculatePrintedSize", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, CalculatePrintedSize_4);

            // Each field registers four delegates that share a numeric suffix: a boxed getter and
            // setter, then a stack copy-out and assign-in pair. The suffix only groups the four
            // delegates and has no meaning inside NGUIText.
            field = type.GetField("dynamicFont", flag);
            app.RegisterCLRFieldGetter(field, get_dynamicFont_0);
            app.RegisterCLRFieldSetter(field, set_dynamicFont_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_dynamicFont_0, AssignFromStack_dynamicFont_0);
            field = type.GetField("bitmapFont", flag);
            app.RegisterCLRFieldGetter(field, get_bitmapFont_1);
            app.RegisterCLRFieldSetter(field, set_bitmapFont_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_bitmapFont_1, AssignFromStack_bitmapFont_1);
            // From here on, int fields use inline stack slots, while Color, enum and object fields
            // go through PushObject and CheckCLRTypes.
            field = type.GetField("fontSize", flag);
            app.RegisterCLRFieldGetter(field, get_fontSize_2);
            app.RegisterCLRFieldSetter(field, set_fontSize_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_fontSize_2, AssignFromStack_fontSize_2);
            field = type.GetField("fontStyle", flag);
            app.RegisterCLRFieldGetter(field, get_fontStyle_3);
            app.RegisterCLRFieldSetter(field, set_fontStyle_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_fontStyle_3, AssignFromStack_fontStyle_3);
            field = type.GetField("rectWidth", flag);
            app.RegisterCLRFieldGetter(field, get_rectWidth_4);
            app.RegisterCLRFieldSetter(field, set_rectWidth_4);
            app.RegisterCLRFieldBinding(field, CopyToStack_rectWidth_4, AssignFromStack_rectWidth_4);
            field = type.GetField("rectHeight", flag);
            app.RegisterCLRFieldGetter(field, get_rectHeight_5);
            app.RegisterCLRFieldSetter(field, set_rectHeight_5);
            app.RegisterCLRFieldBinding(field, CopyToStack_rectHeight_5, AssignFromStack_rectHeight_5);
            field = type.GetField("regionWidth", flag);
            app.RegisterCLRFieldGetter(field, get_regionWidth_6);
            app.RegisterCLRFieldSetter(field, set_regionWidth_6);
            app.RegisterCLRFieldBinding(field, CopyToStack_regionWidth_6, AssignFromStack_regionWidth_6);
            field = type.GetField("regionHeight", flag);
            app.RegisterCLRFieldGetter(field, get_regionHeight_7);
            app.RegisterCLRFieldSetter(field, set_regionHeight_7);
            app.RegisterCLRFieldBinding(field, CopyToStack_regionHeight_7, AssignFromStack_regionHeight_7);
            field = type.GetField("gradient", flag);
            app.RegisterCLRFieldGetter(field, get_gradient_8);
            app.RegisterCLRFieldSetter(field, set_gradient_8);
            app.RegisterCLRFieldBinding(field, CopyToStack_gradient_8, AssignFromStack_gradient_8);
            field = type.GetField("gradientTop", flag);
            app.RegisterCLRFieldGetter(field, get_gradientTop_9);
            app.RegisterCLRFieldSetter(field, set_gradientTop_9);
            app.RegisterCLRFieldBinding(field, CopyToStack_gradientTop_9, AssignFromStack_gradientTop_9);
            field = type.GetField("gradientBottom", flag);
            app.RegisterCLRFieldGetter(field, get_gradientBottom_10);
            app.RegisterCLRFieldSetter(field, set_gradientBottom_10);
            app.RegisterCLRFieldBinding(field, CopyToStack_gradientBottom_10, AssignFromStack_gradientBottom_10);
            field = type.GetField("encoding", flag);
            app.RegisterCLRFieldGetter(field, get_encoding_11);
            app.RegisterCLRFieldSetter(field, set_encoding_11);
            app.RegisterCLRFieldBinding(field, CopyToStack_encoding_11, AssignFromStack_encoding_11);
            field = type.GetField("premultiply", flag);
            app.RegisterCLRFieldGetter(field, get_premultiply_12);
            app.RegisterCLRFieldSetter(field, set_premultiply_12);
            app.RegisterCLRFieldBinding(field, CopyToStack_premultiply_12, AssignFromStack_premultiply_12);
            field = type.GetField("symbolStyle", flag);
            app.RegisterCLRFieldGetter(field, get_symbolStyle_13);
            app.RegisterCLRFieldSetter(field, set_symbolStyle_13);
            app.RegisterCLRFieldBinding(field, CopyToStack_symbolStyle_13, AssignFromStack_symbolStyle_13);
            field = type.GetField("maxLines", flag);
            app.RegisterCLRFieldGetter(field, get_maxLines_14);
            app.RegisterCLRFieldSetter(field, set_maxLines_14);
            app.RegisterCLRFieldBinding(field, CopyToStack_maxLines_14, AssignFromStack_maxLines_14);
            field = type.GetField("spacingX", flag);
            app.RegisterCLRFieldGetter(field, get_spacingX_15);
            app.RegisterCLRFieldSetter(field, set_spacingX_15);
            app.RegisterCLRFieldBinding(field, CopyToStack_spacingX_15, AssignFromStack_spacingX_15);
            field = type.GetField("spacingY", flag);
            app.RegisterCLRFieldGetter(field, get_spacingY_16);
            app.RegisterCLRFieldSetter(field, set_spacingY_16);
            app.RegisterCLRFieldBinding(field, CopyToStack_spacingY_16, AssignFromStack_spacingY_16);
            field = type.GetField("fontScale", flag);
            app.RegisterCLRFieldGetter(field, get_fontScale_17);
            app.RegisterCLRFieldSetter(field, set_fontScale_17);
            app.RegisterCLRFieldBinding(field, CopyToStack_fontScale_17, AssignFromStack_fontScale_17);
            field = type.GetField("alignment", flag);
            app.RegisterCLRFieldGetter(field, get_alignment_18);
            app.RegisterCLRFieldSetter(field, set_alignment_18);
            app.RegisterCLRFieldBinding(field, CopyToStack_alignment_18, AssignFromStack_alignment_18);
        }

        /// <summary>
        /// With one argument on the stack, the argument slot at esp-1 is also the result slot. The
        /// caller's stack drops the Color and gains the encoded result in that same position.
        /// </summary>
        static StackObject* EncodeColor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // __ret points at the argument slot, so the result overwrites the Color only after the
            // Color has been read below.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The slot is first turned into an object and passed through CheckCLRTypes with the
            // value-type flag, then unboxed to Color.
            UnityEngine.Color @c = (UnityEngine.Color)typeof(UnityEngine.Color).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            // The slot is released before the call because it is about to be reused for the return
            // value.
            __intp.Free(ptr_of_this_method);


            var result_of_this_method = global::NGUIText.EncodeColor(@c);

            // PushObject stores the result at __ret. The pointer it returns is the new stack top,
            // one slot above __ret.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Arguments sit in call order, so the last one (offset) is at esp-1 and the first (text)
        /// is at esp-2. The result replaces text at esp-2, and the stack ends one slot lower than
        /// it started.
        /// </summary>
        static StackObject* ParseColor24_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // An int is stored inline in the slot's Value field, so it is read directly with no
            // conversion and no release.
            System.Int32 @offset = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // A string is held as an object reference, so it goes through ToObject and
            // CheckCLRTypes, and only this slot is freed.
            System.String @text = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            // Both arguments are read before the call, because the result is written over the text
            // slot.
            var result_of_this_method = global::NGUIText.ParseColor24(@text, @offset);

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Same layout as EncodeColor_0: one Color argument at esp-1, and the result from
        /// EncodeColor24 is written into that slot.
        /// </summary>
        static StackObject* EncodeColor24_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            UnityEngine.Color @c = (UnityEngine.Color)typeof(UnityEngine.Color).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);


            var result_of_this_method = global::NGUIText.EncodeColor24(@c);

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// No arguments and no return value, so __ret is esp itself and the stack top comes back
        /// unchanged. ptr_of_this_method and __domain are declared but never used.
        /// </summary>
        static StackObject* Update_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);


            global::NGUIText.Update();

            return __ret;
        }

        /// <summary>
        /// There are two return paths for the Vector2 result, depending on whether CLRBindings
        /// holds a Vector2 value binder.
        /// </summary>
        static StackObject* CalculatePrintedSize_4(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The single string argument at esp-1 becomes the result slot.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.String @text = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            var result_of_this_method = global::NGUIText.CalculatePrintedSize(@text);

            // With a binder, the struct is written straight into the stack slot at __ret and the
            // new top is __ret + 1. Without one, the Vector2 is boxed and pushed through
            // PushObject.
            if(CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector2_Binding_Binder.PushValue(ref result_of_this_method, __intp, __ret, __mStack);
                return __ret + 1;
            }
            else
                return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }


        /// <summary>
        /// In this getter and the others, o would carry a target instance. The fields are static,
        /// so o is ignored and the value is returned as object.
        /// </summary>
        static object get_dynamicFont_0(ref object o)
        {
            return global::NGUIText.dynamicFont;
        }
        /// <summary>
        /// Stack copy-out: the Font reference is pushed at __ret, and the slot after it is returned
        /// as the new top.
        /// </summary>
        static StackObject* CopyToStack_dynamicFont_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::NGUIText.dynamicFont;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// The cast accepts a Font or null. Anything else throws InvalidCastException.
        /// </summary>
        static void set_dynamicFont_0(ref object o, object v)
        {
            global::NGUIText.dynamicFont = (UnityEngine.Font)v;
        }
        /// <summary>
        /// Stack assign-in: the slot is read as an object, converted through CheckCLRTypes, cast to
        /// Font and stored. The same slot pointer is returned.
        /// </summary>
        static StackObject* AssignFromStack_dynamicFont_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
        ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::NGUIText.dynamicFont = (UnityEngine.Font)typeof(UnityEngine.Font).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));

            return ptr_of_this_method;
        }

        static object get_bitmapFont_1(ref object o)
        {
            return global::NGUIText.bitmapFont;
        }
        /// <summary>
        /// Cross-binding adaptors are unwrapped before pushing, so interpreted code gets its own
        /// instance back.
        /// </summary>
        static StackObject* CopyToStack_bitmapFont_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::NGUIText.bitmapFont;
            object obj_result_of_this_method = result_of_this_method;
            // An adaptor wraps a script-side object. Pushing ILInstance hands the interpreter the
            // object it created rather than the CLR wrapper around it.
            if(obj_result_of_this_method is CrossBindingAdaptorType)
            {    
                return ILIntepreter.PushObject(__ret, __mStack, ((CrossBindingAdaptorType)obj_result_of_this_method).ILInstance);
            }
            // An ordinary UIFont, or null, is pushed as it is.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// v must be a UIFont or null. If script code assigns an interpreted instance here
        /// directly, the cast fails unless that object is a UIFont.
        /// </summary>
        static void set_bitmapFont_1(ref object o, object v)
        {
            global::NGUIText.bitmapFont = (UIFont)v;
        }
        static StackObject* AssignFromStack_bitmapFont_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
        ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The read does not unwrap an ILInstance. The value only has to survive CheckCLRTypes
            // and the cast to UIFont.
            global::NGUIText.bitmapFont = (UIFont)typeof(UIFont).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));

            return ptr_of_this_method;
        }

        static object get_fontSize_2(ref object o)
        {
            return global::NGUIText.fontSize;
        }
        /// <summary>
        /// Ints are written inline: the slot is tagged Integer and its Value holds the number. For
        /// example, a fontSize of 24 becomes ObjectType Integer with Value 24, with no entry in the
        /// managed stack list.
        /// </summary>
        static StackObject* CopyToStack_fontSize_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::NGUIText.fontSize;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            // The value takes exactly one slot, so the next free slot is __ret + 1.
            return __ret + 1;
        }

        /// <summary>
        /// Unboxing needs v to be a boxed int exactly. A boxed long, short or float throws
        /// InvalidCastException instead of being converted.
        /// </summary>
        static void set_fontSize_2(ref object o, object v)
        {
            global::NGUIText.fontSize = (System.Int32)v;
        }
        /// <summary>
        /// The slot's Value is read as an int without checking its ObjectType, so the caller must
        /// have put an Integer there.
        /// </summary>
        static StackObject* AssignFromStack_fontSize_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
        ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::NGUIText.fontSize = ptr_of_this_method->Value;

            return ptr_of_this_method;
        }

        static object get_fontStyle_3(ref object o)
        {
            return global::NGUIText.fontStyle;
        }
        /// <summary>
        /// The enum is pushed as a boxed object rather than inline as an integer.
        /// </summary>
        static StackObject* CopyToStack_fontStyle_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::NGUIText.fontStyle;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// v must be a boxed FontStyle, or something unboxing accepts for FontStyle's underlying
        /// type.
        /// </summary>
        static void set_fontStyle_3(ref object o, object v)
        {
            global::NGUIText.fontStyle = (UnityEngine.FontStyle)v;
        }
        static StackObject* AssignFromStack_fontStyle_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
        ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The enum and value-type flags let CheckCLRTypes convert whatever the stack holds
            // into FontStyle before the cast.
            global::NGUIText.fontStyle = (UnityEngine.FontStyle)typeof(UnityEngine.FontStyle).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);

            return ptr_of_this_method;
        }

        static object get_rectWidth_4(ref object o)
        {
            return global::NGUIText.rectWidth;
        }
        /// <summary>
        /// Same inline Integer layout as fontSize.
        /// </summary>
        static StackObject* CopyToStack_rectWidth_4(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::NGUIText.rectWidth;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static void set_rectWidth_4(ref object o, object v)
        {
            global::NGUIText.rectWidth = (System.Int32)v;
        }
        /// <summary>
        /// Takes the slot's raw int Value, with no range check against any size limit.
        /// </summary>
        static StackObject* AssignFromStack_rectWidth_4(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
        ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::NGUIText.rectWidth = ptr_of_this_method->Value;

            return ptr_of_this_method;
        }

        static object get_rectHeight_5(ref object o)
        {
            return global::NGUIText.rectHeight;
        }
        /// <summary>
        /// Same inline Integer layout as fontSize.
        /// </summary>
        static StackObject* CopyToStack_rectHeight_5(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::NGUIText.rectHeight;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static void set_rectHeight_5(ref object o, object v)
        {
            global::NGUIText.rectHeight = (System.Int32)v;
        }
        static StackObject* AssignFromStack_rectHeight_5(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
        ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::NGUIText.rectHeight = ptr_of_this_method->Value;

            return ptr_of_this_method;
        }

        static object get_regionWidth_6(ref object o)
        {
            return global::NGUIText.regionWidth;
        }
        /// <summary>
        /// Same inline Integer layout as fontSize.
        /// </summary>
        static StackObject* CopyToStack_regionWidth_6(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::NGUIText.regionWidth;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static void set_regionWidth_6(ref object o, object v)
        {
            global::NGUIText.regionWidth = (System.Int32)v;
        }
        static StackObject* AssignFromStack_regionWidth_6(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
        ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::NGUIText.regionWidth = ptr_of_this_method->Value;

            return ptr_of_this_method;
        }

        static object get_regionHeight_7(ref object o)
        {
            return global::NGUIText.regionHeight;
        }
        /// <summary>
        /// Same inline Integer layout as fontSize.
        /// </summary>
        static StackObject* CopyToStack_regionHeight_7(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::NGUIText.regionHeight;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static void set_regionHeight_7(ref object o, object v)
        {
            global::NGUIText.regionHeight = (System.Int32)v;
        }
        static StackObject* AssignFromStack_regionHeight_7(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
        ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::NGUIText.regionHeight = ptr_of_this_method->Value;

            return ptr_of_this_method;
        }

        static object get_gradient_8(ref object o)
        {
            return global::NGUIText.gradient;
        }
        /// <summary>
        /// Booleans are stored in Integer slots, with true as 1 and false as 0.
        /// </summary>
        static StackObject* CopyToStack_gradient_8(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::NGUIText.gradient;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// v must be a boxed bool. A boxed 0 or 1 int throws on unboxing.
        /// </summary>
        static void set_gradient_8(ref object o, object v)
        {
            global::NGUIText.gradient = (System.Boolean)v;
        }
        static StackObject* AssignFromStack_gradient_8(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
        ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Only a Value of exactly 1 reads as true. A slot holding 0, 2 or -1 gives false.
            global::NGUIText.gradient = ptr_of_this_method->Value == 1;

            return ptr_of_this_method;
        }

        static object get_gradientTop_9(ref object o)
        {
            return global::NGUIText.gradientTop;
        }
        /// <summary>
        /// Color is a struct, so it is boxed and pushed through PushObject rather than inline.
        /// </summary>
        static StackObject* CopyToStack_gradientTop_9(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::NGUIText.gradientTop;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_gradientTop_9(ref object o, object v)
        {
            global::NGUIText.gradientTop = (UnityEngine.Color)v;
        }
        /// <summary>
        /// Converted in the same way as EncodeColor_0's argument: ToObject, then CheckCLRTypes with
        /// the value-type flag, then unboxing to Color.
        /// </summary>
        static StackObject* AssignFromStack_gradientTop_9(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
        ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::NGUIText.gradientTop = (UnityEngine.Color)typeof(UnityEngine.Color).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);

            return ptr_of_this_method;
        }

        static object get_gradientBottom_10(ref object o)
        {
            return global::NGUIText.gradientBottom;
        }
        /// <summary>
        /// Same boxed push as gradientTop.
        /// </summary>
        static StackObject* CopyToStack_gradientBottom_10(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::NGUIText.gradientBottom;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_gradientBottom_10(ref object o, object v)
        {
            global::NGUIText.gradientBottom = (UnityEngine.Color)v;
        }
        /// <summary>
        /// Same conversion as gradientTop.
        /// </summary>
        static StackObject* AssignFromStack_gradientBottom_10(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
        ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::NGUIText.gradientBottom = (UnityEngine.Color)typeof(UnityEngine.Color).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);

            return ptr_of_this_method;
        }

        static object get_encoding_11(ref object o)
        {
            return global::NGUIText.encoding;
        }
        /// <summary>
        /// Same 1/0 Integer encoding as gradient.
        /// </summary>
        static StackObject* CopyToStack_encoding_11(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::NGUIText.encoding;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        static void set_encoding_11(ref object o, object v)
        {
            global::NGUIText.encoding = (System.Boolean)v;
        }
        /// <summary>
        /// As with gradient, only a Value of 1 sets encoding to true.
        /// </summary>
        static StackObject* AssignFromStack_encoding_11(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
        ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::NGUIText.encoding = ptr_of_this_method->Value == 1;

            return ptr_of_this_method;
        }

        static object get_premultiply_12(ref object o)
        {
            return global::NGUIText.premultiply;
        }
        /// <summary>
        /// Same 1/0 Integer encoding as gradient.
        /// </summary>
        static StackObject* CopyToStack_premultiply_12(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::NGUIText.premultiply;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        static void set_premultiply_12(ref object o, object v)
        {
            global::NGUIText.premultiply = (System.Boolean)v;
        }
        /// <summary>
        /// Only a Value of 1 sets premultiply to true.
        /// </summary>
        static StackObject* AssignFromStack_premultiply_12(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
        ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::NGUIText.premultiply = ptr_of_this_method->Value == 1;

            return ptr_of_this_method;
        }

        static object get_symbolStyle_13(ref object o)
        {
            return global::NGUIText.symbolStyle;
        }
        /// <summary>
        /// The nested SymbolStyle enum is pushed boxed through PushObject.
        /// </summary>
        static StackObject* CopyToStack_symbolStyle_13(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::NGUIText.symbolStyle;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// v must unbox to SymbolStyle.
        /// </summary>
        static void set_symbolStyle_13(ref object o, object v)
        {
            global::NGUIText.symbolStyle = (global::NGUIText.SymbolStyle)v;
        }
        static StackObject* AssignFromStack_symbolStyle_13(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
        ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Uses the same enum conversion through CheckCLRTypes as fontStyle.
            global::NGUIText.symbolStyle = (global::NGUIText.SymbolStyle)typeof(global::NGUIText.SymbolStyle).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);

            return ptr_of_this_method;
        }

        static object get_maxLines_14(ref object o)
        {
            return global::NGUIText.maxLines;
        }
        /// <summary>
        /// Same inline Integer layout as fontSize. The value is copied as it is, whether it is zero
        /// or negative.
        /// </summary>
        static StackObject* CopyToStack_maxLines_14(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::NGUIText.maxLines;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static void set_maxLines_14(ref object o, object v)
        {
            global::NGUIText.maxLines = (System.Int32)v;
        }
        /// <summary>
        /// Reads the raw int Value, as the other int fields do.
        /// </summary>
        static StackObject* AssignFromStack_maxLines_14(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
        ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::NGUIText.maxLines = ptr_of_this_method->Value;

            return ptr_of_this_method;
        }

        /// <summary>
        /// The float value is boxed as System.Single on the way out.
        /// </summary>
        static object get_spacingX_15(ref object o)
        {
            return global::NGUIText.spacingX;
        }
        /// <summary>
        /// v must be a boxed float. A boxed double or int throws InvalidCastException.
        /// </summary>
        static void set_spacingX_15(ref object o, object v)
        {
            global::NGUIText.spacingX = (System.Single)v;
        }

        static object get_spacingY_16(ref object o)
        {
            return global::NGUIText.spacingY;
        }
        /// <summary>
        /// Same unboxing rule as spacingX: only a boxed float is accepted.
        /// </summary>
        static void set_spacingY_16(ref object o, object v)
        {
            global::NGUIText.spacingY = (System.Single)v;
        }

        static object get_fontScale_17(ref object o)
        {
            return global::NGUIText.fontScale;
        }
        /// <summary>
        /// Same unboxing rule as spacingX.
        /// </summary>
        static void set_fontScale_17(ref object o, object v)
        {
            global::NGUIText.fontScale = (System.Single)v;
        }

        static object get_alignment_18(ref object o)
        {
            return global::NGUIText.alignment;
        }
        /// <summary>
        /// The nested Alignment enum is pushed boxed through PushObject.
        /// </summary>
        static StackObject* CopyToStack_alignment_18(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::NGUIText.alignment;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// v must unbox to Alignment.
        /// </summary>
        static void set_alignment_18(ref object o, object v)
        {
            global::NGUIText.alignment = (global::NGUIText.Alignment)v;
        }
        static StackObject* AssignFromStack_alignment_18(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
        ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Uses the same enum conversion through CheckCLRTypes as fontStyle, so the stack value
            // is brought to Alignment before the cast.
            global::NGUIText.alignment = (global::NGUIText.Alignment)typeof(global::NGUIText.Alignment).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);

            return ptr_of_this_method;
        }


    }
}
