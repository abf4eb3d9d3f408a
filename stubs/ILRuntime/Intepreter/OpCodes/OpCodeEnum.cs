// Stand-in for ILRuntime.Runtime.Intepreter.OpCodes.OpCodeEnum, the operation codes of the repo's
// OpCode struct. No IL is interpreted here, so it names only the basic codes.
namespace ILRuntime.Runtime.Intepreter.OpCodes
{
    public enum OpCodeEnum
    {
        Nop,
        Ldarg,
        Ldloc,
        Stloc,
        Ldc_I4,
        Ldc_I8,
        Ldc_R4,
        Ldc_R8,
        Ldnull,
        Ldstr,
        Call,
        Callvirt,
        Newobj,
        Ret,
        Br,
        Brtrue,
        Brfalse,
    }
}
