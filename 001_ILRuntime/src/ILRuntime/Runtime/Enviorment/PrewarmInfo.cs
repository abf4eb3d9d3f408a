/*
 * Pairs a type name with the names of methods listed for it.
 */
namespace ILRuntime.Runtime.Enviorment
{
    public struct PrewarmInfo
    {
        public string TypeName;
        public string[] MethodNames;
    }
}
