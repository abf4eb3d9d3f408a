/*
 * Packs a delegate together with up to four arguments so it can be stored as a value and called
 * later. Closure keeps the arguments in SValue slots. Its Invoke and SRInvoke overloads cast the
 * delegate to the Action or Func shape given by the type arguments and read slot _i back as the
 * i-th type with SValue.Reader. The types given at the call must therefore match the ones the
 * slots were written with. The ActionClosure.Create overloads write the slots with SValue.Writer
 * and pair them with a wrapper that already knows the types, so a caller can later invoke the
 * closure without naming any types.
 */
using System;
using Common;

namespace CalraBex
{
    /// <summary>
    /// A delegate and up to four arguments packed as SValue; the generic Invoke/SRInvoke calls
    /// unpack the arguments as the given types and call the delegate.
    /// </summary>
    public struct Closure
    {
        public SValue _0;
        public SValue _1;
        public SValue _2;
        public SValue _3;
        public Delegate _delegate;

        /// <summary>
        /// Sets every slot to SValue.nil and drops the delegate, so a reused closure keeps no
        /// references to earlier arguments.
        /// </summary>
        public void Reset()
        {
            _0 = SValue.nil;
            _1 = SValue.nil;
            _2 = SValue.nil;
            _3 = SValue.nil;
            _delegate = null;
        }

        /// <summary>
        /// The cast throws InvalidCastException when _delegate has another shape. A null delegate
        /// fails with NullReferenceException when it is called.
        /// </summary>
        public void Invoke()
        {
            ((Action)_delegate)();
        }

        /// <summary>
        /// Invoke&lt;int&gt; on a closure whose _0 was written as an int calls the
        /// Action&lt;int&gt; with that int.
        /// </summary>
        public void Invoke<T>()
        {
            ((Action<T>)_delegate)(SValue.Reader<T>.invoke(ref _0));
        }

        public void Invoke<T0, T1>()
        {
            ((Action<T0, T1>)_delegate)(SValue.Reader<T0>.invoke(ref _0), SValue.Reader<T1>.invoke(ref _1));
        }

        public void Invoke<T0, T1, T2>()
        {
            ((Action<T0, T1, T2>)_delegate)(SValue.Reader<T0>.invoke(ref _0), SValue.Reader<T1>.invoke(ref _1), SValue.Reader<T2>.invoke(ref _2));
        }

        public void Invoke<T0, T1, T2, T3>()
        {
            ((Action<T0, T1, T2, T3>)_delegate)(SValue.Reader<T0>.invoke(ref _0), SValue.Reader<T1>.invoke(ref _1), SValue.Reader<T2>.invoke(ref _2), SValue.Reader<T3>.invoke(ref _3));
        }

        /// <summary>
        /// Calls a Func and returns its result packed as SValue.
        /// </summary>
        public SValue SRInvoke<TResult>()
        {
            // The result is packed into an SValue, so callers expecting different result types all
            // get one return type.
            return SValue.Writer<TResult>.invoke(((Func<TResult>)_delegate)());
        }

        public SValue SRInvoke<T, TResult>()
        {
            return SValue.Writer<TResult>.invoke(((Func<T, TResult>)_delegate)(SValue.Reader<T>.invoke(ref _0)));
        }

        public SValue SRInvoke<T0, T1, TResult>()
        {
            return SValue.Writer<TResult>.invoke(((Func<T0, T1, TResult>)_delegate)(SValue.Reader<T0>.invoke(ref _0), SValue.Reader<T1>.invoke(ref _1)));
        }

        public SValue SRInvoke<T0, T1, T2, TResult>()
        {
            return SValue.Writer<TResult>.invoke(((Func<T0, T1, T2, TResult>)_delegate)(SValue.Reader<T0>.invoke(ref _0), SValue.Reader<T1>.invoke(ref _1), SValue.Reader<T2>.invoke(ref _2)));
        }

        public SValue SRInvoke<T0, T1, T2, T3, TResult>()
        {
            return SValue.Writer<TResult>.invoke(((Func<T0, T1, T2, T3, TResult>)_delegate)(SValue.Reader<T0>.invoke(ref _0), SValue.Reader<T1>.invoke(ref _1), SValue.Reader<T2>.invoke(ref _2), SValue.Reader<T3>.invoke(ref _3)));
        }
    }

    /// <summary>
    /// The Action-only sibling of FuncClosure: an action and its packed arguments.
    /// </summary>
    public struct ActionClosure
    {
        /// <summary>
        /// Held by value inside a struct, so copying an ActionClosure also copies the packed
        /// arguments and the delegate reference.
        /// </summary>
        Closure _context;

        /// <summary>
        /// Calls the Closure.Invoke overload that matches the types used at creation. It is null in
        /// default(ActionClosure).
        /// </summary>
        Action<Closure> _wrapper;

        public void Invoke()
        {
            // A default ActionClosure has no wrapper, and invoking it does nothing.
            if (_wrapper != null)
                _wrapper(_context);
        }

        public static ActionClosure Create(Action func)
        {
            return new ActionClosure() { _context = new Closure() { _delegate = func }, _wrapper = (e) => e.Invoke() };
        }

        public static ActionClosure Create<T>(Action<T> func, T ctx)
        {
            // ctx is packed into _0 at creation. The wrapper taken from ActionClosureWrapper<T>
            // has to read that slot back as the same T.
            return new ActionClosure()
            {
                _context = new Closure() { _0 = SValue.Writer<T>.invoke(ctx), _delegate = func },
                _wrapper = ActionClosureWrapper<T>._default,
            };
        }

        public static ActionClosure Create<T0, T1>(Action<T0, T1> func, T0 ctx0, T1 ctx1)
        {
            return new ActionClosure()
            {
                _context = new Closure() { _0 = SValue.Writer<T0>.invoke(ctx0), _1 = SValue.Writer<T1>.invoke(ctx1), _delegate = func },
                _wrapper = ActionClosureWrapper<T0, T1>._default,
            };
        }

        public static ActionClosure Create<T0, T1, T2>(Action<T0, T1, T2> func, T0 ctx0, T1 ctx1, T2 ctx2)
        {
            return new ActionClosure()
            {
                _context = new Closure() { _0 = SValue.Writer<T0>.invoke(ctx0), _1 = SValue.Writer<T1>.invoke(ctx1), _2 = SValue.Writer<T2>.invoke(ctx2), _delegate = func },
                _wrapper = ActionClosureWrapper<T0, T1, T2>._default,
            };
        }

        public static ActionClosure Create<T0, T1, T2, T3>(Action<T0, T1, T2, T3> func, T0 ctx0, T1 ctx1, T2 ctx2, T3 ctx3)
        {
            return new ActionClosure()
            {
                _context = new Closure() { _0 = SValue.Writer<T0>.invoke(ctx0), _1 = SValue.Writer<T1>.invoke(ctx1), _2 = SValue.Writer<T2>.invoke(ctx2), _3 = SValue.Writer<T3>.invoke(ctx3), _delegate = func },
                _wrapper = ActionClosureWrapper<T0, T1, T2, T3>._default,
            };
        }
    }
}
