// The handlers that Sense_Sensor_Binding.Register names and Sense_Sensor_Binding.cs does not hold,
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
    unsafe partial class Sense_Sensor_Binding
    {
        /// <summary>
        /// Pushes XSlope of the Sensor behind o as one Float slot and returns the slot above it.
        /// </summary>
        static StackObject* CopyToStack_XSlope_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::Sense.Sensor)o).XSlope;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Takes the float bits in the slot as they are and stores them in XSlope. The tag is not
        /// checked, and nothing is popped.
        /// </summary>
        static StackObject* AssignFromStack_XSlope_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @XSlope = *(float*)&ptr_of_this_method->Value;
            ((global::Sense.Sensor)o).XSlope = @XSlope;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Pushes YSlope with the same layout: four float bytes in Value, tag Float.
        /// </summary>
        static StackObject* CopyToStack_YSlope_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::Sense.Sensor)o).YSlope;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Writes the slot's float into YSlope of the instance o refers to. A wrong type in o
        /// throws InvalidCastException at the cast.
        /// </summary>
        static StackObject* AssignFromStack_YSlope_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @YSlope = *(float*)&ptr_of_this_method->Value;
            ((global::Sense.Sensor)o).YSlope = @YSlope;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Pushes SenseIntensity as a Float slot taken from o's Sensor.
        /// </summary>
        static StackObject* CopyToStack_SenseIntensity_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::Sense.Sensor)o).SenseIntensity;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Stores the slot's float into SenseIntensity and returns the pointer it was given.
        /// </summary>
        static StackObject* AssignFromStack_SenseIntensity_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @SenseIntensity = *(float*)&ptr_of_this_method->Value;
            ((global::Sense.Sensor)o).SenseIntensity = @SenseIntensity;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Pushes SamplingInterval as one Float slot, moving the stack top up by one.
        /// </summary>
        static StackObject* CopyToStack_SamplingInterval_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::Sense.Sensor)o).SamplingInterval;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Copies the slot's float bits into SamplingInterval on the shared instance o points to.
        /// The stack pointer is not changed.
        /// </summary>
        static StackObject* AssignFromStack_SamplingInterval_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @SamplingInterval = *(float*)&ptr_of_this_method->Value;
            ((global::Sense.Sensor)o).SamplingInterval = @SamplingInterval;
            return ptr_of_this_method;
        }
    }
}
