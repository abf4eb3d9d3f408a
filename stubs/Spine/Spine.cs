// Stand-in for the Spine runtime (spine-csharp and spine-unity): the types that the repo's Spine fragments
// (004_Selrifen/src/Spine) name. Atlas regions, region and mesh attachments keep their values and
// compute their texture coordinates; skeletons, animation states, renderers and mesh generation are
// plain, as nothing is animated or drawn here.
using UnityEngine;

namespace Spine
{
    // One texture of an atlas; rendererObject holds the material that draws it.
    public class AtlasPage
    {
        public string name;
        public object rendererObject;
        public int width, height;
    }

    // A rectangle of an atlas page: u/v to u2/v2 in texture space, sizes in pixels; offsetX/offsetY
    // shift the region inside its original (untrimmed) size.
    public class AtlasRegion
    {
        public AtlasPage page;
        public string name;
        public float u, v, u2, v2;
        public int width, height;
        public float offsetX, offsetY;
        public int OriginalWidth { get; set; }
        public int OriginalHeight { get; set; }
    }

    public abstract class Attachment
    {
        protected Attachment(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public abstract Attachment Copy();
    }

    // A textured quad: Width/Height in world units, centred on the bone.
    public class RegionAttachment : Attachment
    {
        public RegionAttachment(string name) : base(name)
        {
        }

        public AtlasRegion Region { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }

        // Corner positions (x,y pairs: bottom-left, top-left, top-right, bottom-right) and their UVs.
        public float[] Offset { get; private set; } = new float[8];
        public float[] UVs { get; private set; } = new float[8];

        // Recomputes the corners and UVs from the size and the region (offsets scale with the size).
        public void UpdateRegion()
        {
            float sx = 1f, sy = 1f, ox = 0f, oy = 0f;
            if (Region != null && Region.OriginalWidth > 0 && Region.OriginalHeight > 0)
            {
                sx = (float)Region.width / Region.OriginalWidth;
                sy = (float)Region.height / Region.OriginalHeight;
                ox = Region.offsetX / Region.OriginalWidth * Width;
                oy = Region.offsetY / Region.OriginalHeight * Height;
            }
            float left = -Width / 2f + ox, bottom = -Height / 2f + oy;
            float right = left + Width * sx, top = bottom + Height * sy;
            Offset = new[] { left, bottom, left, top, right, top, right, bottom };
            if (Region != null)
                UVs = new[] { Region.u, Region.v, Region.u, Region.v2, Region.u2, Region.v2, Region.u2, Region.v };
        }

        public override Attachment Copy()
        {
            RegionAttachment copy = (RegionAttachment)MemberwiseClone();
            copy.Offset = (float[])Offset.Clone();
            copy.UVs = (float[])UVs.Clone();
            return copy;
        }
    }

    // A textured mesh: RegionUVs are 0..1 inside the region, UVs the same in texture space.
    public class MeshAttachment : Attachment
    {
        public MeshAttachment(string name) : base(name)
        {
        }

        public AtlasRegion Region { get; set; }
        public float[] RegionUVs { get; set; } = new float[0];
        public float[] UVs { get; private set; } = new float[0];

        // The mesh whose vertices a linked mesh shares; null for a mesh of its own.
        public MeshAttachment ParentMesh { get; private set; }

        public void UpdateRegion()
        {
            float[] regionUVs = RegionUVs;
            float[] uvs = new float[regionUVs.Length];
            float u = Region != null ? Region.u : 0f, v = Region != null ? Region.v : 0f;
            float w = Region != null ? Region.u2 - Region.u : 1f, h = Region != null ? Region.v2 - Region.v : 1f;
            for (int i = 0; i + 1 < uvs.Length; i += 2)
            {
                uvs[i] = u + regionUVs[i] * w;
                uvs[i + 1] = v + regionUVs[i + 1] * h;
            }
            UVs = uvs;
        }

        // A mesh that shares this one's vertices (its parent's, when this is linked) with its own region.
        public MeshAttachment NewLinkedMesh()
        {
            MeshAttachment parent = ParentMesh ?? this;
            return new MeshAttachment(Name) { Region = Region, RegionUVs = parent.RegionUVs, ParentMesh = parent };
        }

        public override Attachment Copy()
        {
            if (ParentMesh != null)
                return NewLinkedMesh();
            MeshAttachment copy = (MeshAttachment)MemberwiseClone();
            copy.RegionUVs = (float[])RegionUVs.Clone();
            copy.UVs = (float[])UVs.Clone();
            return copy;
        }
    }

    public class Skeleton
    {
    }

    public class AnimationState
    {
    }
}

namespace Spine.Unity
{
    public interface ISpineComponent
    {
    }

    public interface ISkeletonAnimation
    {
    }

    public class SkeletonDataAsset : ScriptableObject
    {
    }

    public class SkeletonRenderer : MonoBehaviour
    {
    }

    public class MeshGenerator
    {
    }
}

namespace Spine.Unity.AttachmentTools
{
    public static class AtlasUtilities
    {
        // The sprite's rectangle of its texture as a region of a page drawn with material.
        public static AtlasRegion ToAtlasRegion(this Sprite s, Material material)
        {
            return ToRegion(s.name, s.texture, s.rect, s.pivot, material);
        }

        // The same from a premultiplied-alpha copy of the sprite's pixels (rgb times alpha), drawn with
        // a copy of material that uses that texture.
        public static AtlasRegion ToAtlasRegionPMAClone(this Sprite s, Material material, TextureFormat textureFormat, bool mipmaps)
        {
            Rect rect = s.rect;
            int w = (int)rect.width, h = (int)rect.height;
            Color[] pixels = s.texture.GetPixels((int)rect.x, (int)rect.y, w, h);
            for (int i = 0; i < pixels.Length; i++)
            {
                Color c = pixels[i];
                pixels[i] = new Color(c.r * c.a, c.g * c.a, c.b * c.a, c.a);
            }
            Texture2D clone = new Texture2D(w, h, textureFormat, mipmaps) { name = s.name + "-pma" };
            clone.SetPixels(pixels);
            clone.Apply();
            Material cloneMaterial = new Material(material) { mainTexture = clone };
            return ToRegion(s.name, clone, new Rect(0, 0, w, h), s.pivot, cloneMaterial);
        }

        static AtlasRegion ToRegion(string name, Texture2D texture, Rect rect, Vector2 pivot, Material material)
        {
            AtlasPage page = new AtlasPage { name = name, rendererObject = material, width = texture.width, height = texture.height };
            int w = (int)rect.width, h = (int)rect.height;
            return new AtlasRegion
            {
                page = page,
                name = name,
                u = rect.xMin / texture.width,
                v = rect.yMin / texture.height,
                u2 = rect.xMax / texture.width,
                v2 = rect.yMax / texture.height,
                width = w,
                height = h,
                OriginalWidth = w,
                OriginalHeight = h,
                // The pivot becomes the attachment's origin: the region shifts by the pivot's distance
                // from the centre.
                offsetX = w * 0.5f - pivot.x,
                offsetY = h * 0.5f - pivot.y,
            };
        }
    }
}
