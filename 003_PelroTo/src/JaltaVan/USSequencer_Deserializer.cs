/*
 * Rebuilds a USSequencer and its timeline hierarchy from Lua table data. The static constructor
 * registers one reader per type with LuaSerializer; most readers resolve scene objects from a
 * stored hierarchyPath through FindGameObjectInScene, and the rest create ScriptableObjects or
 * GameObjects filled from table fields. Both public Deserialize overloads put the table on the
 * shared Lua stack, hand it to _Deserialize, and then reset the stack top. _Deserialize builds the
 * sequencer on an inactive GameObject, reads, sorts and parents its timeline containers, and then
 * activates the object.
 */
using Common;
using UnityEngine;
using UniLuax;
using UniLua;
using System.Collections.Generic;
using static UniLuax.LuaTinker;
using LuaTable = UniLuax.LuaTable;
using System;

namespace JaltaVan
{
	public static class USSequencer_Deserializer {

		/// <summary>
		/// Resolves a '/'-separated hierarchy path. GameObject.Find returns only active objects, so
		/// when it fails the path is walked child by child with Transform.Find, starting from the
		/// first element; this can reach inactive descendants, so 'Root/Cams/Main' still resolves
		/// with Cams inactive as long as Root is active.
		/// </summary>
		public static GameObject FindGameObjectInScene(string path) {
			GameObject retGameObject = GameObject.Find(path);
			if(retGameObject == null) {
				//Ok that failed.  lets try a slightly different approach.
				var elements = path.Split('/');
				if(elements.Length > 0) {
					GameObject rootGameObject = GameObject.Find(elements[0]);
					if(rootGameObject != null) {
						//Ok then lets try finding it manually
						var curTransform = rootGameObject.transform;
						// This loop has an empty body. Each step descends one path element, and
						// the walk stops early once a child is missing, leaving curTransform null.
						for(int i=1; i<elements.Length && curTransform != null; curTransform = curTransform.Find(elements[i]), ++i);
						
						// A missing segment anywhere in the path yields null rather than a partial
						// match.
						if(!curTransform) {
							return null;
						}
						
						return curTransform.gameObject;
					}
				}
			}
			return retGameObject;
		}

		/// <summary>
		/// Only logs. Calling it runs the static constructor, so the readers below are registered
		/// before other code asks LuaSerializer to read these types.
		/// </summary>
		public static void Ensure()
		{
			LogFile.Instance.Log("USSequencer_Deserializer.Ensure");
		}

