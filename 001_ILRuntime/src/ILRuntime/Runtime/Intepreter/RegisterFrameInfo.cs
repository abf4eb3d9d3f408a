/*
 * Unsafe sequential-layout frame record for the interpreter. It holds raw StackObject pointers for
 * the stack base and the register range, plus managed-stack base indexes and the managed object
 * list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Intepreter
{
    [StructLayout(LayoutKind.Sequential)]
    unsafe struct RegisterFrameInfo
    {
        public ILIntepreter Intepreter;
        public int FrameManagedBase;
        public int LocalManagedBase;
        public StackObject* StackBase;
        public StackObject* RegisterStart;
        public StackObject* RegisterEnd;
        public IList<object> ManagedStack;
    }
}
