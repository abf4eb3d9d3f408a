// The handlers that IxriNix_Gfx_ColorCorrectionCurves_Binding.Register names and IxriNix_Gfx_ColorCorrectionCurves_Binding.cs does not hold,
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
    unsafe partial class IxriNix_Gfx_ColorCorrectionCurves_Binding
    {
        /// <summary>
        /// Getter for contrast. It reads the field from the object in o, stores it as a Float in
        /// the __ret slot and reports one pushed value by returning __ret + 1.
        /// </summary>
        static StackObject* CopyToStack_contrast_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::IxriNix.Gfx.ColorCorrectionCurves)o).contrast;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Setter for contrast. The float is inline at ptr_of_this_method, and that pointer is
        /// returned as it is.
        /// </summary>
        static StackObject* AssignFromStack_contrast_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The field is set straight through the cast. C# accepts that only when
            // ColorCorrectionCurves is a class, so the change lands on the object o refers to. No
            // write-back to o is needed, unlike the copy-and-reassign setters used for structs.
            global::System.Single @contrast = *(float*)&ptr_of_this_method->Value;
            ((global::IxriNix.Gfx.ColorCorrectionCurves)o).contrast = @contrast;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Getter for saturation, with the same one-slot Float push as contrast.
        /// </summary>
        static StackObject* CopyToStack_saturation_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::IxriNix.Gfx.ColorCorrectionCurves)o).saturation;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Setter for saturation. The inline float is assigned through the cast on the class
        /// object, and ptr_of_this_method is returned unchanged.
        /// </summary>
        static StackObject* AssignFromStack_saturation_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @saturation = *(float*)&ptr_of_this_method->Value;
            ((global::IxriNix.Gfx.ColorCorrectionCurves)o).saturation = @saturation;
            return ptr_of_this_method;
        }
    }
}
