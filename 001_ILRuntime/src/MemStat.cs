/*
 * Holds three public on/off switches; this class itself reads none of them.
 */
using UnityEngine;

public class MemStat : MonoBehaviour
{
    public bool show = true;
    public bool showFPS = false;
    public bool showInEditor = false;
}
