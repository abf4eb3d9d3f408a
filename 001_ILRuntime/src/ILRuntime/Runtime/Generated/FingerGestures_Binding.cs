/*
 * Exposes the twelve static gesture delegate fields of FingerGestures to ILRuntime's interpreter,
 * so interpreted code can read, subscribe to and replace them. Register looks up each field once
 * and gives the AppDomain four callbacks for it. A getter and a setter move the value as a boxed
 * object. A CopyToStack/AssignFromStack pair moves it directly between the field and the
 * interpreter's evaluation stack. All four callbacks of one field touch the same static field, so
 * the ref object o argument plays no part, and a value written through either path is seen by
 * both.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.Reflection;
using ILRuntime.CLR.Utils;
using UnityEngine;
namespace ILRuntime.Runtime.Generated
{
    /// <summary>
    /// Keeps no state of its own; every method forwards straight to a static member of
    /// FingerGestures, and the numeric suffix on a method name ties together the four callbacks of
    /// one field.
    /// </summary>
    unsafe class FingerGestures_Binding
    {
        /// <summary>
        /// Register has to run on the AppDomain before these callbacks can serve interpreted code.
        /// Each registration is tied to the FieldInfo passed in, so a callback group must be
        /// registered under the field it actually reads and writes.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly limits the lookup to fields declared on FingerGestures itself, so an
            // inherited field would not be found. The other four flags let this one flag set match
            // a field whatever its access level or whether it is static.
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            Type type = typeof(global::FingerGestures);
            // Reused for every field in turn; each block below overwrites it with a fresh lookup
            // before registering anything.
            FieldInfo field;
            // GetField needs the exact declared name. Each block then registers the same three
            // things: the boxed getter, the boxed setter, and the stack-level pair.
            field = type.GetField("OnFingerDown", flag);
            app.RegisterCLRFieldGetter(field, get_OnFingerDown_0);
            app.RegisterCLRFieldSetter(field, set_OnFingerDown_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_OnFingerDown_0, AssignFromStack_OnFingerDown_0);
            field = type.GetField("OnFingerMove", flag);
            app.RegisterCLRFieldGetter(field, get_OnFingerMove_1);
            app.RegisterCLRFieldSetter(field, set_OnFingerMove_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_OnFingerMove_1, AssignFromStack_OnFingerMove_1);
            field = type.GetField("OnFingerUp", flag);
            app.RegisterCLRFieldGetter(field, get_OnFingerUp_2);
            app.RegisterCLRFieldSetter(field, set_OnFingerUp_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_OnFingerUp_2, AssignFromStack_OnFingerUp_2);
            // OnLongPressing and OnLongPress are separate fields that share the
            // LongPressEventHandler type, so their callbacks differ only in which field they
            // touch.
            field = type.GetField("OnLongPressing", flag);
            app.RegisterCLRFieldGetter(field, get_OnLongPressing_3);
            app.RegisterCLRFieldSetter(field, set_OnLongPressing_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_OnLongPressing_3, AssignFromStack_OnLongPressing_3);
            field = type.GetField("OnLongPress", flag);
            app.RegisterCLRFieldGetter(field, get_OnLongPress_4);
            app.RegisterCLRFieldSetter(field, set_OnLongPress_4);
            app.RegisterCLRFieldBinding(field, CopyToStack_OnLongPress_4, AssignFromStack_OnLongPress_4);
            field = type.GetField("OnFingerSwipe", flag);
            app.RegisterCLRFieldGetter(field, get_OnFingerSwipe_5);
            app.RegisterCLRFieldSetter(field, set_OnFingerSwipe_5);
            app.RegisterCLRFieldBinding(field, CopyToStack_OnFingerSwipe_5, AssignFromStack_OnFingerSwipe_5);
            // OnPinchBegin and OnPinchEnd both hold a PinchEventHandler, while OnPinchMove holds a
            // PinchMoveEventHandler; the casts in the matching setters below follow that split.
            field = type.GetField("OnPinchBegin", flag);
            app.RegisterCLRFieldGetter(field, get_OnPinchBegin_6);
            app.RegisterCLRFieldSetter(field, set_OnPinchBegin_6);
            app.RegisterCLRFieldBinding(field, CopyToStack_OnPinchBegin_6, AssignFromStack_OnPinchBegin_6);
            field = type.GetField("OnPinchMove", flag);
            app.RegisterCLRFieldGetter(field, get_OnPinchMove_7);
            app.RegisterCLRFieldSetter(field, set_OnPinchMove_7);
            app.RegisterCLRFieldBinding(field, CopyToStack_OnPinchMove_7, AssignFromStack_OnPinchMove_7);
            field = type.GetField("OnPinchEnd", flag);
            app.RegisterCLRFieldGetter(field, get_OnPinchEnd_8);
            app.RegisterCLRFieldSetter(field, set_OnPinchEnd_8);
            app.RegisterCLRFieldBinding(field, CopyToStack_OnPinchEnd_8, AssignFromStack_OnPinchEnd_8);
            // Unlike pinch, each of the three rotation fields has its own handler type: begin,
            // move and end.
            field = type.GetField("OnRotationBegin", flag);
            app.RegisterCLRFieldGetter(field, get_OnRotationBegin_9);
            app.RegisterCLRFieldSetter(field, set_OnRotationBegin_9);
            app.RegisterCLRFieldBinding(field, CopyToStack_OnRotationBegin_9, AssignFromStack_OnRotationBegin_9);
            field = type.GetField("OnRotationMove", flag);
            app.RegisterCLRFieldGetter(field, get_OnRotationMove_10);
            app.RegisterCLRFieldSetter(field, set_OnRotationMove_10);
            app.RegisterCLRFieldBinding(field, CopyToStack_OnRotationMove_10, AssignFromStack_OnRotationMove_10);
            // Last of the twelve registrations. A field added to FingerGestures needs its own
            // block here and four matching callbacks below before interpreted access to it goes
            // through these bindings.
            field = type.GetField("OnRotationEnd", flag);
            app.RegisterCLRFieldGetter(field, get_OnRotationEnd_11);
            app.RegisterCLRFieldSetter(field, set_OnRotationEnd_11);
            app.RegisterCLRFieldBinding(field, CopyToStack_OnRotationEnd_11, AssignFromStack_OnRotationEnd_11);


        }



        /// <summary>
        /// Returns the current delegate boxed as object, or null when no handler is attached. o is
        /// ignored because the field is static.
        /// </summary>
        static object get_OnFingerDown_0(ref object o)
        {
            return global::FingerGestures.OnFingerDown;
        }
        /// <summary>
        /// Reads the field and pushes the delegate, or null, into the slot at __ret. __mStack is
        /// passed so the managed reference can be kept outside the unmanaged slot.
        /// </summary>
        static StackObject* CopyToStack_OnFingerDown_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::FingerGestures.OnFingerDown;
            // The pointer PushObject returns is handed back to the interpreter as the new stack
            // position after the pushed value.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        /// <summary>
        /// Replaces the whole delegate, so any handlers already attached are dropped. Null passes
        /// the cast and clears the field; an object of any other type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        static void set_OnFingerDown_0(ref object o, object v)
        {
            global::FingerGestures.OnFingerDown = (global::FingerGestures.FingerDownEventHandler)v;
        }
        /// <summary>
        /// Stores the value found at ptr_of_this_method into the field. Nothing is pushed, so the
        /// same pointer is returned unchanged.
        /// </summary>
        static StackObject* AssignFromStack_OnFingerDown_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            // ToObject turns the stack slot into a CLR object. TypeFlags.IsDelegate lets
            // CheckCLRTypes convert a delegate created in interpreted code into a
            // FingerDownEventHandler, so the cast receives a CLR delegate.
            var v = (global::FingerGestures.FingerDownEventHandler)typeof(global::FingerGestures.FingerDownEventHandler).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            // A += in interpreted code reaches the field as read, combine, then store. This plain
            // assignment therefore keeps the combined delegate rather than adding to it a second
            // time.
            global::FingerGestures.OnFingerDown = v;
            return ptr_of_this_method;
        }
        /// <summary>
        /// Same boxed-read pattern as the OnFingerDown getter; only the field differs.
        /// </summary>
        static object get_OnFingerMove_1(ref object o)
        {
            return global::FingerGestures.OnFingerMove;
        }
        static StackObject* CopyToStack_OnFingerMove_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::FingerGestures.OnFingerMove;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        static void set_OnFingerMove_1(ref object o, object v)
        {
            // Each setter's cast type must be the declared type of its own field; a cast copied
            // from a neighbouring block would make every assignment through this path throw.
            global::FingerGestures.OnFingerMove = (global::FingerGestures.FingerMoveEventHandler)v;
        }
        static StackObject* AssignFromStack_OnFingerMove_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            // Same conversion as for OnFingerDown, aimed at FingerMoveEventHandler; the stack
            // pointer again comes back untouched.
            var v = (global::FingerGestures.FingerMoveEventHandler)typeof(global::FingerGestures.FingerMoveEventHandler).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            global::FingerGestures.OnFingerMove = v;
            return ptr_of_this_method;
        }
        static object get_OnFingerUp_2(ref object o)
        {
            return global::FingerGestures.OnFingerUp;
        }
        static StackObject* CopyToStack_OnFingerUp_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::FingerGestures.OnFingerUp;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        static void set_OnFingerUp_2(ref object o, object v)
        {
            // FingerUpEventHandler is the type OnFingerUp declares, so a handler built for
            // finger-down cannot be stored here.
            global::FingerGestures.OnFingerUp = (global::FingerGestures.FingerUpEventHandler)v;
        }
        static StackObject* AssignFromStack_OnFingerUp_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            // A null slot stays null through the conversion and the cast, which unsubscribes every
            // handler on OnFingerUp.
            var v = (global::FingerGestures.FingerUpEventHandler)typeof(global::FingerGestures.FingerUpEventHandler).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            global::FingerGestures.OnFingerUp = v;
            return ptr_of_this_method;
        }
        static object get_OnLongPressing_3(ref object o)
        {
            return global::FingerGestures.OnLongPressing;
        }
        static StackObject* CopyToStack_OnLongPressing_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::FingerGestures.OnLongPressing;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        static void set_OnLongPressing_3(ref object o, object v)
        {
            // OnLongPressing shares LongPressEventHandler with OnLongPress, so one handler object
            // can be stored in both fields.
            global::FingerGestures.OnLongPressing = (global::FingerGestures.LongPressEventHandler)v;
        }
        static StackObject* AssignFromStack_OnLongPressing_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            // Only the target field separates this from the OnLongPress version below; both
            // convert to LongPressEventHandler.
            var v = (global::FingerGestures.LongPressEventHandler)typeof(global::FingerGestures.LongPressEventHandler).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            global::FingerGestures.OnLongPressing = v;
            return ptr_of_this_method;
        }
        static object get_OnLongPress_4(ref object o)
        {
            return global::FingerGestures.OnLongPress;
        }
        static StackObject* CopyToStack_OnLongPress_4(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::FingerGestures.OnLongPress;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        static void set_OnLongPress_4(ref object o, object v)
        {
            // Writes OnLongPress, not OnLongPressing, even though the cast type is identical; the
            // field name is the only thing telling the two setters apart.
            global::FingerGestures.OnLongPress = (global::FingerGestures.LongPressEventHandler)v;
        }
        static StackObject* AssignFromStack_OnLongPress_4(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            var v = (global::FingerGestures.LongPressEventHandler)typeof(global::FingerGestures.LongPressEventHandler).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            global::FingerGestures.OnLongPress = v;
            return ptr_of_this_method;
        }
        static object get_OnFingerSwipe_5(ref object o)
        {
            return global::FingerGestures.OnFingerSwipe;
        }
        static StackObject* CopyToStack_OnFingerSwipe_5(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::FingerGestures.OnFingerSwipe;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        static void set_OnFingerSwipe_5(ref object o, object v)
        {
            // Casts to FingerSwipeEventHandler; replacing the field here drops any swipe handlers
            // attached from outside the interpreter as well.
            global::FingerGestures.OnFingerSwipe = (global::FingerGestures.FingerSwipeEventHandler)v;
        }
        static StackObject* AssignFromStack_OnFingerSwipe_5(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            // Converts to FingerSwipeEventHandler, then overwrites the field in one store.
            var v = (global::FingerGestures.FingerSwipeEventHandler)typeof(global::FingerGestures.FingerSwipeEventHandler).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            global::FingerGestures.OnFingerSwipe = v;
            return ptr_of_this_method;
        }
        static object get_OnPinchBegin_6(ref object o)
        {
            return global::FingerGestures.OnPinchBegin;
        }
        static StackObject* CopyToStack_OnPinchBegin_6(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::FingerGestures.OnPinchBegin;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        static void set_OnPinchBegin_6(ref object o, object v)
        {
            // Same PinchEventHandler cast as the OnPinchEnd setter further down.
            global::FingerGestures.OnPinchBegin = (global::FingerGestures.PinchEventHandler)v;
        }
        static StackObject* AssignFromStack_OnPinchBegin_6(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            var v = (global::FingerGestures.PinchEventHandler)typeof(global::FingerGestures.PinchEventHandler).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            global::FingerGestures.OnPinchBegin = v;
            return ptr_of_this_method;
        }
        static object get_OnPinchMove_7(ref object o)
        {
            return global::FingerGestures.OnPinchMove;
        }
        static StackObject* CopyToStack_OnPinchMove_7(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::FingerGestures.OnPinchMove;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        static void set_OnPinchMove_7(ref object o, object v)
        {
            // PinchMoveEventHandler, unlike the begin and end pinch fields, so a pinch begin
            // handler cannot be stored here.
            global::FingerGestures.OnPinchMove = (global::FingerGestures.PinchMoveEventHandler)v;
        }
        static StackObject* AssignFromStack_OnPinchMove_7(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            // The conversion target is PinchMoveEventHandler, matching the cast in
            // set_OnPinchMove_7.
            var v = (global::FingerGestures.PinchMoveEventHandler)typeof(global::FingerGestures.PinchMoveEventHandler).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            global::FingerGestures.OnPinchMove = v;
            return ptr_of_this_method;
        }
        static object get_OnPinchEnd_8(ref object o)
        {
            return global::FingerGestures.OnPinchEnd;
        }
        static StackObject* CopyToStack_OnPinchEnd_8(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::FingerGestures.OnPinchEnd;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        static void set_OnPinchEnd_8(ref object o, object v)
        {
            // PinchEventHandler again, the type OnPinchEnd shares with OnPinchBegin.
            global::FingerGestures.OnPinchEnd = (global::FingerGestures.PinchEventHandler)v;
        }
        static StackObject* AssignFromStack_OnPinchEnd_8(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            var v = (global::FingerGestures.PinchEventHandler)typeof(global::FingerGestures.PinchEventHandler).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            global::FingerGestures.OnPinchEnd = v;
            return ptr_of_this_method;
        }
        static object get_OnRotationBegin_9(ref object o)
        {
            return global::FingerGestures.OnRotationBegin;
        }
        static StackObject* CopyToStack_OnRotationBegin_9(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::FingerGestures.OnRotationBegin;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        static void set_OnRotationBegin_9(ref object o, object v)
        {
            // RotationBeginEventHandler is used only by this field among the twelve.
            global::FingerGestures.OnRotationBegin = (global::FingerGestures.RotationBeginEventHandler)v;
        }
        static StackObject* AssignFromStack_OnRotationBegin_9(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            var v = (global::FingerGestures.RotationBeginEventHandler)typeof(global::FingerGestures.RotationBeginEventHandler).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            global::FingerGestures.OnRotationBegin = v;
            return ptr_of_this_method;
        }
        static object get_OnRotationMove_10(ref object o)
        {
            return global::FingerGestures.OnRotationMove;
        }
        static StackObject* CopyToStack_OnRotationMove_10(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::FingerGestures.OnRotationMove;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        static void set_OnRotationMove_10(ref object o, object v)
        {
            // RotationMoveEventHandler, distinct from both the begin and the end rotation types.
            global::FingerGestures.OnRotationMove = (global::FingerGestures.RotationMoveEventHandler)v;
        }
        static StackObject* AssignFromStack_OnRotationMove_10(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            var v = (global::FingerGestures.RotationMoveEventHandler)typeof(global::FingerGestures.RotationMoveEventHandler).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            global::FingerGestures.OnRotationMove = v;
            return ptr_of_this_method;
        }
        static object get_OnRotationEnd_11(ref object o)
        {
            return global::FingerGestures.OnRotationEnd;
        }
        static StackObject* CopyToStack_OnRotationEnd_11(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::FingerGestures.OnRotationEnd;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        static void set_OnRotationEnd_11(ref object o, object v)
        {
            // RotationEndEventHandler, the last of the handler types these bindings cast to.
            global::FingerGestures.OnRotationEnd = (global::FingerGestures.RotationEndEventHandler)v;
        }
        static StackObject* AssignFromStack_OnRotationEnd_11(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            // Converts the slot to RotationEndEventHandler, as for every other field.
            var v = (global::FingerGestures.RotationEndEventHandler)typeof(global::FingerGestures.RotationEndEventHandler).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            global::FingerGestures.OnRotationEnd = v;
            // Returning the pointer unchanged leaves the stack as the interpreter passed it; the
            // value slot is not freed here.
            return ptr_of_this_method;
        }
    }
}
