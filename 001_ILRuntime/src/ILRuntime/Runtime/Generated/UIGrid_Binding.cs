/*
 * Binds UIGrid members for the ILRuntime interpreter: four methods get stack-level redirections
 * and six fields get accessors. For each field, Register records a boxed getter and setter that
 * take the target as a ref object. It also records a CopyToStack/AssignFromStack pair that moves
 * the value straight between the object and an interpreter stack slot. Method handlers read their
 * arguments from just below __esp, free object slots, and leave any result at the lowest slot
 * used. Ints and bools sit inline in a slot's Value, while references, delegates and enums go
 * through __mStack.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class UIGrid_Binding
    {
        /// <summary>
        /// Redirections and field bindings are keyed on the reflected MethodBase or FieldInfo. The
        /// name and parameter-type array must therefore match UIGrid's member exactly for the
        /// lookup to find it.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {   
            BindingFlags flag = BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            MethodBase method;System.Type[] args;
            Type type = typeof(UIGrid);

            // set_repositionNow takes a bool, so the argument array holds Boolean to pick that
            // accessor.
            args = new Type[]{typeof(System.Boolean)};
            method = type.GetMethod("set_repositionNow", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, set_repositionNow_0);

            args = new Type[]{};
            method = type.GetMethod("Reposition", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Reposition_1);

            args = new Type[]{typeof(System.Int32)};
            method = type.GetMethod("GetChild", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetChild_2);

            args = new Type[]{};
            method = type.GetMethod("GetChildList", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetChildList_3);

            // Each field gets three registrations. The boxed get/set pair serves paths that handle
            // values as object, and the stack pair reads and writes interpreter slots directly.
            FieldInfo field;
            field = type.GetField("cellWidth", flag);
            app.RegisterCLRFieldGetter(field, get_cellWidth_0);
            app.RegisterCLRFieldSetter(field, set_cellWidth_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_cellWidth_0, AssignFromStack_cellWidth_0);
            field = type.GetField("cellHeight", flag);
            app.RegisterCLRFieldGetter(field, get_cellHeight_1);
            app.RegisterCLRFieldSetter(field, set_cellHeight_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_cellHeight_1, AssignFromStack_cellHeight_1);
            field = type.GetField("maxPerLine", flag);
            app.RegisterCLRFieldGetter(field, get_maxPerLine_2);
            app.RegisterCLRFieldSetter(field, set_maxPerLine_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_maxPerLine_2, AssignFromStack_maxPerLine_2);
            field = type.GetField("onReposition", flag);
            app.RegisterCLRFieldGetter(field, get_onReposition_3);
            app.RegisterCLRFieldSetter(field, set_onReposition_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_onReposition_3, AssignFromStack_onReposition_3);
            field = type.GetField("sorted", flag);
            app.RegisterCLRFieldGetter(field, get_sorted_4);
            app.RegisterCLRFieldSetter(field, set_sorted_4);
            app.RegisterCLRFieldBinding(field, CopyToStack_sorted_4, AssignFromStack_sorted_4);
            field = type.GetField("arrangement", flag);
            app.RegisterCLRFieldGetter(field, get_arrangement_5);
            app.RegisterCLRFieldSetter(field, set_arrangement_5);
            app.RegisterCLRFieldBinding(field, CopyToStack_arrangement_5, AssignFromStack_arrangement_5);


        }


        static StackObject* set_repositionNow_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // Two slots are used, the instance then the bool, and nothing is returned, so the
            // instance slot becomes the new top.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // A bool arrives as an Integer slot, and only exactly 1 maps to true. A slot holding 2
            // therefore reads as false.
            System.Boolean @value = ptr_of_this_method->Value == 1;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            UIGrid instance_of_this_method = (UIGrid)typeof(UIGrid).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.repositionNow = value;
            return __ret;
        }

        static StackObject* Reposition_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // Reposition takes no arguments, so only the instance slot at __esp - 1 is used, and
            // it is returned as the new top.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            UIGrid instance_of_this_method = (UIGrid)typeof(UIGrid).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.Reposition();
            return __ret;
        }

        static StackObject* GetChild_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The index is passed to GetChild unchanged, so range handling is left to
            // UIGrid.GetChild.
            System.Int32 index = (System.Int32)ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            UIGrid instance_of_this_method = (UIGrid)typeof(UIGrid).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.GetChild(index);

            // The child reference is pushed into the slot that held the instance, the lowest slot
            // the call used.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static StackObject* GetChildList_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            UIGrid instance_of_this_method = (UIGrid)typeof(UIGrid).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.GetChildList();

            // The returned list becomes a single object slot in __mStack, replacing the instance.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }


        /// <summary>
        /// The getter returns cellWidth boxed as a float. Its setter unboxes with a cast that needs
        /// a boxed float exactly, so a boxed int or double throws InvalidCastException.
        /// </summary>
        static object get_cellWidth_0(ref object o)
        {
            return ((UIGrid)o).cellWidth;
        }

        static void set_cellWidth_0(ref object o, object v)
        {
            ((UIGrid)o).cellWidth = (System.Single)v;
        }

        /// <summary>
        /// cellHeight follows the same boxed-float rule as cellWidth for both its getter and
        /// setter.
        /// </summary>
        static object get_cellHeight_1(ref object o)
        {
            return ((UIGrid)o).cellHeight;
        }

        static void set_cellHeight_1(ref object o, object v)
        {
            ((UIGrid)o).cellHeight = (System.Single)v;
        }

        static object get_maxPerLine_2(ref object o)
        {
            return ((UIGrid)o).maxPerLine;
        }
        /// <summary>
        /// Writes maxPerLine inline into the slot at __ret, tagged Integer, and returns the slot
        /// above it, so the caller's top moves up by one.
        /// </summary>
        static StackObject* CopyToStack_maxPerLine_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((UIGrid)o).maxPerLine;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// The unboxing cast requires a boxed int; a boxed long or short throws
        /// InvalidCastException.
        /// </summary>
        static void set_maxPerLine_2(ref object o, object v)
        {
            ((UIGrid)o).maxPerLine = (System.Int32)v;
        }
        /// <summary>
        /// Reads the int straight from the slot's Value and stores it on the grid. The same slot
        /// pointer is returned, and the slot is not freed here.
        /// </summary>
        static StackObject* AssignFromStack_maxPerLine_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.Int32 @maxPerLine = (System.Int32)ptr_of_this_method->Value;
            ((UIGrid)o).maxPerLine = maxPerLine;
            return ptr_of_this_method;
        }
        static object get_onReposition_3(ref object o)
        {
            return ((UIGrid)o).onReposition;
        }
        /// <summary>
        /// The delegate is a reference, so it is pushed into __mStack rather than written inline.
        /// </summary>
        static StackObject* CopyToStack_onReposition_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((UIGrid)o).onReposition;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// The reference cast to UIGrid.OnReposition throws InvalidCastException if v is of another
        /// type; a null v passes through and clears the field.
        /// </summary>
        static void set_onReposition_3(ref object o, object v)
        {
            ((UIGrid)o).onReposition = (UIGrid.OnReposition)v;
        }
        static StackObject* AssignFromStack_onReposition_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // TypeFlags.IsDelegate tells CheckCLRTypes to treat UIGrid.OnReposition as a delegate
            // type when converting the object taken from the slot.
            UIGrid.OnReposition @onReposition = (UIGrid.OnReposition)typeof(UIGrid.OnReposition).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            ((UIGrid)o).onReposition = onReposition;
            return ptr_of_this_method;
        }

        static object get_sorted_4(ref object o)
        {
            return ((UIGrid)o).sorted;
        }
        static StackObject* CopyToStack_sorted_4(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            // sorted is written inline as 1 or 0 under the Integer tag, matching the bool encoding
            // the method handlers use.
            var result_of_this_method = ((UIGrid)o).sorted;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        static void set_sorted_4(ref object o, object v)
        {
            ((UIGrid)o).sorted = (System.Boolean)v;
        }
        static StackObject* AssignFromStack_sorted_4(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // As in set_repositionNow_0, only a Value of exactly 1 is taken as true.
            System.Boolean @sorted = ptr_of_this_method->Value == 1;
            ((UIGrid)o).sorted = sorted;
            return ptr_of_this_method;
        }
        static object get_arrangement_5(ref object o)
        {
            return ((UIGrid)o).arrangement;
        }
        static StackObject* CopyToStack_arrangement_5(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((UIGrid)o).arrangement;

            // Unlike the int field, the enum is pushed through PushObject as a boxed value in
            // __mStack rather than written inline.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// The unboxing cast accepts a boxed UIGrid.Arrangement or a boxed value of its underlying
        /// integral type; anything else throws.
        /// </summary>
        static void set_arrangement_5(ref object o, object v)
        {
            ((UIGrid)o).arrangement = (UIGrid.Arrangement)v;
        }
        static StackObject* AssignFromStack_arrangement_5(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The IsEnum and IsValueType flags tell the conversion that the target is a value-type
            // enum, matching the boxed form that CopyToStack_arrangement_5 pushes.
            UIGrid.Arrangement @arrangement = (UIGrid.Arrangement)typeof(UIGrid.Arrangement).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            ((UIGrid)o).arrangement = arrangement;
            return ptr_of_this_method;
        }


    }
}
