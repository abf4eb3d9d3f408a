using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// The persistent scene root: root is the top transform kept across scene loads, node the
    /// child that singletons hang under, and coro the coroutine runner on that node. All three are
    /// created on first use and again after the engine destroyed them.
    /// </summary>
    public static class Root
    {
        public const string RootName = "[Root]";
        public const string NodeName = "[Node]";

        private static GameObject _root;
        private static GameObject _node;
        private static RootCoroutine _coro;

        public static Transform root
        {
            get
            {
                if (_root == null)
                {
                    _root = new GameObject(RootName);
                    Object.DontDestroyOnLoad(_root);
                }
                return _root.transform;
            }
        }

        public static GameObject node
        {
            get
            {
                if (_node == null)
                {
                    _node = new GameObject(NodeName);
                    _node.transform.parent = root;
                }
                return _node;
            }
        }

        public static RootCoroutine coro
        {
            get
            {
                if (_coro == null)
                    _coro = node.AddComponent<RootCoroutine>();
                return _coro;
            }
        }
    }

    /// <summary>
    /// Runs MEC coroutines (IEnumerator&lt;float&gt;) in the update segments of the root node, and
    /// engine coroutines through StartCoroutine.
    /// </summary>
    public class RootCoroutine : MEC.Timing
    {
        /// <summary>
        /// The returned handle can be yielded by an engine coroutine to wait for the end, or passed
        /// to KillCoroutine.
        /// </summary>
        public new IEnumerator<float> RunCoroutine(IEnumerator<float> coroutine, MEC.Segment segment = MEC.Segment.Update)
        {
            return base.RunCoroutine(coroutine, segment);
        }

        public bool KillCoroutine(IEnumerator<float> coroutine)
        {
            return KillCoroutineOnInstance(coroutine);
        }
    }
}