		static USSequencer_Deserializer()
		{	
			// Scene references are stored as a hierarchyPath and resolved against the loaded
			// scene; a path that can't be found gives null.
			LuaSerializer.RegisterUserDataDeserializer<Transform>((table) => {
				var GO = FindGameObjectInScene(table.Get<string>("hierarchyPath"));
				if(!GO)
					return null;
				
				return GO.transform;
			});

			// Copies only the path into a TransformInfo, without looking anything up in the scene.
			LuaSerializer.RegisterUserDataDeserializer<LuaSerializer.TransformInfo>((table) => {
				var myHierarchyPath = table.Get<string>("hierarchyPath");

				var transformInfo = new LuaSerializer.TransformInfo();
				transformInfo.hierarchyPath = myHierarchyPath;
				
				return transformInfo;
			});
			
			LuaSerializer.RegisterUserDataDeserializer<GameObject>((table) => {
				return FindGameObjectInScene(table.Get<string>("hierarchyPath"));
			});
			
			LuaSerializer.RegisterUserDataDeserializer<Component>((table) => {
				var GO = FindGameObjectInScene(table.Get<string>("hierarchyPath"));
				if(GO != null)
				{
					// Type.GetType needs an assembly-qualified name for types outside the calling
					// assembly and mscorlib; an unknown name or a missing component yields null.
					var myType = System.Type.GetType(table.Get<string>("ComponentType"));
					if(myType != null)
					{
						return GO.GetComponent(myType);
					}
				}
				return null;
			});

			LuaSerializer.RegisterUserDataDeserializer<AudioClip>((table) => {
				return null;
			});

			// The position is stored as a plain array, and elements 0, 1 and 2 become x, y and z.
			LuaSerializer.RegisterUserDataDeserializer<SplineKeyframe>((table) => {
				var keyframe = ScriptableObject.CreateInstance<SplineKeyframe>();
				keyframe.Position = new Vector3(table.ArrayGet<float>(0),
				                                table.ArrayGet<float>(1),
				                                table.ArrayGet<float>(2));
				return keyframe;
			});

			LuaSerializer.RegisterUserDataDeserializer<USInternalCurve>((table) => {
				var internalCurve = ScriptableObject.CreateInstance<USInternalCurve>();
				internalCurve.Duration = table.Get<float>("Duration");
				internalCurve.UnityAnimationCurve = LuaSerializer.ReadTableValue<AnimationCurve>(table, "UnityAnimationCurve");
				return internalCurve;
			});

			LuaSerializer.RegisterUserDataDeserializer<USPropertyInfo>((table) => {
				var propInfo = ScriptableObject.CreateInstance<USPropertyInfo>();
				if(propInfo != null) {
					var propertyType = LuaSerializer.ReadTableValue<PropertyTypeInfo>(table, "PropertyType");
					// With type None the new instance is still returned, but no name, component,
					// base value or curves are read into it.
					if(propertyType != PropertyTypeInfo.None) {
						propInfo.propertyName = table.Get<string>("propertyName");
						propInfo.fieldName = table.Get<string>("fieldName");
						
						propInfo.Component = LuaSerializer.ReadTableValue<Component>(table, "Component");
						
						propInfo.PropertyType = propertyType;
						// Only the base field matching the property type is read; the other base
						// fields keep their defaults.
						switch(propertyType) {
						case PropertyTypeInfo.Bool:
							propInfo.baseBool = table.Get<bool>("baseBool");
							break;
						case PropertyTypeInfo.Colour:
							propInfo.baseColour = table.Get<Color>("baseColour");
							break;
						case PropertyTypeInfo.Double:
							propInfo.baseDouble = table.Get<double>("baseDouble");
							break;
						case PropertyTypeInfo.Float:
							propInfo.baseFloat = table.Get<float>("baseFloat");
							break;
						case PropertyTypeInfo.Int:
							propInfo.baseInt = table.Get<int>("baseInt");
							break;
						case PropertyTypeInfo.Long:
							propInfo.baseLong = table.Get<long>("baseLong");
							break;
						case PropertyTypeInfo.Quat:
							propInfo.baseQuat = LuaSerializer.ReadTableValue<Quaternion>(table, "baseQuat");
							break;
						case PropertyTypeInfo.Vec2:
							propInfo.baseVector2 = LuaSerializer.ReadTableValue<Vector2>(table, "baseVector2");
							break;
						case PropertyTypeInfo.Vec3:
							propInfo.baseVector3 = LuaSerializer.ReadTableValue<Vector3>(table, "baseVector3");
							break;
						case PropertyTypeInfo.Vec4:
							propInfo.baseVector4 = LuaSerializer.ReadTableValue<Vector4>(table, "baseVector4");
							break;
						}
						
						propInfo.curves = LuaSerializer.ReadTableValueList<USInternalCurve>(table, "curves", -1);
					}
				}
				return propInfo;
			});

			// Only the color is read from the table; the rest of the Spline keeps its constructor
			// state.
			LuaSerializer.RegisterUserDataDeserializer<Spline>((table) => {
				var mySpline = new Spline();
				mySpline.SplineColor = LuaSerializer.ReadTableValue<Color>(table, "SplineColor");
				return mySpline;
			});

			// Event and timeline construction is handed to their ReadFromTable extensions, and the
			// out value is returned as is.
			LuaSerializer.RegisterUserDataDeserializer<USEventBase>((table) => {
				USEventBase ev = null;
				USEventExtensions.ReadFromTable(table, out ev);
				
				return ev;
			});

			LuaSerializer.RegisterUserDataDeserializer<USTimelineBase> ((table) => {
				USTimelineBase tl = null;
				USTimelineExtensions.ReadFromTable(table, out tl);

				return tl;
			});
			
			LuaSerializer.RegisterUserDataDeserializer<USObserverKeyframe>((table) => {
				var keyframe = ScriptableObject.CreateInstance<USObserverKeyframe>();
				if(keyframe != null) {
					keyframe.cameraPath = table.Get<string>("cameraPath");
					// fired always starts false, whatever the table holds.
					keyframe.fired = false;
					keyframe.FireTime = table.Get<float>("FireTime");
					// The camera is stored as a Transform reference, and the keyframe gets a
					// Camera only if that object has one.
					var camTransform = LuaSerializer.ReadTableValue<Transform>(table, "KeyframeCamera");
					if(camTransform != null) {
						Camera cam = camTransform.GetComponent<Camera>();
						if(cam != null) {
							keyframe.KeyframeCamera = cam;
						}
					}
				}
				return keyframe;
			});
			
			// Each container gets its own new GameObject named from the table, and the timelines
			// read from it are parented beneath that object.
			LuaSerializer.RegisterUserDataDeserializer<USTimelineContainer>((table) => {
				var gameObject = new GameObject(LuaSerializer.ReadTableValue<string>(table, "Name"));
				
				var timelineContainer = UnityUtils.RequireComponent<USTimelineContainer>(gameObject);
				timelineContainer.affectedObjectPath = LuaSerializer.ReadTableValue<string>(table, "affectedObjectPath");
				timelineContainer.AffectedObject = LuaSerializer.ReadTableValue<Transform> (table, "AffectedObject");
				timelineContainer.Index = LuaSerializer.ReadTableValue<int>(table, "Index");
				
				UnityUtils.ParentTo<USTimelineBase>(LuaSerializer.ReadTableValues<USTimelineBase>(table, "Timelines", -1), gameObject.transform);
				
				return timelineContainer;
			});
		}

