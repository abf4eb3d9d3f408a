/*
 * Holds a name-to-clip table captured from an Animation component and shares it through a static
 * registry keyed by generated ids with reference counts. Ref with a positive id counts another
 * user of an existing bank. Ref with a non-positive id and an Animation builds and registers a new
 * bank. Unref drops one user, removes the bank when the count reaches zero and clears the caller's
 * id. EnsureClip and RemoveAllClips copy the bank's clips onto another Animation or take them off
 * again.
 */
using UnityEngine;
using SolriTra;
using Common.Collections.Generic;

namespace PelroTo
{
	public class AnimationClipBank
	{
		internal int _id = 0;
		internal int _ref = 0;
		internal Animation _animation;
		internal Dictionary<string, AnimationClip> _clips;

		public int id						{ get{ return _id; } }
		public Animation animation			{ get { return _animation; }}
		public AnimationClip Get (string name) {
			AnimationClip result = null;
			if (_clips != null) {
				_clips.TryGetValue (name, out result);
			}
			return result;
		}
		public AnimationClip EnsureClip (Animation target, string name) {
			if (target != null) {
				AnimationClip clip = target.GetClip (name);
				if (clip == null) {
					clip = Get (name);
					if (clip != null) {
						target.AddClip (clip, name);
						return clip;
					}
				} else {
					return clip;
				}
			}
			return null;
		}

		public void RemoveAllClips (Animation target)
		{
			if (_clips != null && target != null) {
				target.Stop ();
				AnimationClip playing = target.playAutomatically ? target.clip : null;
				var it = _clips.Begin ();
				while (it) {
					AnimationClip clip = it.Value;
					if (clip != null) {
						AnimationClip cc = target.GetClip (it.Key);
						// Only clips that are the very objects held by this bank are removed, and
						// the default clip is kept while the component plays automatically, so
						// clips the target owns itself stay.
						if (cc == clip && playing != cc) {
							target.RemoveClip (clip);
						}
					}
					it.Next ();
				}
			}
		}

		static int _BankIdGen = 0;
		static System.Collections.Generic.Dictionary<int, AnimationClipBank> _Banks = new System.Collections.Generic.Dictionary<int, AnimationClipBank> ();

		public static AnimationClipBank Ref (int id, Animation anim = null)
		{
			AnimationClipBank bank = null;
			if (id > 0) {
				if (_Banks.TryGetValue (id, out bank)) {
					if (bank.id == id) {
						bank._ref++;

					}
				}
			} else if (anim != null) {
				int count = anim.GetClipCount ();
				if (count > 0) {
					int addCount = 0;
					bank = new AnimationClipBank ();
					bank._clips = new Dictionary<string, AnimationClip> ((count));
					bank._animation = anim;
					var it = anim.GetEnumerator ();
					while (it.MoveNext ()) {
						AnimationState state = it.Current as AnimationState;
						if (state != null) {
							AnimationClip clip = state.clip;
							if (clip != null) {
								string name = clip.name;
								// A duplicate clip name keeps the first clip and logs the others;
								// a bank that ends up with no clips is discarded and gets no id.
								if (!bank._clips.ContainsKey (name)) {
									bank._clips.Add (clip.name, clip);
									addCount++;
								} else {
									LogFile.Instance.LogError ("animation clip \"{0}\" already exists!", name);
								}
							}
						}
					}
					if (addCount > 0) {
						bank._id = ++_BankIdGen;
						bank._ref++;
						_Banks.Add (bank._id, bank);
					} else {
						bank = null;
					}
				}
			}
			return bank;
		}
		public static bool Unref(ref int id)
		{
			AnimationClipBank bank = null;
			if (id > 0 && _Banks.TryGetValue (id, out bank) && bank.id == id) {
				bank._ref--;
				if (bank._ref == 0) {
					_Banks.Remove (id);
				}
				id = 0;
				return true;
			}
			return false;
		}
	}
}
