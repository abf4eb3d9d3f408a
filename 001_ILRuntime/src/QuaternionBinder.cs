using UnityEngine;
using ILRuntime.Runtime.Enviorment;

/// <summary>
/// Moves UnityEngine.Quaternion values between script code and host code on the script stack
/// (registered by ILRunTimeAgent.BindingAdaptor, read back by CLRBindings).
/// </summary>
public class QuaternionBinder : ValueTypeBinder<Quaternion>
{
}
