/*
 * Pairs a C# delegate with a LuaFunctor handle, so one object carries both the managed callback
 * and its Lua-side function. Only LuaDelegate<T> manages the functor's lifetime, releasing it on
 * Dispose or on finalization. The LuaAction and LuaFunc classes just hold the two references, so
 * the functor they carry has to be released elsewhere.
 */
using System;
using UniLuax;

namespace Common {
    /// <summary>
    /// The class constraint keeps csFunc a reference type, so it can be set to null when the pair
    /// is released.
    /// </summary>
    public sealed class LuaDelegate<T> : IDisposable where T : class {
        public T csFunc;

        /// <summary>
        /// NonSerialized keeps this handle out of field serialization; a deserialized instance has
        /// it null.
        /// </summary>
        [NonSerialized]
        public LuaFunctor luaFunc;

        public LuaDelegate(LuaFunctor f, T a) {
            csFunc = a;
            luaFunc = f;
        }

        /// <summary>
        /// Fallback release when Dispose never ran; it goes through the same _Dispose path, which
        /// does nothing once luaFunc is null.
        /// </summary>
        ~LuaDelegate() {
            _Dispose();
        }

        void _Dispose() {
            if(luaFunc != null) {
                luaFunc.Dispose();
                luaFunc = null;
            }
            csFunc = null;
        }

        /// <summary>
        /// Finalization is suppressed only when a functor was actually released here. With luaFunc
        /// already null, the finalizer still runs later but finds nothing to free.
        /// </summary>
        public void Dispose() {
            csFunc = null;
            if(luaFunc != null) {
                _Dispose();
                GC.SuppressFinalize(this);
            }
        }
    }

    public class LuaAction
    {
        public Action csFunc;

        [NonSerialized]
        public LuaFunctor luaFunc;

        public LuaAction(Action a, LuaFunctor f) {
            csFunc = a;
            luaFunc = f;
        }
    }

    public class LuaAction<T>
    {
        public Action<T> csFunc;

        [NonSerialized]
        public LuaFunctor luaFunc;

        public LuaAction(Action<T> a, LuaFunctor f) {
            csFunc = a;
            luaFunc = f;
        }
    }

    public class LuaAction<T1, T2>
    {
        public Action<T1, T2> csFunc;

        [NonSerialized]
        public LuaFunctor luaFunc;

        public LuaAction(Action<T1, T2> a, LuaFunctor f) {
            csFunc = a;
            luaFunc = f;
        }
    }

    public class LuaAction<T1, T2, T3>
    {
        public Action<T1, T2, T3> csFunc;

        [NonSerialized]
        public LuaFunctor luaFunc;

        public LuaAction(Action<T1, T2, T3> a, LuaFunctor f) {
            csFunc = a;
            luaFunc = f;
        }
    }

    public class LuaFunc<TResult>
    {
        public Func<TResult> csFunc;

        [NonSerialized]
        public LuaFunctor luaFunc;

        public LuaFunc(Func<TResult> a, LuaFunctor f) {
            csFunc = a;
            luaFunc = f;
        }
    }

    public class LuaFunc<T, TResult>
    {
        public Func<T, TResult> csFunc;

        [NonSerialized]
        public LuaFunctor luaFunc;

        public LuaFunc(Func<T, TResult> a, LuaFunctor f) {
            csFunc = a;
            luaFunc = f;
        }
    }

    public class LuaFunc<T1, T2, TResult>
    {
        public Func<T1, T2, TResult> csFunc;

        [NonSerialized]
        public LuaFunctor luaFunc;

        public LuaFunc(Func<T1, T2, TResult> a, LuaFunctor f) {
            csFunc = a;
            luaFunc = f;
        }
    }

    public class LuaFunc<T1, T2, T3, TResult>
    {
        public Func<T1, T2, T3, TResult> csFunc;

        [NonSerialized]
        public LuaFunctor luaFunc;

        public LuaFunc(Func<T1, T2, T3, TResult> a, LuaFunctor f) {
            csFunc = a;
            luaFunc = f;
        }
    }
}
