/*
 * Bridges a native streaming JSON parser to managed IJsonHandler objects. A parse call wraps the
 * handler in a GCHandle and fills a _Handler struct with that handle as context, plus a function
 * pointer for each event the mask selects. It then passes the struct's address to the native entry
 * point. As the parser walks the input it calls the static callbacks, which turn the context back
 * into the handler, forward the event and report its bool result as 1 or 0. The delegates behind
 * those pointers are created once in the static constructor and held in static fields, and the
 * handle is freed when the native call returns.
 */
namespace IxriNix.NativeCore
{
    using System;
    using System.Runtime.InteropServices;
    using IxriNix.Base;


    /// <summary>
    /// Json解析辅助接口
    /// </summary>
    public class JSONHelper
    {
        /// <summary>
        /// Native-callable signatures, one per parser event; each takes the opaque context first
        /// and returns an int that the callbacks below set to 1 when the handler returned true and
        /// 0 when it returned false.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Winapi), MonoNativeFunctionWrapper]
        delegate int _Callback_Null(IntPtr ctx);
        [UnmanagedFunctionPointer(CallingConvention.Winapi), MonoNativeFunctionWrapper]
        delegate int _Callback_Boolean(IntPtr ctx, int b);
        [UnmanagedFunctionPointer(CallingConvention.Winapi), MonoNativeFunctionWrapper]
        delegate int _Callback_Int(IntPtr ctx, int v);
        [UnmanagedFunctionPointer(CallingConvention.Winapi), MonoNativeFunctionWrapper]
        delegate int _Callback_UInt(IntPtr ctx, uint v);
        [UnmanagedFunctionPointer(CallingConvention.Winapi), MonoNativeFunctionWrapper]
        delegate int _Callback_Int64(IntPtr ctx, Int64 v);
        [UnmanagedFunctionPointer(CallingConvention.Winapi), MonoNativeFunctionWrapper]
        delegate int _Callback_UInt64(IntPtr ctx, UInt64 v);
        [UnmanagedFunctionPointer(CallingConvention.Winapi), MonoNativeFunctionWrapper]
        delegate int _Callback_Double(IntPtr ctx, Double v);
        [UnmanagedFunctionPointer(CallingConvention.Winapi), MonoNativeFunctionWrapper]
        delegate int _Callback_RawNumber(IntPtr ctx, IntPtr str, uint length, uint copy);
        [UnmanagedFunctionPointer(CallingConvention.Winapi), MonoNativeFunctionWrapper]
        delegate int _Callback_String(IntPtr ctx, IntPtr str, uint length, uint copy);
        [UnmanagedFunctionPointer(CallingConvention.Winapi), MonoNativeFunctionWrapper]
        delegate int _Callback_StartObject(IntPtr ctx);
        [UnmanagedFunctionPointer(CallingConvention.Winapi), MonoNativeFunctionWrapper]
        delegate int _Callback_Key(IntPtr ctx, IntPtr str, uint length, uint copy);
        [UnmanagedFunctionPointer(CallingConvention.Winapi), MonoNativeFunctionWrapper]
        delegate int _Callback_EndObject(IntPtr ctx, uint memberCount);
        [UnmanagedFunctionPointer(CallingConvention.Winapi), MonoNativeFunctionWrapper]
        delegate int _Callback_StartArray(IntPtr ctx);
        [UnmanagedFunctionPointer(CallingConvention.Winapi), MonoNativeFunctionWrapper]
        delegate int _Callback_EndArray(IntPtr ctx, uint memberCount);

        /// <summary>
        /// Static references keep each delegate reachable for the life of the process; a pointer
        /// from GetFunctionPointerForDelegate is only valid while its delegate is alive, so these
        /// must not become locals.
        /// </summary>
        static _Callback_Null __Callback_Null;
        static _Callback_Boolean __Callback_Boolean;
        static _Callback_Int __Callback_Int;
        static _Callback_UInt __Callback_UInt;
        static _Callback_Int64 __Callback_Int64;
        static _Callback_UInt64 __Callback_UInt64;
        static _Callback_Double __Callback_Double;
        static _Callback_RawNumber __Callback_RawNumber;
        static _Callback_String __Callback_String;
        static _Callback_StartObject __Callback_StartObject;
        static _Callback_Key __Callback_Key;
        static _Callback_EndObject __Callback_EndObject;
        static _Callback_StartArray __Callback_StartArray;
        static _Callback_EndArray __Callback_EndArray;

