/*
 * Holds the shared static state of AssetLoader: path prefixes, the extension table, the
 * silent-mode counter and the variant stack, along with the static constructor that fills the
 * table and VariantGuard for scoped variant pushes. The path builders depend on these prefixes,
 * the classifiers on the table, and every load reads currentVariant from the top of the stack.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Common;
using SolriTra.Internal;
using IxriNix.Base;
using Level = SolriTra.AssetLoader.Level;

namespace SolriTra
{
    public static partial class AssetLoader
    {
        //
        // MaxExtLength: 11
        // 文件后缀名的最大长度，不能超过 11 个字符
        // _fileExtToAssetType 字典中保存的所有文件后缀名的长度都必须 ≤ 11 个字符
        //
        public const int MaxExtLength = 11;

        //
        // String constants
        //
        public const string PrefabExt = ".prefab";
        /// <summary>
        /// Caller paths that begin with this folder bypass the bundle lookups in _Load, LoadAsync
        /// and ExistsWithVariant.
        /// </summary>
        public const string DefaultRoot = "Default/";
        /// <summary>
        /// The variant code hard-codes 7, 17 and 25 as the lengths of AssetsRoot, ResourcesRoot and
        /// DefaultResourcesRoot, so changing these strings' lengths requires updating those
        /// offsets.
        /// </summary>
        public const string AssetsRoot = "Assets/";
        public const string ResourcesRoot = AssetsRoot + "Resources/";
        public const string DefaultResourcesRoot = ResourcesRoot + DefaultRoot;

        //
        // Asset Settings
        //
        public static bool PrefabPool_DisableStrongReferences = false;    //prefab 弱引用标记开关


        /// <summary>
        /// Nesting counter for silent mode; any value above zero suppresses the generic
        /// load-failure log.
        /// </summary>
        private static int SilentFlags = 0;

        /*
         * The variant stack
         */
        private static Stack<string> _assetVariantStack = new Stack<string>();
        /// <summary>
        /// Top of the variant stack, or an empty string when the stack is empty; loads treat an
        /// empty value as no variant.
        /// </summary>
        public static string currentVariant
        {
            get
            {
                if (_assetVariantStack.Count > 0)
                    return _assetVariantStack.Peek();
                else
                    return string.Empty;
            }
        }


        //
        // To be efficient, we use a big global hash-table.
        // It stores for every asset name the file extension and
        // asset type as integer values.
        //
        private static Dictionary<string, int> _fileExtToAssetType = null;


        /*
         * Callback when variant stack changed
         */
        private static OnAssetVariantChanged _onAssetVariantChanged = null;
        //
        // Defines
        //
        public delegate string GetFallbackResourcePathHook(string path);
        public static GetFallbackResourcePathHook GetFallbackResourcePathHookFunc = null;


        static AssetLoader()
        {
            // Keys are lower case with a leading dot because callers lower-case the extension
            // before the lookup; the longest key, ".mesh.asset", is exactly MaxExtLength
            // characters. Add throws on a duplicate key, so each extension may appear once.
            // Lookups go through NTStringComparer.sharedInstance with the scratch strings from
            // MakeTempNTString.
            _fileExtToAssetType = new Dictionary<string, int>(NTStringComparer.sharedInstance);

            _fileExtToAssetType.Add(".ttf", (int)AssetType.Font);
            _fileExtToAssetType.Add(".png", (int)AssetType.Texture);
            _fileExtToAssetType.Add(".tga", (int)AssetType.Texture);
            _fileExtToAssetType.Add(".jpg", (int)AssetType.Texture);
            _fileExtToAssetType.Add(".bmp", (int)AssetType.Texture);
            _fileExtToAssetType.Add(".psd", (int)AssetType.Texture);
            _fileExtToAssetType.Add(".dds", (int)AssetType.Texture);
            _fileExtToAssetType.Add(".exr", (int)AssetType.Texture);
            _fileExtToAssetType.Add(".anim", (int)AssetType.AnimationClip);
            _fileExtToAssetType.Add(".controller", (int)AssetType.AnimatorController);
            _fileExtToAssetType.Add(".mat", (int)AssetType.Material);
            _fileExtToAssetType.Add(".fbx", (int)AssetType.Mesh);
            _fileExtToAssetType.Add(".obj", (int)AssetType.Mesh);
            _fileExtToAssetType.Add(".mesh.asset", (int)AssetType.Mesh);
            _fileExtToAssetType.Add(".shader", (int)AssetType.Shader);
            _fileExtToAssetType.Add(".cginc", (int)AssetType.Shader);
            _fileExtToAssetType.Add(".cs", (int)AssetType.Script);
            _fileExtToAssetType.Add(".js", (int)AssetType.Script);
            _fileExtToAssetType.Add(PrefabExt, (int)AssetType.Prefab);
            _fileExtToAssetType.Add(".unity", (int)AssetType.Level);
            _fileExtToAssetType.Add(".lua", (int)AssetType.Text);
            _fileExtToAssetType.Add(".txt", (int)AssetType.Text);
            _fileExtToAssetType.Add(".xml", (int)AssetType.Text);
            _fileExtToAssetType.Add(".json", (int)AssetType.Text);
            _fileExtToAssetType.Add(".mp3", (int)AssetType.AudioClip);
            _fileExtToAssetType.Add(".ogg", (int)AssetType.AudioClip);
            _fileExtToAssetType.Add(".wav", (int)AssetType.AudioClip);
            _fileExtToAssetType.Add(".mp4", (int)AssetType.Video);
        }


        /// <summary>
        /// A scoped variant push for a using block: the constructor pushes the variant and raises
        /// the change callback with old and new values, and Dispose pops the top entry and reports
        /// the change back. Unlike PushVariant it also pushes null. Because Dispose pops whatever
        /// is on top, guards have to be disposed in reverse order of creation, and disposing twice
        /// or disposing a default-constructed guard removes an entry it never pushed.
        /// </summary>
        public struct VariantGuard : System.IDisposable
        {
            public VariantGuard(string variant)
            {
                string old = currentVariant;

                _assetVariantStack.Push(variant);

                if (_onAssetVariantChanged != null)
                    _onAssetVariantChanged(old, variant);
            }

            public void Dispose()
            {
                if (_assetVariantStack.Count > 0)
                {
                    string old = currentVariant;
                    _assetVariantStack.Pop();

                    if (_onAssetVariantChanged != null)
                        _onAssetVariantChanged(old, currentVariant);
                }
            }
        }


    }
}
