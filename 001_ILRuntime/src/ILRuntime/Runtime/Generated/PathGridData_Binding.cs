/*
 * Exposes three PathGridData instance fields, cellSize, numberOfColumns and numberOfRows, to
 * interpreted code. Register looks each field up by name and attaches a boxed getter and setter
 * plus copy-to-stack and assign-from-stack handlers, registered in that order for each field.
 * Every handler casts its object argument o to PathGridData, so o must hold the field's owner.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class PathGridData_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
            FieldInfo field;
            Type type = typeof(PathGridData);

            field = type.GetField("cellSize", flag);
            app.RegisterCLRFieldGetter(field, get_cellSize_0);
            app.RegisterCLRFieldSetter(field, set_cellSize_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_cellSize_0, AssignFromStack_cellSize_0);

            field = type.GetField("numberOfColumns", flag);
            app.RegisterCLRFieldGetter(field, get_numberOfColumns_1);
            app.RegisterCLRFieldSetter(field, set_numberOfColumns_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_numberOfColumns_1, AssignFromStack_numberOfColumns_1);

            field = type.GetField("numberOfRows", flag);
            app.RegisterCLRFieldGetter(field, get_numberOfRows_2);
            app.RegisterCLRFieldSetter(field, set_numberOfRows_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_numberOfRows_2, AssignFromStack_numberOfRows_2);


        }



        /// <summary>
        /// Returns the float boxed as an object. The setter below unboxes with (System.Single),
        /// which throws if v holds a boxed double or int rather than a float.
        /// </summary>
        static object get_cellSize_0(ref object o)
        {
            return ((PathGridData)o).cellSize;
        }

        static void set_cellSize_0(ref object o, object v)
        {
            ((PathGridData)o).cellSize = (System.Single)v;
        }

        static object get_numberOfColumns_1(ref object o)
        {
            return ((PathGridData)o).numberOfColumns;
        }

        /// <summary>
        /// Writes the int straight into the slot's Value and tags it Integer, then returns the next
        /// slot to show that one value was pushed.
        /// </summary>
        static unsafe StackObject* CopyToStack_numberOfColumns_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PathGridData)o).numberOfColumns;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Unboxing requires v to be a boxed Int32 exactly; a boxed long or short throws
        /// InvalidCastException.
        /// </summary>
        static void set_numberOfColumns_1(ref object o, object v)
        {
            ((PathGridData)o).numberOfColumns = (System.Int32)v;
        }

        static unsafe StackObject* AssignFromStack_numberOfColumns_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Takes the int directly from the slot's Value. The slot pointer is returned
            // unchanged, so this handler does not move the stack.
            System.Int32 @numberOfColumns = ptr_of_this_method->Value;
            ((PathGridData)o).numberOfColumns = @numberOfColumns;
            return ptr_of_this_method;
        }

        static object get_numberOfRows_2(ref object o)
        {
            return ((PathGridData)o).numberOfRows;
        }

        /// <summary>
        /// Uses the same encoding as numberOfColumns: an Integer slot holding the row count, with
        /// __ret + 1 returned.
        /// </summary>
        static unsafe StackObject* CopyToStack_numberOfRows_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PathGridData)o).numberOfRows;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static void set_numberOfRows_2(ref object o, object v)
        {
            ((PathGridData)o).numberOfRows = (System.Int32)v;
        }

        static unsafe StackObject* AssignFromStack_numberOfRows_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Mirrors the column handler and reads the count from Value.
            System.Int32 @numberOfRows = ptr_of_this_method->Value;
            ((PathGridData)o).numberOfRows = @numberOfRows;
            return ptr_of_this_method;
        }


    }
}
