/*
 * Captures rendering and particle settings from Unity components into small serializable records.
 * RendererInfo snapshots a renderer and can swap it between two sets of copied materials.
 * VFXInfo_PS and VFXInfo_TR record a particle system's or trail's start values, together with a
 * level-of-detail tier parsed from the object's path below a root. SkinnedMeshInfo holds bone
 * palette data; it copies that data deeply, writes and reads it in a fixed binary layout, and
 * switches between a skinned and a static renderer.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;

namespace Common.Graphics
{
    [Serializable]
    public class RendererInfo
    {
        public Renderer renderer;
        public bool enabled;
        public int layer;
        Material[] materials;
        public Material[] materialsdepth;
        /// <summary>
        /// A null renderer leaves the record disabled on layer 0.
        /// </summary>
        public void Init(Renderer r)
        {
            if (r != null)
            {
                renderer = r;
                enabled = r.enabled;
                layer = r.gameObject.layer;
            }
            else
            {
                renderer = null;
                enabled = false;
                layer = 0;
            }
        }
        /// <summary>
        /// Builds both material sets only on the first call, while materialsdepth is null or empty.
        /// Each entry is an instantiated copy with the renderer's shader keywords copied across.
        /// Returns false without changing anything when the depth set already exists.
        /// </summary>
        public bool RefershDepthMaterial()
        { 
            if (materialsdepth == null || materialsdepth.Length == 0)
            {
                materialsdepth = new Material[renderer.materials.Length];
                for (int nMaterial = 0; nMaterial < renderer.materials.Length; ++nMaterial)
                {
                    materialsdepth[nMaterial] = GameObject.Instantiate(renderer.materials[nMaterial]) as Material;
                    materialsdepth[nMaterial].shaderKeywords = renderer.materials[nMaterial].shaderKeywords;
                }

                materials = new Material[renderer.materials.Length];
                for (int nMaterial = 0; nMaterial < renderer.materials.Length; ++nMaterial)
                {
                    materials[nMaterial] = GameObject.Instantiate(renderer.materials[nMaterial]) as Material;
                    materials[nMaterial].shaderKeywords = renderer.materials[nMaterial].shaderKeywords;
                }
                return true;
            }
            else 
            {
                return false;
            } 
        }
        /// <summary>
        /// Needs RefershDepthMaterial to have run first, since materials is only filled there.
        /// </summary>
        public void SetDepthMaterial(bool isDepht)
        {
            renderer.materials = isDepht ? materialsdepth : materials;
        }
    }
    public static class VFXInfo_Utils
    {
        public const string LODTagRegx = @"level_(\d+)";

        /// <summary>
        /// Walks the segments of the path from root to cur and takes the number from the first
        /// segment containing level_N, clamped to 1..3. A segment "fx_level_2" gives 2, "level_7"
        /// gives 3, and a path with no match gives 1.
        /// </summary>
        public static int ParseLOD(Transform cur, Transform root)
        {
            int lod = 1;
            foreach (var name in UnityUtils.GetHierarchyPathFrom(cur, root).Split('/'))
            {
                var match = Regex.Match(name.Trim(), LODTagRegx);
                if (match.Success && match.Groups.Count == 2)
                {
                    // A failed parse, possible only when the digits overflow int, sets lod to 0
                    // and the search goes on. If nothing later matches, the clamp turns 0 into 1.
                    if (int.TryParse(match.Groups[1].Value, out lod))
                    {
                        break;
                    }
                }
            }
            return Mathf.Clamp(lod, 1, 3);
        }
    }
    [Serializable]
    public struct VFXInfo_PS : VFXInfo
    {
        public short index;
        public byte lod;
        /// <summary>
        /// Packs three 2-bit fields of ParticleSystemCurveMode: bits 0-1 for start speed, bits 2-3
        /// for start size and bits 4-5 for the gravity modifier. Speed TwoConstants (3), size
        /// Constant (0) and gravity Curve (1) pack to 0b010011, which is 19.
        /// </summary>
        public byte modeBits;
        public float startSpeed;
        public float startSize;
        public float startSizeX;
        public float startSizeY;
        public float startSizeZ;
        public float gravityModifier;
        public float minStartSpeed;
        public float minStartSize;
        public float minGravityModifier;
        public int maxParticle;

        public int GetLOD()
        {
            return lod;
        }
        public void SetLOD(int lod)
        {
            this.lod = (byte)lod;
        }
        private void _SetStartSpeedMode(ParticleSystemCurveMode mode)
        {
            // Clears bits 0-1 before writing the new mode, so an earlier value does not mix in.
            modeBits &= (252 & 0xfc);
            modeBits |= (byte)(mode);
        }
        private void _SetStartSizeMode(ParticleSystemCurveMode mode)
        {
            modeBits &= (243 & 0xf3);
            modeBits |= (byte)((int)mode << 2);
        }
        private void _SetGravityModifierMode(ParticleSystemCurveMode mode)
        {
            modeBits &= (207 & 0xcf);
            modeBits |= (byte)((int)mode << 4);
        }
        public ParticleSystemCurveMode GetStartSpeedMode()
        {
            return (ParticleSystemCurveMode)(modeBits & 0x03);
        }
        public ParticleSystemCurveMode GetStartSizeMode()
        {
            return (ParticleSystemCurveMode)((modeBits & 0x0c) >> 2);
        }
        public ParticleSystemCurveMode GetGravityModifierMode()
        {
            return (ParticleSystemCurveMode)((modeBits & 0x30) >> 4);
        }
        /// <summary>
        /// For each of the three curves, Constant fills both the max and min fields with the
        /// constant, and TwoConstants fills them with constantMax and constantMin. Any curve mode
        /// stores 1.0 in both fields.
        /// </summary>
        public void Init(int index, ParticleSystem ps, Transform root)
        {
            this.index = (short)index;
            this.lod = (byte)VFXInfo_Utils.ParseLOD(ps.transform, root);
            modeBits = 0;
            ParticleSystem.MainModule mainModules = ps.main;
            maxParticle = mainModules.maxParticles;
            ParticleSystem.MinMaxCurve startSpeedCurve = mainModules.startSpeed;
            ParticleSystem.MinMaxCurve startSizeCurve = mainModules.startSize;
            ParticleSystem.MinMaxCurve gravityModifierCurve = mainModules.gravityModifier;
            // The per-axis sizes are written only for 3D start size; otherwise they keep their
            // previous values.
            if (mainModules.startSize3D)
            {
                startSizeX = mainModules.startSizeXMultiplier;
                startSizeY = mainModules.startSizeYMultiplier;
                startSizeZ = mainModules.startSizeZMultiplier;
            }

            _SetStartSpeedMode(startSpeedCurve.mode);
            _SetStartSizeMode(startSizeCurve.mode);
            _SetGravityModifierMode(gravityModifierCurve.mode);
            if (startSpeedCurve.mode == ParticleSystemCurveMode.Constant)
            {
                startSpeed = startSpeedCurve.constant;
                minStartSpeed = startSpeed;
            }
            else if (startSpeedCurve.mode == ParticleSystemCurveMode.TwoConstants)
            {
                startSpeed = startSpeedCurve.constantMax;
                minStartSpeed = startSpeedCurve.constantMin;

            }
            else
            {
                startSpeed = 1.0f;
                minStartSpeed = 1.0f;
            }
            if (startSizeCurve.mode == ParticleSystemCurveMode.Constant)
            {
                startSize = startSizeCurve.constant;
                minStartSize = startSize;
            }
            else if (startSizeCurve.mode == ParticleSystemCurveMode.TwoConstants)
            {
                startSize = startSizeCurve.constantMax;
                minStartSize = startSizeCurve.constantMin;
            }
            else
            {
                startSize = 1.0f;
                minStartSize = 1.0f;
            }
            if (gravityModifierCurve.mode == ParticleSystemCurveMode.Constant)
            {
                gravityModifier = gravityModifierCurve.constant;
                minGravityModifier = gravityModifier;
            }
            else if (gravityModifierCurve.mode == ParticleSystemCurveMode.TwoConstants)
            {
                gravityModifier = gravityModifierCurve.constantMax;
                minGravityModifier = gravityModifierCurve.constantMin;
            }
            else
            {
                gravityModifier = 1.0f;
                minGravityModifier = 1.0f;
            }
        }
    }
    [Serializable]
    public struct VFXInfo_TR : VFXInfo
    {
        public int index;
        public int lod;
        public float time;
        public float startWidth;
        public float endWidth;
        public int GetLOD()
        {
            return lod;
        }
        public void SetLOD(int lod)
        {
            this.lod = lod;
        }
        /// <summary>
        /// Stores index and LOD as int, unlike VFXInfo_PS, which narrows them.
        /// </summary>
        public void Init(int index, TrailRenderer tr, Transform root)
        {
            this.index = index;
            this.lod = VFXInfo_Utils.ParseLOD(tr.transform, root);
            startWidth = tr.startWidth;
            endWidth = tr.endWidth;
            time = tr.time;
        }
    }

    [Serializable]
    public struct SkinnedMeshBones
    {
        [SerializeField]
        public byte[] boneIds;
        /// <summary>
        /// True when the ids run offset, offset+1 and so on. With offset 4, {4,5,6} passes and
        /// {4,6} fails. Null gives false, and an empty array gives true.
        /// </summary>
        public bool IsSequenced(int offset = 0)
        {
            if (boneIds != null)
            {
                for (int i = 0; i < boneIds.Length; ++i)
                {
                    if (boneIds[i] != offset++)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }
    [Serializable]
    public class SkinnedMeshInfo : ICloneable
    {
        public const string NodeName = "[SkinnedMeshInfo]";
        [SerializeField]
        public byte bonePaletteSize;
        [SerializeField]
        public byte boneNum;
        [SerializeField]
        public byte maxPaletteSize;
        [SerializeField]
        public byte maxVertexInfluences;
        [SerializeField]
        public SkinnedMeshBones[] bones;
        [SerializeField]
        public SkinnedMeshRenderer skinnedMeshRenderer;
        [SerializeField]
        public MeshRenderer staticMeshRenderer;


        bool enabled = false;
        /// <summary>
        /// True only after EnableSMesh has switched to the static renderer.
        /// </summary>
        public bool isSMeshActived
        {
            get
            {
                return enabled;
            }
        }
        /// <summary>
        /// Bone id arrays are copied, so the clone can be changed on its own. The renderers are
        /// shared, and the enabled flag is not copied, so the clone starts inactive. Entries with
        /// null or empty ids stay null.
        /// </summary>
        public object Clone()
        {
            SkinnedMeshInfo v = new SkinnedMeshInfo();
            v.bonePaletteSize = bonePaletteSize;
            v.boneNum = boneNum;
            v.maxPaletteSize = maxPaletteSize;
            v.maxVertexInfluences = maxVertexInfluences;
            v.skinnedMeshRenderer = skinnedMeshRenderer;
            v.staticMeshRenderer = staticMeshRenderer;
            if (bones != null && bones.Length > 0)
            {
                v.bones = new SkinnedMeshBones[bones.Length];
                for (int i = 0; i < bones.Length; ++i)
                {
                    var oldIds = bones[i].boneIds;
                    if (oldIds != null && oldIds.Length > 0)
                    {
                        byte[] boneIds = new byte[oldIds.Length];
                        v.bones[i].boneIds = boneIds;
                        System.Buffer.BlockCopy(oldIds, 0, boneIds, 0, oldIds.Length);
                    }
                }
            }
            return v;
        }
        /// <summary>
        /// An existing file is deleted before writing. Any exception is logged and not rethrown.
        /// </summary>
        public void Save(string filePath)
        {
            if (System.IO.File.Exists(filePath))
                System.IO.File.Delete(filePath);
            try
            {
                using (System.IO.FileStream fs = System.IO.File.OpenWrite(filePath))
                {
                    using (System.IO.BinaryWriter w = new System.IO.BinaryWriter(fs))
                    {
                        Save(w);
                        w.Close();
                    }
                    fs.Close();
                }
            }
            catch (Exception ex)
            {
                LogFile.Instance.LogException(ex);
            }
        }
        /// <summary>
        /// Returns false when the file is missing or opening it throws. Read errors inside
        /// Load(BinaryReader) are logged there.
        /// </summary>
        public bool Load(string filePath)
        {
            try
            {
                if (System.IO.File.Exists(filePath))
                {
                    using (System.IO.FileStream fs = System.IO.File.OpenRead(filePath))
                    {
                        using (System.IO.BinaryReader r = new System.IO.BinaryReader(fs))
                        {
                            Load(r);
                            r.Close();
                        }
                        fs.Close();
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogFile.Instance.LogException(ex);
            }
            return false;
        }
        /// <summary>
        /// Writes bonePaletteSize, boneNum, maxPaletteSize and maxVertexInfluences as single bytes,
        /// then an Int32 entry count, then each entry's ids through BinSerializer.Write_Bytes.
        /// Load(BinaryReader) reads them back in this order.
        /// </summary>
        public void Save(System.IO.BinaryWriter w)
        {
            try
            {
                w.Write(bonePaletteSize);
                w.Write(boneNum);
                w.Write(maxPaletteSize);
                w.Write(maxVertexInfluences);
                int count = (bones != null ? bones.Length : 0);
                w.Write(count);
                if (count > 0)
                {
                    for (int i = 0; i < bones.Length; ++i)
                    {
                        BinSerializer.Write_Bytes(w, bones[i].boneIds);
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.Instance.LogException(ex);
            }
        }
        /// <summary>
        /// Reads the same layout from an in-memory buffer; errors are logged, not thrown.
        /// </summary>
        public void Load(byte[] bytes)
        {
            try
            {
                using (System.IO.MemoryStream m = new System.IO.MemoryStream(bytes))
                {
                    using (System.IO.BinaryReader r = new System.IO.BinaryReader(m))
                    {
                        Load(r);
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.Instance.LogException(ex);
            }
        }
        public void Load(System.IO.BinaryReader r)
        {
            try
            {
                bonePaletteSize = r.ReadByte();
                boneNum = r.ReadByte();
                maxPaletteSize = r.ReadByte();
                maxVertexInfluences = r.ReadByte();

                // A count of zero or less leaves bones null, so a saved empty array loads back as
                // null.
                int count = r.ReadInt32();
                bones = null;
                if (count > 0)
                {
                    bones = new SkinnedMeshBones[count];
                    for (int i = 0; i < bones.Length; ++i)
                    {
                        bones[i].boneIds = BinSerializer.Read_Bytes(r);
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.Instance.LogException(ex);
            }
        }
        /// <summary>
        /// Showing the static mesh needs both renderers; otherwise the skinned renderer is shown.
        /// The result is true when the outcome matches the request, so enable false always returns
        /// true, and enable true with a renderer missing returns false.
        /// </summary>
        public bool EnableSMesh(bool enable)
        {
            if (enable && skinnedMeshRenderer != null && staticMeshRenderer != null)
            {
                skinnedMeshRenderer.enabled = false;
                staticMeshRenderer.enabled = true;
                return (enabled = true);
            }
            else
            {
                enabled = false;
                if (skinnedMeshRenderer != null)
                {
                    skinnedMeshRenderer.enabled = true;
                }
                if (staticMeshRenderer != null)
                {
                    staticMeshRenderer.enabled = false;
                }
                return enabled == enable;
            }
        }
    }
}
