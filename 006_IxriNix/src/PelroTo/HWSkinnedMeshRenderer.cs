/*
 * Skins a static MeshRenderer on the GPU using the bones of a paired SkinnedMeshRenderer. For each
 * submesh it fills the shared static _MatrixPalette with the static renderer's worldToLocal times
 * each bone's localToWorldMatrix times that bone's bind pose. It then uploads the palette to that
 * submesh's material under ShaderCache.PropId_MatrixPalette. Two paths do this every frame: the
 * component's own LateUpdate, set up from a data table through InitFromTable, and the static
 * UpdateSkinnedMeshBones, which MaterialsCache.LateUpdate calls for each RendererInfo and which
 * caches bones and bind poses on that RendererInfo. Both use HackMatrixArraySizeCall so that only
 * the filled part of the palette is uploaded, without copying it.
 */
using UnityEngine;
using Common;
using Common.Graphics;
using Math = System.Math;
using SolriTra;

namespace PelroTo
{
    public partial class HWSkinnedMeshRenderer : MonoBehaviour
    {
        /// <summary>
        /// Supplies both renderers, the total bone count boneNum, the default palette size and the
        /// per-submesh boneIds lists read below.
        /// </summary>
        public SkinnedMeshInfo m_skinnedMeshInfo;

        Transform[] m_bones;
        Matrix4x4[] m_bindposes;

        /// <summary>
        /// One palette shared by every instance and by the static path, refilled and uploaded
        /// submesh by submesh, so a submesh can use at most 64 bones and slots past the current
        /// palette size keep values from an earlier submesh.
        /// </summary>
        static Matrix4x4[] _MatrixPalette = new Matrix4x4[64];
        /// <summary>
        /// Cached once, so GetInitFromTableFunc hands out the same delegate instead of allocating
        /// one per call.
        /// </summary>
        static System.Func<GameObject, DataTableEx, MonoBehaviour> InitFromTableFunc = InitFromTable;

        static MonoBehaviour InitFromTable(GameObject go, DataTableEx table)
        {
            // Takes the first SkinnedMeshInfo in the table; if no component comes back, null is
            // returned and nothing is set.
            var inst = go.RequireComponent<HWSkinnedMeshRenderer>();
            if (inst != null)
                inst.m_skinnedMeshInfo = table.Get<SkinnedMeshInfo>(0);

            return inst;
        }

        public static System.Func<GameObject, DataTableEx, MonoBehaviour> GetInitFromTableFunc()
        {
            return InitFromTableFunc;
        }

        /// <summary>
        /// Caches bones and bind poses on first use; once set they are not re-read, so later
        /// changes to the skinned renderer's bones or mesh are not picked up here.
        /// </summary>
        void Check()
        {
            if (m_bones == null)
            {
                m_bones = m_skinnedMeshInfo.skinnedMeshRenderer.bones;
            }

            if (m_bindposes == null)
            {
                m_bindposes = m_skinnedMeshInfo.skinnedMeshRenderer.sharedMesh.bindposes;
            }
        }

