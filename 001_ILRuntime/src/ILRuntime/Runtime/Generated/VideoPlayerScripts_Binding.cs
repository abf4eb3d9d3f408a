/*
 * Lets interpreted code call the static VideoPlayerScripts.PlayVideo natively. Register binds the
 * four-parameter overload to a handler that reads the arguments from the interpreter stack, last
 * first, converts each to its CLR type and forwards the call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Generated
{
    internal class VideoPlayerScripts_Binding
    {
        public static unsafe void Register(AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(VideoPlayerScripts);

            args = new Type[] { typeof(string), typeof(Action), typeof(bool), typeof(bool) };
            method = type.GetMethod("PlayVideo", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, PlayVideo_0);
        }

        private static unsafe StackObject* PlayVideo_0(ILIntepreter intp, StackObject* esp, IList<object> mStack, CLRMethod method, bool isNewObj)
        {
            AppDomain appdomain = intp.AppDomain;
            // A static call with four arguments puts videoName at esp-4 and the second bool at
            // esp-1. With a void result the new stack top is esp-4 itself, so ret is returned
            // without pushing anything.
            StackObject* ret = ILIntepreter.Minus(esp, 4);

            StackObject* ptr = ILIntepreter.Minus(esp, 1);
            // A bool arrives as an int slot, and only exactly 1 counts as true.
            bool secondFlag = ptr->Value == 1;

            ptr = ILIntepreter.Minus(esp, 2);
            bool firstFlag = ptr->Value == 1;

            ptr = ILIntepreter.Minus(esp, 3);
            // The IsDelegate flag tells CheckCLRTypes to treat the value as a delegate when
            // converting it to Action.
            Action callback = (Action)typeof(Action).CheckCLRTypes(StackObject.ToObject(ptr, appdomain, mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            intp.Free(ptr);

            ptr = ILIntepreter.Minus(esp, 4);
            string videoName = (string)typeof(string).CheckCLRTypes(StackObject.ToObject(ptr, appdomain, mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            intp.Free(ptr);

            VideoPlayerScripts.PlayVideo(videoName, callback, firstFlag, secondFlag);

            return ret;
        }
    }
}
