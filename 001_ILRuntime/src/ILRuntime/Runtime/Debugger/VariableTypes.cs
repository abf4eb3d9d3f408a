/*
 * Kinds of debugger variable or expression result: references, literals, invocations, and the
 * Error, NotFound, Timeout and Pending outcomes; Normal is 0.
 */
using System;
using ILRuntime.Runtime.Intepreter;
namespace ILRuntime.Runtime.Debugger
{
    public enum VariableTypes
    {
        Normal = 0,
        FieldReference = 1,
        PropertyReference = 2,
        TypeReference = 3,
        IndexAccess = 4,
        Invocation = 5,
        Integer = 6,
        Boolean = 7,
        String = 8,
        Null = 9,
        Error = 10,
        NotFound = 11,
        Timeout = 12,
        Pending = 13
    }

}