        public static void UpdateSkinnedMeshBones(BaseMaterialsCache.RendererInfo renderInfo)
        {
            if (renderInfo != null)
            {
                var smeshInfo = renderInfo.skinnedMeshInfo;
                if (smeshInfo != null) { 
                    // Skinning runs only while the info is flagged active and both renderers and
                    // the shared mesh exist; otherwise the call does nothing.
                    if (smeshInfo.isSMeshActived && smeshInfo.skinnedMeshRenderer != null && smeshInfo.staticMeshRenderer != null && smeshInfo.skinnedMeshRenderer.sharedMesh != null)
                    {
                        // Bones and bind poses are cached on the RendererInfo by the first call
                        // that gets this far and are reused afterwards.
                        if (renderInfo.bones == null)
                        {
                            renderInfo.bones = smeshInfo.skinnedMeshRenderer.bones;
                        }

                        if (renderInfo.bindposes == null)
                        {
                            renderInfo.bindposes = smeshInfo.skinnedMeshRenderer.sharedMesh.bindposes;
                        }

                        // renderInfo.renderer is the static renderer this info was matched to, so
                        // the palette maps bone-deformed vertices into that renderer's local
                        // space.
                        Matrix4x4 worldToLocalMatrix = renderInfo.renderer.worldToLocalMatrix;
                        var materials = renderInfo.materials;
                        if (materials != null)
                        {
                            Matrix4x4 _matrix = Matrix4x4.zero;
                            Matrix4x4 localToWorld;
                            Matrix4x4 _tmpMatrix = Matrix4x4.zero;
                            int boneStart = 0;
                            // boneStart and boneCount track the next unused run of bones for
                            // submeshes that have no explicit boneIds list.
                            int boneCount = smeshInfo.boneNum;
                            var re_bones = renderInfo.bones;
                            var re_bindposes = renderInfo.bindposes;
                            // Only submeshes that have a material pair, a bone entry and a mesh
                            // submesh are processed; for example, 3 materials, 2 bone entries and
                            // 4 submeshes give 2.
                            int len = Math.Min(Math.Min(materials.Length, smeshInfo.bones.Length), smeshInfo.skinnedMeshRenderer.sharedMesh.subMeshCount);
                            for (int jj = 0; jj < len; ++jj)
                            {
                                byte[] boneList = smeshInfo.bones[jj].boneIds;
                                var mtrlPair = materials[jj];
                                // A submesh with no working material is not skinned, but it still
                                // advances boneStart and boneCount.
                                if (mtrlPair._2 != null)
                                {
                                    Material mtrl = mtrlPair._2;
                                    int bonePaletteSize = 0; 
                                    if (boneList != null)
                                    {
                                        bonePaletteSize = boneList.Length;
                                        for (int j = 0; j < bonePaletteSize; ++j)
                                        {
                                            byte boneID = boneList[j];
                                            // An explicit list holds absolute indices into the
                                            // bone and bind pose arrays and does not move
                                            // boneStart.
                                            localToWorld = re_bones[boneID].localToWorldMatrix;
                                            // Builds the product into reused locals through
                                            // MathLib.Mul with ref arguments; the result goes to
                                            // palette slot j, the bone's position in this
                                            // submesh's list.
                                            MathLib.Mul(ref _tmpMatrix, ref localToWorld, ref re_bindposes[boneID]);
                                            MathLib.Mul(ref _matrix, ref worldToLocalMatrix, ref _tmpMatrix);
                                            _MatrixPalette[j] = _matrix;
                                        }
                                    }
                                    else
                                    {
                                        // Contiguous run: with boneNum 50 and bonePaletteSize 32,
                                        // the first such submesh gets bones 0-31 (boneStart 32,
                                        // boneCount 18), and the next gets bones 32-49, since
                                        // Min(32, 18) is 18.
                                        bonePaletteSize = Math.Min(smeshInfo.bonePaletteSize, boneCount);
                                        for (int j = 0; j < bonePaletteSize; ++j)
                                        {
                                            int boneID = j + boneStart;
                                            localToWorld = re_bones[boneID].localToWorldMatrix;
                                            MathLib.Mul(ref _tmpMatrix, ref localToWorld, ref re_bindposes[boneID]);
                                            MathLib.Mul(ref _matrix, ref worldToLocalMatrix, ref _tmpMatrix);
                                            _MatrixPalette[j] = _matrix;
                                        }
                                        boneStart += bonePaletteSize;
                                        boneCount -= bonePaletteSize;
                                    }

                                    // Uploads only the first bonePaletteSize matrices, and only to
                                    // the working material (_2); a size of 0 also goes through,
                                    // with the length shown as 0.
                                    HackMatrixArraySizeCall<Material, int>(mtrl, _MatrixPalette, bonePaletteSize, (_mat, _array) =>
                                    {
                                        _mat.SetMatrixArray(ShaderCache.PropId_MatrixPalette, _array);
                                        return 0;
                                    });
                                }
                                else if (boneList == null)
                                {
                                    int skippedSize = Math.Min(smeshInfo.bonePaletteSize, boneCount);
                                    boneStart += skippedSize;
                                    boneCount -= skippedSize;
                                }
                            }
                        }
                    }
                }
            }
        }

