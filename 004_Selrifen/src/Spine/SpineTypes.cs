/*
 * Enums and small interfaces for Spine skeletal animation: blend and mix modes, timeline target
 * indices, path constraint modes, and texture loading and wrapping.
 */
using System;

namespace Spine
{
	public enum BlendMode
	{
		Normal = 0,
		Additive = 1,
		Multiply = 2,
		Screen = 3,
	}

	public interface IBoneTimeline
	{
		int BoneIndex { get; }
	}

	public interface ISlotTimeline
	{
		int SlotIndex { get; }
	}

	public interface IUpdatable
	{
		void Update();
		bool Active { get; }
	}

	public enum MixBlend
	{
		Setup = 0,
		First = 1,
		Replace = 2,
		Add = 3,
	}

	public enum MixDirection
	{
		In = 0,
		Out = 1,
	}

	public enum PositionMode
	{
		Fixed = 0,
		Percent = 1,
	}

	internal enum Property
	{
		Rotate = 0,
		X = 1,
		Y = 2,
		ScaleX = 3,
		ScaleY = 4,
		ShearX = 5,
		ShearY = 6,
		RGB = 7,
		Alpha = 8,
		RGB2 = 9,
		Attachment = 10,
		Deform = 11,
		Event = 12,
		DrawOrder = 13,
		IkConstraint = 14,
		TransformConstraint = 15,
		PathConstraintPosition = 16,
		PathConstraintSpacing = 17,
		PathConstraintMix = 18,
		Sequence = 19,
	}

	public enum RotateMode
	{
		Tangent = 0,
		Chain = 1,
		ChainScale = 2,
	}

	public enum SpacingMode
	{
		Length = 0,
		Fixed = 1,
		Percent = 2,
		Proportional = 3,
	}

	/// <summary>
	/// Unload receives the texture as object, so an implementation casts it back to the texture
	/// type its Load produced.
	/// </summary>
	public interface TextureLoader
	{
		void Load(AtlasPage page, string path);
		void Unload(object texture);
	}

	public enum TextureWrap
	{
		MirroredRepeat = 0,
		ClampToEdge = 1,
		Repeat = 2,
	}

	/// <summary>
	/// As flags, OnlyTranslation (7) is NoRotationOrReflection | NoScale | 4, and
	/// NoScaleOrReflection (6) is NoScale | 4. The bit 4 has no name of its own.
	/// </summary>
	[Flags]
	public enum TransformMode
	{
		Normal = 0,
		OnlyTranslation = 7,
		NoRotationOrReflection = 1,
		NoScale = 2,
		NoScaleOrReflection = 6,
	}
}
