/*
 * Delegate shapes for creating arrays and default instances and for field access and cloning.
 * Passing the target by ref lets the callee write a replaced target back.
 */
namespace ILRuntime.Runtime.Enviorment
{
    public delegate object CLRCreateArrayInstanceDelegate(int size);

    public delegate object CLRCreateDefaultInstanceDelegate();

    public delegate object CLRFieldGetterDelegate(ref object target);

    public delegate void CLRFieldSetterDelegate(ref object target, object value);

    public delegate object CLRMemberwiseCloneDelegate(ref object target);
}
