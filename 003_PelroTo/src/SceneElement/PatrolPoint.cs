using System;
using System.Collections.Generic;
using Common;
using UnityEngine;


namespace SceneElement
{
    /// <summary>
    /// 寻路图路点
    /// </summary>
    [ExecuteInEditMode]
    public class PatrolPoint : SceneObject
    {
        /// <summary>
        /// 相邻路点
        /// </summary>
        public List<PatrolPoint> m_neighbors = new List<PatrolPoint>();

        /// <summary>
        /// Layout after the base fields: Int32 neighbor count, the neighbor ids, then a trailing
        /// Int32 zero. Deserialize reads past these fields, but neighbors are not restored here.
        /// </summary>
        public override void Serialize(System.IO.BinaryWriter w)
        {
            base.Serialize(w);
            BinSerializer.Write_Int32(w, this.m_neighbors.Count);
            for (int i = 0; i < this.m_neighbors.Count; i++)
            {
                BinSerializer.Write_Int32(w, this.m_neighbors[i].m_id);
            }
            BinSerializer.Write_Int32(w, 0);
        }

        public override void Deserialize(System.IO.BinaryReader r)
        {
            base.Deserialize(r);
            int neighborCount = r.ReadInt32();
            for (int i = 0; i < neighborCount; i++)
            {
                r.ReadInt32();
            }
            r.ReadInt32();
        }
    }
}
