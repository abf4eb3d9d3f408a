/*
 * Loads sound buffers by file name and keeps every buffer it creates so that Clear can release
 * them. A lookup table keyed by the extracted name returns an already requested buffer instead of
 * loading it again, until PostLoaded empties that table.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;

namespace UniSound
{
	public class UniSoundBank
	{
		List<UniSoundBuffer> m_soundSources = new List<UniSoundBuffer> ();
		Dictionary<string, UniSoundBuffer> m_soundSourceLut = new Dictionary<string, UniSoundBuffer> ();

		public UniSoundBuffer AddSound (string fileName, UniSoundSystemCore system, bool onlyInfo = false)
		{
            if (string.IsNullOrEmpty(fileName) || system == null || !system.IsValid())
				return null;

			string extractName;
			// An unknown format is only logged; loading still goes ahead with that type.
			SoundSourceType type = UniSoundBuffer.GetSourceTypeFromName(fileName, out extractName);
			if (type == SoundSourceType.Unknown)
			{
				LogFile.Instance.LogError("Unknown sound file format: " + fileName);
			}
			UniSoundBuffer sb;
			if (m_soundSourceLut.TryGetValue(extractName, out sb))
				return sb;

			UniSoundBuffer sound = new UniSoundBuffer (type);
			if (sound.Load (extractName, system, onlyInfo) != 0) {
				FreeMemory (sound);
				sound = null;
			}

			sb = sound;
			// A failed load is stored as null in both collections, so later requests for the same
			// name return null without retrying until the table is cleared.
			m_soundSourceLut.Add(extractName, sb);
			m_soundSources.Add(sound);
			return sound;
		}

		/// <summary>
		/// Unlike AddSound, the buffer is neither cached nor tracked by the bank, so Clear will not
		/// release it and the caller owns it.
		/// </summary>
		public UniSoundBuffer AddSoundByFileName(string fileName, UniSoundSystemCore system, bool onlyInfo)
		{
			string extractName;
			SoundSourceType type = UniSoundBuffer.GetSourceTypeFromName(fileName, out extractName);
			if (type == SoundSourceType.Unknown)
			{
				return null;
			}
			UniSoundBuffer sound = new UniSoundBuffer(type);
			if (sound.Load(extractName, system, onlyInfo) != 0)
			{
				FreeMemory(sound);
				sound = null;
			}

			return sound;
		}

		//加载结束后Bank清空一些中间数据结构。
		public void PostLoaded()
		{
			// After this, AddSound creates a new buffer for a name it has already loaded, since
			// the lookup table is empty.
			m_soundSourceLut.Clear();
		}

		public void FreeMemory(UniSoundBuffer obj) {
			if (obj != null) obj.Release();
		}

		/// <summary>
		/// 打印库存
		/// </summary>
		public void Dump()
		{
			for (int i = 0; i < m_soundSources.Count; i++)
			{
				if (m_soundSources[i] == null)
					continue;

				if(!m_soundSources[i].Loaded())
					continue;

				LogFile.Instance.Log("AudioClip: {0}", m_soundSources[i].GetDataPath());
			}
		}

		public void Clear()
		{
			m_soundSourceLut.Clear();
			//避免资源释放顺序紊乱
			for (int i = 0; i < m_soundSources.Count; i++)
			{
				if (m_soundSources[i] != null)
					m_soundSources[i].Release();
			}
			m_soundSources.Clear();
		}
	}
}