        /// <summary>
        /// Marked for AOT so this static method can be entered from native code. ctx must be a
        /// GCHandle made by one of the parse methods below whose target implements IJsonHandler;
        /// any other target makes the as-cast yield null and the call throw.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(_Callback_Null))]
        static int _Null(IntPtr ctx)
        {
            if(!((System.Runtime.InteropServices.GCHandle.FromIntPtr(ctx).Target as IJsonHandler)
                .OnNull())
            )
            {
                return 0;
            }
            return 1;
        }

        [AOT.MonoPInvokeCallback(typeof(_Callback_Boolean))]
        static int _Boolean(IntPtr ctx,int b)
        {
            // Native booleans arrive as int; any nonzero value, not only 1, becomes true.
            if(!((System.Runtime.InteropServices.GCHandle.FromIntPtr(ctx).Target as IJsonHandler)
                .OnBoolean(b != 0)))
            {
                return 0;
            }
            return 1;
        }

        [AOT.MonoPInvokeCallback(typeof(_Callback_Int))]
        static int _Int(IntPtr ctx, int v)
        {
            if(!((System.Runtime.InteropServices.GCHandle.FromIntPtr(ctx).Target as IJsonHandler)
                .OnInt(v)))
            {
                return 0;
            }
            return 1;
        }

        [AOT.MonoPInvokeCallback(typeof(_Callback_UInt))]
        static int _UInt(IntPtr ctx, uint v)
        {
            if(!((System.Runtime.InteropServices.GCHandle.FromIntPtr(ctx).Target as IJsonHandler)
                    .OnUInt(v)))
            {
                return 0;
            }
            return 1;
        }

        [AOT.MonoPInvokeCallback(typeof(_Callback_Int64))]
        static int _Int64(IntPtr ctx, Int64 v)
        {
            if(!((System.Runtime.InteropServices.GCHandle.FromIntPtr(ctx).Target as IJsonHandler)
                    .OnInt64(v)))
            {
                return 0;
            }
            return 1;
        }

        [AOT.MonoPInvokeCallback(typeof(_Callback_UInt64))]
        static int _UInt64(IntPtr ctx, UInt64 v)
        {
            if(!((System.Runtime.InteropServices.GCHandle.FromIntPtr(ctx).Target as IJsonHandler)
                .OnUInt64(v)))
            {
                return 0;
            }
            return 1;
        }

        [AOT.MonoPInvokeCallback(typeof(_Callback_Double))]
        static int _Double(IntPtr ctx, Double v)
        {
            if(!((System.Runtime.InteropServices.GCHandle.FromIntPtr(ctx).Target as IJsonHandler)
                    .OnDouble(v)))
            {
                return 0;
            }
            return 1;
        }

        [AOT.MonoPInvokeCallback(typeof(_Callback_RawNumber))]
        static int _RawNumber(IntPtr ctx, IntPtr str, uint length, uint copy)
        {
            return 1;
        }

        [AOT.MonoPInvokeCallback(typeof(_Callback_String))]
        static int _String(IntPtr ctx, IntPtr str, uint length, uint copy)
        {
            // PtrToStringAnsi reads exactly length bytes, so the native text need not be
            // zero-terminated; the copy flag is not consulted.
            if(!((System.Runtime.InteropServices.GCHandle.FromIntPtr(ctx).Target as IJsonHandler)
                .OnString(Marshal.PtrToStringAnsi(str,(int)length)))
            )
            {
                return 0;
            }
            return 1;
        }

        [AOT.MonoPInvokeCallback(typeof(_Callback_StartObject))]
        static int _StartObject(IntPtr ctx)
        {
            if (!((System.Runtime.InteropServices.GCHandle.FromIntPtr(ctx).Target as IJsonHandler)
                .OnStartObject()))
            {
                return 0;
            }
            return 1;
        }

        [AOT.MonoPInvokeCallback(typeof(_Callback_Key))]
        static int _Key(IntPtr ctx, IntPtr str, uint length, uint copy)
        {
            // Keys are converted the same way as string values: exactly length bytes, copy
            // ignored.
            if(!((System.Runtime.InteropServices.GCHandle.FromIntPtr(ctx).Target as IJsonHandler)
                .OnKey(Marshal.PtrToStringAnsi(str, (int)length)))
            )
            {
                return 0;
            }
            return 1;
        }