        public void LateUpdate()
        {
            if (m_skinnedMeshInfo != null)
            {
                SkinnedMeshRenderer _skinMesh = m_skinnedMeshInfo.skinnedMeshRenderer;
                MeshRenderer _mesh = m_skinnedMeshInfo.staticMeshRenderer;
                if (_skinMesh != null && _mesh != null)
                {
                    // Fills m_bones and m_bindposes on first use.
                    Check();

                    Mesh _shareMesh = _skinMesh.sharedMesh;
                    if (_shareMesh != null && m_bindposes != null && m_bones!=null)
                    {
                        // Renderer.materials gives this renderer its own material instances, so
                        // each palette set here stays on this renderer and does not change
                        // materials shared with other renderers.
                        Material[] _materials = _mesh.materials;
                        Matrix4x4 _matrix;
                        int boneStart = 0;
                        Matrix4x4 _worldToLocal = _mesh.worldToLocalMatrix;
                        // boneStart and boneCount walk the contiguous runs the same way as in
                        // UpdateSkinnedMeshBones.
                        int boneCount = m_skinnedMeshInfo.boneNum;
                        int bonePaletteSize = 0;
                        
                        // Stops at the smallest of the submesh, material and bone-entry counts.
                        for (int jj = 0; jj < _shareMesh.subMeshCount && jj < _materials.Length && jj < m_skinnedMeshInfo.bones.Length; ++jj)
                        {
                            byte[] boneList = m_skinnedMeshInfo.bones[jj].boneIds;
                            Material mtrl = _materials[jj];

                            if (boneList != null)
                            {
                                bonePaletteSize = boneList.Length;

                                for (int j = 0; j < bonePaletteSize; ++j)
                                {
                                    byte boneID = boneList[j];
                                    // Read right to left: the bind pose takes a mesh vertex into
                                    // bone space, the bone's localToWorldMatrix takes it into
                                    // world space, and _worldToLocal brings it back into the
                                    // static renderer's space.
                                    _matrix = _worldToLocal * m_bones[boneID].localToWorldMatrix * m_bindposes[boneID];
                                    _MatrixPalette[j] = _matrix;
                                }
                            }
                            else
                            {
                                bonePaletteSize = Math.Min(m_skinnedMeshInfo.bonePaletteSize, boneCount);

                                for (int j = 0; j < bonePaletteSize; ++j)
                                {
                                    int boneID = j + boneStart;
                                    _matrix = _worldToLocal * m_bones[boneID].localToWorldMatrix * m_bindposes[boneID];
                                    _MatrixPalette[j] = _matrix;
                                }
                                boneStart += bonePaletteSize;
                                boneCount -= bonePaletteSize;
                            }

                            HackMatrixArraySizeCall<Material, int>(mtrl, _MatrixPalette, bonePaletteSize, (_mat, _array) =>
                            {
                                _mat.SetMatrixArray(ShaderCache.PropId_MatrixPalette, _array);
                                return 0;
                            });
                            
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Models the two fields assumed to sit just before element 0 of a managed array, a
        /// pointer-sized word and then the int length; only length is read and written.
        /// </summary>
        struct ArrayHeader
        {
            internal System.IntPtr type;
            internal int length;
        }

        /// <summary>
        /// Calls func with the first size matrices of array: the array's length field (ArrayHeader,
        /// just before the first element) is overwritten for the call and restored afterwards, so
        /// the shared palette needs no copy per material. func must not keep the array.
        /// </summary>
        static unsafe T2 HackMatrixArraySizeCall<T1, T2>(T1 arg, Matrix4x4[] array, int size, System.Func<T1, Matrix4x4[], T2> func)
        {
            // A negative size, or one that covers the whole array, needs no change, so the full
            // array is passed as is; with 64 slots, size 18 shows func an 18-element array, while
            // size 64 or -1 shows all 64.
            if (size < 0 || size >= array.Length)
            {
                return func(arg, array);
            }
            // Pinning keeps the array from moving while its header is edited through the pointer.
            fixed (Matrix4x4* p = array)
            {
                // Steps back sizeof(ArrayHeader) bytes from the first element, which is 16 on a
                // 64-bit runtime, to reach the assumed header.
                var pHeader = (ArrayHeader*)((byte*)p - sizeof(ArrayHeader));
                var length = pHeader->length;
                pHeader->length = size;
                try
                {
                    return func(arg, array);
                }
                finally
                {
                    // Restores the real length even if func throws, so the array is not left
                    // reporting the shorter size.
                    pHeader->length = length;
                }
            }
        }
    }
}
