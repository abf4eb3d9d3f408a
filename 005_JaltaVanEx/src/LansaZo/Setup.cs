/*
 * Startup entry point: logs its own start and calls Extension.Init to register the Lua keyframe
 * and timeline deserializers. The version helpers report the assembly-qualified name of the Setup
 * type.
 */
using IxriNix;
using UniLuax;
using Common;
using JaltaVan;
using PelroTo;
using JaltaVanEx;
using JaltaVanEx.ArcReactor;
using LansaZo;

namespace LansaZo {
    public static class Setup {
	#region Log
	public static bool ShowVersion() {
	    LogFile.Instance.Log("<color=#00ff00ff>USPro version: {0}</color>", typeof(Setup).AssemblyQualifiedName);
	    return true;
	}
	public static string GetVersion() {
	    return typeof(Setup).AssemblyQualifiedName;
	}
	#endregion

	public static void Initialize() {
	    LogFile.Instance.Log("<color=#00ff00ff>LansaZo.Setup.Initialize</color>");
	    JaltaVanEx.ArcReactor.Extension.Init();

	}
    }
}
