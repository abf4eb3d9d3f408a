using UnityEngine;

/// <summary>
/// Development checks: a failed assertion is logged as an error with its message and the run goes
/// on.
/// </summary>
public static class DebugHelper
{
    public static void Assert(bool condition, string message)
    {
        if (!condition)
        {
            Debug.LogError("Assertion failed: " + message);
        }
    }
}
