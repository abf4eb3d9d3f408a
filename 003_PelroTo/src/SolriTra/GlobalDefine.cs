/*
 * Shared static helpers: a linear 0-to-1 curve with matching keyframes, and two reusable hash
 * sets. The getters for the hash sets clear them before returning them, so callers get an empty
 * scratch set without allocating. Reset clears both sets and trims their capacity.
 */
using System.Collections.Generic;
using System.Security.Cryptography;

using UnityEngine;

namespace SolriTra
{
	public static class GlobalDefine
	{
		public static readonly AnimationCurve curve01 = AnimationCurve.Linear (0, 0, 1, 1);
    	public static readonly Keyframe[] keyframe2 = new Keyframe[] { new Keyframe(0,0), new Keyframe(1,1) };
		
		private static HashSet<string> _stringHashSet = new HashSet<string> ();
		/// <summary>
		/// Each read empties the set, so two holders of this set share and wipe each other's
		/// contents.
		/// </summary>
		public static HashSet<string> stringHashSet{ get {
				_stringHashSet.Clear();
				return _stringHashSet;
			} }
		
		private static HashSet<object> _objectHashSet = new HashSet<object> ();
		public static HashSet<object> objectHashSet{ get {
				_objectHashSet.Clear();
				return _objectHashSet;
			} }
		
		public static void Reset()
		{
			_stringHashSet.Clear ();
			_objectHashSet.Clear ();
			_stringHashSet.TrimExcess ();
			_objectHashSet.TrimExcess ();
		}
	}
}
