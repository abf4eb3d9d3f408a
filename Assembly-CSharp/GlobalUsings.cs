// Namespaces that the parts reach under more than one name, joined for the one merged assembly.

// CalraBex: MonoSingleton, MonoSingletonSaver, CachedMonoBehaviour, AxisMask, FuncClosure, ... are
// asked for both through `using CalraBex` and through `using IxriNix.Base` (that namespace's other
// name), so they are visible everywhere.
global using CalraBex;
