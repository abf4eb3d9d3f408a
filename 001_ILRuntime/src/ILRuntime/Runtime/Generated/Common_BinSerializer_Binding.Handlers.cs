// The handlers that Common_BinSerializer_Binding.Register names and Common_BinSerializer_Binding.cs does not hold,
// written as the binding generator writes its handlers.
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class Common_BinSerializer_Binding
    {
        /// <summary>
        /// Forwards the static BinSerializer.Write_Int64(w, v). The writer is the lower slot at
        /// __esp - 2 and the 64-bit value is the top slot at __esp - 1.
        /// </summary>
        static StackObject* Write_Int64_4(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The target is void, so returning __esp - 2 pops both arguments and pushes nothing.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The long is read as eight bytes starting at the slot's Value field, so it spans more
            // than the int-sized Value alone. It stays inline and needs no Free.
            global::System.Int64 @v = *(long*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.IO.BinaryWriter @w = (global::System.IO.BinaryWriter)typeof(global::System.IO.BinaryWriter).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // Only the writer slot refers to a managed object, so only it is released, and only
            // after ToObject has taken the writer out.
            __intp.Free(ptr_of_this_method);

            global::Common.BinSerializer.Write_Int64(@w, @v);

            return __ret;
        }

        /// <summary>
        /// Forwards BinSerializer.Read_Int64(r) and leaves the long result in the slot the reader
        /// argument held.
        /// </summary>
        static StackObject* Read_Int64_7(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The single argument slot is reused for the result, so the stack depth is the same
            // after the call as before it.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.IO.BinaryReader @r = (global::System.IO.BinaryReader)typeof(global::System.IO.BinaryReader).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = global::Common.BinSerializer.Read_Int64(@r);

            // The Long tag tells the interpreter to read the eight bytes written next as one
            // 64-bit integer.
            __ret->ObjectType = ObjectTypes.Long;
            *(long*)&__ret->Value = result_of_this_method;
            // Returning one past __ret marks that exactly one value was pushed.
            return __ret + 1;
        }

        /// <summary>
        /// Same layout as Write_Int64_4, with an unsigned value on top and the writer below it.
        /// </summary>
        static StackObject* Write_UInt64_11(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The bits are read as ulong, so 18446744073709551615 comes through unchanged. The
            // same eight bytes read as long would be -1.
            global::System.UInt64 @v = *(ulong*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.IO.BinaryWriter @w = (global::System.IO.BinaryWriter)typeof(global::System.IO.BinaryWriter).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            global::Common.BinSerializer.Write_UInt64(@w, @v);

            return __ret;
        }

        /// <summary>
        /// Reads a ulong through the reader and puts it where the reader argument was.
        /// </summary>
        static StackObject* Read_UInt64_16(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.IO.BinaryReader @r = (global::System.IO.BinaryReader)typeof(global::System.IO.BinaryReader).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = global::Common.BinSerializer.Read_UInt64(@r);

            // No separate unsigned tag is used: the slot is tagged Long and the ulong's bits are
            // stored unchanged. For example, 18446744073709551615 sits in the slot with the bits
            // of long -1.
            __ret->ObjectType = ObjectTypes.Long;
            *(ulong*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Forwards Write_Single. The float is taken inline from the top slot and the writer from
        /// the slot below it.
        /// </summary>
        static StackObject* Write_Single_22(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.Single @v = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.IO.BinaryWriter @w = (global::System.IO.BinaryWriter)typeof(global::System.IO.BinaryWriter).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            global::Common.BinSerializer.Write_Single(@w, @v);

            return __ret;
        }

        /// <summary>
        /// Reads one float through the reader and leaves it in the reader's former slot.
        /// </summary>
        static StackObject* Read_Single_23(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.IO.BinaryReader @r = (global::System.IO.BinaryReader)typeof(global::System.IO.BinaryReader).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = global::Common.BinSerializer.Read_Single(@r);

            // The Float tag matches the four bytes written next into Value.
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Forwards Write_Double. As in the long case, the double fills eight bytes starting at
        /// Value.
        /// </summary>
        static StackObject* Write_Double_38(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.Double @v = *(double*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.IO.BinaryWriter @w = (global::System.IO.BinaryWriter)typeof(global::System.IO.BinaryWriter).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            global::Common.BinSerializer.Write_Double(@w, @v);

            return __ret;
        }

        /// <summary>
        /// Reads a double through the reader and writes it over the reader argument's slot.
        /// </summary>
        static StackObject* Read_Double_39(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.IO.BinaryReader @r = (global::System.IO.BinaryReader)typeof(global::System.IO.BinaryReader).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = global::Common.BinSerializer.Read_Double(@r);

            // Tagged Double so the interpreter reads the eight bytes as a double, not as a long
            // with the same bits.
            __ret->ObjectType = ObjectTypes.Double;
            *(double*)&__ret->Value = result_of_this_method;
            // One value is pushed, so the stack depth matches what it was before the call.
            return __ret + 1;
        }
    }
}
