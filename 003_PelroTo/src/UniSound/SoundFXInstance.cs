/*
 * Mutable record of one playing sound effect: its source (by id or a dynamic buffer), 3D placement
 * and distances, loop and type flags, a callback with user data, and the channels it occupies.
 */
using UnityEngine;
using SolriTra;
using Common;

namespace UniSound
{
	public class SoundFXInstance
	{
		public int m_soundFXId = -1;
		public UniSoundBuffer m_dynamicSfx = null;
		public string m_dynamicSfxFileName = string.Empty;
		public PlayParams m_dynamicSfxParams;
		public int m_instId = -1;

		//Only used in out system
		//The sfx is not a single channel, some may be multiple channel. 
		//So we can't use int m_channelUsedGUID instead of array.
		public int[] m_channelUsedGUID = new int[20];

		public float m_maxDist;
		public float m_minDist;
		
		public float m_x;
		public float m_y;
		public float m_z;
		
		public object m_userData;
		public UniSoundSystemCore.SoundFXListener m_callback;

		public int m_channelNum;
		public bool m_hasSoundMoved;
		public bool m_is3D;
		public bool m_loop;
		public bool m_newFlag;
		public SoundType m_soundType;
		public bool m_destroied;
		public uint m_tag;
		public float m_timeOffset;
		
		public SoundFXInstance()
		{
			for (int i = 0; i < m_channelUsedGUID.Length; i++)
				m_channelUsedGUID[i] = -1;
		}


		/// <summary>
		/// The channel array is copied so the clone's channel slots are its own, while the buffer,
		/// user data and callback references are shared with the original.
		/// </summary>
		public SoundFXInstance Clone()
		{
			SoundFXInstance inst = new SoundFXInstance 
			{
				m_soundFXId = this.m_soundFXId,
				m_dynamicSfx = this.m_dynamicSfx,
				m_dynamicSfxParams = this.m_dynamicSfxParams,
				m_channelUsedGUID = (int[])m_channelUsedGUID.Clone(),
				m_instId = this.m_instId,
				m_maxDist = m_maxDist,
				m_minDist = m_minDist,
				m_x = m_x,
				m_y = m_y,
				m_z = m_z,
				m_userData = m_userData,
				m_callback = m_callback,
				m_channelNum = m_channelNum,
				m_hasSoundMoved = m_hasSoundMoved,
				m_is3D = m_is3D,
				m_loop = m_loop,
				m_newFlag = m_newFlag,
				m_soundType = m_soundType,
				m_destroied = m_destroied,
				m_tag = m_tag,
				m_timeOffset = m_timeOffset
			};

			return inst;
		}
	}
}
