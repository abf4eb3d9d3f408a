/*
 * Holds a snapshot of scene render settings in serialized fields. On Awake, Load copies them into
 * Unity's global RenderSettings, but only when the hidden valid flag is set. The ambient probe is
 * stored as the flat SHL2 struct of 27 floats and rebuilt into a SphericalHarmonicsL2 during Load.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class RenderSettingsSavedData : MonoBehaviour
{
    public Color ambientEquatorColor;
    public Color ambientGroundColor;
    public float ambientIntensity;
    public Color ambientLight;
	public UnityEngine.Rendering.AmbientMode ambientMode;
    /// <summary>
    /// Load copies this into RenderSettings.ambientProbe by rebuilding it as a
    /// SphericalHarmonicsL2.
    /// </summary>
    public SHL2 ambientProbe;
    public Color ambientSkyColor;
    public Cubemap customReflection;
	public UnityEngine.Rendering.DefaultReflectionMode defaultReflectionMode;
    public int defaultReflectionResolution;
    public float flareFadeSpeed;
    public float flareStrength;
    public bool fog;
    public Color fogColor;
    public float fogDensity;
    public float fogEndDistance;
    public FogMode fogMode;
    public float fogStartDistance;
    public float haloStrength;
    public int reflectionBounces;
    public float reflectionIntensity;
    public Material skybox;
    public Light sun;

    [HideInInspector]
    [SerializeField]
    bool valid;

    /// <summary>
    /// Holds the 27 coefficients as red 0-8, green 0-8 and blue 0-8 in declaration order. Load
    /// reads them through a pointer in exactly that order, so the fields must not be reordered and
    /// no other fields may be added.
    /// </summary>
    [Serializable]
    public struct SHL2
    {
        public float shr0;
        public float shr1;
        public float shr2;
        public float shr3;
        public float shr4;
        public float shr5;
        public float shr6;
        public float shr7;
        public float shr8;
        public float shg0;
        public float shg1;
        public float shg2;
        public float shg3;
        public float shg4;
        public float shg5;
        public float shg6;
        public float shg7;
        public float shg8;
        public float shb0;
        public float shb1;
        public float shb2;
        public float shb3;
        public float shb4;
        public float shb5;
        public float shb6;
        public float shb7;
        public float shb8;
    }

    void Awake()
    {
        Load();
    }

    public void Save()
    {
 
    }

    /// <summary>
    /// The unsafe modifier is needed for the pointer read below, so the project must allow unsafe
    /// code.
    /// </summary>
    public unsafe void Load()
    {
        // Nothing is applied unless valid is set, so the current RenderSettings stay untouched
        // otherwise.
        if (valid)
        {
            RenderSettings.ambientEquatorColor = ambientEquatorColor;
            RenderSettings.ambientGroundColor = ambientGroundColor;
            RenderSettings.ambientIntensity = ambientIntensity;
            RenderSettings.ambientLight = ambientLight;
            RenderSettings.ambientMode = ambientMode;
            RenderSettings.ambientSkyColor = ambientSkyColor;
            RenderSettings.customReflection = customReflection;
            RenderSettings.defaultReflectionMode = defaultReflectionMode;
            RenderSettings.defaultReflectionResolution = defaultReflectionResolution;
            RenderSettings.flareFadeSpeed = flareFadeSpeed;
            RenderSettings.flareStrength = flareStrength;
            RenderSettings.fog = fog;
            RenderSettings.fogColor = fogColor;
            RenderSettings.fogDensity = fogDensity;
            RenderSettings.fogEndDistance = fogEndDistance;
            RenderSettings.fogMode = fogMode;
            RenderSettings.fogStartDistance = fogStartDistance;
            RenderSettings.haloStrength = haloStrength;
            RenderSettings.reflectionBounces = reflectionBounces;
            RenderSettings.reflectionIntensity = reflectionIntensity;
            RenderSettings.skybox = skybox;
            RenderSettings.sun = sun;
            // directly cast to struct
            SHL2 _ambientProbe = this.ambientProbe;
            UnityEngine.Rendering.SphericalHarmonicsL2 ambientProbe;
            // The pointer reads the local copy as a float array, where element i*9 + j is channel
            // i, coefficient j. For example, shg2 is element 1*9 + 2 = 11.
            float* pValue = (float*)&_ambientProbe;
            ambientProbe = new UnityEngine.Rendering.SphericalHarmonicsL2();
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    ambientProbe[i, j] = pValue[i * 9 + j];
                }
            }
            RenderSettings.ambientProbe = ambientProbe;
		}
    }
}
