/*
 * Tracks a scene's entities by their ulong code, holding each in both a dictionary for lookup and
 * a list for ordered per-frame updates and iteration. Initialize creates a root Transform, and
 * under it one child node per type name is made on demand, so Add can reparent entity objects
 * there. A local player, set separately, is updated first each frame and is not destroyed by
 * Remove. The teardown methods uninitialize entities, empty the collections and, through
 * ClearRoot, destroy the whole root hierarchy, after which type roots are rebuilt only once
 * Initialize runs again.
 */
using System;
using System.Collections.Generic;
using Common;
using SolriTra.Internal;
using UnityEngine;

namespace PelroTo
{

	public class EntityContainer
	{
		private BaseScene  m_scene = null;

		/// <summary>
		/// Holds the same entities as m_entityList. Add, Remove and the teardown methods change
		/// both together.
		/// </summary>
		private Dictionary<ulong, Entity> m_entityDict = new Dictionary<ulong, Entity>();
		private List<Entity> 			  m_entityList = new List<Entity>();
		public List<Entity> entityList
		{
			get { return m_entityList; }
		}
		public Dictionary<ulong, Entity> entityDict
		{
			get { return m_entityDict; }
		}

		/// <summary>
		/// 播放器 目前仅有多人同屏 使用。
		/// </summary>
		private Entity m_localPlayer = null;
		/// <summary>
		/// Stays 0 when no player is set. Update and Remove compare entity codes against this value
		/// rather than against the reference.
		/// </summary>
		private ulong  m_localPlayerCode = 0;

		private Transform 		m_parent = null;
		private Transform		m_root = null;

		/// <summary>
		/// Caches one Transform per type name under m_root. It is emptied together with the root in
		/// ClearRoot.
		/// </summary>
		private Dictionary<string, Transform > m_typeRootDict = new Dictionary<string, Transform>();

		public EntityContainer(BaseScene scene)
		{
			m_scene = scene;
		}

		public bool Initialize(Transform parent, Vector2 worldSize)
		{
			m_parent = parent;
			// A new root is created on each call. Without a parent it sits at the top of the scene
			// hierarchy.
			m_root = new GameObject("[EntityContainer]").transform;
			if(m_parent != null)
			{
				m_root.parent = m_parent;
			}
			return true;
		}

		public void SetLocalPlayer(Entity player)
		{
			m_localPlayer = player;
			m_localPlayerCode = 0;
			if(m_localPlayer != null)
			{
				m_localPlayerCode = m_localPlayer.code;
			}
		}

		/// <summary>
		/// Returns null when there is no root, either before Initialize or after ClearRoot.
		/// Otherwise it creates a "[typeName]" node on the first request and returns the cached
		/// node after that.
		/// </summary>
		public Transform GetTypeRoot<T>(string typeName) where T : Entity
		{
			Transform ret = null;
			if(m_root != null)
			{
				if(!m_typeRootDict.TryGetValue(typeName, out ret))
				{
					var obj = new GameObject();
					var stringBuilder = StringUtils.newStringBuilder;
					stringBuilder.Append('[');
					stringBuilder.Append(typeName);
					stringBuilder.Append(']');
					StringHack.SetObjectName(obj, stringBuilder);
					ret = obj.transform;
					ret.parent = m_root;
					m_typeRootDict.Add(typeName, ret);
				}
			}
			return ret;
		}

		public Transform root
		{
			get { return m_root; }
		}

		public Entity localPlayer
		{
			get { return m_localPlayer; }
		}

		public ulong playerCode
		{
			get { return m_localPlayerCode; }
		}

		public List<Entity> GetAll()
		{
			// A shallow copy, so callers can call Remove while walking it without disturbing the
			// live list.
			return new List<Entity>(m_entityList);
		}

		public bool Add<T>(T entity, string typeName, bool reparent = true) where T : Entity
        {
            // Returns false and changes nothing for null entities, entities without a transform,
            // or duplicate codes. This keeps the dictionary and the list in one-to-one agreement.
            if(entity == null || entity.transform == null || m_entityDict.ContainsKey(entity.code))
            {
                return false;
            }
            else {
                if(reparent)
                    entity.gameObject.transform.parent = GetTypeRoot<T>(typeName);
                m_entityDict.Add(entity.code, entity);
                m_entityList.Add(entity);
                return true;
            }
        }

