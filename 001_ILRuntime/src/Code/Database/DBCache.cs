/*
 * Decodes a base64 dirty-field mask read from a database query into one shared FieldMask, where
 * each character holds six field flags.
 */
using System.Collections.Generic;

namespace Code.Database {
	using Query = UniLuax.LuaDatabase.Query;

	public class DBCache {
		public const string FID___mask = "__mask";


		// Base64 字符集: A-Z a-z 0-9 + /
		private static byte[] _Base64Code;

		/// <summary>
		/// Builds a reverse lookup indexed by character code, so each base64 character maps to its
		/// 6-bit value; characters outside the set keep 0 and read as no dirty fields.
		/// </summary>
		static DBCache() {
			_Base64Code = null;
			GFieldMask = new FieldMask();


			const string base64_char_set = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";

			_Base64Code = new byte[128];
			for (var i = 0; i < base64_char_set.Length; ++i) {
				_Base64Code[base64_char_set[i]] = (byte)i;
			}

		}


		/// <summary>
		/// 字段掩码，用于快速判断字段是否变脏
		/// </summary>
		public class FieldMask {
			internal List<byte> buf = new List<byte>();

			/// <summary>
			/// Field 13 reads character 13/6 = 2, bit 13%6 = 1; 'C' decodes to 2, so it reports
			/// dirty. Fields past the loaded characters report dirty, so an empty mask marks every
			/// field dirty.
			/// </summary>
			public bool this[int index] {
				get {
					int i = index / 6;
					if (i >= buf.Count) {
						return true;
					}

					var shift = index % 6;
					return (buf[i] & (1 << shift)) != 0;
				}
			}
		}

		static private FieldMask GFieldMask;

		/// <summary>
		/// Clears and refills the one static FieldMask on every call, so an earlier returned mask
		/// changes too. Only the first p characters from GetStringPtr are decoded, and only when
		/// enable is true.
		/// </summary>
		public static FieldMask LoadCurrentFieldMask(Query q, bool enable) {
			var mask = GFieldMask;
			mask.buf.Clear();

			if (enable) {
				uint p;
				string s = q.GetStringPtr(FID___mask, out p, 6);
				var n = (int)p;
				for (var i = 0; i < n; ++i) {
					mask.buf.Add(_Base64Code[s[i]]);
				}
			}

			return mask;
		}
	}
}
