/*
 * Tracks the sound effects attached to one entity through UniSoundSystem. BindSFXContainer runs in
 * one of two modes. In sequence mode, new entries go to the front of a linked list, and only the
 * last (oldest) entry is processed: it waits out its delay, starts by name, and is removed once
 * finished so the next one takes over. In parallel mode, each sound starts at once; Update removes
 * finished ones and moves 3D sounds to the owner's position. Update must be called every frame for
 * either mode to advance.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UniSound
{
	/// <summary>
	/// One tracked sound. id is -1 until it plays, and a non-empty sfxName in sequence mode means
	/// "not yet started".
	/// </summary>
	class SFXInst
	{
		public int id;
		public bool is3D;
		public float delay;
		public string sfxName;

		public SFXInst ()
		{
			id = -1;
			is3D = false;
			delay = 0;
			sfxName = string.Empty;
		}

		public SFXInst (int _id)
		{
			id = _id;
			is3D = false;
			delay = 0;
			sfxName = string.Empty;
		}

		public SFXInst (int _id, bool _is3d)
		{
			id = _id;
			is3D = _is3d;
			delay = 0;
			sfxName = string.Empty;
		}

		/// <summary>
		/// Converting to int yields the play id; a null SFXInst throws NullReferenceException here.
		/// </summary>
		public static implicit operator int (SFXInst val)
		{
			return val.id;
		}
	}


	public class BindSFXContainer
	{
		LinkedList<SFXInst> m_container = new LinkedList<SFXInst>();
		Transform m_owner;	//SFX依附的实体，执行更新渐近线时用上(位置变化)
		bool m_isSequence = false;

		public BindSFXContainer() { }

		public void Bind(Transform entity)
		{
			m_owner = entity;
		}

		public void Update(float dt)
		{
			//遍历声音队列，释放已经播放完的声音实例
			if (m_container.Count == 0)
				return;

			if (m_isSequence)
			{
				// In sequence mode only the oldest entry advances, so entries play in the order
				// they were added.
				SFXInst node = m_container.Last.Value;

				if (node.delay > 0)
				{
					// For example, a delay of 0.5 with dt 0.2 goes 0.3, then 0.1, then -0.1, so
					// the sound starts on the third Update.
					node.delay -= dt;
				}

				if (node.delay <= 0)
				{
					if (!string.IsNullOrEmpty(node.sfxName))
					{
						node.id = UniSoundSystem.sharedInstance.PlayByName(node.sfxName, SoundType.UnDefine, null, node.is3D);
						if (node.id == -1)
						{
							m_container.RemoveLast();
						}
						else
						{
							// Clearing the name marks the node as started, so later frames only
							// poll whether it has finished.
							node.sfxName = string.Empty;
						}
					}
					else 
					{
						if (UniSoundSystem.sharedInstance.IsSoundFinished(node.id))
						{
							m_container.RemoveLast();
						}
					}
				}
			}
			else
			{
				//非Sequence播放，则容器维护所有声音
				var lln = m_container.First;
				while (lln != null)
				{
					SFXInst sfx = lln.Value;
					// A finished node is unlinked only after lln has advanced, so the walk stays
					// valid.
					if (UniSoundSystem.sharedInstance.IsSoundFinished(sfx.id))
					{
						var old = lln;
						lln = lln.Next;
						m_container.Remove(old);
					}
					else
					{
						if(sfx.is3D && m_owner != null)
							UniSoundSystem.sharedInstance.UpdateSFXInstancePos(sfx.id, m_owner.position.x, m_owner.position.y, m_owner.position.z);

						lln = lln.Next;
					}
				}
			}
		}

		public bool IsPlaying()
		{
			return m_container.Count == 0;
		}

		public void StopAll()
		{
			var lln = m_container.First;
			while (lln != null)
			{
				if(lln.Value.id != -1)
					UniSoundSystem.sharedInstance.StopSound(lln.Value.id);

				lln = lln.Next;
			}
			m_container.Clear();
		}

		/// <summary>
		/// In sequence mode only the current (last) entry is stopped and dropped, and the next
		/// queued entry becomes current on the following Update.
		/// </summary>
		public void Stop()
		{
			if (m_container.Count > 0)
			{
				if (m_isSequence)
				{
					SFXInst last = m_container.Last.Value;
					if(last.id != -1)
						UniSoundSystem.sharedInstance.StopSound(last.id);

					m_container.RemoveLast();
				}
				else
				{
					StopAll();
				}
			}
		}

		public void SetSequence(bool flag = true)
		{
			// Switching modes stops and discards everything, because the two modes read the list
			// differently.
			if (flag != m_isSequence) StopAll();
			m_isSequence = flag;
		}

		public bool Play(string name, bool is3d = true)
		{
			bool ret = false;

			if (m_isSequence)
			{
				ret = AddSeqNode(name, 0, is3d);
			}
			else
			{
				SFXInst sfxId = new SFXInst();
				// A 3D request falls back to 2D when no owner is bound, and the start position
				// comes from the owner or the origin.
				is3d = is3d && m_owner != null;
				Vector3 pos = m_owner != null ? m_owner.transform.position : Vector3.zero;
				sfxId.id = UniSoundSystem.sharedInstance.PlayByName(name, SoundType.UnDefine, null, is3d, pos.x, pos.y, pos.z,0f,0f,-1,null,0,0);
				if(sfxId.id != -1)
				{
					sfxId.is3D = is3d;
					sfxId.sfxName = name;
					m_container.AddFirst(sfxId);
					ret = true;
				}
			}
			return ret;
		}

		public bool PlayById(int id, bool is3d = true)
		{
			if (m_isSequence)
			{
				// In sequence mode the id is only used to look up a name to enqueue; it returns
				// false when there is no info or the name is empty.
				UniSoundFX sfxInfo = UniSoundSystem.sharedInstance.GetSFXInfo(id);
				if (sfxInfo == null)
					return false;

				string sfxName = sfxInfo.sfxName;
				if (!string.IsNullOrEmpty(sfxName))
				{
					return AddSeqNode(sfxName, 0, is3d);
				}
			}
			else
			{
				SFXInst sfxId = new SFXInst();
				is3d = is3d && m_owner != null;
				sfxId.id = UniSoundSystem.sharedInstance.Play(id, SoundType.UnDefine, null, is3d);
				if (sfxId.id != -1)
				{
					sfxId.is3D = is3d;
					m_container.AddFirst(sfxId);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Queued nodes are not started here; Update starts them once they reach the end of the
		/// list and their delay runs out.
		/// </summary>
		public bool AddSeqNode(string name, float delay = 0.0f, bool is3d = true)
		{
			if (!m_isSequence || string.IsNullOrEmpty(name))
				return false;

			SFXInst sfxId = new SFXInst();
			sfxId.is3D = is3d;
			sfxId.delay = delay;
			sfxId.sfxName = name;

			m_container.AddFirst(sfxId);
			return true;
		}

		/// <summary>
		/// Only the first matching entry (the most recently added) is checked, and the result is
		/// true when no entry carries that name.
		/// </summary>
		public bool IsFinished(string name)
		{ 
			var lln = m_container.First;
			while (lln != null)
			{
				SFXInst sfx = lln.Value;
				if (sfx.sfxName == name)
					return UniSoundSystem.sharedInstance.IsSoundFinished(sfx.id);

				lln = lln.Next;
			}

			return true;
		}
	}
}
