/*
 * Packs a delegate and up to four arguments into a FuncClosure value that can be stored and called
 * later without knowing its signature. Each Create overload writes the arguments into the
 * Closure's _0 to _3 slots as SValue through SValue.Writer<T>, and picks a wrapper delegate typed
 * for that signature. Invoke runs the wrapper, which hands the Closure to its generic SRInvoke or
 * Invoke. Invoke<T> then reads the SValue result back as T. After Reset clears the wrapper, Invoke
 * does nothing and Invoke<T> returns default(T).
 */
using System;

namespace CalraBex
{
    public struct FuncClosure
    {
        /// <summary>
        /// Holds the delegate in _delegate and the written arguments in _0 to _3; which slots are
        /// filled depends on the Create overload.
        /// </summary>
        Closure _context;

        /// <summary>
        /// Typed entry point chosen by Create; it is null for a default or reset FuncClosure, and
        /// that is how both Invoke methods detect an empty closure.
        /// </summary>
        Func<Closure, Common.SValue> _wrapper;

        /// <summary>
        /// The captured delegate and arguments, boxed.
        /// </summary>
        public object context
        {
            get { return _context; }
        }

        /// <summary>
        /// Empties the closure: with _wrapper null, Invoke&lt;T&gt; returns default(T) and Invoke
        /// does nothing until a Create result is assigned again.
        /// </summary>
        public void Reset()
        {
            _wrapper = null;
            _context.Reset();
        }

        /// <summary>
        /// Runs the wrapper and converts its SValue result to T with SValue.Reader&lt;T&gt;. For a
        /// closure built from an Action the wrapper returns SValue.nil, so T is read from nil.
        /// </summary>
        public T Invoke<T>()
        {
            if (_wrapper != null)
            {
                Common.SValue result = _wrapper(_context);
                // Reader takes the result by ref, which is why it is held in a local first.
                return Common.SValue.Reader<T>.invoke(ref result);
            }
            return default(T);
        }

        /// <summary>
        /// Runs the closure and discards any result, so it suits both Func and Action closures.
        /// </summary>
        public void Invoke()
        {
            if (_wrapper != null)
            {
                _wrapper(_context);
            }
        }

        /// <summary>
        /// 无参带返回
        /// </summary>
        public static FuncClosure Create<TResult>(Func<TResult> func)
        {
            // With no arguments to write, only the delegate is kept; the cached wrapper for
            // TResult calls SRInvoke<TResult>.
            return new FuncClosure()
            {
                _context = new Closure()
                {
                    _delegate = func,
                },
                _wrapper = FuncClosureWrapper<TResult>._default,
            };
        }

        /// <summary>
        /// 单参带返回
        /// </summary>
        public static FuncClosure Create<T, TResult>(Func<T, TResult> func, T ctx)
        {
            // Example: Create<int, string>(f, 5) writes 5 through SValue.Writer<int> into _0 and
            // selects FuncClosureWrapper<int, string>._default, which calls SRInvoke<int, string>
            // on the closure.
            return new FuncClosure()
            {
                _context = new Closure()
                {
                    _0 = Common.SValue.Writer<T>.invoke(ctx),
                    _delegate = func,
                },
                _wrapper = FuncClosureWrapper<T, TResult>._default,
            };
        }

        /// <summary>
        /// 双参带返回
        /// </summary>
        public static FuncClosure Create<T0, T1, TResult>(Func<T0, T1, TResult> func, T0 ctx0, T1 ctx1)
        {
            // Arguments fill the slots in parameter order: ctx0 goes to _0 and ctx1 to _1.
            return new FuncClosure()
            {
                _context = new Closure()
                {
                    _0 = Common.SValue.Writer<T0>.invoke(ctx0),
                    _1 = Common.SValue.Writer<T1>.invoke(ctx1),
                    _delegate = func,
                },
                _wrapper = FuncClosureWrapper<T0, T1, TResult>._default,
            };
        }

        /// <summary>
        /// 三参带返回
        /// </summary>
        public static FuncClosure Create<T0, T1, T2, TResult>(Func<T0, T1, T2, TResult> func, T0 ctx0, T1 ctx1, T2 ctx2)
        {
            return new FuncClosure()
            {
                _context = new Closure()
                {
                    _0 = Common.SValue.Writer<T0>.invoke(ctx0),
                    _1 = Common.SValue.Writer<T1>.invoke(ctx1),
                    _2 = Common.SValue.Writer<T2>.invoke(ctx2),
                    _delegate = func,
                },
                _wrapper = FuncClosureWrapper<T0, T1, T2, TResult>._default,
            };
        }

        /// <summary>
        /// 四参带返回
        /// </summary>
        public static FuncClosure Create<T0, T1, T2, T3, TResult>(Func<T0, T1, T2, T3, TResult> func, T0 ctx0, T1 ctx1, T2 ctx2, T3 ctx3)
        {
            // The widest overload: four arguments fill every slot from _0 to _3.
            return new FuncClosure()
            {
                _context = new Closure()
                {
                    _0 = Common.SValue.Writer<T0>.invoke(ctx0),
                    _1 = Common.SValue.Writer<T1>.invoke(ctx1),
                    _2 = Common.SValue.Writer<T2>.invoke(ctx2),
                    _3 = Common.SValue.Writer<T3>.invoke(ctx3),
                    _delegate = func,
                },
                _wrapper = FuncClosureWrapper<T0, T1, T2, T3, TResult>._default,
            };
        }

        /// <summary>
        /// 无参无返回
        /// </summary>
        public static FuncClosure Create(Action func)
        {
            // Unlike the other overloads, the wrapper here is an inline lambda. It calls the
            // closure's parameterless Invoke and returns SValue.nil, so it still fits the
            // Func<Closure, SValue> slot.
            return new FuncClosure()
            {
                _context = new Closure()
                {
                    _delegate = func,
                },
                _wrapper = (e) => { e.Invoke(); return Common.SValue.nil; },
            };
        }

