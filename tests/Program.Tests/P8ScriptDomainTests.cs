/*
 * Checks how the scripting domain is built and how script objects plug into host code. The plain
 * classes at the top play the part of script types: each test wraps one in an ILType and an
 * ILTypeInstance, and the adapters then call its methods by name. Domain() clears the engine loop
 * and the hotfix domain, loads a freshly built assembly through ILRunTimeAgent, and returns the
 * agent's domain. Redirected and generated handlers are called directly on an ILIntepreter stack
 * through StackObject pointers, which is why the test class is unsafe.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntimeCrossScript;
using UnityEngine;
using Xunit;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace Program.Tests
{
    // "Script" classes: the stand-in's script domain runs script types as CLR types.
    public class P8Mod10
    {
        /// <summary>
        /// Equality modulo 10: 3 and 13 count as equal, so {3, 13, 4} holds two items.
        /// </summary>
        public bool Equals(int a, int b) { return a % 10 == b % 10; }
        public int GetHashCode(int x) { return x % 10; }
    }

    public class P8Countdown
    {
        int m_left = 3;
        public bool disposed;
        /// <summary>
        /// MoveNext decrements first. m_left goes 2, 1, 0 with Current 1, 0.5, 0, and the next call
        /// reaches -1 and returns false.
        /// </summary>
        public bool MoveNext() { return --m_left >= 0; }
        public float Current { get { return m_left * 0.5f; } }
        public void Reset() { m_left = 3; }
        /// <summary>
        /// Lets the test confirm that the adapter forwarded Dispose.
        /// </summary>
        public void Dispose() { disposed = true; }
    }

    public class P8ScriptBehaviourBase
    {
        /// <summary>
        /// Counters read after driving the adapter through Awake and engine frames.
        /// </summary>
        public int awakes, updates;
        public void Awake() { awakes++; }
        public void Update() { updates++; }
    }

    public class P8ScriptBehaviour : P8ScriptBehaviourBase
    {
        public static UnityEngine.Object printed;
        /// <summary>
        /// The adapter's static print is expected to forward here, so printed shows which object
        /// arrived.
        /// </summary>
        public static void print(UnityEngine.Object o) { printed = o; }
    }

    public class P8ScriptTimer
    {
        public string invoked;
        /// <summary>
        /// Records only the name; the delay is ignored.
        /// </summary>
        public void Invoke(string name, float delay) { invoked = name; }
    }

    public static class P8ScriptCoroutine
    {
        public static int steps;

        /// <summary>
        /// Two steps split by one yield: the first runs when the coroutine starts and the second on
        /// the next engine frame.
        /// </summary>
        public static IEnumerator Steps()
        {
            steps++;
            yield return null;
            steps++;
        }
    }

    public static class P8ScriptExtensions
    {
        public static int Twice(this int x) { return x * 2; }
        /// <summary>
        /// Same shape as Twice but without this, so it must not count as an extension method.
        /// </summary>
        public static int Half(int x) { return x / 2; }
    }

    /// <summary>
    /// The script domain the agent builds (001): its registrations, the adaptors that let script
    /// classes subclass host types, the GameObject/Transform redirections, generated binding
    /// handlers on the stand-in's value stack, and the delegate convertors.
    /// </summary>
    public unsafe class P8ScriptDomainTests
    {
        static AppDomain Domain()
        {
            // Resetting the loop and the domain first gives every caller a freshly registered
            // domain.
            EngineLoop.Reset();
            P8HotFix.ResetDomain();
            ILRunTimeAgent.LoadAssembly(P8HotFix.Build(), null);
            return ILRunTimeAgent.AppDomain;
        }

        [Fact]
        public void SetupRegistersEverythingOnceAndASecondLoadKeepsTheDomain()
        {
            EngineLoop.Reset();
            P8HotFix.ResetDomain();
            int completed = 0;
            // The completion callback runs once for each LoadAssembly call.
            ILRunTimeAgent.LoadAssembly(P8HotFix.Build(), null, () => completed++);
            AppDomain d = ILRunTimeAgent.AppDomain;

            Assert.Equal(1, completed);
            Assert.NotNull(d.GetType("Game.Main"));
            Assert.Equal(23, d.CrossBindingAdaptors.Count);
            Assert.Contains(d.CrossBindingAdaptors, a => a is CoroutineAdapter);
            Assert.IsType<Vector3Binder>(d.ValueTypeBinders[typeof(Vector3)]);
            Assert.IsType<Vector2Binder>(d.ValueTypeBinders[typeof(Vector2)]);
            Assert.IsType<QuaternionBinder>(d.ValueTypeBinders[typeof(Quaternion)]);
            Assert.Contains(typeof(Comparison<int>), d.DelegateManager.Convertors.Keys);
            Assert.Contains(typeof(Func<int, int, int>), d.DelegateManager.FunctionDelegates);
            // the redirections: GameObject.AddComponent<T>, Transform.GetComponentInParent<T>
            Assert.Contains(d.RedirectMap.Keys, m => m.ReflectedType == typeof(GameObject) && m.Name == "AddComponent" && m.IsGenericMethodDefinition);
            Assert.Contains(d.RedirectMap.Keys, m => m.ReflectedType == typeof(Transform) && m.Name == "GetComponentInParent" && m.IsGenericMethodDefinition);
            // the generated bindings: a constructor, a method, a float field
            Assert.Contains(typeof(PelroTo.CameraConfig).GetConstructor(Type.EmptyTypes), d.RedirectMap.Keys);
            Assert.Contains(typeof(MathLib).GetMethod("ClampAB"), d.RedirectMap.Keys);
            Assert.Contains(typeof(PelroTo.CameraConfig).GetField("distance"), d.FieldAssignFromStackMap.Keys);
            // every member the present bindings name exists
            Assert.True(d.NullMemberRegistrations.Count == 0, string.Join(", ", d.NullMemberRegistrations.Select(h => h.Method.DeclaringType.Name + "." + h.Method.Name)));
            Assert.Equal(new[] { "StartupState" }, d.PrewarmedTypes);

            // A second load keeps the same domain, still calls completion, and adds no assembly.
            ILRunTimeAgent.LoadAssembly(P8HotFix.Build(), null, () => completed++);
            Assert.Same(d, ILRunTimeAgent.AppDomain);
            Assert.Equal(2, completed);
            Assert.Single(d.LoadedAssemblies);
        }

        /// <summary>
        /// The using block disposes the enumerator after it runs out, so Dispose reaches the script
        /// object.
        /// </summary>
        static IEnumerable<float> Each(IEnumerator<float> e)
        {
            using (e)
            {
                while (e.MoveNext())
                    yield return e.Current;
            }
        }

        [Fact]
        public void ScriptClassesServeAsHostComparersEnumeratorsBehavioursAndCoroutines()
        {
            var d = new AppDomain();

            var mod10 = new ILTypeInstance(new ILType(typeof(P8Mod10), d), new P8Mod10());
            // The adapter sends the set's Equals and GetHashCode calls to the script comparer.
            var set = new HashSet<int>(new IEqualityComparer_1_Int32Adapter.Adapter(d, mod10)) { 3, 13, 4 };
            Assert.Equal(2, set.Count);

            var countdown = new P8Countdown();
            var e = new IEnumerator_1_SingleAdapter.Adapter(d, new ILTypeInstance(new ILType(typeof(P8Countdown), d), countdown));
            Assert.Equal(new[] { 1f, 0.5f, 0f }, Each(e).ToArray());
            Assert.True(countdown.disposed);

            EngineLoop.Reset();
            new ILType(typeof(P8ScriptBehaviourBase), d);
            var script = new ILTypeInstance(new ILType(typeof(P8ScriptBehaviour), d), new P8ScriptBehaviour());
            var adapter = new GameObject("script").AddComponent<MonoBehaviourAdapter.Adapter>();
            adapter.ILInstance = script;
            adapter.AppDomain = d;
            // Awake is called by hand once; each of the two frames then adds one Update.
            adapter.Awake();
            EngineLoop.Frame();
            EngineLoop.Frame();
            var behaviour = (P8ScriptBehaviour)script.ScriptObject;
            Assert.Equal(1, behaviour.awakes);
            Assert.Equal(2, behaviour.updates);
            // the hidden static print reaches the script type the assigned instance has
            MonoBehaviourAdapter.Adapter.print(adapter);
            Assert.Same(adapter, P8ScriptBehaviour.printed);

            // a script iterator run as an engine coroutine
            P8ScriptCoroutine.steps = 0;
            IEnumerator routine = P8ScriptCoroutine.Steps();
            // The routine's compiler-made iterator type is wrapped so the adapter can step it as a
            // script object.
            adapter.StartCoroutine(new CoroutineAdapter.Adapter(d, new ILTypeInstance(new ILType(routine.GetType(), d), routine)));
            EngineLoop.Frame();
            Assert.Equal(2, P8ScriptCoroutine.steps);
        }

        [Fact]
        public void EachScriptAdapterForwardsToItsOwnScriptAndSkipsWhatItLacks()
        {
            var d = new AppDomain();
            var timer = new ILTypeInstance(new ILType(typeof(P8ScriptTimer), d), new P8ScriptTimer());
            // CreateCLRInstance makes adapters that are not on any GameObject.
            var a = (MonoBehaviourAdapter.Adapter)new MonoBehaviourAdapter().CreateCLRInstance(d, timer);
            var b = (MonoBehaviourAdapter.Adapter)new MonoBehaviourAdapter().CreateCLRInstance(d, new ILTypeInstance(new ILType(typeof(P8ScriptBehaviour), d), new P8ScriptBehaviour()));

            // b's script has no Invoke, so the call is skipped instead of failing, while a
            // forwards it.
            a.Invoke("Fire", 1f);
            b.Invoke("Fire", 1f);
            Assert.Equal("Fire", ((P8ScriptTimer)timer.ScriptObject).invoked);
            // The two adapters stay distinct objects in a hash set.
            Assert.Equal(2, new HashSet<object> { a, b }.Count);
        }

        /// <summary>
        /// Pushes the arguments and calls the registered handler with a CLRMethod that carries the
        /// generic argument. It then reads the result just below the returned stack pointer and
        /// disposes the interpreter.
        /// </summary>
        static object Call(AppDomain d, MethodInfo m, IType genericArgument, params object[] args)
        {
            using (var intp = new ILIntepreter(d))
            {
                List<object> mStack = intp.Stack.ManagedStack;
                StackObject* esp = intp.Stack.StackBase;
                foreach (object a in args)
                    esp = ILIntepreter.PushObject(esp, mStack, a);
                StackObject* ret = d.RedirectMap[m](intp, esp, mStack, new CLRMethod(m, d, genericArgument), false);
                return StackObject.ToObject(ret - 1, d, mStack);
            }
        }

        [Fact]
        public void ScriptComponentsAreAddedAndFoundThroughTheRedirections()
        {
            EngineLoop.Reset();
            var d = new AppDomain();
            // Only the two redirections are registered on a bare domain, with no assembly loaded.
            GameObjectRedirection.Init(d);
            TransformRedirection.Init(d);
            var scriptType = new ILType(typeof(P8ScriptBehaviour), d);
            var baseType = new ILType(typeof(P8ScriptBehaviourBase), d);
            var parent = new GameObject("parent");
            var child = new GameObject("child");
            child.transform.parent = parent.transform;

            MethodInfo add = typeof(GameObject).GetMethods().First(m => m.Name == "AddComponent" && m.IsGenericMethodDefinition);
            // AddComponent with a script type adds an Adapter to parent and returns the script
            // instance linked both ways, with Awake already run.
            var added = (ILTypeInstance)Call(d, add, scriptType, parent);

            var adapter = parent.GetComponent<MonoBehaviourAdapter.Adapter>();
            Assert.Same(added, adapter.ILInstance);
            Assert.Same(adapter, added.CLRInstance);
            Assert.Equal(1, ((P8ScriptBehaviour)added.ScriptObject).awakes);

            MethodInfo get = typeof(Transform).GetMethods().First(m => m.Name == "GetComponent" && m.IsGenericMethodDefinition);
            MethodInfo inParent = typeof(Transform).GetMethods().First(m => m.Name == "GetComponentInParent" && m.IsGenericMethodDefinition && m.GetParameters().Length == 0);
            Assert.Same(added, Call(d, get, scriptType, parent.transform));
            // GetComponent takes the exact type; the lookups up and down the hierarchy take a base type too
            Assert.Null(Call(d, get, baseType, parent.transform));
            Assert.Same(added, Call(d, inParent, baseType, child.transform));

            // a bare Adapter on a child is skipped by GetComponentsInChildren
            child.AddComponent<MonoBehaviourAdapter.Adapter>();
            MethodInfo inChildren = typeof(GameObject).GetMethods().First(m => m.Name == "GetComponentsInChildren" && m.IsGenericMethodDefinition && m.GetParameters().Length == 0);
            // The bare child Adapter has no script instance, so only the parent's instance is
            // returned.
            Assert.Equal(new object[] { added }, (object[])Call(d, inChildren, baseType, parent));
        }

        [Fact]
        public void GeneratedHandlersComputeOnTheValueStack()
        {
            AppDomain d = Domain();
            using (var intp = new ILIntepreter(d))
            {
                List<object> mStack = intp.Stack.ManagedStack;
                StackObject* esp = intp.Stack.StackBase;

                // a constructor
                StackObject* top = d.RedirectMap[typeof(PelroTo.CameraConfig).GetConstructor(Type.EmptyTypes)](intp, esp, mStack, null, true);
                object config = StackObject.ToObject(top - 1, d, mStack);
                Assert.IsType<PelroTo.CameraConfig>(config);

                // a float field written from the stack and read back onto it
                var distance = typeof(PelroTo.CameraConfig).GetField("distance");
                // The slot is tagged Float and the raw float is written into its Value field,
                // which is where the field setter reads it.
                esp->ObjectType = ObjectTypes.Float;
                *(float*)&esp->Value = 7.5f;
                d.FieldAssignFromStackMap[distance](ref config, intp, esp, mStack);
                Assert.Equal(7.5f, ((PelroTo.CameraConfig)config).distance);
                ((PelroTo.CameraConfig)config).distance = 2.25f;
                // Copying to the stack fills the slot at esp and returns esp + 1.
                top = d.FieldCopyToStackMap[distance](ref config, intp, esp, mStack);
                Assert.True(top == esp + 1);
                Assert.Equal(ObjectTypes.Float, esp->ObjectType);
                Assert.Equal(2.25f, *(float*)&esp->Value);

                // a method: ClampAB(25, 10, 20) clamps to 20
                StackObject* p = esp;
                // Three pushes leave p three slots above esp. The handler pops them and writes
                // ClampAB(25, 10, 20) = 20 at esp, returning esp + 1.
                foreach (float v in new[] { 25f, 10f, 20f })
                    p = ILIntepreter.PushObject(p, mStack, v);
                top = d.RedirectMap[typeof(MathLib).GetMethod("ClampAB")](intp, p, mStack, null, false);
                Assert.True(top == esp + 1);
                Assert.Equal(20f, (float)StackObject.ToObject(esp, d, mStack));
            }
        }

        [Fact]
        public void ExtensionMethodsAreKnown()
        {
            AppDomain d = Domain();
            // The one-parameter overload of Enumerable.First is declared with this.
            MethodInfo first = typeof(Enumerable).GetMethods().First(m => m.Name == "First" && m.GetParameters().Length == 1);
            Assert.True(new CLRMethod(first, d).IsExtendMethod());
            Assert.False(new CLRMethod(typeof(Math).GetMethod("Abs", new[] { typeof(int) }), d).IsExtendMethod());
            var ext = new ILType(typeof(P8ScriptExtensions), d);
            // Methods are looked up by name and parameter count.
            Assert.True(((ILMethod)ext.GetMethod("Twice", 1)).IsExtendMethod());
            Assert.False(((ILMethod)ext.GetMethod("Half", 1)).IsExtendMethod());
        }
    }
}
