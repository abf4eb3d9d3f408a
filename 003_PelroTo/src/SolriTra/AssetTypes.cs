using System;

namespace SolriTra
{
    /// <summary>
    /// How a load holds on to what it loads. The asset front end (AssetLoader) asks for
    /// StrongReferences, the bundle back end tests the same bit as CacheResult.
    /// </summary>
    [Flags]
    public enum AssetLoadFlag
    {
        None = 0,
        CacheResult = 1,
        StrongReferences = CacheResult,
        LoadWeakly = 2,
    }

    /// <summary>
    /// Marks what a cached asset is, so the cache knows how to unload it. Handles OR their tag
    /// into the item's tag.
    /// </summary>
    [Flags]
    public enum AssetTag
    {
        None = 0,
        Texture = 1,
    }

    /// <summary>
    /// What a pooled prefab load does once the prefab is there. The front end names the default
    /// InstantiatePrefab, the bundle back end None; AsyncLoadPrefabOnly is the back end's Preload.
    /// </summary>
    public enum AssetLoadOption
    {
        None = 0,
        InstantiatePrefab = None,
        AsyncLoadPrefabOnly = 1,
        Preload = AsyncLoadPrefabOnly,
        LoadPrefabOnly = 2,
        AllowAsyncCreate = 3,
        InCache = 4,
        PreCache = 5,
        AutoUnload = 6,
    }

    /// <summary>
    /// Asset kinds by file extension. Values are those of the launcher's table
    /// (Launcher.DefaultResources.AssetType) and of the "etype" field of bundle manifests; the
    /// front end, the bundle back end and the launcher name some of them differently.
    /// </summary>
    public enum AssetType
    {
        Unknown = 0,
        Undefined = Unknown,

        Texture = 1,
        Mesh = 2,
        Shader = 3,
        AudioClip = 4,
        Audio = AudioClip,
        AnimationClip = 5,
        Animation = AnimationClip,
        Font = 6,
        FONT = Font,
        Controller = 7,
        AnimatorController = Controller,
        Material = 8,

        Text = 9,
        TextAsset = Text,
        Bin = 10,
        BytesAsset = Bin,

        Prefab = 11,
        Level = 12,
        Scene = Level,
        Script = 13,
        Video = 14,
        AVProVideo = Video,
        /// <summary>An extension that is in no table.</summary>
        Generic = 15,
        InvalidAssetType = Generic,
        Mix = 16,
        FONT_BIN = 17,
        EXR = 18,
    }

    /// <summary>A bundle and its dependencies, referenced while an AssetObject lives.</summary>
    public struct AssetBundleRef
    {
        public string id;
        public string[] depIds;
    }

    /// <summary>A loaded (or loading) asset held by a cache; Dispose lets it go.</summary>
    public interface IAssetHandle : IDisposable
    {
        AssetObject asset { get; }

        uint id { get; }

        AssetTag tag { get; }

        T As<T>() where T : UnityEngine.Object;
    }

    public static partial class AssetLoader
    {
        /// <summary>The type that stands for a scene (".unity") among asset types.</summary>
        public sealed class Level : UnityEngine.Object
        {
        }
    }
}
