// The handlers that IxriNix_Gfx_MotionBlur_Binding.Register names and IxriNix_Gfx_MotionBlur_Binding.cs does not hold,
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
    unsafe partial class IxriNix_Gfx_MotionBlur_Binding
    {
        /// <summary>
        /// Forwards the static MotionBlur.OneShot(camera, blurTime, fadeOutTime). The camera is the
        /// deepest slot at __esp - 3, and fadeOutTime is on top at __esp - 1.
        /// </summary>
        static StackObject* OneShot_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // OneShot is void, so returning __esp - 3 pops all three slots and pushes nothing.
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Both floats are inline and are read top-down, before the camera.
            global::System.Single @fadeOutTime = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.Single @blurTime = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            global::UnityEngine.Camera @camera = (global::UnityEngine.Camera)typeof(global::UnityEngine.Camera).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // The camera is the only managed object, so its slot alone is freed, after ToObject
            // has taken it out.
            __intp.Free(ptr_of_this_method);

            // The call passes the values in declaration order, camera first, even though the
            // camera was read last.
            global::IxriNix.Gfx.MotionBlur.OneShot(@camera, @blurTime, @fadeOutTime);

            return __ret;
        }

        /// <summary>
        /// Getter for m_blurAmount. It stores the field as a Float in __ret and returns __ret + 1.
        /// </summary>
        static StackObject* CopyToStack_m_blurAmount_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::IxriNix.Gfx.MotionBlur)o).m_blurAmount;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Setter for m_blurAmount. The field is set through the cast on the class object in o, so
        /// no write-back is needed.
        /// </summary>
        static StackObject* AssignFromStack_m_blurAmount_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @m_blurAmount = *(float*)&ptr_of_this_method->Value;
            ((global::IxriNix.Gfx.MotionBlur)o).m_blurAmount = @m_blurAmount;
            return ptr_of_this_method;
        }
    }
}
