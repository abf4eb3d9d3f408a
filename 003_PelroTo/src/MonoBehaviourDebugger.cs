/*
 * Writes the name of each Unity lifecycle callback to LogFile when Unity invokes it, tracing the
 * order they fire.
 */
using UnityEngine;

class MonoBehaviourDebugger : MonoBehaviour
{
    public void Awake() {
        LogFile.Instance.Log("Awake");
    }

    public void Start() {
        LogFile.Instance.Log("Start");
    }

    public void OnEnable() {
        LogFile.Instance.Log("OnEnable");
    }

    public void OnDisable() {
        LogFile.Instance.Log("OnDisable");
    }

    public void OnDestroy() {
        LogFile.Instance.Log("OnDestroy");
    }
}
