/*
 * Component that keeps materials in named groups and destroys them with Object.Destroy on request
 * or when its GameObject is destroyed. Add puts a material in a group, creating the group on first
 * use. Remove only drops references, while ClearGroup and Clear destroy the materials.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace PelnoTra
{
    public class MaterialCache : MonoBehaviour
    {

        void OnDestroy()
        {
            Clear();
        }


        private Dictionary<string, List<Material>> m_materials = new Dictionary<string,List<Material>>();

        private List<Material> Get(string groupName)
        {
            List<Material> matList = null;
            m_materials.TryGetValue(groupName, out matList);
            return matList;
        }

        /// <summary>
        /// Destroys every non-null material in the group but leaves the group and its entries in
        /// the dictionary; an unknown name does nothing.
        /// </summary>
        public void ClearGroup(string groupName)
        {
            List<Material> list = Get(groupName);
            if( null != list )
            {
                for(int i = 0; i < list.Count; i++)
                {
                    if( null != list[i] )
                    {
                        UnityEngine.Object.Destroy(list[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Destroys the materials of whatever list is passed, cached or not, without changing the
        /// list.
        /// </summary>
        public void ClearGroup(List<Material> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (null != list[i])
                {
                    UnityEngine.Object.Destroy(list[i]);
                }
            }
        }

        /// <summary>
        /// Destroys every material in every group, then empties the dictionary so the cache can be
        /// filled again.
        /// </summary>
        public void Clear()
        {
            foreach(var group in m_materials)
            {
                List<Material> list = group.Value;
                for(int i = 0 ; i < list.Count; i++)
                {
                    if( null != list[i] )
                    {
                        UnityEngine.Object.Destroy(list[i]);
                    }
                }
            }

            m_materials.Clear();
        }

        /// <summary>
        /// Drops references without destroying the material. With no group name, each group loses
        /// its first occurrence of mat, and the result is true if any group held it. Otherwise only
        /// the named group is searched.
        /// </summary>
        public bool Remove(Material mat, string groupName = null)
        {
            if (null == mat || (null == m_materials) )
                return false;

            if (string.IsNullOrEmpty(groupName))
            {
                int removeCnt = 0;
                foreach (var kvpair in m_materials)
                {
                    if (kvpair.Value.Remove(mat))
                    {
                        ++removeCnt;
                    }
                }
                return removeCnt > 0;
            }

            List<Material> list = Get(groupName);
            if (null != list && list.Count > 0)
            {
                return list.Remove(mat);
            }

            return false;
        }

        /// <summary>
        /// A material already in the group is moved to the end, so a group never holds it twice,
        /// though the same material may sit in several groups.
        /// </summary>
        public bool Add(string groupName, Material mat)
        {
            if( null == mat || string.IsNullOrEmpty(groupName) )
                return false;

            List<Material> list = Get(groupName);
            if (null == list)
            {
                list = new List<Material>();
                list.Add(mat);
                m_materials.Add(groupName, list);
                return true;
            }
            else
            {
                int dupIdx = list.IndexOf(mat);
                if( -1 != dupIdx )
                {
                    list.RemoveAt(dupIdx);
                }
                list.Add(mat);
                return true;
            }
        }
    }
}
