/*
 * Scrolls the waves of a renderer's shared material each frame by reading its wave speed and scale
 * and writing back a wrapped offset and a four-part scale. Shader property IDs live in static
 * fields shared by all instances. If the renderer, material or wave property is missing, play mode
 * disables the component and the editor retries next frame.
 */
using UnityEngine;
 
 
[ExecuteInEditMode]
public  class SimpleWater : MonoBehaviour {
	private static bool FirstStart = true;
	private Renderer m_renderer = null;
	private Material m_sharedMaterial = null;
 
	private static int ShaderPropId_WaveSpeed = 0;
	private static int ShaderPropId_WaveScale = 0;
	private static int ShaderPropId_WaveOffset = 0;
	private static int ShaderPropId_WaveScale4 = 0;
 
	public void Start() {
		if( FirstStart ) {
			FirstStart = false;
			ShaderPropId_WaveSpeed = Shader.PropertyToID( "_WaveSpeed" );
			ShaderPropId_WaveScale = Shader.PropertyToID( "_WaveScale" );
			ShaderPropId_WaveOffset = Shader.PropertyToID( "_WaveOffset" );
			ShaderPropId_WaveScale4 = Shader.PropertyToID( "_WaveScale4" );
		}
	}
 
	/// <summary>
	/// Subtracts the nearest whole multiple of y, leaving at most half of y either side of zero;
	/// e.g. x=2.7, y=1 gives 2.7-3=-0.3.
	/// </summary>
	private static float _IEEERemainder( float x, float y ) {
		return x - Mathf.Round( x / y ) * y;
	}
 
	private int _FrameTime = -1;
	public void Update() {
 
		if( _FrameTime == Time.frameCount )
			return;
		if( !this.enabled )
			return;
		if( this.m_renderer == null )
			this.m_renderer = GetComponent<Renderer>();
		if( !this.m_renderer ) {
			if( Application.isPlaying )
				this.enabled = false;
			return;
		}
		if( this.m_sharedMaterial == null )
			this.m_sharedMaterial = this.m_renderer.sharedMaterial;
		Material a = this.m_sharedMaterial;
		if( !a ) {
			if( Application.isPlaying )
				this.enabled = false;
			return;
		}
		// Covers an Update that runs before any Start has filled the IDs; zero means not yet
		// looked up.
		if( ShaderPropId_WaveSpeed == 0 ) {
			ShaderPropId_WaveSpeed = Shader.PropertyToID( "_WaveSpeed" );
			ShaderPropId_WaveScale = Shader.PropertyToID( "_WaveScale" );
			ShaderPropId_WaveOffset = Shader.PropertyToID( "_WaveOffset" );
			ShaderPropId_WaveScale4 = Shader.PropertyToID( "_WaveScale4" );
		}
		if( ShaderPropId_WaveSpeed == 0 )
			return;
		_FrameTime = Time.frameCount;
		if( !a.HasProperty( ShaderPropId_WaveSpeed ) ) {
			if( Application.isPlaying )
				this.enabled = false;
			return;
		}
		Vector4 WaveSpeed = a.GetVector( ShaderPropId_WaveSpeed );
		float WaveScale = a.GetFloat( ShaderPropId_WaveScale );
		// The last two parts are 0.4 and 0.45 of the base scale; e.g. scale 2 gives (2, 2, 0.8,
		// 0.9).
		Vector4 WaveScale4 = new Vector4( WaveScale, WaveScale, WaveScale * 0.4f, WaveScale * 0.45f );
		float t = Time.timeSinceLevelLoad / 20f;
		// Time advances t by one unit every 20 seconds, and wrapping keeps each offset bounded
		// however long the level runs.
		Vector4 WaveOffset = new Vector4( SimpleWater._IEEERemainder( WaveSpeed.x * WaveScale4.x * t, 1f ), SimpleWater._IEEERemainder( WaveSpeed.y * WaveScale4.y * t, 1f ), SimpleWater._IEEERemainder( WaveSpeed.z * WaveScale4.z * t, 1f ), SimpleWater._IEEERemainder( WaveSpeed.w * WaveScale4.w * t, 1f ) );
		a.SetVector( ShaderPropId_WaveOffset, WaveOffset );
		a.SetVector( ShaderPropId_WaveScale4, WaveScale4 );
	}
}
