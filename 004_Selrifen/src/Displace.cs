/*
 * Switches global shader keywords so the displacement ON or OFF variant always matches whether
 * this component is enabled.
 */
using UnityEngine;
 
[ExecuteInEditMode, RequireComponent (typeof (WaterBase))]
public class Displace : MonoBehaviour {
 
	public void Awake()
	{
		// Awake runs even on a disabled component, so the keywords match the starting state.
		if(this.enabled)
			this.OnEnable();
		else this.OnDisable();
	}
 
	public void OnEnable () {
		Shader.EnableKeyword("WATER_VERTEX_DISPLACEMENT_ON");
		Shader.DisableKeyword("WATER_VERTEX_DISPLACEMENT_OFF");
	}
 
	public void OnDisable () {
		Shader.EnableKeyword("WATER_VERTEX_DISPLACEMENT_OFF");
		Shader.DisableKeyword("WATER_VERTEX_DISPLACEMENT_ON");
	}
}
