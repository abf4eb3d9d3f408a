/*
 * Clones a Spine attachment so it draws from a new atlas region, either built from a Unity Sprite
 * or given directly. The Sprite overload builds the region (a premultiplied-alpha copy or a plain
 * material), picks a size scale and hands off to the AtlasRegion overload. That overload copies
 * region and mesh attachments onto the new region and copies any other attachment unchanged.
 */
using Spine.Unity.AttachmentTools;
using UnityEngine;

namespace Spine.Unity.AttachmentTools {

	public static class AttachmentCloneExtensions {

		public static Attachment GetRemappedClone (this Attachment o, Sprite sprite, Material sourceMaterial,
			bool premultiplyAlpha = true, bool cloneMeshAsLinked = true, bool useOriginalRegionSize = false, bool pivotShiftsMeshUVCoords = true, bool useOriginalRegionScale=false,
			TextureFormat pmaCloneTextureFormat = TextureFormat.RGBA32, bool pmaCloneMipmaps = false ) {
			var atlasRegion = premultiplyAlpha ?
				sprite.ToAtlasRegionPMAClone(sourceMaterial, pmaCloneTextureFormat, pmaCloneMipmaps) :
				sprite.ToAtlasRegion(new Material(sourceMaterial) { mainTexture = sprite.texture });
			if (!pivotShiftsMeshUVCoords && o is MeshAttachment) {
				atlasRegion.offsetX = 0;
				atlasRegion.offsetY = 0;
			}
			// With 100 pixels per unit the scale is 0.01, so a 256-pixel-wide region becomes 2.56
			// units wide.
			float scale = 1.0f / sprite.pixelsPerUnit;
			if (useOriginalRegionScale) {
				if (o is RegionAttachment attchment){
					scale=attchment.Width/attchment.Region.OriginalWidth;
				}
			}

			return GetRemappedClone(o, atlasRegion, cloneMeshAsLinked, useOriginalRegionSize, scale);
		}

		public static Attachment GetRemappedClone (this Attachment o, AtlasRegion atlasRegion,
			bool cloneMeshAsLinked = true, bool useOriginalRegionSize = false, float scale=0.01f) {
			if (o is RegionAttachment) {
				var clone = (RegionAttachment)((RegionAttachment)o).Copy();
				clone.Region = atlasRegion;
				if (!useOriginalRegionSize) {
					clone.Width = atlasRegion.width * scale;
					clone.Height = atlasRegion.height * scale;
				}
				clone.UpdateRegion();
				return clone;
			} else if (o is MeshAttachment) {
				var ma = (MeshAttachment)o;
				// A linked mesh shares the source's mesh data; Copy gives an independent mesh.
				var clone = cloneMeshAsLinked ?
					ma.NewLinkedMesh() :
					(MeshAttachment)ma.Copy();
				clone.Region = atlasRegion;
				clone.UpdateRegion();
				return clone;
			} else {
				return o.Copy();
			}
		}
	}
}
