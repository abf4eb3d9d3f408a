// The handlers that IxriNix_Gfx_ColorCorrectionSimple_Binding.Register names and IxriNix_Gfx_ColorCorrectionSimple_Binding.cs does not hold,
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
    unsafe partial class IxriNix_Gfx_ColorCorrectionSimple_Binding
    {
        /// <summary>
        /// Getter for m_saturation. The field value goes into the __ret slot tagged Float, and
        /// __ret + 1 is returned as the new stack top.
        /// </summary>
        static StackObject* CopyToStack_m_saturation_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_saturation;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Setter for m_saturation. It takes the inline float from ptr_of_this_method and returns
        /// that pointer.
        /// </summary>
        static StackObject* AssignFromStack_m_saturation_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The field is assigned through the cast with no write-back to o. C# only compiles
            // this for a class, so the object itself is changed.
            global::System.Single @m_saturation = *(float*)&ptr_of_this_method->Value;
            ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_saturation = @m_saturation;
            return ptr_of_this_method;
        }
    }
}
