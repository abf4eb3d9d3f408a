// Stand-in for the Standard Assets water base component WaterBase: the component that the water
// scripts (Displace, GerstnerDisplace) require on their object. Nothing is rendered.
using UnityEngine;

public class WaterBase : MonoBehaviour
{
}
