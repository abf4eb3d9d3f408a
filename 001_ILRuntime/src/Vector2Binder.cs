using UnityEngine;
using ILRuntime.Runtime.Enviorment;

/// <summary>
/// Moves UnityEngine.Vector2 values between script code and host code on the script stack
/// (registered by ILRunTimeAgent.BindingAdaptor, read back by CLRBindings).
/// </summary>
public class Vector2Binder : ValueTypeBinder<Vector2>
{
}
