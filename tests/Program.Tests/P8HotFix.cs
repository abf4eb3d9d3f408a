/*
 * Emits a small assembly with Reflection.Emit, saves it to a byte array, and for the encoded form
 * XORs every byte with the launcher's key. Build defines the types in dependency order: Steps
 * first, because Player.Start needs its constructor, then Player, then Main, because Create loads
 * Player's type token. Each type is completed with CreateType before the module is saved.
 * ResetDomain clears a private static field through reflection.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;

namespace Program.Tests
{
    /// <summary>
    /// A tiny hot-fix assembly for 001's launch tests: Game.Main.Create logs "Game.Main.Create" and
    /// adds a Game.Player to a new object. Its Start starts a coroutine that logs "Game.Coroutine"
    /// each step; its Update logs "Game.Update" and, at the QuitFrame-th, destroys the update UI
    /// and calls Application.Quit; its
    /// OnApplicationQuit logs "Game.OnApplicationQuit". Built with PersistedAssemblyBuilder;
    /// Encoded() is it in the EnCodeHotCode.bytes format (XOR-ed with DLLLoader's key).
    /// </summary>
    static class P8HotFix
    {
        public const string CreateLog = "Game.Main.Create";
        public const int QuitFrame = 3;

        /// <summary>
        /// The Debug.Log(object) overload; a string constant is passed as object.
        /// </summary>
        static readonly MethodInfo s_log = typeof(Debug).GetMethod("Log", new[] { typeof(object) });

        /// <summary>
        /// Defines a public-or-static parameterless method and emits Debug.Log(log) first when log
        /// is set; the caller emits the rest, including ret.
        /// </summary>
        static ILGenerator Method(TypeBuilder type, string name, MethodAttributes attributes, Type returns, string log)
        {
            ILGenerator il = type.DefineMethod(name, attributes, returns, Type.EmptyTypes).GetILGenerator();
            if (log != null)
            {
                il.Emit(OpCodes.Ldstr, log);
                il.Emit(OpCodes.Call, s_log);
            }
            return il;
        }

        public static byte[] Build()
        {
            var ab = new PersistedAssemblyBuilder(new AssemblyName("P8HotFix"), typeof(object).Assembly);
            ModuleBuilder module = ab.DefineDynamicModule("P8HotFix");
            // Public virtual final newslot methods with matching names and signatures are what let
            // Steps implement IEnumerator's members implicitly.
            const MethodAttributes open = MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.Final | MethodAttributes.HideBySig | MethodAttributes.NewSlot;

            TypeBuilder steps = module.DefineType("Game.Steps", TypeAttributes.Public | TypeAttributes.Class, typeof(object), new[] { typeof(IEnumerator) });
            ConstructorBuilder newSteps = steps.DefineDefaultConstructor(MethodAttributes.Public);
            ILGenerator il = Method(steps, "MoveNext", open, typeof(bool), "Game.Coroutine");
            il.Emit(OpCodes.Ldc_I4_1);
            il.Emit(OpCodes.Ret);
            // No property is defined; the get_Current method alone satisfies the interface's
            // Current getter.
            il = Method(steps, "get_Current", open | MethodAttributes.SpecialName, typeof(object), null);
            il.Emit(OpCodes.Ldnull);
            il.Emit(OpCodes.Ret);
            Method(steps, "Reset", open, typeof(void), null).Emit(OpCodes.Ret);
            steps.CreateType();

            TypeBuilder player = module.DefineType("Game.Player", TypeAttributes.Public | TypeAttributes.Class, typeof(MonoBehaviour));
            player.DefineDefaultConstructor(MethodAttributes.Public);
            FieldBuilder frames = player.DefineField("m_frames", typeof(int), FieldAttributes.Private);
            // this.StartCoroutine(new Steps()); the returned Coroutine is popped.
            il = Method(player, "Start", MethodAttributes.Public, typeof(void), null);
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Newobj, newSteps);
            il.Emit(OpCodes.Call, typeof(MonoBehaviour).GetMethod("StartCoroutine", new[] { typeof(IEnumerator) }));
            il.Emit(OpCodes.Pop);
            il.Emit(OpCodes.Ret);
            // m_frames += 1; if it is not QuitFrame, jump to ret. Trace: the third Update makes it
            // 3 and falls through; the fourth makes it 4 and skips.
            il = Method(player, "Update", MethodAttributes.Public, typeof(void), "Game.Update");
            Label end = il.DefineLabel();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldfld, frames);
            il.Emit(OpCodes.Ldc_I4_1);
            il.Emit(OpCodes.Add);
            il.Emit(OpCodes.Stfld, frames);
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldfld, frames);
            il.Emit(OpCodes.Ldc_I4, QuitFrame);
            il.Emit(OpCodes.Bne_Un, end);
            // The object found by name is destroyed, then Application.Quit is called.
            il.Emit(OpCodes.Ldstr, "[UIRootForUpdate]");
            il.Emit(OpCodes.Call, typeof(GameObject).GetMethod("Find", new[] { typeof(string) }));
            il.Emit(OpCodes.Call, typeof(UnityEngine.Object).GetMethod("Destroy", new[] { typeof(UnityEngine.Object) }));
            il.Emit(OpCodes.Call, typeof(Application).GetMethod("Quit", Type.EmptyTypes));
            il.MarkLabel(end);
            il.Emit(OpCodes.Ret);
            Method(player, "OnApplicationQuit", MethodAttributes.Public, typeof(void), "Game.OnApplicationQuit").Emit(OpCodes.Ret);
            player.CreateType();

            // Abstract plus Sealed is how IL declares a static class.
            TypeBuilder main = module.DefineType("Game.Main", TypeAttributes.Public | TypeAttributes.Abstract | TypeAttributes.Sealed | TypeAttributes.Class);
            il = Method(main, "Create", MethodAttributes.Public | MethodAttributes.Static, typeof(void), CreateLog);
            il.Emit(OpCodes.Ldstr, "Game");
            il.Emit(OpCodes.Newobj, typeof(GameObject).GetConstructor(new[] { typeof(string) }));
            // ldtoken with GetTypeFromHandle is the IL form of typeof(Game.Player).
            il.Emit(OpCodes.Ldtoken, player);
            il.Emit(OpCodes.Call, typeof(Type).GetMethod("GetTypeFromHandle"));
            il.Emit(OpCodes.Call, typeof(GameObject).GetMethod("AddComponent", new[] { typeof(Type) }));
            il.Emit(OpCodes.Pop);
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
            // Byte i is XORed with key character i % key.Length, so a 4-character key uses key[1]
            // for byte 5; the cast keeps the low 8 bits, and applying the same loop again restores
            // the original bytes.
            for (int i = 0; i < dll.Length; i++)
                dll[i] = (byte)(dll[i] ^ key[i % key.Length]);
            return dll;
        }

        /// <summary>Drops the process's script domain, as at program start.</summary>
        public static void ResetDomain()
        {
            // The field is private and static, so it is reached through reflection and set with a
            // null target.
            typeof(ILRunTimeAgent).GetField("m_AppDomain", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }
}
