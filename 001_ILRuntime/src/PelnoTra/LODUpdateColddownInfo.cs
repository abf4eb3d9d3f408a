/*
 * Pairs a ulong code with a float time that defaults to Colddown (2) when omitted; CompareTo
 * orders instances by code alone, ignoring time.
 */
using System;
using UnityEngine;

namespace PelnoTra
{
	/// <summary>
	/// LOD更新冷却信息
	/// </summary>
	public class LODUpdateColddownInfo : IComparable
	{
        public const float Colddown = 2f;
		public float time;
		public ulong code;

		public LODUpdateColddownInfo(ulong c)
		{
			code = c;
            this.time = Colddown;
		}
		public LODUpdateColddownInfo(ulong c, float t)
		{
			code = c;
			time = t;
		}
		public int CompareTo(object obj)
		{
			LODUpdateColddownInfo t = (LODUpdateColddownInfo)obj;
			return this.code.CompareTo(t.code);
		}
	}
}
