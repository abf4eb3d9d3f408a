/*
 * Value kinds for the debugger; Object is 0, the default value.
 */
using System;

namespace ILRuntime.Runtime.Debugger
{
    public enum ValueTypes
    {
        Object = 0,
        Null = 1,
        Integer = 2,
        Boolean = 3,
        String = 4
    }
}
