using System;

namespace IxriNix.NativeCore
{
    /// <summary>
    /// Marks a delegate type that native code calls back through, so that ahead-of-time builds keep
    /// a wrapper for it. It changes nothing at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Delegate)]
    public class MonoNativeFunctionWrapperAttribute : Attribute
    {
    }
}