		public void GetLocalEntity(List<Entity> list)
		{
			if(list != null)
			{
				for (int i = 0; i < m_entityList.Count; i++)
				{
					Entity entity = m_entityList[i] as Entity;
					if(entity.IsLocal())
					{
						list.Add(entity);
					}
				}
			}
			else
			{
				LogFile.Instance.LogError("GetLocalEntity ref list is null ! ");
			}
		}

		/// <summary>
		/// Local entities are dropped from both collections without being uninitialized. Their
		/// objects are then detached from the root and logged by ClearRoot.
		/// </summary>
		public void UninitializeRemote()
		{
			for (int i = 0; i < m_entityList.Count; i++)
			{
				Entity entity = m_entityList[i] as Entity;
				if(!entity.IsLocal())
				{
					entity.UninitializeXXXX();
				}
			}
			m_entityList.Clear();
			m_entityDict.Clear();
            ClearRoot();
		}

		public void UninitializeAll()
		{
			m_entityDict.Clear();
            List<Entity> entityList = m_entityList;
            if (entityList != null)
            {
                // The list field is nulled before the loop. The ForEach overloads check for this
                // and do nothing.
                m_entityList = null;
                for (int i = 0; i < entityList.Count; i++)
                {
                    Entity entity = entityList[i];
                    // The local player is skipped here and uninitialized afterwards, so it is
                    // handled exactly once even when it is also in the list.
                    if (m_localPlayerCode != entity.code)
                    {
                        entity.UninitializeXXXX();
                    }
                }
                entityList.Clear();
            }
			if(m_localPlayer != null)
			{
				m_localPlayer.UninitializeXXXX();
                m_localPlayer = null;
			}

			ClearRoot();
		}

        void ClearRoot()
        {
            if (m_root != null)
            {
                if (m_root.childCount > 0)
                {//防止实体onUninitialize函数里直接或间接出错导致此方法意外中断。
                    for (int i = 0; i < m_root.childCount; i++)
                    {
                        Transform type = m_root.GetChild(i);
                        if (type != null && type.childCount > 0)
                        {
                            // The loop runs backwards because each detach removes the child from
                            // type, which shifts the later indices.
                            for (int j = type.childCount - 1; j >= 0; j--)
                            {
                                Transform model = type.GetChild(j);
                                LogFile.Instance.LogError("Entity model leak: {0}", UnityUtils.GetHierarchyPath(model));
                                model.parent = null;//type的链接 所有实体一起destroy
                            }
                        }
                    }
                }
                
                ///@mark [250511] m_root下挂各类型的节点 一起destroy了。
                GameObject.Destroy(m_root.gameObject);
                m_typeRootDict.Clear();
                m_root = null;///@mark [250512] 隐藏漏洞(防止m_root在重新赋值前错误地 include了新的会added的实体)
            }
        }

		/// <summary>
		/// Rebuilds the list from local entities instead of removing items in place, and only calls
		/// UninitializeXXXX once the collections no longer hold the remote ones. Unlike
		/// UninitializeRemote, it neither destroys objects nor clears the root.
		/// </summary>
		public void RemoveAllRemoteObjects()
		{
			List<Entity> localEntityList = null;
			List<Entity> requireUninit = null;
			for (int i = 0; i < m_entityList.Count; i++)
			{
				Entity entity = m_entityList[i];
				if(!entity.IsLocal())
				{
					if (requireUninit == null)
					{
						requireUninit = new List<Entity>();
					}
                    m_entityDict.Remove(entity.code);
					requireUninit.Add(entity);
				}
				else
				{
					if (localEntityList == null)
					{
						localEntityList = new List<Entity>();
					}
					localEntityList.Add(entity);
				}
			}

			if (localEntityList != null)
			{
                m_entityList = localEntityList;
            }
            else
            {
                m_entityList.Clear();
            }

            if (requireUninit != null)
			{
				for (int i = 0; i < requireUninit.Count; i++)
				{
					requireUninit[i].UninitializeXXXX();
				}
			}
		}

