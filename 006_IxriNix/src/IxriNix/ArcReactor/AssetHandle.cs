/*
 * Gives callers a disposable reference to a shared AssetItem. Construction adds one reference to
 * the item and ORs this handle's tag into the item's tag. Disposing drops that reference once.
 * Dispose does this directly; the finalizer goes through the item's MT variants, which defer the
 * work to UnityThreadHelper.Dispatcher.
 */
using System;

namespace IxriNix.ArcReactor
{
    using SolriTra;

    public class AssetHandle : IAssetHandle, System.IDisposable
    {
        private bool m_disposed;
        private AssetItem m_ref;
        private uint m_id;
        private AssetTag m_tag;
        private static uint _IdGen = 1;

        internal AssetHandle(AssetItem _ref, uint id, AssetTag tag) {
            m_ref = _ref;
            m_id = id;
            m_ref.AddRef();
            m_ref.tag |= tag;
            m_tag = tag;
        }

        ~AssetHandle() {
            if(!m_disposed) {
                Dispose(false);
            }
        }

        public void Dispose() {
            if(!m_disposed) {
                Dispose(true);
                System.GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// The id is read and then zeroed, so id gives 0 afterwards. The old id goes to RemoveReq,
        /// so an async callback the item holds under that id is dropped.
        /// </summary>
        private void Dispose(bool disposing) {
            if(m_disposed) {
                return;
            }

            m_disposed = true;

            var asset = m_ref;
            var assetId = m_id;
            m_id = 0;

            if (disposing) {
                asset.RemoveReq(assetId);
                asset.Release();
            }
            else {
                asset.RemoveReqMT(assetId);
                asset.ReleaseMT();
            }
        }

        public int lastTouchTime {
            get {
                return m_ref.lastTouchTime;
            }
        }
        /// <summary>
        /// Reading asset refreshes the item's lastTouchTime.
        /// </summary>
        public AssetObject asset {
            get {
			    var _ref = m_ref.asset;
                m_ref.Touch();
                return _ref;
            }
        }

        public AssetTag tag {
            get {
                return m_tag;
            }
        }
        public T As<T>() where T : UnityEngine.Object {
            var _asset = asset;
            return _asset != null ? _asset.obj as T : null;
        }
        public string name {
            get {
                return ToString();
            }
        }
        public uint id {
            get {
                return m_id;
            }
        }
        public override string ToString() {
            string result = null;
            if(m_ref != null) {
                result = m_ref.fullName;
            }
            return result ?? string.Empty;
        }

        /// <summary>
        /// Ids start at 1, so 0 can mark a handle with no request, which RemoveReq ignores.
        /// </summary>
        internal static uint GenId() {
            return _IdGen++;
        }
    }
}
