/*
 * Calls global Lua functions from C# and caches Lua functions in the registry. Each VCall and
 * RCall pushes OnError as the message handler, fetches the global, pushes up to three arguments
 * through GPush and runs PCall. VCall keeps no results, while RCall keeps one, replaces it with
 * nil on failure, removes the handler and converts the value through Pop, so both return the stack
 * to its starting height.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UniLua;
using UniLua.Tools;

namespace UniLuax
{
    public static partial class LuaTinker
    {
        #region internal functions

        /// <summary>
        /// Expects a table on top and stores table[name] in the registry with L_Ref, which pops it,
        /// returning the reference. When the field is not a function 0 is returned and the fetched
        /// value stays on the stack.
        /// </summary>
        public static int GetGlobalMethod(ILuaState L, string name)
        {
            // top: class_table
            L.GetField(-1, name);  // top: class_table method 
            if (!L.IsFunction(-1))
            {
                ULDebug.LogError.Invoke(string.Format("method {0} not found!", name));
                return 0;
            }
            // cache this method
            return L.L_Ref(LUA_REGISTRYINDEX);
        }

        /// <summary>
        /// metatable[name] = method
        /// </summary>
        /// <param name="L"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static int GetTableMethod(ILuaState L, string name, string tableName = null)
        {
            // With tableName the global table is pushed first and stays on the stack under the
            // method; without it the table must already be on top.
            if (tableName != null)
            {
                // class_table 
                L.GetGlobal(tableName);
                if (!L.IsTable(-1))
                {
                    ULDebug.LogError.Invoke(string.Format("table {0} not found!", tableName));
                    return 0;
                }
            }


            L.GetField(-1, name);  // top: class_table method 
            if (!L.IsFunction(-1))
            {
                ULDebug.LogError.Invoke(string.Format("method {0} not found!", name));
                return 0;
            }
            // cache this method
            return L.L_Ref(LUA_REGISTRYINDEX);
        }

        #endregion

        #region Call global lua function

        public static void VCall(ILuaState L, string name)
        {
            // OnError becomes PCall's message handler; its absolute index is kept so it can be
            // removed after the call.
            L.PushCSharpClosure(OnError, 0);
            int errfunc = L.GetTop();

            L.GetGlobal(name); //load function into stack

            if (L.IsFunction(-1) == true)
            {
                // On failure PCall leaves the error value, which is popped; on success no results
                // are kept.
                if (L.PCall(0, 0, errfunc) != ThreadStatus.LUA_OK)
                {
                    L.Pop(1);
                }
            }
            else
            {
                // The non-function value fetched by GetGlobal is popped on this path.
                LuaTinker.LogError("LuaCall() attempt to call global `{0}' (not a function)", name);
                L.Pop(1);
            }
            // Removing the handler by index brings the stack back to its height on entry.
            L.Remove(errfunc);   // errfunc
        }

        public static void VCall<TArg>(ILuaState L, string name, TArg arg)
        {
            L.PushCSharpClosure(OnError, 0);
            int errfunc = L.GetTop();

            L.GetGlobal(name); //load function into stack

            if (L.IsFunction(-1) == true)
            {
                // Arguments go above the function in order, and PCall consumes the function and
                // its arguments together.
                GPush<TArg>.Invoke(L, arg);

                if (L.PCall(1, 0, errfunc) != ThreadStatus.LUA_OK)
                {
                    L.Pop(1);
                }
            }
            else
            {
                LuaTinker.LogError("LuaCall() attempt to call global `{0}' (not a function)", name);
                L.Pop(1);
            }
            L.Remove(errfunc); // preserve the subsequent stack, no need of errfunc anymore
        }

        public static void VCall<TArg1, TArg2>(ILuaState L, string name, TArg1 arg1, TArg2 arg2)
        {
            L.PushCSharpClosure(OnError, 0);
            int errfunc = L.GetTop();

            L.GetGlobal(name); //load function into stack

            if (L.IsFunction(-1) == true)
            {
                GPush<TArg1>.Invoke(L, arg1);
                GPush<TArg2>.Invoke(L, arg2);

                if (L.PCall(2, 0, errfunc) != ThreadStatus.LUA_OK)
                {
                    L.Pop(1);
                }
            }
            else
            {
                LuaTinker.LogError("LuaCall() attempt to call global `{0}' (not a function)", name);
                L.Pop(1);
            }
            L.Remove(errfunc);   // errfunc
        }

        public static void VCall<TArg1, TArg2, TArg3>(ILuaState L, string name, TArg1 arg1, TArg2 arg2, TArg3 arg3)
        {
            L.PushCSharpClosure(OnError, 0);
            int errfunc = L.GetTop();

            L.GetGlobal(name); //load function into stack

            if (L.IsFunction(-1) == true)
            {
                GPush<TArg1>.Invoke(L, arg1);
                GPush<TArg2>.Invoke(L, arg2);
                GPush<TArg3>.Invoke(L, arg3);

                if (L.PCall(3, 0, errfunc) != ThreadStatus.LUA_OK)
                {
                    L.Pop(1);
                }
            }
            else
            {
                LuaTinker.LogError("LuaCall() attempt to call global `{0}' (not a function)", name);
                L.Pop(1);
            }
            L.Remove(errfunc);   // errfunc
        }


        public static RVal RCall<RVal>(ILuaState L, string name)
        {
            L.PushCSharpClosure(OnError, 0);    // push error function
            int errfunc = L.GetTop();

            L.GetGlobal(name); //load function into stack

            if (L.IsFunction(-1) == true)
            {
                // the value left on stack only 1: the returned value
                if (L.PCall(0, 1, errfunc) != ThreadStatus.LUA_OK)
                {
                    // The error is replaced by nil, so one value stays above errfunc for
                    // Remove(-2) and Pop.
                    L.Pop(1);
                    L.PushNil();
                }
                
            }
            else
            {
                LuaTinker.LogError("LuaCall() attempt to call global `{0}' (not a function)", name);
            }
            // Removes the handler under the single remaining value. When the global was not a
            // function, that value is the non-function itself, and Pop converts it as the result.
            L.Remove(-2);
            // Pop converts and removes the value, so the stack ends where it started.
            return Pop(L, default(RVal));
        }

        public static RVal RCall<RVal, TArg>(ILuaState L, string name, TArg arg)
        {
            L.PushCSharpClosure(OnError, 0);    // push error function
            int errfunc = L.GetTop();

            L.GetGlobal(name); //load function into stack

            if (L.IsFunction(-1) == true)
            {
                GPush<TArg>.Invoke(L, arg);

                if (L.PCall(1, 1, errfunc) != ThreadStatus.LUA_OK)
                {
                    L.Pop(1);
                    L.PushNil();
                }
            }
            else
            {
                LuaTinker.LogError("LuaCall() attempt to call global `{0}' (not a function)", name);
            }
            L.Remove(-2);
            return Pop(L, default(RVal));
        }

        public static RVal RCall<RVal, TArg1, TArg2>(ILuaState L, string name, TArg1 arg1, TArg2 arg2)
        {
            L.PushCSharpClosure(OnError, 0);    // push error function
            int errfunc = L.GetTop();

            L.GetGlobal(name); //load function into stack

            if (L.IsFunction(-1) == true)
            {
                GPush<TArg1>.Invoke(L, arg1);
                GPush<TArg2>.Invoke(L, arg2);

                if (L.PCall(2, 1, errfunc) != ThreadStatus.LUA_OK)
                {
                    L.Pop(1);
                    L.PushNil();
                }
            }
            else
            {
                LuaTinker.LogError("LuaCall() attempt to call global `{0}' (not a function)", name);
            }
            L.Remove(-2);
            return Pop(L, default(RVal));
        }

        public static RVal RCall<RVal, TArg1, TArg2, TArg3>(ILuaState L, string name, TArg1 arg1, TArg2 arg2, TArg3 arg3)
        {
            L.PushCSharpClosure(OnError, 0);
            int errfunc = L.GetTop();

            L.GetGlobal(name); //load function into stack

            if (L.IsFunction(-1) == true)
            {
                GPush<TArg1>.Invoke(L, arg1);
                GPush<TArg2>.Invoke(L, arg2);
                GPush<TArg3>.Invoke(L, arg3);

                if (L.PCall(3, 1, errfunc) != ThreadStatus.LUA_OK)
                {
                    L.Pop(1);
                    L.PushNil();
                }
            }
            else
            {
                LuaTinker.LogError("LuaCall() attempt to call global `{0}' (not a function)", name);
            }
            L.Remove(-2);
            return Pop(L, default(RVal));
        }

        #endregion
    }
}