		public void Update(float deltaTime)
		{
			// The local player is updated first. The loop then skips its code, so it gets exactly
			// one update per frame whether or not it is in the list.
			if (m_localPlayer != null)
			{
				m_localPlayer.Update(deltaTime);
			}

			for (int i = 0; i < m_entityList.Count; i++)
            {
                Entity entity = m_entityList[i];
                if (m_localPlayerCode != entity.code)
                {
                    entity.Update(deltaTime);
                }
            }
		}

		public bool Contains(ulong code)
		{
			return m_entityDict.ContainsKey(code);
		}

		public void ForEach(Action<ulong, Entity> action)
		{
			if(m_entityList != null)
			{
				for (int i = 0; i < m_entityList.Count; i++)
				{
					Entity entity = m_entityList[i];
					action(entity.code, entity);
				}
			}
		}

		public void ForEach<C>(C ctx, Action<C, ulong, Entity> action)
		{
			if(m_entityList != null)
			{
				for (int i = 0; i < m_entityList.Count; i++)
				{
					Entity entity = m_entityList[i];
					action(ctx, entity.code, entity);
				}
			}
		}

		/// <summary>
		/// Stops at the first entity for which the callback returns false and returns that entity.
		/// For example, with entities A, B, C and a callback returning false for B, it returns B
		/// and never visits C. If every call returns true, it returns null.
		/// </summary>
		public Entity ForEach(Func<ulong, Entity, bool> action)
		{
			if(m_entityList != null)
			{
				for (int i = 0; i < m_entityList.Count; i++)
				{
					Entity entity = m_entityList[i];
					if (!action(entity.code, entity))
					{
						return entity;
					}
				}
			}
			return null;
		}

		public Entity ForEach<C>(C ctx, Func<C, ulong, Entity, bool> action)
		{
			if(m_entityList != null)
			{
				for (int i = 0; i < m_entityList.Count; i++)
				{
					Entity entity = m_entityList[i];
					if (!action(ctx, entity.code, entity))
					{
						return entity;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null for unknown codes.
		/// </summary>
		public Entity Find(ulong code)
		{
			Entity entity = null;
			if(m_entityDict.TryGetValue(code, out entity))
			{
				return entity;
			}
			return null;
		}

		public void FindAll(List<Entity> ret, Func<Entity, bool> predicate)
		{
			if(ret != null)
			{
				for (int i = 0; i < m_entityList.Count; i++)
				{
					Entity entity = m_entityList[i];
					if (predicate(entity))
					{
						ret.Add(entity);
					}
				}
			}
		}

		public void FindAll<C>(C ctx, List<Entity> ret, Func<C, Entity, bool> predicate)
		{
			if(ret != null)
			{
				for (int i = 0; i < m_entityList.Count; i++)
				{
					Entity entity = m_entityList[i];
					if (predicate(ctx, entity))
					{
						ret.Add(entity);
					}
				}
			}
		}

		public bool Remove(ulong code)
		{
			Entity ret = null;
			if (m_entityDict.TryGetValue(code, out ret))
			{
				m_entityDict.Remove(code);
				ret.UninitializeXXXX();
				//把remove对象从list中快速删除。
				int index = m_entityList.IndexOf(ret);
				int last = m_entityList.Count - 1;
				if (index != -1)
				{
					if (index < last)
					{
						m_entityList[index] = m_entityList[last];
					}
					m_entityList.RemoveAt(last);
				}
                // The entity has already been uninitialized above. Only its GameObject destruction
                // depends on it not being the local player.
                if (ret != null && m_localPlayerCode != code
                    && ret.gameObject != null)
                {//本地玩家不删除
                    UnityEngine.Object.Destroy(ret.gameObject);
                }
				return true;
			}
			return false;
		}

		/// <summary>
		/// Codes above the 32-bit unsigned range count as local. For example, 4294967296 returns
		/// true and 4294967295 returns false.
		/// </summary>
		public static bool IsLocalCode(ulong code)
		{
			return code > uint.MaxValue;
		}

	}
}
