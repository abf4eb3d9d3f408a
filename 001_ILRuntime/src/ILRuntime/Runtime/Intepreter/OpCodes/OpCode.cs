/*
 * Sequential-layout instruction record holding an opcode plus two token fields, one int and one
 * long.
 */
using System.Runtime.InteropServices;

namespace ILRuntime.Runtime.Intepreter.OpCodes
{
    [StructLayout(LayoutKind.Sequential)]
    struct OpCode
    {
        public OpCodeEnum Code;
        public int TokenInteger;
        public long TokenLong;
    }
}
