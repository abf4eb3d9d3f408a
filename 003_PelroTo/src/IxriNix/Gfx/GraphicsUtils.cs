/*
 * Logs graphics capabilities and draws textured quads with immediate-mode GL. ShowSystemInfo
 * writes three log entries in turn: every public static SystemInfo property, the supported
 * RenderTextureFormat names, and three QualitySettings values. Blit binds a render target and then
 * calls the full-target RenderQuad. The second RenderQuad overload draws into a sub-rectangle
 * instead.
 */
using System;
using UnityEngine;

namespace IxriNix.Gfx
{
	public class GraphicsUtils
	{
		public static void ShowSystemInfo()
		{
			var sb = Common.StringUtils.newStringBuilder;

			// On the iPhone player the reflection pass is skipped, so the SystemInfo entry is
			// logged with an empty body.
			if ( Application.platform != RuntimePlatform.IPhonePlayer )
			{
				var type = typeof( SystemInfo );
				// Returns all public static members; the loop keeps only properties and reads each
				// one through reflection.
				var members = type.GetMembers( System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy );
				foreach ( var member in members )
				{
					var p = member as System.Reflection.PropertyInfo;
					if ( p != null )
					{
						var v = p.GetValue( null, null );
						sb.AppendFormat( "{0} = {1}", p.Name, v.ToString() ).AppendLine();
					}
				}
			}

			LogFile.Instance.Log( "SystemInfo:{0}{1}", Environment.NewLine, sb.ToString() );

			var formats = Enum.GetValues( typeof( RenderTextureFormat ) );
			sb = Common.StringUtils.newStringBuilder;
			// Produces a comma-separated list of every enum value the device reports as supported.
			for ( var i = 0; i < formats.Length; ++i )
			{
				var format = ( RenderTextureFormat )formats.GetValue( i );
				if ( SystemInfo.SupportsRenderTextureFormat( format ) )
				{
					if ( sb.Length > 0 )
					{
						sb.Append( ", " );
					}
					sb.Append( format.ToString() );
				}
			}

			LogFile.Instance.Log( "SupportsRenderTextureFormat:{0}{1}", Environment.NewLine, sb.ToString() );


			sb = Common.StringUtils.newStringBuilder;
			sb.AppendFormat( "{0} = {1}", "asyncUploadBufferSize", QualitySettings.asyncUploadBufferSize ).AppendLine();
			sb.AppendFormat( "{0} = {1}", "asyncUploadTimeSlice", QualitySettings.asyncUploadTimeSlice ).AppendLine();
			sb.AppendFormat( "{0} = {1}", "anisotropicFiltering", QualitySettings.anisotropicFiltering ).AppendLine();

			LogFile.Instance.Log( "QualitySettings:{0}{1}", Environment.NewLine, sb.ToString() );
		}

		public static void Blit( RenderTexture renderTarget, Material mat )
		{ 
			Graphics.SetRenderTarget( renderTarget );
			if ( renderTarget != null )
			{
				// Marks that drawing over the existing contents without clearing them first is
				// intended.
				renderTarget.MarkRestoreExpected();
			}

			RenderQuad( mat );
		}

		public static void RenderQuad( Material mat )
		{
			// LoadOrtho maps 0..1 across the target, so this quad covers the whole target at depth
			// 0.1. PushMatrix and PopMatrix restore the caller's matrices afterwards.
			GL.PushMatrix();
			GL.LoadOrtho();
			mat.SetPass( 0 );
			GL.Begin( GL.QUADS );
			GL.TexCoord2( 0, 1f );
			GL.Vertex3( 0, 1f, 0.1f );
			GL.TexCoord2( 1f, 1f );
			GL.Vertex3( 1f, 1f, 0.1f );
			GL.TexCoord2( 1f, 0 );
			GL.Vertex3( 1f, 0, 0.1f );
			GL.TexCoord2( 0, 0 );
			GL.Vertex3( 0, 0, 0.1f );
			GL.End();
			GL.PopMatrix();
		}

		/// <summary>
		/// Texture coordinates still span the full texture, while positions are src scaled into
		/// 0..1 by dest's width and height; dest's position is not used. For example, src (100, 50,
		/// 200, 100) with dest 400x200 gives x 0.25..0.75 and y 0.25..0.75.
		/// </summary>
		public static void RenderQuad( Material mat, Rect src, Rect dest )
		{
			GL.PushMatrix();
			GL.LoadOrtho();
			mat.SetPass( 0 );
			GL.Begin( GL.QUADS );
			GL.TexCoord2( 0, 1f );
			GL.Vertex3( src.xMin / dest.width, src.yMax / dest.height, 0.1f );
			GL.TexCoord2( 1f, 1f );
			GL.Vertex3( src.xMax / dest.width, src.yMax / dest.height, 0.1f );
			GL.TexCoord2( 1f, 0 );
			GL.Vertex3( src.xMax / dest.width, src.yMin / dest.height, 0.1f );
			GL.TexCoord2( 0, 0 );
			GL.Vertex3( src.xMin / dest.width, src.yMin / dest.height, 0.1f );
			GL.End();
			GL.PopMatrix();
		}
	}
}
