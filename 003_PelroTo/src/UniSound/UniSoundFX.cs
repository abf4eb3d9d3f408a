/*
 * Describes one sound effect: its 3D distances, mixing and type, and a set of weighted samples,
 * plus a nextChoose index used to pick the next sample at random without repeating the previous
 * pick.
 */
using UnityEngine;
using SolriTra;
using Common;

namespace UniSound
{
	public class UniSoundFX
	{
		public const int SFXSampleMaxNum = 10;

		public class SampleInfo
		{
			public UniSoundBuffer buffer;
			public string file;
			public int probability = 100;
			public float volume = 1.0f;
			public float pan = 0;
			public int loopCount;
			public int priority = 128;
			public SoundPlayType playType;
		}

		public bool is3D;

		//Only for 3D sound algorithm
		public float maxDist;
		public float minDist;

		public string sfxName;

		public SoundMixType mixType;
		public SoundType soundType;
		public int nextChoose;
		public int sampleNum;

		public SampleInfo[] samples;

		/// <summary>
		/// Only the first sampleNum samples are checked.
		/// </summary>
		public bool IsLoop()
		{
			int i = 0;
			for (; i < sampleNum; i++)
			{
				if (samples[i].playType == SoundPlayType.Loop)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Scans the whole samples array, not just the first sampleNum entries, prefetching each
		/// buffer's clip and returning the longest clip length found, or 0 when there are none.
		/// </summary>
		public float GetLength()
		{
              float length = 0f;
              if (samples != null && samples != null)
              {
                   for (int i = 0; i < samples.Length; i++)
                   {
                       var sample = samples[i];
                       if (sample.buffer != null)
                       {
                           var clip =  sample.buffer.Prefetch(true);
                           if (clip != null && clip.length > length)
                           {
                               length = clip.length;
                           }
                       }
                   }
              }

			return length;
		}


		public void GenNextSampleRandom()
		{
			// With a single sample there is nothing to vary, so it is always chosen.
			if (sampleNum == 1)
			{
				nextChoose = 0;
				return;
			}

			int curInd;
			do 
			{
				int probSum = 0;
				curInd = 0;
				// The previous pick is left out of the weight total. For example, with weights 50,
				// 30 and 20 and a previous pick of 0, the sum is 50; a roll of 0 to 30 selects 1,
				// and 31 to 49 selects 2.
				for (; curInd < sampleNum; curInd++)
				{
					if (curInd == nextChoose)
						continue;
					probSum += samples[curInd].probability;
				}

				// Range(0, probSum) excludes probSum, and the test uses <=. A roll of 0 picks
				// the first candidate even when its probability is 0, and roll boundaries favour the earlier
				// index.
				int rndSeed = UnityEngine.Random.Range(0, probSum);

				int curSum = 0;
				curInd = 0;
				for (; curInd < sampleNum; curInd++)
				{
					if (curInd == nextChoose)
						continue;
					curSum += samples[curInd].probability;
					if (rndSeed <= curSum)
						break;
				}

				//选择和上一个不同的，声音类型不允许随机化选择随机抽样中重复的结果，稍后这个判断可能还会增加条件。
				//比方说最大同时发声数量的检测。
			}while (nextChoose == curInd);

			nextChoose = curInd;
		}
		
	}
}
