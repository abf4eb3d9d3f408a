/*
 * Holds global runtime flags and the current asset variant, a path such as "Localize/_CN/zh".
 * Setting curAssetVariant to a different value first notifies onAssetVariantChanged subscribers
 * with the new and old values. It then derives curSFXNameVariant, a prefix such as "[_CN^zh]:", by
 * parsing the region and language out of the variant.
 */
using System;
using System.Text.RegularExpressions;
using IxriNix.Base;

namespace SolriTra
{
	public static class GlobalStatus
	{
		public const string LocalizeVariant_Format = "Localize/{0}/{1}";
		public const string SFXNameVariantPrefix_Format = "[{0}^{1}]:"; // For example: "[_CN^zh]:New_UI_Mainpage_Sliding"
		public static MonoCallType curMonoCallType = MonoCallType._Any;
		public static bool appQuited = false;
		public static bool spawnPoolCollecting = false;
		public static bool isoTiledMapMode = true;

	#region Asset Variant
		private static string _curAssetVariant = string.Empty;	// For example: "Localize/_CN/zh"
		public static string curAssetVariant
		{
			get
			{
				return _curAssetVariant;
			}
			set
			{
				// Null is stored as empty, so setting null and setting empty are the same value.
				// Only a real difference raises the event.
				value = value ?? string.Empty;
				if(_curAssetVariant != value)
				{
					string old = _curAssetVariant;
					_curAssetVariant = value;
					_OnAssetVariantChanged(_curAssetVariant, old);
				}
			}
		}
		
		private static string _curSFXNameVariant = string.Empty; // For example: "[_CN^zh]:"
		public static string curSFXNameVariant { get { return _curSFXNameVariant; } }
		
		private static Action<string,string> _onAssetVariantChanged = null;
		public static event Action<string,string> onAssetVariantChanged
		{
			add { _onAssetVariantChanged += value; }
			remove { _onAssetVariantChanged -= value; }
		}
		/// <summary>
		/// Captures the two word runs after "Localize/". For example, "Localize/_CN/zh" gives "_CN"
		/// and "zh", which format to "[_CN^zh]:". Empty input, or input with no match, yields an
		/// empty string.
		/// </summary>
		private static Regex _variant_region_language_parser = new Regex(@"Localize/(\w+)/(\w+)");
		public static string ParseSFXNamePrefixFromVariant(string variant)
		{
			if(!string.IsNullOrEmpty(variant))
			{
				try
				{
					Match match = _variant_region_language_parser.Match(variant);
					if(match.Success)
					{
						string region = match.Groups[1].ToString();
						string language = match.Groups[2].ToString();
						return string.Format(SFXNameVariantPrefix_Format, region, language);
					}
				}
				catch(Exception e)
				{
					UnityEngine.Debug.LogException(e);
				}
			}
			return string.Empty;
		}
		private static void _OnAssetVariantChanged (string value, string oldValue)
		{
			// Subscribers run before the prefix is recomputed. If one of them throws, the
			// exception is logged and curSFXNameVariant keeps the previous variant's prefix, while
			// curAssetVariant already holds the new value.
			try
			{
				if(_onAssetVariantChanged != null)
				{
					_onAssetVariantChanged(value, oldValue);
				}
				// update _curSFXNameVariant
				_curSFXNameVariant = ParseSFXNamePrefixFromVariant(value);
			}
			catch(Exception e)
			{
				LogFile.Instance.LogException(e);
			}
		}
	#endregion
	}
}
