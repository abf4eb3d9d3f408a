/*
 * Camera post effect that redraws each frame through a sketch shader found by name. CheckResources
 * builds the material once, loads five pencil textures and binds each one to _PencilTex0 through
 * _PencilTex4 where the shader has that property. Until the shader is found, the image is copied
 * unchanged. OnDestroy unloads the textures and destroys the material.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class Sketch : MonoBehaviour
{
	public float tileFactor;


	int maxPencils = 5;

	Shader sketchShader;
	Material sketchMat;
	Texture2D[] pencils;

	void OnDestroy()
	{
		for (int i = 0; pencils != null && i < maxPencils; i++) {
			if (pencils[i] != null)
				Resources.UnloadAsset(pencils[i]);
			pencils[i] = null;
		}

		//shader and material
		if (sketchMat != null)
			DestroyImmediate(sketchMat);

		sketchMat = null;
	}

	bool CheckResources()
	{
		if (sketchShader == null)
			sketchShader = SolriTra.ShaderCache.Find("Ares/PostProcess/Sketch");

		if (sketchMat == null && sketchShader != null) {

			sketchMat = new Material(sketchShader);
			pencils = new Texture2D[maxPencils];
			for (int i = 0; i < maxPencils; i++) {
				pencils[i] = Resources.Load("Default/Texture/pencil" + i) as Texture2D;
				var pname = "_PencilTex" + i;
				if (sketchMat.HasProperty(pname)) {
					sketchMat.SetTexture(pname, pencils[i]);
				}
			}
		}

		return sketchMat != null;
	}

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		if (!CheckResources()) {
			Graphics.Blit(source, destination);
			return;
		}

		// tileFactor is pushed every frame, so inspector changes apply at once.
		sketchMat.SetFloat("_TileFactor", tileFactor);

		Graphics.Blit(source, destination, sketchMat);
	}
}
