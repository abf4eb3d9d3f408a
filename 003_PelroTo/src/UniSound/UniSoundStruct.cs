/*
 * Holds the settings passed when a sound is played, and the event message a channel sends its
 * listener; the constructor and SetDefault fill in the same defaults, and the message creates its
 * byte buffer only on first use.
 */
using UnityEngine;

namespace UniSound
{
	/// <summary>
	/// 播放时传参的结构
	/// </summary>
	public struct PlayParams
	{
		public SoundPlayType	playType;
		public float			volume;
		public int				priority;
		public float			pan;
		public int				repeatTimes;
		public SoundType 		soundType;  //是否是音效（SFX）类型
		public Vector3  		position;   //声源在世界坐标中的位置
		public Vector2 			range;
		public bool				is3D;
		public bool				canBeRestore;
		public bool 			sync; 		//是否同步播放

		/// <summary>
		/// Read by UniSoundChannel.Commit: 0 takes the current category volume, other values the
		/// global one; 1 is raised to 2 after one commit, and 2 or more skips later commits.
		/// </summary>
		public int immutable;
		public float timeOffset;

		public PlayParams(SoundPlayType pt) {
			playType = pt;
			volume = 1f;
			priority = ConstDefine.PRIORITY_DEFAULT;
			pan = 0f;
			repeatTimes = 0;
			soundType = SoundType.Normal;
			is3D = false;
			canBeRestore = true;
			sync = false;
			immutable = 0;
			position = Vector3.zero;
			range = new Vector2 (-100, 100);
			timeOffset = 0f;
		}

		public void SetDefault()
		{
			playType = SoundPlayType.Once;
			volume = 1f;
			priority = ConstDefine.PRIORITY_DEFAULT;
			pan = 0f;
			repeatTimes = 0;
			soundType = SoundType.Normal;
			is3D = false;
			canBeRestore = true;
			sync = false;
			immutable = 0;
			position = Vector3.zero;
			range = new Vector2 (-100, 100);
			timeOffset = 0f;
		}
	}

	public struct SoundEventMessage
	{
		const int MSG_BUF_SIZE = 32;

		public SEMsgType type;
		private byte[] _msgBuffer;
		private byte[] msgBuffer
		{
			get
			{
				// Created lazily, so a struct copied before first access gets its own array.
				if (_msgBuffer == null)
				{
					_msgBuffer = new byte[MSG_BUF_SIZE];
				}
				return _msgBuffer;
			}
		}

		public SoundEventMessage(SEMsgType _type)
		{
			type = _type;
			_msgBuffer = null;
		}
	}
}
