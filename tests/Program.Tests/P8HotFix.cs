using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;

namespace Program.Tests
{
    /// <summary>
    /// A tiny hot-fix assembly for 001's launch tests: Game.Main.Create logs "Game.Main.Create".
    /// Built with PersistedAssemblyBuilder; Encoded() is it in the EnCodeHotCode.bytes format
    /// (XOR-ed with DLLLoader's key).
    /// </summary>
    static class P8HotFix
    {
        public const string CreateLog = "Game.Main.Create";

        public static byte[] Build()
        {
            var ab = new PersistedAssemblyBuilder(new AssemblyName("P8HotFix"), typeof(object).Assembly);
            ModuleBuilder module = ab.DefineDynamicModule("P8HotFix");
            TypeBuilder main = module.DefineType("Game.Main", TypeAttributes.Public | TypeAttributes.Abstract | TypeAttributes.Sealed | TypeAttributes.Class);
            MethodBuilder create = main.DefineMethod("Create", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
            ILGenerator il = create.GetILGenerator();
            il.Emit(OpCodes.Ldstr, CreateLog);
            il.Emit(OpCodes.Call, typeof(Debug).GetMethod("Log", new[] { typeof(object) }));
            il.Emit(OpCodes.Ret);
            main.CreateType();
            var bytes = new MemoryStream();
            ab.Save(bytes);
            return bytes.ToArray();
        }

        public static byte[] Encoded()
        {
            byte[] dll = Build();
            string key = Launcher.DLLLoader.key;
            for (int i = 0; i < dll.Length; i++)
                dll[i] = (byte)(dll[i] ^ key[i % key.Length]);
            return dll;
        }

        /// <summary>Drops the process's script domain, as at program start.</summary>
        public static void ResetDomain()
        {
            typeof(ILRunTimeAgent).GetField("m_AppDomain", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }
}
