/*
 * Loads the hot-update logic assembly. Setup records the streaming-assets folder, then Load reads
 * the encoded file from it, reverses the XOR encoding with the key constant and passes the bytes
 * to ILRunTimeAgent.LoadAssembly. The static constructor separately looks up a byte-loading
 * delegate from BinaryLoader.
 */
using System;
using System.IO;
using IxriNix.NativeCore;
using LocaleX;

namespace Launcher
{
	public static class DLLLoader
	{
		private static string ROOT = string.Empty;
		private static Func<string, string, byte[]> BinLoadFunc = null;

		/// <summary>
		/// Stores the first interface as the loader delegate only when more than one interface is
		/// returned and that first one has the matching Func type; the loop body runs at most once.
		/// </summary>
		private static bool _SetupBinLoader()
		{
			object[] bifs = BinaryLoader.GetInterfaces();
			while( (bifs != null && (bifs.Length > 1)) )
			{
				var _BinLoadFunc = bifs[0] as Func<string, string, byte[]>;
				if(null == _BinLoadFunc)
				{
					break;
				}

				BinLoadFunc = _BinLoadFunc;
				
				break;
			}
			return false;
		}

		static DLLLoader()
		{
			_SetupBinLoader();
		}

		public static void Setup()
		{
			LogFile.Instance.Log("LaunchGame DLLLoader setup.");
			ROOT = UnityEngine.Application.streamingAssetsPath;
		}

		//解密 
		// byte[]:传入的为byte数组--上传的BYTErD
		// key: 秘钥 
		private static byte[] DeCodeDll( byte[] enCodeBytes, string key)
		{
			// XOR is its own inverse, so this restores bytes encoded with the same key, changing
			// the array in place. The key repeats cyclically: with a 3-character key, byte 4 uses
			// key[1]. Only the low 8 bits of each char affect the result.
			int length = key.Length;
			int index = 0;
			int len = enCodeBytes.Length;
			for (int i = 0; i < len; i++)
			{
				byte enCodebyte = enCodeBytes[i];
				char charV = key[index];
				enCodeBytes [i] =  (byte)(enCodebyte ^ charV);
				index++;
				if (index >= length) {
					index = 0;			
				}
			}
			return enCodeBytes;
		}

		//秘钥:随便
		public const string key = "YOUR_HOTCODE_XOR_KEY"; 
		private const string logicDllName = "EnCodeHotCode.bytes";

		public static void Load()
		{
			// Setup must run first; otherwise ROOT is empty and the path becomes
			// "/EnCodeHotCode.bytes".
			string path = ROOT;
            string dllPatch = path + "/" + logicDllName;

			byte[] mdbBytes = null;
			byte[] pdbBytes = null;
			if (File.Exists(dllPatch))
			{
				ILRunTimeAgent.LoadAssembly(DeCodeDll(File.ReadAllBytes(dllPatch), key), pdbBytes);
			}
			else
			{
				UnityEngine.Debug.LogError("dll path is not find! path = " + dllPatch);
			}
		}
	}
}
