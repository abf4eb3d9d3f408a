/*
 * Animates members of components by reflection. Each USPropertyInfo evaluates its curves at a
 * time, packs the results into the type that PropertyType names, and writes the value to
 * Component's named property or field. USTimelineProperty does this for every entry on each
 * Process and writes the stored base values back on StopTimeline. Skipping and scrubbing reuse
 * Process.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace JaltaVan
{
	/// <summary>An animation curve over a time span (Duration).</summary>
	public class USInternalCurve : ScriptableObject
	{
		public float Duration;
		public AnimationCurve UnityAnimationCurve = new AnimationCurve();

		public float Evaluate(float time)
		{
			// Duration plays no part here, and the time is used as given. For USTimelineProperty
			// that time is the sequencer time.
			return UnityAnimationCurve.Evaluate(time);
		}
	}

	/// <summary>
	/// One animated member (a property propertyName or a field fieldName) of Component: curves
	/// hold one curve per component of the value (x, y, z, w / r, g, b, a); the base value is put
	/// back when the timeline stops.
	/// </summary>
	public class USPropertyInfo : ScriptableObject
	{
		public string propertyName;
		public string fieldName;
		public Component Component;
		public PropertyTypeInfo PropertyType = PropertyTypeInfo.None;

		public bool baseBool;
		public Color baseColour;
		public double baseDouble;
		public float baseFloat;
		public int baseInt;
		public long baseLong;
		public Quaternion baseQuat;
		public Vector2 baseVector2;
		public Vector3 baseVector3;
		public Vector4 baseVector4;

		public List<USInternalCurve> curves = new List<USInternalCurve>();

		private float _Curve(int i, float time)
		{
			// A missing or null curve reads as 0, so a Vec3 with only two curves gets z = 0.
			return i < curves.Count && curves[i] != null ? curves[i].Evaluate(time) : 0.0f;
		}

		private object _BaseValue()
		{
			switch (PropertyType)
			{
				case PropertyTypeInfo.Int: return baseInt;
				case PropertyTypeInfo.Long: return baseLong;
				case PropertyTypeInfo.Float: return baseFloat;
				case PropertyTypeInfo.Double: return baseDouble;
				case PropertyTypeInfo.Bool: return baseBool;
				case PropertyTypeInfo.Vec2: return baseVector2;
				case PropertyTypeInfo.Vec3: return baseVector3;
				case PropertyTypeInfo.Vec4: return baseVector4;
				case PropertyTypeInfo.Quat: return baseQuat;
				case PropertyTypeInfo.Colour: return baseColour;
			}
			// PropertyType None, or any type not listed, yields null, which _Set ignores, so
			// nothing is written.
			return null;
		}

		private object _ValueAt(float time)
		{
			switch (PropertyType)
			{
				// The cast truncates toward zero: 2.9 becomes 2 and -1.5 becomes -1.
				case PropertyTypeInfo.Int: return (int)_Curve(0, time);
				case PropertyTypeInfo.Long: return (long)_Curve(0, time);
				case PropertyTypeInfo.Float: return _Curve(0, time);
				case PropertyTypeInfo.Double: return (double)_Curve(0, time);
				// The value is thresholded at 0.5: a curve value of 0.4 writes false and 0.5
				// writes true.
				case PropertyTypeInfo.Bool: return _Curve(0, time) >= 0.5f;
				case PropertyTypeInfo.Vec2: return new Vector2(_Curve(0, time), _Curve(1, time));
				case PropertyTypeInfo.Vec3: return new Vector3(_Curve(0, time), _Curve(1, time), _Curve(2, time));
				case PropertyTypeInfo.Vec4: return new Vector4(_Curve(0, time), _Curve(1, time), _Curve(2, time), _Curve(3, time));
				// The four curve values go straight into the quaternion and are not normalised
				// here.
				case PropertyTypeInfo.Quat: return new Quaternion(_Curve(0, time), _Curve(1, time), _Curve(2, time), _Curve(3, time));
				case PropertyTypeInfo.Colour: return new Color(_Curve(0, time), _Curve(1, time), _Curve(2, time), _Curve(3, time));
			}
			return null;
		}

		private void _Set(object value)
		{
			if (Component == null || value == null)
				return;
			var type = Component.GetType();
			// NonPublic lets private instance members be animated too. Static members are not
			// searched.
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			// A non-empty propertyName takes precedence, and fieldName is used only when
			// propertyName is null or empty. A member that isn't found, or a property without a
			// setter, is skipped silently.
			if (!string.IsNullOrEmpty(propertyName))
			{
				var property = type.GetProperty(propertyName, flags);
				if (property != null && property.CanWrite)
					property.SetValue(Component, value, null);
			}
			else if (!string.IsNullOrEmpty(fieldName))
			{
				var field = type.GetField(fieldName, flags);
				if (field != null)
					field.SetValue(Component, value);
			}
		}

		public void SetValue(float time)
		{
			_Set(_ValueAt(time));
		}

		public void RestoreBaseValue()
		{
			_Set(_BaseValue());
		}
	}

	/// <summary>Animates the members listed in Properties along their curves.</summary>
	public class USTimelineProperty : USTimelineBase
	{
		public List<USPropertyInfo> Properties = new List<USPropertyInfo>();

		public override void Process(float sequencerTime, float playbackRate)
		{
			elapsedTime = sequencerTime;
			foreach (var property in Properties)
			{
				if (property != null)
					property.SetValue(sequencerTime);
			}
		}

		public override void StopTimeline()
		{
			foreach (var property in Properties)
			{
				if (property != null)
					property.RestoreBaseValue();
			}
			base.StopTimeline();
		}

		public override void ManuallySetTime(float sequencerTime)
		{
			Process(sequencerTime, 1.0f);
		}

		public override void SkipTimelineTo(float time)
		{
			Process(time, 1.0f);
		}
	}
}