        [AOT.MonoPInvokeCallback(typeof(_Callback_EndObject))]
        static int _EndObject(IntPtr ctx, uint memberCount)
        {
            // memberCount is cast from uint to int, so a count above int.MaxValue would reach the
            // handler as a negative number.
            if(!((System.Runtime.InteropServices.GCHandle.FromIntPtr(ctx).Target as IJsonHandler)
                    .OnEndObject((int)memberCount)))
            {
                return 0;
            }
            return 1;
        }

        [AOT.MonoPInvokeCallback(typeof(_Callback_StartArray))]
        static int _StartArray(IntPtr ctx)
        {
            if (!((System.Runtime.InteropServices.GCHandle.FromIntPtr(ctx).Target as IJsonHandler)
                    .OnStartArray()))
            {
                return 0;
            }
            return 1;
        }

        [AOT.MonoPInvokeCallback(typeof(_Callback_EndArray))]
        static int _EndArray(IntPtr ctx, uint memberCount)
        {
            if(!((System.Runtime.InteropServices.GCHandle.FromIntPtr(ctx).Target as IJsonHandler)
                .OnEndArray((int)memberCount)))
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Creates each delegate once, before any parse method can run, so every pointer handed to
        /// native code refers to the same live instance.
        /// </summary>
        static JSONHelper()
        {
            __Callback_Null = _Null;
            __Callback_Boolean = _Boolean;
            __Callback_Int = _Int;
            __Callback_UInt = _UInt;
            __Callback_Int64 = _Int64;
            __Callback_UInt64 = _UInt64;
            __Callback_Double = _Double;
            __Callback_RawNumber = _RawNumber;
            __Callback_String = _String;
            __Callback_StartObject = _StartObject;
            __Callback_Key = _Key;
            __Callback_EndObject = _EndObject;
            __Callback_StartArray = _StartArray;
            __Callback_EndArray = _EndArray;
        }

        static object[] _API = null;
        /// <summary>
        /// Built once and cached. The delegate types carry no default for the mask, so callers
        /// going through these entries must pass a mask explicitly.
        /// </summary>
        public static object[] GetInterfaces()
        {
            if (_API == null)
            {
                _API = new object[]
                {
                    new System.Func<string, IJsonHandler, JsonHandlerCallbackMask, bool>(JSONHelper.IxriNix_JSONParseFromFile),
                    new System.Func<string, IJsonHandler, JsonHandlerCallbackMask, bool>(JSONHelper.IxriNix_JSONParseFromString),
                };
            }
            return _API;
        }


        /// <summary>
        /// Passed to native code by address, so field declaration order is the binary layout: the
        /// context first, then fourteen function pointers in this order, with RawNumber between
        /// Double and String. Reordering fields changes what the native side reads even if the
        /// initializer below is left as is.
        /// </summary>
        struct _Handler
        {
            public IntPtr _ctx;

            public IntPtr _on_Null;
            public IntPtr _on_Boolean;
            public IntPtr _on_Int;
            public IntPtr _on_UInt;
            public IntPtr _on_Int64;
            public IntPtr _on_UInt64;
            public IntPtr _on_Double;
            public IntPtr _on_RawNumber;
            public IntPtr _on_String;
            public IntPtr _on_StartObject;
            public IntPtr _on_Key;
            public IntPtr _on_EndObject;
            public IntPtr _on_StartArray;
            public IntPtr _on_EndArray;
        }

        /// <summary>
        /// Each pointer is set only when its flag is in the mask and left zero otherwise; for
        /// example, mask OnStartObject | OnKey yields non-zero _on_StartObject and _on_Key and zero
        /// in every other slot. The raw-number slot is zero whatever the mask holds.
        /// </summary>
        static _Handler _HandlerCtr(IntPtr ctx, IJsonHandler handler,JsonHandlerCallbackMask mask = JsonHandlerCallbackMask.All)
        {
            _Handler hander = new _Handler()
            {
                _ctx = ctx,
                _on_Null = (mask & JsonHandlerCallbackMask.OnNull) != 0 ? Marshal.GetFunctionPointerForDelegate<_Callback_Null>(__Callback_Null) : IntPtr.Zero,
                _on_Boolean = (mask & JsonHandlerCallbackMask.OnBoolean) != 0 ? Marshal.GetFunctionPointerForDelegate<_Callback_Boolean>(__Callback_Boolean) : IntPtr.Zero,
                _on_Int = (mask & JsonHandlerCallbackMask.OnInt) != 0 ? Marshal.GetFunctionPointerForDelegate<_Callback_Int>(__Callback_Int) : IntPtr.Zero,
                _on_UInt = (mask & JsonHandlerCallbackMask.OnUInt) != 0 ? Marshal.GetFunctionPointerForDelegate<_Callback_UInt>(__Callback_UInt) : IntPtr.Zero,
                _on_Int64 = (mask & JsonHandlerCallbackMask.OnInt64) != 0 ? Marshal.GetFunctionPointerForDelegate<_Callback_Int64>(__Callback_Int64) : IntPtr.Zero,
                _on_UInt64 = (mask & JsonHandlerCallbackMask.OnUInt64) != 0 ? Marshal.GetFunctionPointerForDelegate<_Callback_UInt64>(__Callback_UInt64) : IntPtr.Zero,
                _on_Double = (mask & JsonHandlerCallbackMask.OnDouble) != 0 ? Marshal.GetFunctionPointerForDelegate<_Callback_Double>(__Callback_Double) : IntPtr.Zero,
                _on_String = (mask & JsonHandlerCallbackMask.OnString) != 0 ? Marshal.GetFunctionPointerForDelegate<_Callback_String>(__Callback_String) : IntPtr.Zero,
                _on_StartObject = (mask & JsonHandlerCallbackMask.OnStartObject) != 0 ? Marshal.GetFunctionPointerForDelegate<_Callback_StartObject>(__Callback_StartObject) : IntPtr.Zero,
                _on_Key = (mask & JsonHandlerCallbackMask.OnKey) != 0 ? Marshal.GetFunctionPointerForDelegate<_Callback_Key>(__Callback_Key) : IntPtr.Zero,
                _on_EndObject = (mask & JsonHandlerCallbackMask.OnEndObject) != 0 ? Marshal.GetFunctionPointerForDelegate<_Callback_EndObject>(__Callback_EndObject) : IntPtr.Zero,
                _on_StartArray = (mask & JsonHandlerCallbackMask.OnStartArray) != 0 ? Marshal.GetFunctionPointerForDelegate<_Callback_StartArray>(__Callback_StartArray) : IntPtr.Zero,
                _on_EndArray = (mask & JsonHandlerCallbackMask.OnEndArray) != 0 ? Marshal.GetFunctionPointerForDelegate<_Callback_EndArray>(__Callback_EndArray) : IntPtr.Zero,
                _on_RawNumber = IntPtr.Zero
            };
            return hander;
        }

        /// <summary>
        /// 通过Handler解析Json文件
        /// </summary>
        /// <param name="path">相对路径</param>
        /// <param name="handler">Handler</param>
        public static unsafe bool IxriNix_JSONParseFromFile(string path, IJsonHandler handler, JsonHandlerCallbackMask mask = JsonHandlerCallbackMask.All)
        {
            // A normal, unpinned GCHandle gives the handler a stable IntPtr to travel through
            // native code as ctx and keeps it alive for the duration of the call.
            System.Runtime.InteropServices.GCHandle handle1 = System.Runtime.InteropServices.GCHandle.Alloc(handler);
            try
            {
                _Handler _handler = _HandlerCtr(System.Runtime.InteropServices.GCHandle.ToIntPtr(handle1), handler, mask);
                // _handler lives on this stack frame, so its address is valid only until this
                // method returns; every callback must happen inside this native call. Any nonzero
                // native result maps to true.
                return DLLAPI.IxriNix_JSONParseFromFile(path, new IntPtr(&_handler)) != 0;
            }
            finally
            {
                // Freed even when the native call throws; after this the ctx value no longer
                // resolves to the handler.
                handle1.Free();
            }
        }

        /// <summary>
        /// 通过Hanlder解析Json字符串
        /// </summary>
        public static unsafe bool IxriNix_JSONParseFromString(string source, IJsonHandler handler,JsonHandlerCallbackMask mask = JsonHandlerCallbackMask.All)
        {
            System.Runtime.InteropServices.GCHandle handle1 = System.Runtime.InteropServices.GCHandle.Alloc(handler);
            try
            {
                _Handler _handler = _HandlerCtr(System.Runtime.InteropServices.GCHandle.ToIntPtr(handle1), handler, mask);
                // Same sequence as the file variant, with the JSON text handed to native code
                // directly instead of a path.
                return DLLAPI.IxriNix_JSONParseFromString(source, new IntPtr(&_handler)) != 0;
            }
            finally
            {
                handle1.Free();
            }
        }
    }
}