        /// <summary>
        /// 单参无返回
        /// </summary>
        public static FuncClosure Create<T>(Action<T> func, T ctx)
        {
            // Void-result overloads use FuncClosureWrapper_VoidResult, which calls Invoke<T...> on
            // the closure and returns SValue.nil.
            return new FuncClosure()
            {
                _context = new Closure()
                {
                    _0 = Common.SValue.Writer<T>.invoke(ctx),
                    _delegate = func,
                },
                _wrapper = FuncClosureWrapper_VoidResult<T>._default,
            };
        }

        /// <summary>
        /// 双参无返回
        /// </summary>
        public static FuncClosure Create<T0, T1>(Action<T0, T1> func, T0 ctx0, T1 ctx1)
        {
            return new FuncClosure()
            {
                _context = new Closure()
                {
                    _0 = Common.SValue.Writer<T0>.invoke(ctx0),
                    _1 = Common.SValue.Writer<T1>.invoke(ctx1),
                    _delegate = func,
                },
                _wrapper = FuncClosureWrapper_VoidResult<T0, T1>._default,
            };
        }

        /// <summary>
        /// 三参无返回
        /// </summary>
        public static FuncClosure Create<T0, T1, T2>(Action<T0, T1, T2> func, T0 ctx0, T1 ctx1, T2 ctx2)
        {
            return new FuncClosure()
            {
                _context = new Closure()
                {
                    _0 = Common.SValue.Writer<T0>.invoke(ctx0),
                    _1 = Common.SValue.Writer<T1>.invoke(ctx1),
                    _2 = Common.SValue.Writer<T2>.invoke(ctx2),
                    _delegate = func,
                },
                _wrapper = FuncClosureWrapper_VoidResult<T0, T1, T2>._default,
            };
        }

        /// <summary>
        /// 四参无返回
        /// </summary>
        public static FuncClosure Create<T0, T1, T2, T3>(Action<T0, T1, T2, T3> func, T0 ctx0, T1 ctx1, T2 ctx2, T3 ctx3)
        {
            return new FuncClosure()
            {
                _context = new Closure()
                {
                    _0 = Common.SValue.Writer<T0>.invoke(ctx0),
                    _1 = Common.SValue.Writer<T1>.invoke(ctx1),
                    _2 = Common.SValue.Writer<T2>.invoke(ctx2),
                    _3 = Common.SValue.Writer<T3>.invoke(ctx3),
                    _delegate = func,
                },
                _wrapper = FuncClosureWrapper_VoidResult<T0, T1, T2, T3>._default,
            };
        }
    }

    /// <summary>
    /// Cached Action&lt;Closure&gt; delegates that call the closure's typed Invoke. A static field
    /// is initialised once per closed generic type, so each type combination reuses one delegate
    /// instance.
    /// </summary>
    internal class ActionClosureWrapper<T>
    { internal static Action<Closure> _default = (e) => e.Invoke<T>(); }

    internal class ActionClosureWrapper<T0, T1>
    { internal static Action<Closure> _default = (e) => e.Invoke<T0, T1>(); }

    internal class ActionClosureWrapper<T0, T1, T2>
    { internal static Action<Closure> _default = (e) => e.Invoke<T0, T1, T2>(); }

    internal class ActionClosureWrapper<T0, T1, T2, T3>
    { internal static Action<Closure> _default = (e) => e.Invoke<T0, T1, T2, T3>(); }

    /// <summary>
    /// The same caching for Func closures: the SValue returned by SRInvoke becomes the result of
    /// the wrapper call.
    /// </summary>
    internal class FuncClosureWrapper<TResult>
    { internal static Func<Closure, Common.SValue> _default = (e) => e.SRInvoke<TResult>(); }

    internal class FuncClosureWrapper<T, TResult>
    { internal static Func<Closure, Common.SValue> _default = (e) => e.SRInvoke<T, TResult>(); }

    internal class FuncClosureWrapper<T0, T1, TResult>
    { internal static Func<Closure, Common.SValue> _default = (e) => e.SRInvoke<T0, T1, TResult>(); }

    internal class FuncClosureWrapper<T0, T1, T2, TResult>
    { internal static Func<Closure, Common.SValue> _default = (e) => e.SRInvoke<T0, T1, T2, TResult>(); }

    internal class FuncClosureWrapper<T0, T1, T2, T3, TResult>
    { internal static Func<Closure, Common.SValue> _default = (e) => e.SRInvoke<T0, T1, T2, T3, TResult>(); }

    /// <summary>
    /// Adapters that let Action closures fit the Func&lt;Closure, SValue&gt; wrapper slot by
    /// returning SValue.nil after the call.
    /// </summary>
    internal class FuncClosureWrapper_VoidResult<T>
    { internal static Func<Closure, Common.SValue> _default = (e) => { e.Invoke<T>(); return Common.SValue.nil; }; }

    internal class FuncClosureWrapper_VoidResult<T0, T1>
    { internal static Func<Closure, Common.SValue> _default = (e) => { e.Invoke<T0, T1>(); return Common.SValue.nil; }; }

    internal class FuncClosureWrapper_VoidResult<T0, T1, T2>
    { internal static Func<Closure, Common.SValue> _default = (e) => { e.Invoke<T0, T1, T2>(); return Common.SValue.nil; }; }

    internal class FuncClosureWrapper_VoidResult<T0, T1, T2, T3>
    { internal static Func<Closure, Common.SValue> _default = (e) => { e.Invoke<T0, T1, T2, T3>(); return Common.SValue.nil; }; }
}
