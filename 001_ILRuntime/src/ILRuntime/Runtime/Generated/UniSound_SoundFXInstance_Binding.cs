/*
 * Exposes the int field m_soundFXId of UniSound.SoundFXInstance to interpreted script code.
 * Register looks the field up once by name and gives the AppDomain two ways to reach it: boxed
 * object getter and setter delegates, and stack handlers that move the value directly between the
 * object and an interpreter StackObject slot. All four handlers take the target by ref and cast it
 * to SoundFXInstance, so an object of another type throws InvalidCastException.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe class UniSound_SoundFXInstance_Binding
    {
        
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly with Public, NonPublic, Instance and Static finds the field at any
            // visibility, but only if SoundFXInstance declares it itself; a field inherited from a
            // base class gives null.
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            FieldInfo field;

            field = typeof(UniSound.SoundFXInstance).GetField("m_soundFXId", flag);

            app.RegisterCLRFieldGetter(field, get_m_soundFXId_0);

            app.RegisterCLRFieldSetter(field, set_m_soundFXId_0);

            app.RegisterCLRFieldBinding(field, CopyToStack_m_soundFXId_0, AssignFromStack_m_soundFXId_0);
        }
        
    
        static object get_m_soundFXId_0(ref object o)
        {
            return ((UniSound.SoundFXInstance)o).m_soundFXId;
        }
        static StackObject* CopyToStack_m_soundFXId_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((UniSound.SoundFXInstance)o).m_soundFXId;
            // An Integer is stored inline in the slot, so no managed-stack entry is needed;
            // returning __ret + 1 tells the caller the stack grew by one slot.
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Unboxing needs v to be a boxed Int32 exactly, so a boxed long or short throws
        /// InvalidCastException, and null throws NullReferenceException.
        /// </summary>
        static void set_m_soundFXId_0(ref object o, object v)
        {
            ((UniSound.SoundFXInstance)o).m_soundFXId = (System.Int32)v;
        }
        static StackObject* AssignFromStack_m_soundFXId_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Value is read as a raw int without checking ObjectType, so the caller must have left
            // an integer in this slot.
            System.Int32 @m_soundFXId_0 = ptr_of_this_method->Value;
            ((UniSound.SoundFXInstance)o).m_soundFXId = @m_soundFXId_0;
            return ptr_of_this_method;
        }
        
    }
}
