/*
 * Exposes two fields of UniSound.UniSoundFX to interpreted code: the enum soundType and the string
 * sfxName. For each field, Register looks it up by name on the one Type and registers a boxed
 * getter and setter plus a pair of stack handlers. The suffixes _0 and _1 tie each handler to its
 * field. Unlike an inline int, both values move as objects: CopyToStack pushes them through
 * ILIntepreter.PushObject, and AssignFromStack turns the slot back into a CLR value with
 * StackObject.ToObject and CheckCLRTypes before storing it.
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
    unsafe class UniSound_UniSoundFX_Binding
    {
        
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            FieldInfo field;
            Type type = typeof(UniSound.UniSoundFX);

            // GetField returns null if UniSoundFX does not itself declare soundType, because the
            // flags include DeclaredOnly.
            field = type.GetField("soundType", flag);

            app.RegisterCLRFieldGetter(field, get_soundType_0);

            app.RegisterCLRFieldSetter(field, set_soundType_0);

            app.RegisterCLRFieldBinding(field, CopyToStack_soundType_0, AssignFromStack_soundType_0);


            // The same field variable is reused, so the sfxName lookup must come after all three
            // soundType registrations.
            field = type.GetField("sfxName", flag);

            app.RegisterCLRFieldGetter(field, get_sfxName_1);

            app.RegisterCLRFieldSetter(field, set_sfxName_1);

            app.RegisterCLRFieldBinding(field, CopyToStack_sfxName_1, AssignFromStack_sfxName_1);
        }
        
    
        static object get_soundType_0(ref object o)
        {
            return ((UniSound.UniSoundFX)o).soundType;
        }
        static StackObject* CopyToStack_soundType_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((UniSound.UniSoundFX)o).soundType;
            // The enum is boxed when passed as object. PushObject writes it at __ret and returns
            // the slot after it.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// v must unbox to SoundType, and null throws NullReferenceException.
        /// </summary>
        static void set_soundType_0(ref object o, object v)
        {
            ((UniSound.UniSoundFX)o).soundType = (UniSound.SoundType)v;
        }
        static StackObject* AssignFromStack_soundType_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // ToObject reads the slot as a CLR object, and CheckCLRTypes, told the target is an
            // enum value type, converts it to the SoundType the cast expects.
            UniSound.SoundType @soundType_0 = (UniSound.SoundType)typeof(UniSound.SoundType).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            ((UniSound.UniSoundFX)o).soundType = @soundType_0;
            return ptr_of_this_method;
        }

        static object get_sfxName_1(ref object o)
        {
            return ((UniSound.UniSoundFX)o).sfxName;
        }
        static StackObject* CopyToStack_sfxName_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((UniSound.UniSoundFX)o).sfxName;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// A string cast accepts null, so sfxName can be cleared. A non-string v throws
        /// InvalidCastException.
        /// </summary>
        static void set_sfxName_1(ref object o, object v)
        {
            ((UniSound.UniSoundFX)o).sfxName = (System.String)v;
        }
        static StackObject* AssignFromStack_sfxName_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // With Default flags no enum or value-type conversion is asked for, and the object
            // from the slot goes straight to the string cast.
            System.String @sfxName_0 = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            ((UniSound.UniSoundFX)o).sfxName = @sfxName_0;
            return ptr_of_this_method;
        }

        
    }
}