		private static USSequencer _Deserialize(Table table, Action<Table> externalDataHandler) {
			USSequencer ret = null;

			// The optional handler sees the raw table before any object is created.
			if(externalDataHandler != null) {
				externalDataHandler(table);
			}

			var gameObject = new GameObject(table.Get<string>("Name"));
			// The object is kept inactive while components and children are added, so Awake and
			// OnEnable on them run only at SetActive(true), after every field is set.
			gameObject.SetActive(false);
			
			ret = gameObject.AddComponent<USSequencer>();
			ret.Duration = table.Get<float>("Duration");
			ret.IsLoopping = table.Get<bool>("IsLoopping");
			ret.IsPingPonging = table.Get<bool>("IsPingPonging");
			ret.PlaybackRate = table.Get<float>("PlaybackRate");
			ret.UpdateOnFixedUpdate = table.Get<bool>("UpdateOnFixedUpdate");
			ret.Version = table.Get<int>("Version");
			
			var observedObjects = LuaSerializer.ReadTableValues<Transform>(table, "ObservedObjects", -1);
			
			var timelineContainers = LuaSerializer.ReadTableValues<USTimelineContainer>(table, "TimelineContainers", -1);
			// Containers are sorted with USTimelineContainer.Comparer before parenting, so
			// ParentTo receives them in that order.
			Array.Sort<USTimelineContainer>(timelineContainers, USTimelineContainer.Comparer);
			UnityUtils.ParentTo<USTimelineContainer>(timelineContainers, gameObject.transform);
			
			table.Remove();
			gameObject.SetActive(true);

			return ret;
		}

		public static USSequencer Deserialize(LuaTable data, Action<Table> externalDataHandler = null)
		{
			USSequencer ret = null;

			var state = LuaDatabase.sharedInstance.GetLuaState ();
			// The stack top is saved here and restored in finally, so whatever TableToStack and
			// the readers push is discarded even when an exception propagates to the caller.
			int top = state.GetTop();

			try
			{
				var table = LuaSerializer.TableToStack(data);

				ret = _Deserialize(table, externalDataHandler);
			}
			finally
			{
				state.SetTop (top);
			}
			
			return ret;
		}

		/// <summary>
		/// Follows the same flow as the LuaTable overload, but first parses the string with the
		/// shared LuaDatabase.
		/// </summary>
		public static USSequencer Deserialize(string data, Action<Table> externalDataHandler = null)
		{
			USSequencer ret = null;

			var state = LuaDatabase.sharedInstance.GetLuaState ();
			var table = Table.Empty;
			int top = state.GetTop ();

			try
			{
				table = LuaSerializer.TableToStack(LuaDatabase.sharedInstance.DeserializeTable(data));

				ret = _Deserialize(table, externalDataHandler);
			}
			finally
			{
				state.SetTop (top);
			}
			
			return ret;
		}


	}

}
