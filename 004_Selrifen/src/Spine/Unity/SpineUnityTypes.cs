/*
 * Interfaces through which Spine's Unity components expose their animation state, skeleton, data
 * asset or renderer, plus delegates and tri-state settings for updates and mesh generation.
 */
using UnityEngine;

namespace Spine.Unity
{
	public interface IAnimationStateComponent : ISpineComponent
	{
		AnimationState AnimationState { get; }
		bool UnscaledTime { get; set; }
	}

	public interface IHasSkeletonComponent : ISpineComponent
	{
		ISkeletonComponent SkeletonComponent { get; }
	}

	public interface IHasSkeletonDataAsset : ISpineComponent
	{
		SkeletonDataAsset SkeletonDataAsset { get; }
	}

	public interface IHasSkeletonRenderer : ISpineComponent
	{
		SkeletonRenderer SkeletonRenderer { get; }
	}

	public delegate void ISkeletonAnimationDelegate(ISkeletonAnimation animated);

	public interface ISkeletonComponent : ISpineComponent
	{
		SkeletonDataAsset SkeletonDataAsset { get; }
		Skeleton Skeleton { get; }
	}

	/// <summary>
	/// vertexCount is carried separately from the arrays, so consumers use it rather than the array
	/// lengths.
	/// </summary>
	public struct MeshGeneratorBuffers
	{
		public int vertexCount;
		public Vector3[] vertexBuffer;
		public Vector2[] uvBuffer;
		public Color32[] colorBuffer;
		public MeshGenerator meshGenerator;
	}

	public delegate void MeshGeneratorDelegate(MeshGeneratorBuffers buffers);

	public enum SettingsTriState
	{
		Disable = 0,
		Enable = 1,
		UseGlobalSetting = 2,
	}

	public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);

	/// <summary>
	/// Values don't follow the listing order: EverythingExceptMesh is 2, FullUpdate is 3 and
	/// OnlyEventTimelines is 4, so ordering comparisons on these values don't match the declared
	/// order.
	/// </summary>
	public enum UpdateMode
	{
		Nothing = 0,
		OnlyAnimationStatus = 1,
		OnlyEventTimelines = 4,
		EverythingExceptMesh = 2,
		FullUpdate = 3,
	}

	public enum UpdateTiming
	{
		ManualUpdate = 0,
		InUpdate = 1,
		InFixedUpdate = 2,
	}
}
