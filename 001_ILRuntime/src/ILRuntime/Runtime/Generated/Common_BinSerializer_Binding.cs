/*
 * Lets interpreted code call the native Common.BinSerializer static methods through hand-written
 * stack handlers. Register finds each serializer overload by name and exact parameter types and
 * ties it to a handler in this class. When interpreted code calls a bound method, the interpreter
 * passes its evaluation stack pointer to the handler. The handler reads the arguments from the top
 * slots, last argument first, converts them to CLR values and frees their object slots. It then
 * calls the real serializer and writes any result into the slot where the first argument lay.
 * Register has to run on an AppDomain before interpreted code calls these methods, or the
 * redirections are not in place.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.Reflection;
using ILRuntime.CLR.Utils;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class Common_BinSerializer_Binding
    {
        /// <summary>
        /// Maps serializer methods to handlers on the given AppDomain. For each pair it sets args
        /// to the exact parameter list, looks the method up, and registers the handler for it.
        /// Because lookup is by full signature, an overload with other parameter types is not
        /// matched, and its calls are not redirected by this registration.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly limits the search to members declared on BinSerializer itself, so
            // inherited members are not matched. Public with both Instance and Static lets the
            // lookup find the public static serializer methods that the handlers call.
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            // method and args are reused by every registration below. Each pair of lines
            // overwrites them before the next RegisterCLRMethodRedirection call.
            MethodBase method;
            Type[] args;
            // All lookups search this one type. The handlers below call the same class directly
            // through its global:: name.
            Type type = typeof(global::Common.BinSerializer);
            // The parameter order here must match both the target signature and the order in which
            // the handler pops arguments. For Read_RawString, the reader is first and the flag is
            // second, so the flag sits on top of the stack.
            args = new Type[]{typeof(global::System.IO.BinaryReader), typeof(System.Boolean)};
            method = type.GetMethod("Read_RawString", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Read_RawString_0);
            // Write methods take the writer first and the value second. Their handlers therefore
            // read the value from the top slot and the writer from the slot below it.
            args = new Type[]{typeof(global::System.IO.BinaryWriter), typeof(System.String)};
            method = type.GetMethod("Write_String", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Write_String_1);
            args = new Type[]{typeof(global::System.IO.BinaryWriter), typeof(System.Int16)};
            method = type.GetMethod("Write_Int16", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Write_Int16_2);
            args = new Type[]{typeof(global::System.IO.BinaryWriter), typeof(System.Int32)};
            method = type.GetMethod("Write_Int32", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Write_Int32_3);
            args = new Type[]{typeof(global::System.IO.BinaryWriter), typeof(System.Int64)};
            method = type.GetMethod("Write_Int64", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Write_Int64_4);
            // Single-argument readers share this one-element signature and differ only by method
            // name. A wrong name here would bind a different serializer method to the handler.
            args = new Type[]{typeof(global::System.IO.BinaryReader)};
            method = type.GetMethod("Read_Int16", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Read_Int16_5);
            args = new Type[]{typeof(global::System.IO.BinaryReader)};
            method = type.GetMethod("Read_Int32", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Read_Int32_6);
            args = new Type[]{typeof(global::System.IO.BinaryReader)};
            method = type.GetMethod("Read_Int64", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Read_Int64_7);
            args = new Type[]{typeof(global::System.IO.BinaryWriter), typeof(System.SByte)};
            method = type.GetMethod("Write_SByte", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Write_SByte_8);
            args = new Type[]{typeof(global::System.IO.BinaryReader)};
            method = type.GetMethod("Read_SByte", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Read_SByte_9);
            args = new Type[]{typeof(global::System.IO.BinaryReader)};
            method = type.GetMethod("Read_Boolean", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Read_Boolean_10);
            args = new Type[]{typeof(global::System.IO.BinaryWriter), typeof(System.UInt64)};
            method = type.GetMethod("Write_UInt64", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Write_UInt64_11);
            args = new Type[]{typeof(global::System.IO.BinaryWriter), typeof(System.UInt16)};
            method = type.GetMethod("Write_UInt16", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Write_UInt16_12);
            // A generic list parameter must be given as its closed type, List<UInt16>. A
            // List<Int32> or List<object> signature would not match this overload.
            args = new Type[]{typeof(global::System.IO.BinaryWriter), typeof(System.Collections.Generic.List<System.UInt16>)};
            method = type.GetMethod("WriteList_UInt16", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, WriteList_UInt16_13);
            args = new Type[]{typeof(global::System.IO.BinaryWriter), typeof(System.Collections.Generic.List<System.Int32>)};
            method = type.GetMethod("WriteList_Int32", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, WriteList_Int32_14);
            args = new Type[]{typeof(global::System.IO.BinaryWriter), typeof(System.Boolean)};
            method = type.GetMethod("Write_Boolean", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Write_Boolean_15);
            args = new Type[]{typeof(global::System.IO.BinaryReader)};
            method = type.GetMethod("Read_UInt64", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Read_UInt64_16);
            args = new Type[]{typeof(global::System.IO.BinaryReader)};
            method = type.GetMethod("Read_String", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Read_String_17);
            args = new Type[]{typeof(global::System.IO.BinaryReader)};
            method = type.GetMethod("Read_UInt16", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Read_UInt16_18);
            args = new Type[]{typeof(global::System.IO.BinaryReader)};
            method = type.GetMethod("ReadList_UInt16", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ReadList_UInt16_19);
            args = new Type[]{typeof(global::System.IO.BinaryReader)};
            method = type.GetMethod("ReadList_Int32", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ReadList_Int32_20);
            // The list writers follow the same writer-then-list order as the scalar writers. Their
            // handlers free two object slots instead of one.
            args = new Type[]{typeof(global::System.IO.BinaryWriter), typeof(System.Collections.Generic.List<System.UInt64>)};
            method = type.GetMethod("WriteList_UInt64", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, WriteList_UInt64_21);
            args = new Type[]{typeof(global::System.IO.BinaryWriter), typeof(System.Single)};
            method = type.GetMethod("Write_Single", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Write_Single_22);
            args = new Type[]{typeof(global::System.IO.BinaryReader)};
            method = type.GetMethod("Read_Single", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Read_Single_23);
            args = new Type[]{typeof(global::System.IO.BinaryReader)};
            method = type.GetMethod("ReadList_String", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ReadList_String_24);
            args = new Type[]{typeof(global::System.IO.BinaryReader)};
            method = type.GetMethod("Read_Byte", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Read_Byte_25);
            args = new Type[]{typeof(global::System.IO.BinaryReader)};
            method = type.GetMethod("Read_UInt32", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Read_UInt32_26);
            args = new Type[]{typeof(global::System.IO.BinaryWriter), typeof(System.Byte)};
            method = type.GetMethod("Write_Byte", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Write_Byte_27);
            args = new Type[]{typeof(global::System.IO.BinaryWriter), typeof(System.UInt32)};
            method = type.GetMethod("Write_UInt32", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Write_UInt32_28);
            args = new Type[]{typeof(global::System.IO.BinaryReader)};
            // The list readers each take only a reader. Their results are objects, so their
            // handlers return them through the managed object stack rather than the Value field.
            method = type.GetMethod("ReadList_Byte", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ReadList_Byte_29);
            args = new Type[]{typeof(global::System.IO.BinaryReader)};
            method = type.GetMethod("ReadList_UInt64", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ReadList_UInt64_30);
            args = new Type[]{typeof(global::System.IO.BinaryWriter), typeof(System.Collections.Generic.List<System.Byte>)};
            method = type.GetMethod("WriteList_Byte", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, WriteList_Byte_31);
            args = new Type[]{typeof(global::System.IO.BinaryReader)};
            method = type.GetMethod("ReadList_Int64", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ReadList_Int64_32);
            args = new Type[]{typeof(global::System.IO.BinaryReader)};
            method = type.GetMethod("ReadList_Single", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ReadList_Single_33);
            args = new Type[]{typeof(global::System.IO.BinaryReader)};
            method = type.GetMethod("ReadList_SByte", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ReadList_SByte_34);
            args = new Type[]{typeof(global::System.IO.BinaryWriter), typeof(System.Collections.Generic.List<System.String>)};
            method = type.GetMethod("WriteList_String", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, WriteList_String_35);
            args = new Type[]{typeof(global::System.IO.BinaryWriter), typeof(System.Collections.Generic.List<System.SByte>)};
            method = type.GetMethod("WriteList_SByte", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, WriteList_SByte_36);
            args = new Type[]{typeof(global::System.IO.BinaryWriter), typeof(System.Collections.Generic.List<System.Int64>)};
            method = type.GetMethod("WriteList_Int64", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, WriteList_Int64_37);
            // Each name must match a registered overload exactly. Registration order does not
            // matter, because each call maps one method to one handler independently.
            args = new Type[]{typeof(global::System.IO.BinaryWriter), typeof(System.Double)};
            method = type.GetMethod("Write_Double", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Write_Double_38);
            args = new Type[]{typeof(global::System.IO.BinaryReader)};
            method = type.GetMethod("Read_Double", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Read_Double_39);
            args = new Type[]{typeof(global::System.IO.BinaryReader)};
            method = type.GetMethod("ReadList_UInt32", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ReadList_UInt32_40);
            args = new Type[]{typeof(global::System.IO.BinaryReader)};
            method = type.GetMethod("ReadList_Double", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ReadList_Double_41);
        }


        /// <summary>
        /// Handles calls to Read_RawString(reader, autoDecompress). It takes two arguments and
        /// returns an object result in place of them.
        /// </summary>
        static StackObject* Read_RawString_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // With two arguments, ret points at the first argument's slot. For example, if __esp
            // is slot 10, the arguments are in slots 8 and 9, and the result goes into slot 8.
            StackObject* ret = __esp - 2;
            StackObject* ptr_of_this_method;
            // The last argument, autoDecompress, is on top of the stack. It is therefore read
            // first, one slot below __esp.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Booleans travel as integers in Value, and only exactly 1 is taken as true. A stored
            // 2 would become false here.
            System.Boolean @autoDecompress = ptr_of_this_method->Value == 1;
            // The reader is one slot below the flag. ToObject fetches it from __mStack, and
            // CheckCLRTypes adapts it to BinaryReader before the cast.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.IO.BinaryReader @reader = (global::System.IO.BinaryReader)typeof(global::System.IO.BinaryReader).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // Only the object argument is freed. The bool lives inline in Value and holds no
            // managed-stack entry.
            __intp.Free(ptr_of_this_method);
            var result_of_this_method = global::Common.BinSerializer.Read_RawString(@reader, @autoDecompress);
            // PushObject stores the returned object in __mStack at ret's slot. It returns the
            // pointer just past it, so the caller sees one pushed value.
            return ILIntepreter.PushObject(ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Handles Write_String(writer, value). The call is void, so nothing is pushed and both
        /// argument slots are dropped.
        /// </summary>
        static StackObject* Write_String_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 2;
            StackObject* ptr_of_this_method;
            // The string is the second parameter, so it sits on top. It is read and freed before
            // the writer below it.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.String @value = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.IO.BinaryWriter @writer = (global::System.IO.BinaryWriter)typeof(global::System.IO.BinaryWriter).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // Both argument slots hold managed objects, so both are freed. Otherwise, their
            // entries in __mStack would stay referenced after the call.
            __intp.Free(ptr_of_this_method);

            global::Common.BinSerializer.Write_String(@writer, @value);
            // Returning ret, the first argument's slot, pops both arguments and pushes nothing.
            // This matches a void method.
            return ret;
        }

        /// <summary>
        /// Handles Write_Int16(writer, value), which takes a short that arrives widened to int on
        /// the stack.
        /// </summary>
        static StackObject* Write_Int16_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 2;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The cast keeps only the low 16 bits of the stored int. For example, 70000 becomes
            // 4464 (70000 − 65536), and 40000 becomes −25536.
            System.Int16 @value = (short)ptr_of_this_method->Value;
            // No Free is needed for the value slot above. Only the writer below it holds a managed
            // reference.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.IO.BinaryWriter @writer = (global::System.IO.BinaryWriter)typeof(global::System.IO.BinaryWriter).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            global::Common.BinSerializer.Write_Int16(@writer, @value);
            return ret;
        }

        /// <summary>
        /// Handles Write_Int32(writer, value). An int needs no narrowing, so Value is passed
        /// unchanged.
        /// </summary>
        static StackObject* Write_Int32_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 2;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Int32 @value = ptr_of_this_method->Value;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.IO.BinaryWriter @writer = (global::System.IO.BinaryWriter)typeof(global::System.IO.BinaryWriter).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // The serializer call comes after both slots are read and the writer is freed. Freeing
            // releases the stack slot, not the BinaryWriter object already held in the local.
            global::Common.BinSerializer.Write_Int32(@writer, @value);
            return ret;
        }

        /// <summary>
        /// Handles Read_Int16(reader). It has one argument, so the result overwrites the reader's
        /// own slot.
        /// </summary>
        static StackObject* Read_Int16_5(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // ret is __esp - 1 because one argument is consumed. The single result then reuses
            // that same slot.
            StackObject* ret = __esp - 1;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.IO.BinaryReader @reader = (global::System.IO.BinaryReader)typeof(global::System.IO.BinaryReader).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            var result_of_this_method = global::Common.BinSerializer.Read_Int16(@reader);
            // The result is a primitive, so it is written inline. ObjectType Integer marks the
            // slot as an int value, not an object.
            ret->ObjectType = ObjectTypes.Integer;
            // The short widens to int with its sign kept. For example, −3 is stored as −3.
            ret->Value = result_of_this_method;
            // ret + 1 tells the interpreter that exactly one value was pushed where the argument
            // used to be.
            return ret + 1;
        }

        /// <summary>
        /// Handles Read_Int32(reader), using the same single-slot in-place result as Read_Int16.
        /// </summary>
        static StackObject* Read_Int32_6(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 1;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.IO.BinaryReader @reader = (global::System.IO.BinaryReader)typeof(global::System.IO.BinaryReader).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            var result_of_this_method = global::Common.BinSerializer.Read_Int32(@reader);
            ret->ObjectType = ObjectTypes.Integer;
            // An int fits Value exactly, so no cast or sign handling is needed.
            ret->Value = result_of_this_method;
            return ret + 1;
        }

        /// <summary>
        /// Handles Write_SByte(writer, value). It narrows the stored int to a signed byte.
        /// </summary>
        static StackObject* Write_SByte_8(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 2;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Only the low 8 bits are kept, read as signed. For example, 200 becomes −56 and 130
            // becomes −126, while −5 passes unchanged.
            System.SByte @value = (sbyte)ptr_of_this_method->Value;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.IO.BinaryWriter @writer = (global::System.IO.BinaryWriter)typeof(global::System.IO.BinaryWriter).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            global::Common.BinSerializer.Write_SByte(@writer, @value);
            return ret;
        }

        /// <summary>
        /// Handles Read_SByte(reader). It widens the signed byte into the integer slot.
        /// </summary>
        static StackObject* Read_SByte_9(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 1;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.IO.BinaryReader @reader = (global::System.IO.BinaryReader)typeof(global::System.IO.BinaryReader).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            var result_of_this_method = global::Common.BinSerializer.Read_SByte(@reader);
            ret->ObjectType = ObjectTypes.Integer;
            // Sign extension keeps negative values. For example, a read of −56 is stored as −56,
            // not 200.
            ret->Value = result_of_this_method;
            return ret + 1;
        }

        /// <summary>
        /// Handles Read_Boolean(reader). It converts the bool result to the integer encoding the
        /// interpreter uses.
        /// </summary>
        static StackObject* Read_Boolean_10(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 1;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.IO.BinaryReader @reader = (global::System.IO.BinaryReader)typeof(global::System.IO.BinaryReader).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            var result_of_this_method = global::Common.BinSerializer.Read_Boolean(@reader);
            ret->ObjectType = ObjectTypes.Integer;
            // true is stored as 1 and false as 0. This matches the == 1 test the write handlers
            // use when reading bools back off the stack.
            ret->Value = result_of_this_method?1:0;
            return ret + 1;
        }

        /// <summary>
        /// Handles Write_UInt16(writer, value). It narrows the stored int to an unsigned 16-bit
        /// value.
        /// </summary>
        static StackObject* Write_UInt16_12(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 2;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The cast keeps the low 16 bits. For example, 65537 becomes 1 and −1 becomes 65535.
            System.UInt16 @value = (ushort)ptr_of_this_method->Value;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.IO.BinaryWriter @writer = (global::System.IO.BinaryWriter)typeof(global::System.IO.BinaryWriter).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            global::Common.BinSerializer.Write_UInt16(@writer, @value);
            return ret;
        }

        /// <summary>
        /// Handles WriteList_UInt16(writer, list). Both arguments are objects, and the call returns
        /// nothing.
        /// </summary>
        static StackObject* WriteList_UInt16_13(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 2;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The list is fetched from __mStack and adapted to List<UInt16>. The same list object
            // is passed on, so any changes the serializer makes to it stay visible to the
            // interpreted caller.
            System.Collections.Generic.List<System.UInt16> @list = (System.Collections.Generic.List<System.UInt16>)typeof(System.Collections.Generic.List<System.UInt16>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.IO.BinaryWriter @writer = (global::System.IO.BinaryWriter)typeof(global::System.IO.BinaryWriter).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            global::Common.BinSerializer.WriteList_UInt16(@writer, @list);
            return ret;
        }

        /// <summary>
        /// Handles WriteList_Int32(writer, list), with the same pop order and void return as the
        /// other list writers.
        /// </summary>
        static StackObject* WriteList_Int32_14(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 2;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Collections.Generic.List<System.Int32> @list = (System.Collections.Generic.List<System.Int32>)typeof(System.Collections.Generic.List<System.Int32>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.IO.BinaryWriter @writer = (global::System.IO.BinaryWriter)typeof(global::System.IO.BinaryWriter).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // Both slots are freed before this call, so the stack is already unwound if the
            // serializer throws.
            global::Common.BinSerializer.WriteList_Int32(@writer, @list);
            return ret;
        }

        /// <summary>
        /// Handles Write_Boolean(writer, value). It decodes the integer-encoded flag before the
        /// call.
        /// </summary>
        static StackObject* Write_Boolean_15(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 2;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Only Value 1 becomes true. Any other stored integer, including 2 or −1, is written
            // as false.
            System.Boolean @value = ptr_of_this_method->Value == 1;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.IO.BinaryWriter @writer = (global::System.IO.BinaryWriter)typeof(global::System.IO.BinaryWriter).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            global::Common.BinSerializer.Write_Boolean(@writer, @value);
            return ret;
        }

        /// <summary>
        /// Handles Read_String(reader). The string result is an object, so it goes to the managed
        /// stack instead of Value.
        /// </summary>
        static StackObject* Read_String_17(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 1;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.IO.BinaryReader @reader = (global::System.IO.BinaryReader)typeof(global::System.IO.BinaryReader).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            var result_of_this_method = global::Common.BinSerializer.Read_String(@reader);
            // The result takes the reader's former slot, which was freed just before the call.
            return ILIntepreter.PushObject(ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Handles Read_UInt16(reader). The widest value, 65535, fits in an int without any change
        /// of sign.
        /// </summary>
        static StackObject* Read_UInt16_18(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 1;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.IO.BinaryReader @reader = (global::System.IO.BinaryReader)typeof(global::System.IO.BinaryReader).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            var result_of_this_method = global::Common.BinSerializer.Read_UInt16(@reader);
            ret->ObjectType = ObjectTypes.Integer;
            // The explicit int cast is lossless here. For example, 65535 is stored as 65535.
            ret->Value = (int)result_of_this_method;
            return ret + 1;
        }

        /// <summary>
        /// Handles ReadList_UInt16(reader). It consumes one argument and returns the list as an
        /// object result.
        /// </summary>
        static StackObject* ReadList_UInt16_19(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 1;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.IO.BinaryReader @reader = (global::System.IO.BinaryReader)typeof(global::System.IO.BinaryReader).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            var result_of_this_method = global::Common.BinSerializer.ReadList_UInt16(@reader);
            // The list goes into __mStack at the reader's old slot, and the returned pointer is
            // one past it.
            return ILIntepreter.PushObject(ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Handles ReadList_Int32(reader), using the same one-in, one-out object pattern.
        /// </summary>
        static StackObject* ReadList_Int32_20(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 1;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.IO.BinaryReader @reader = (global::System.IO.BinaryReader)typeof(global::System.IO.BinaryReader).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            var result_of_this_method = global::Common.BinSerializer.ReadList_Int32(@reader);
            return ILIntepreter.PushObject(ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Handles WriteList_UInt64(writer, list). The list is popped from the top before the
        /// writer.
        /// </summary>
        static StackObject* WriteList_UInt64_21(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 2;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Collections.Generic.List<System.UInt64> @list = (System.Collections.Generic.List<System.UInt64>)typeof(System.Collections.Generic.List<System.UInt64>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.IO.BinaryWriter @writer = (global::System.IO.BinaryWriter)typeof(global::System.IO.BinaryWriter).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // Nothing is pushed after this void call, so ret is returned unchanged.
            global::Common.BinSerializer.WriteList_UInt64(@writer, @list);
            return ret;
        }

        /// <summary>
        /// Handles ReadList_String(reader). It returns the list through PushObject into the
        /// consumed argument slot.
        /// </summary>
        static StackObject* ReadList_String_24(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 1;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.IO.BinaryReader @reader = (global::System.IO.BinaryReader)typeof(global::System.IO.BinaryReader).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            var result_of_this_method = global::Common.BinSerializer.ReadList_String(@reader);
            return ILIntepreter.PushObject(ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Handles Read_Byte(reader). The byte widens to an int in the range 0 to 255.
        /// </summary>
        static StackObject* Read_Byte_25(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 1;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.IO.BinaryReader @reader = (global::System.IO.BinaryReader)typeof(global::System.IO.BinaryReader).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            var result_of_this_method = global::Common.BinSerializer.Read_Byte(@reader);
            ret->ObjectType = ObjectTypes.Integer;
            // The byte is unsigned, so no sign extension happens. For example, 200 stays 200.
            ret->Value = result_of_this_method;
            return ret + 1;
        }

        /// <summary>
        /// Handles Read_UInt32(reader). The unsigned value is squeezed into the signed Value field.
        /// </summary>
        static StackObject* Read_UInt32_26(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 1;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.IO.BinaryReader @reader = (global::System.IO.BinaryReader)typeof(global::System.IO.BinaryReader).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            var result_of_this_method = global::Common.BinSerializer.Read_UInt32(@reader);
            ret->ObjectType = ObjectTypes.Integer;
            // The cast keeps the bit pattern but can change the sign. For example, 3000000000 is
            // stored as −1294967296. Write_UInt32_28's uint cast turns it back into 3000000000.
            ret->Value = (int)result_of_this_method;
            return ret + 1;
        }

        /// <summary>
        /// Handles Write_Byte(writer, value). It narrows the stored int to an unsigned byte.
        /// </summary>
        static StackObject* Write_Byte_27(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 2;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Only the low 8 bits are kept. For example, 300 becomes 44 and −1 becomes 255.
            System.Byte @value = (byte)ptr_of_this_method->Value;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.IO.BinaryWriter @writer = (global::System.IO.BinaryWriter)typeof(global::System.IO.BinaryWriter).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            global::Common.BinSerializer.Write_Byte(@writer, @value);
            return ret;
        }

        /// <summary>
        /// Handles Write_UInt32(writer, value). It reinterprets the signed slot as unsigned.
        /// </summary>
        static StackObject* Write_UInt32_28(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 2;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // This cast undoes Read_UInt32's int cast. For example, −1294967296 becomes 3000000000
            // and −1 becomes 4294967295.
            System.UInt32 @value = (uint)ptr_of_this_method->Value;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.IO.BinaryWriter @writer = (global::System.IO.BinaryWriter)typeof(global::System.IO.BinaryWriter).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            global::Common.BinSerializer.Write_UInt32(@writer, @value);
            return ret;
        }

        /// <summary>
        /// Handles ReadList_Byte(reader). The byte list returns as a single object result.
        /// </summary>
        static StackObject* ReadList_Byte_29(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 1;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.IO.BinaryReader @reader = (global::System.IO.BinaryReader)typeof(global::System.IO.BinaryReader).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            var result_of_this_method = global::Common.BinSerializer.ReadList_Byte(@reader);
            return ILIntepreter.PushObject(ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Handles ReadList_UInt64(reader). The 64-bit elements travel inside the list object, so
        /// no wide inline slot is needed.
        /// </summary>
        static StackObject* ReadList_UInt64_30(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 1;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.IO.BinaryReader @reader = (global::System.IO.BinaryReader)typeof(global::System.IO.BinaryReader).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            var result_of_this_method = global::Common.BinSerializer.ReadList_UInt64(@reader);
            return ILIntepreter.PushObject(ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Handles WriteList_Byte(writer, bytes). Its argument layout is identical to the other
        /// list writers.
        /// </summary>
        static StackObject* WriteList_Byte_31(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 2;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Collections.Generic.List<System.Byte> @bytes = (System.Collections.Generic.List<System.Byte>)typeof(System.Collections.Generic.List<System.Byte>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.IO.BinaryWriter @writer = (global::System.IO.BinaryWriter)typeof(global::System.IO.BinaryWriter).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // The list is passed as fetched, so the interpreted side and the serializer share the
            // same List<Byte> instance.
            global::Common.BinSerializer.WriteList_Byte(@writer, @bytes);
            return ret;
        }

        /// <summary>
        /// Handles ReadList_Int64(reader), returning the list object in place of the reader.
        /// </summary>
        static StackObject* ReadList_Int64_32(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 1;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.IO.BinaryReader @reader = (global::System.IO.BinaryReader)typeof(global::System.IO.BinaryReader).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            var result_of_this_method = global::Common.BinSerializer.ReadList_Int64(@reader);
            return ILIntepreter.PushObject(ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Handles ReadList_Single(reader). The float elements stay boxed inside the returned list
        /// rather than in a stack slot.
        /// </summary>
        static StackObject* ReadList_Single_33(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 1;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.IO.BinaryReader @reader = (global::System.IO.BinaryReader)typeof(global::System.IO.BinaryReader).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            var result_of_this_method = global::Common.BinSerializer.ReadList_Single(@reader);
            return ILIntepreter.PushObject(ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Handles ReadList_SByte(reader), with the same pattern of a single consumed argument and
        /// a single object result.
        /// </summary>
        static StackObject* ReadList_SByte_34(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 1;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.IO.BinaryReader @reader = (global::System.IO.BinaryReader)typeof(global::System.IO.BinaryReader).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            var result_of_this_method = global::Common.BinSerializer.ReadList_SByte(@reader);
            return ILIntepreter.PushObject(ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Handles WriteList_String(writer, list). Both object slots are freed before the void
        /// call.
        /// </summary>
        static StackObject* WriteList_String_35(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 2;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Collections.Generic.List<System.String> @list = (System.Collections.Generic.List<System.String>)typeof(System.Collections.Generic.List<System.String>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.IO.BinaryWriter @writer = (global::System.IO.BinaryWriter)typeof(global::System.IO.BinaryWriter).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            global::Common.BinSerializer.WriteList_String(@writer, @list);
            return ret;
        }

        /// <summary>
        /// Handles WriteList_SByte(writer, bytes). It pops the list from the top slot first, then
        /// the writer below it.
        /// </summary>
        static StackObject* WriteList_SByte_36(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 2;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Collections.Generic.List<System.SByte> @bytes = (System.Collections.Generic.List<System.SByte>)typeof(System.Collections.Generic.List<System.SByte>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.IO.BinaryWriter @writer = (global::System.IO.BinaryWriter)typeof(global::System.IO.BinaryWriter).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            global::Common.BinSerializer.WriteList_SByte(@writer, @bytes);
            return ret;
        }

        /// <summary>
        /// Handles WriteList_Int64(writer, list). As in every void writer here, it returns ret so
        /// that both argument slots are popped.
        /// </summary>
        static StackObject* WriteList_Int64_37(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 2;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Collections.Generic.List<System.Int64> @list = (System.Collections.Generic.List<System.Int64>)typeof(System.Collections.Generic.List<System.Int64>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.IO.BinaryWriter @writer = (global::System.IO.BinaryWriter)typeof(global::System.IO.BinaryWriter).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            global::Common.BinSerializer.WriteList_Int64(@writer, @list);
            return ret;
        }

        /// <summary>
        /// Handles ReadList_UInt32(reader). Here the elements stay in the list, so no int cast like
        /// Read_UInt32's is applied.
        /// </summary>
        static StackObject* ReadList_UInt32_40(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 1;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.IO.BinaryReader @reader = (global::System.IO.BinaryReader)typeof(global::System.IO.BinaryReader).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            var result_of_this_method = global::Common.BinSerializer.ReadList_UInt32(@reader);
            return ILIntepreter.PushObject(ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Handles ReadList_Double(reader). Like the other list readers, it frees the reader slot
        /// and then pushes the list into that same slot.
        /// </summary>
        static StackObject* ReadList_Double_41(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ret = __esp - 1;
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.IO.BinaryReader @reader = (global::System.IO.BinaryReader)typeof(global::System.IO.BinaryReader).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);
            var result_of_this_method = global::Common.BinSerializer.ReadList_Double(@reader);
            return ILIntepreter.PushObject(ret, __mStack, result_of_this_method);
        }



    }
}
