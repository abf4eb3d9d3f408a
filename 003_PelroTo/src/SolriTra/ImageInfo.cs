/*
 * Keeps a static table of image widths and heights read from ImageInfo.json under the asset root,
 * keyed by paths relative to a root folder named in that file. The table starts empty, so Reload
 * has to run before lookups find anything. TryGetImageInfo and LoadImage normalise the requested
 * path, try the current asset variant's path first and fall back to the plain path. LoadImage also
 * loads the texture through the AssetManager singleton.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Common;
using SolriTra.Internal;

namespace SolriTra
{
	public struct ImageInfo
	{
		public ushort width;

		public ushort height;

		private static string GetFullPath()
		{
			return ProjectPath.GetAssetRoot() + "/ImageInfo.json";
		}

		/// <summary>
		/// Strips _root when the path starts with it; otherwise prefixes Assets/Resources/ once and
		/// tests again. Example: with root Assets/Resources/UI/, UI/a.png becomes
		/// Assets/Resources/UI/a.png on the first pass and a.png on the second. A path already
		/// starting with Assets, or a root equal to Assets/Resources/, leaves the loop with the
		/// path unchanged.
		/// </summary>
		private static string FixPath(string path)
		{
			string fixedPath = path;
			for (;;)
			{
				if (path.StartsWith(ImageInfo._root, StringComparison.Ordinal))
				{
					fixedPath = path.Substring(ImageInfo._root.Length);
					break;
				}
				if (path.StartsWith("Assets", StringComparison.Ordinal) || "Assets/Resources/" == ImageInfo._root)
				{
					break;
				}
				fixedPath = "Assets/Resources/" + path;
				path = fixedPath;
			}
			return fixedPath;
		}

		public static string[] GetKeys()
		{
			return ImageInfo._bank.Keys.ToArray<string>();
		}

		public static ImageInfo[] GetValues()
		{
			return ImageInfo._bank.Values.ToArray<ImageInfo>();
		}

		public static bool TryGetImageInfo(string path, out ImageInfo info)
		{
			string fixedPath = ImageInfo.FixPath(path);
			if (!string.IsNullOrEmpty(GlobalStatus.curAssetVariant))
			{
				// Pooled builder: the variant is applied to the full path, the root is stripped,
				// and the remainder is looked up through a temporary string view.
				StringBuilder sb = StringUtils.AllocateStringBuilder();
				try
				{
					sb.Append(fixedPath);
					AssetLoader.FixAssetFullPath(sb, GlobalStatus.curAssetVariant);
					using (var ntString = StringHack.AllocNTString())
					{
						if (StringHack.StringBuilder_StartsWith(sb, ImageInfo._root))
						{
							sb.Remove(0, ImageInfo._root.Length);
						}
						if (ImageInfo._bank.TryGetValue(StringHack.MakeTempNTString(ntString, sb, 0, -1), out info))
						{
							return true;
						}
					}
				}
				finally
				{
					StringUtils.FreeStringBuilder(sb);
				}
			}
			return ImageInfo._bank.TryGetValue(fixedPath, out info);
		}

		public IAssetHandle LoadImage(string path, out ImageInfo info)
		{
			string fixedPath = ImageInfo.FixPath(path);
			if (!string.IsNullOrEmpty(GlobalStatus.curAssetVariant))
			{
				StringBuilder sb = StringUtils.AllocateStringBuilder();
				try
				{
					sb.Append(fixedPath);
					AssetLoader.FixAssetFullPath(sb, GlobalStatus.curAssetVariant);
					using (var ntString = StringHack.AllocNTString())
					{
						if (StringHack.StringBuilder_StartsWith(sb, ImageInfo._root))
						{
							sb.Remove(0, ImageInfo._root.Length);
						}
						if (ImageInfo._bank.TryGetValue(StringHack.MakeTempNTString(ntString, sb, 0, -1), out info))
						{
							return Singleton<AssetManager>.sharedInstance.Load(fixedPath, typeof(UnityEngine.Texture), AssetTag.None, AssetLoadFlag.None);
						}
					}
				}
				finally
				{
					StringUtils.FreeStringBuilder(sb);
				}
			}
			ImageInfo._bank.TryGetValue(fixedPath, out info);
			return Singleton<AssetManager>.sharedInstance.Load(fixedPath, typeof(UnityEngine.Texture), AssetTag.None, AssetLoadFlag.None);
		}

		public static bool Reload()
		{
			ImageInfo._bank.Clear();
			ImageInfo._root = string.Empty;
			string fullPath = ImageInfo.GetFullPath();
			if (File.Exists(fullPath))
			{
				try
				{
					// Only a top-level JSON object is read; the root key sets _root with a
					// trailing slash, the variants key fills _variants, and each entry whose value
					// is a two-element array becomes a width and height, each cast to ushort.
					JSONObject jsonObject = JSONObject.Create(File.ReadAllText(fullPath), -2, false, false);
					if (jsonObject != null && jsonObject.type == JSONObject.Type.OBJECT)
					{
						List<string> keys = jsonObject.keys;
						List<JSONObject> list = jsonObject.list;
						for (int i = 0; i < keys.Count; i++)
						{
							string key = keys[i];
							JSONObject val = list[i];
							if (string.IsNullOrEmpty(ImageInfo._root) && key == "root")
							{
								ImageInfo._root = val.str;
								if (!ImageInfo._root.EndsWith("/"))
								{
									ImageInfo._root += "/";
								}
							}
							if (ImageInfo._variants == null && key == "variants" && val.type == JSONObject.Type.ARRAY && val.Count > 0)
							{
								ImageInfo._variants = new List<string>(val.Count);
								for (int j = 0; j < val.Count; j++)
								{
									ImageInfo._variants.Add(val[j].str);
								}
							}
							if (val != null && val.type == JSONObject.Type.ARRAY && val.Count == 2)
							{
								ImageInfo item = new ImageInfo
								{
									width = (ushort)val[0].i,
									height = (ushort)val[1].i
								};
								// A duplicate key throws here; the catch below logs it and Reload
								// returns false, keeping the entries added so far.
								ImageInfo._bank.Add(key, item);
							}
						}
					}
					return true;
				}
				catch (Exception ex)
				{
					LogFile.Instance.LogException(ex);
				}
			}
			return false;
		}

		private static List<string> _variants = null;

		private static Dictionary<string, ImageInfo> _bank = new Dictionary<string, ImageInfo>(NTStringComparer.sharedInstance);

		private static string _root = string.Empty;
	}
}
