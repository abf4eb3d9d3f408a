using System;

namespace CalraBex
{
    /// <summary>
    /// An event field that can be tested for having handlers (it converts to true when it has
    /// any), invoked, and emptied with Reset. Handlers are added and removed with += and -=.
    /// </summary>
    public class BetterEvent<T>
    {
        Action<T> m_handlers;

        public static BetterEvent<T> operator +(BetterEvent<T> e, Action<T> handler)
        {
            e.m_handlers += handler;
            return e;
        }

        public static BetterEvent<T> operator -(BetterEvent<T> e, Action<T> handler)
        {
            e.m_handlers -= handler;
            return e;
        }

        public static implicit operator bool(BetterEvent<T> e)
        {
            return e != null && e.m_handlers != null;
        }

        public void Invoke(T arg)
        {
            if (m_handlers != null)
            {
                m_handlers(arg);
            }
        }

        public void Reset()
        {
            m_handlers = null;
        }
    }
}
