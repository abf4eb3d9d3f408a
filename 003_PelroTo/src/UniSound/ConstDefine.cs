using UnityEngine;

namespace UniSound
{
	public class ConstDefine
	{

		public const int	MAX_SAMPLE_NUM              = 10;
		public const int    MAX_SFX                     = 32;
		/// <summary>
		/// 最大的后台声音数量
		/// </summary>
		public const int	MAX_CHANNEL_NUM_STREAM		= 3;
		/// <summary>
		/// 最大的音效数量
		/// </summary>
		public const int	MAX_CHANNEL_NUM_ADPCM		= 8;
		/// <summary>
		/// 最大的通道数量
		/// </summary>
		public const int	MAX_CHANNEL_NUM				= MAX_CHANNEL_NUM_STREAM + MAX_CHANNEL_NUM_ADPCM;

		/// <summary>
		/// 缺省数据ID
		/// </summary>
		public const int	INVALID_SOUNDBUFFER_ID		= -1;
		/// <summary>
		/// 系统缺省channel ID
		/// </summary>
		public const int	INVALID_CHANNEL				= 0;
		/// <summary>
		/// 系统缺省channel ID
		/// </summary>
		public const int	INVALID_CHANNEL_INDEX		= -1;
		/// <summary>
		/// 系统通用使用ID，每次被使用都不同
		/// </summary>
		public const int	INVALID_CHANNEL_USED_GUID	= -1;
		/// <summary>
		/// 系统复合音效的通用ID，每次被使用都不同
		/// </summary>
		public const int	INVALID_SOUNDFX_ID			= -1;

		public const int	INVALID_SNDINST_ID			= -1;		// a invalid handle for sound instance
		/// <summary>
		/// 系统音效播放句柄使用ID，可用于指向独特的声音播放
		/// </summary>
		public const int	INVALID_SND_STATE_HANDEL	= 0;

		public const int	PRIORITY_MIN				= 0;
		public const int	PRIORITY_DEFAULT			= 128;
		public const int	PRIORITY_MAX				= 255;
		/// <summary>
		/// Keeps the low 8 bits, which matches the 0..255 range of PRIORITY_MIN to PRIORITY_MAX.
		/// </summary>
		public const int	PRIORITY_MASK				= 0x000000FF; // 后8位作为优先级

		public const float	PAN_LEFT					= -1.0f;
		public const float	PAN_DEFAULT					= 0.0f;
		public const float	PAN_RIGHT					= 1.0f;


		public const float	VOLUME_MIN					= 0.0f;
		public const float	VOLUME_DEFAULT				= 0.5f;
		public const float  MUSIC_DEFAULT    			= 0.55f;
		public const float  SPEECH_DEFAULT    			= 1f;
		public const float  NORMAL_DEFAULT    			= 0.7f;
		public const float	VOLUME_MAX					= 1.0f;
	}
}
