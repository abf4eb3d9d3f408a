/*
 * Converts timeline components to and from Lua tables by looking up a serializer or deserializer
 * delegate under the component's short runtime type name in two static dictionaries. The static
 * constructor fills both dictionaries with handlers for four built-in timeline types, and the
 * Register methods add or replace entries. Each handler first writes or reads the shared base
 * fields, then its own fields. Reading creates a new GameObject, resolves the component type by
 * searching namespaces in order, attaches the component and then fills it from the table.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UniLua;
using static UniLuax.LuaTinker;

using Common;

namespace JaltaVan
{
	public static class USTimelineExtensions
	{

		/// <summary>
		/// Keys are Type.Name without namespace, so types sharing a short name in different
		/// namespaces share one entry.
		/// </summary>
		static Dictionary<string, Func<ILuaState, USTimelineBase, Table>> m_toTableFunc = new Dictionary<string, Func<ILuaState, USTimelineBase, Table>>();
		static Dictionary<string, Action<Table, USTimelineBase>> m_fromTableFunc = new Dictionary<string, Action<Table, USTimelineBase>>();

		public static Table USTimelineBase_ToTable(ILuaState L, USTimelineBase data)
		{
			var table = new Table(L);
			// ReadFromTable uses "Type" both to pick the deserializer and to resolve the component
			// type.
			table.SetTableValue("Type", data.GetType().Name);
			// Name is written only when it differs from the type name; ReadFromTable falls back to
			// the type name when "Name" is absent, so the round trip restores either case.
			if (data.name != data.GetType().Name) {
				table.SetTableValue("Name", data.name);
			}
			// Zero is omitted because the reader defaults a missing elapsedTime to 0.
			if (data.elapsedTime != 0) {
				table.SetTableValue("elapsedTime", data.elapsedTime);
			}
			return table;
		}

		public static void USTimelineBase_FromTable(Table table, USTimelineBase data) {

			// Type and Name are not read here, because ReadFromTable has already used them to
			// create the GameObject.
			data.elapsedTime = table.Get<float>("elapsedTime", 0);

		}
		private static Table USTimelineEvent_ToTable(ILuaState L, USTimelineBase _data)
		{
			var data = _data as USTimelineEvent;

			var table = USTimelineBase_ToTable (L, data);

			// The using block disposes the buffer returned by FetchEvents once its contents have
			// been written into the table.
			using (var eventsBuffer = data.FetchEvents()) {
				table.SetTableValues("Events", eventsBuffer);
			}

			return table;
		}

		private static void USTimelineEvent_FromTable(Table table, USTimelineBase _data)
		{
			var data = _data as USTimelineEvent;
			USTimelineBase_FromTable (table, data);

			var eventsList = table.ReadTableValueList<USEventBase>("Events");

			// The deserialized events are reparented under this timeline's transform.
			eventsList.ParentTo(data.transform);
		}

		private static Table USTimelineObjectPath_ToTable(ILuaState L, USTimelineBase _data)
		{
			var data = _data as USTimelineObjectPath;

			var table = USTimelineBase_ToTable (L, _data);

			table.SetTableValue ("StartTime", data.StartTime);
			table.SetTableValue ("EndTime", data.EndTime);
			table.SetTableValues ("Keyframes", data.Keyframes);
			table.SetTableValue ("LookAtTarget", data.LookAtTarget);
			table.SetTableValue ("SourcePosition", data.SourcePosition);
			table.SetTableValue ("SourceRotation", data.SourceRotation);
			table.SetTableValue ("SplineOrientationMode", data.SplineOrientationMode);
			table.SetTableValue ("ObjectSpline", data.ObjectSpline);
			table.SetTableValue ("ForceTargetOnGround", data.ForceTargetOnGround);
			table.SetTableValue ("OnGroundHeight", data.OnGroundHeight);

			return table;
		}

		private static void USTimelineObjectPath_FromTable(Table table, USTimelineBase _data)
		{
			var data = _data as USTimelineObjectPath;

			USTimelineBase_FromTable (table, data);

			data.StartTime = table.ReadTableValue<float> ("StartTime");
			data.EndTime = table.ReadTableValue<float> ("EndTime");
			data.LookAtTarget = table.ReadTableValue<Transform> ("LookAtTarget");
			data.SourcePosition = table.ReadTableValue<Vector3> ("SourcePosition");
			data.SourceRotation = table.ReadTableValue<Quaternion> ("SourceRotation");
			data.ObjectSpline = table.ReadTableValue<Spline> ("ObjectSpline");
			data.ForceTargetOnGround = table.ReadTableValue<bool> ("ForceTargetOnGround");
			data.OnGroundHeight = table.ReadTableValue<float> ("OnGroundHeight");

			// Orientation mode, keyframes and the curve rebuild are applied only when a spline was
			// read; otherwise those members keep their previous values. BuildCurveFromKeyframes
			// must run after Keyframes is assigned.
			if(data.ObjectSpline != null) {
				data.SplineOrientationMode = table.ReadTableValue<SplineOrientationMode>("SplineOrientationMode");
				data.Keyframes = table.ReadTableValueList<SplineKeyframe> ("Keyframes");
				data.BuildCurveFromKeyframes ();
			}

		}

		private static Table USTimelineObserver_ToTable(ILuaState L, USTimelineBase _data)
		{
			var data = _data as USTimelineObserver;

			var table = USTimelineBase_ToTable (L, _data);

			table.SetTableValues ("baseStates", data.baseStates);
			table.SetTableValues ("observerKeyframes", data.observerKeyframes);

			return table;
		}

		private static void USTimelineObserver_FromTable(Table table, USTimelineBase _data)
		{
			var data = _data as USTimelineObserver;

			USTimelineBase_FromTable (table, data);

			data.baseStates = table.ReadTableValueList<USObserverKeyframe> ("baseStates");
			data.observerKeyframes = table.ReadTableValueList<USObserverKeyframe> ("observerKeyframes");

			// This value is not stored in the table. GetMask returns the bit for the
			// "CutsceneActor" layer, and ~ inverts it to select every other layer.
			data.layersToIgnore = ~LayerMask.GetMask("CutsceneActor");
		}

		private static Table USTimelineProperty_ToTable(ILuaState L, USTimelineBase _data)
		{
			var data = _data as USTimelineProperty;

			var table = USTimelineBase_ToTable (L, _data);

			table.SetTableValues ("Properties", data.Properties);

			return table;
		}

		private static void USTimelineProperty_FromTable(Table table, USTimelineBase _data)
		{
			var data = _data as USTimelineProperty;

			USTimelineBase_FromTable (table, data);

			data.Properties = table.ReadTableValueList<USPropertyInfo> ("Properties");

		}

		/// <summary>
		/// Add would throw on a duplicate key, but these keys are distinct. Later Register calls
		/// use the indexer, so they can replace these built-in handlers.
		/// </summary>
		static USTimelineExtensions() {

			m_toTableFunc.Add ("USTimelineEvent", USTimelineEvent_ToTable);
			m_toTableFunc.Add ("USTimelineObjectPath", USTimelineObjectPath_ToTable);
			m_toTableFunc.Add ("USTimelineObserver", USTimelineObserver_ToTable);
			m_toTableFunc.Add ("USTimelineProperty", USTimelineProperty_ToTable);

			m_fromTableFunc.Add ("USTimelineEvent", USTimelineEvent_FromTable);
			m_fromTableFunc.Add ("USTimelineObjectPath", USTimelineObjectPath_FromTable);
			m_fromTableFunc.Add ("USTimelineObserver", USTimelineObserver_FromTable);
			m_fromTableFunc.Add ("USTimelineProperty", USTimelineProperty_FromTable);
		}
		public static void RegisterSerializer<T>(Func<ILuaState, T, Table> f) where T : USTimelineBase
		{
			var func = new Func<ILuaState, USTimelineBase, Table> ((L,e) => f(L, e as T));

			// Assigning through the indexer replaces any existing handler for this short name,
			// including a built-in one.
			m_toTableFunc [typeof(T).Name] = func;
		}

		public static void RegisterDeserializer<T>(Action<Table, T> f) where T : USTimelineBase
		{
			var func = new Action<Table, USTimelineBase> ((t,e) => f(t, e as T));

			m_fromTableFunc [typeof(T).Name] = func;
		}
		public static Table ToTable(this USTimelineBase data, ILuaState L)
		{
			Func<ILuaState, USTimelineBase, Table> f = null;

			// The exact runtime type name must be registered; a subclass of a registered type is
			// not matched. Unknown types are logged and produce Table.Empty.
			if (!m_toTableFunc.TryGetValue (data.GetType ().Name, out f)) {
				LogFile.Instance.LogError("USTimelineExtensions: Unknown USTimeline type: {0}", data.GetType().Name);
				return Table.Empty;
			}
				
			return f (L, data);

		}

		public static void ReadFromTable(Table table, out USTimelineBase value) {

			value = null;
			Action<Table, USTimelineBase> f = null;

			var typeName = table.Get<string>("Type");

			if(m_fromTableFunc.TryGetValue(typeName, out f))
			{
				// The GameObject is created before the type is resolved and is destroyed below if
				// no timeline component can be attached.
				var data = new GameObject(table.Get<string>("Name", typeName));

				Type type = null;
				// The search order is JaltaVanEx, then JaltaVan, then the bare name, and the first
				// match wins. An exception is swallowed, leaving type as found so far.
				try
				{
					TypeHelper.TryFindType(string.Format("JaltaVanEx.{0}", typeName), out type);
					if (type == null) {
						TypeHelper.TryFindType(string.Format("JaltaVan.{0}", typeName), out type);
					}
					if (type == null) {
						TypeHelper.TryFindType(typeName, out type);
					}
				}
				catch(Exception)
				{
				}

				// value is null when the added component is not a USTimelineBase; the object is
				// then destroyed and the error below is logged, leaving the out value null.
				value = data.AddComponent(type) as USTimelineBase;
				if (value != null) {
					f(table, value);
					return;
				}
				UnityEngine.GameObject.Destroy(data);
			}
			// This line is reached both for an unregistered Type name and when component creation
			// fails.
			LogFile.Instance.LogError("USTimelineExtensions: Unknown USTimeline type: {0}", typeName);
		}

	}
}
