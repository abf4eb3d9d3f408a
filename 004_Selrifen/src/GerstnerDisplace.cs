/*
 * Inherits the keyword toggling from Displace and adds nothing of its own.
 */
using UnityEngine;
 
[ExecuteInEditMode, RequireComponent (typeof (WaterBase))]
public class GerstnerDisplace : Displace {
}
