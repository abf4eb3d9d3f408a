/*
 * Lets several callers each request a depth texture mode on the same camera and keeps the camera
 * set to the combined result. Each request is stored as an (id, mode) pair: SetMode adds or
 * replaces a pair and hands back its id, and RevertMode removes it. After either change UpdateMode
 * recomputes the mode from every remaining pair, and that mode is written to the camera. Callers
 * keep the id that SetMode returns so they can revert their own request later.
 */
using IxriNix.Base;
using System.Collections.Generic;
using UnityEngine;

namespace IxriNix.Gfx
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    public class CameraDepthTextureModeGuard : CachedMonoBehaviour
    {
        /// <summary>
        /// Shared by all guards and starting at 1, so 0 can mean "no id yet" in SetMode and is
        /// refused by RevertMode.
        /// </summary>
        private static int _IdGen = 1;

        private Camera m_camera;

        /// <summary>
        /// Pairs are kept in insertion order, and an id appears at most once because SetMode
        /// replaces an existing pair.
        /// </summary>
        private List<KeyValuePair<int, DepthTextureMode>> m_record;

        public Camera camera
        {
            get
            {
                if (m_camera == null)
                {
                    m_camera = GetComponent<Camera>();
                }
                return m_camera;
            }
        }

        private List<KeyValuePair<int, DepthTextureMode>> record
        {
            get
            {
                // Created on first use, so UpdateMode and FindIndex must treat a null list as
                // empty.
                m_record = m_record ?? new List<KeyValuePair<int, DepthTextureMode>>();

                return m_record;
            }
        }

        /// <summary>
        /// DepthNormals wins over Depth, and modes other than these two are not counted. For
        /// example, {Depth, DepthNormals} gives DepthNormals, {Depth, None} gives Depth, and an
        /// empty list gives None.
        /// </summary>
        private DepthTextureMode UpdateMode()
        {
            var retVal = DepthTextureMode.None;

            if (m_record != null)
            {
                var recordCount = 0;
                var depthNormalCount = 0;
                for (var n = 0; n < m_record.Count; ++n)
                {
                    var record = m_record[n];
                    switch (record.Value)
                    {
                        case DepthTextureMode.DepthNormals:
                            depthNormalCount++;
                            recordCount++;
                            break;

                        case DepthTextureMode.Depth:
                            recordCount++;
                            break;
                    }
                }
                if (depthNormalCount > 0)
                {
                    retVal = DepthTextureMode.DepthNormals;
                }
                else if (recordCount > 0)
                {
                    retVal = DepthTextureMode.Depth;
                }
            }

            return retVal;
        }

        /// <summary>
        /// A linear search that returns -1 when the id is absent or the list has not been created.
        /// </summary>
        private int FindIndex(int id)
        {
            if (m_record != null)
            {
                for (var n = 0; n < m_record.Count; ++n)
                {
                    var record = m_record[n];
                    if (record.Key == id)
                    {
                        return n;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns false and leaves the camera untouched when the id is 0 or unknown. Otherwise it
        /// drops the pair and reapplies the recomputed mode.
        /// </summary>
        public bool RevertMode(int id)
        {
            var retVal = false;

            if (id != 0)
            {
                var index = FindIndex(id);

                if (index != -1)
                {
                    record.RemoveAt(index);

                    var mode = UpdateMode();
                    var c = camera;
                    if (c != null)
                    {
                        c.depthTextureMode = mode;
                    }
                    retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// A new id is taken even when the camera is missing. In that case nothing is recorded, but
        /// the id is still returned.
        /// </summary>
        public int SetMode(int id, DepthTextureMode mode)
        {
            if (id == 0)
            {
                id = _IdGen++;
            }

            var c = camera;
            if (c != null)
            {
                var index = FindIndex(id);
                if (index == -1)
                {
                    record.Add(new KeyValuePair<int, DepthTextureMode>(id, mode));
                }
                else
                {
                    // The same id replaces its earlier request. For example, SetMode(1,
                    // DepthNormals) after SetMode(0, Depth) returned 1 leaves one pair.
                    record[index] = new KeyValuePair<int, DepthTextureMode>(id, mode);
                }

                var recMode = UpdateMode();

                c.depthTextureMode = recMode;
            }

            return id;
        }
    }
}
