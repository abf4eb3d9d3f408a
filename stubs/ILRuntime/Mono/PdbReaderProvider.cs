// Stand-in for the Cecil symbol-reader types ILRuntime takes with a script assembly. The stand-in
// loads scripts with the CLR, which reads no Cecil symbols, so a provider only names the format.
namespace ILRuntime.Mono.Cecil.Cil
{
    public interface ISymbolReaderProvider
    {
    }
}

namespace ILRuntime.Mono.Cecil.Pdb
{
    /// <summary>Symbols in PDB format.</summary>
    public class PdbReaderProvider : ILRuntime.Mono.Cecil.Cil.ISymbolReaderProvider
    {
    }
}
