/*
 * Switches two camera effects, DyingEffect and GrayScale, on the scene's camera. Initialize stores
 * the scene and turns both off, and each switch does nothing while camera is null.
 */
using UnityEngine;

namespace PelroTo_old
{
	public class SceneGfxController
	{
		public enum ObjectOutlineColor
		{
			Warring,
			Allied,
			Neutral,
			Max,
		}

		/// <summary>
		/// One color per ObjectOutlineColor entry in enum order, with Max excluded.
		/// </summary>
		private static readonly Color[] ObjectOutlineColorValue = new Color[]
		{
		    Color.red,
	        Color.green,
		    Color.yellow,
	    };

		private PelroTo.BaseScene m_scene;
		public Camera camera
		{
			get { return m_scene.camera; }
		}
		public void Initialize(PelroTo.BaseScene scene)
		{
			m_scene = scene;

			EnableBloodEffect(false);
			EnableGrayScreen(false);
		}

		public void Uninitialize()
		{
			m_scene = null;
		}

		public void EnableBloodEffect(bool enable)
		{
			if (null != camera)
			{
				DyingEffect de = Common.UnityUtils.RequireComponent<DyingEffect>(camera.gameObject);
				if (null != de)
				{
					de.enabled = enable;
				}
			}
		}


		public void EnableGrayScreen(bool enable = true)
		{
			if (null != camera)
			{
				GrayScale gs = Common.UnityUtils.RequireComponent<GrayScale>(camera.gameObject);
				if (null != gs)
				{
					gs.enabled = enable;
					// Both the Behaviour's enabled flag and GrayScale's own SetEnable receive the
					// value.
					gs.SetEnable(enable);
				}
			}
		}
	}
}
