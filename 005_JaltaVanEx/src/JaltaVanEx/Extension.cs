/*
 * Registers Lua-table deserializers for the two keyframe types and their two timeline types, so
 * timelines can be rebuilt from Lua data. The keyframe deserializers create a new ScriptableObject
 * and fill it from one-letter keys. The timeline deserializers first fill the base timeline
 * fields, then read the "keyframes" list and pass it to SetKeyframes. Init has to run before any
 * such table is read; Setup.Initialize calls it.
 */
using JaltaVan;

namespace JaltaVanEx {
    namespace ArcReactor {
	static class Extension {
	    public static void Init() {
		Init_Timelines_Deserializer();
		Init_Events_Deserializer();
	    }

	    static void Init_Timelines_Deserializer() {
		// The defaults passed here match USKeyframe's field initializers. Time is read with
		// table.Get rather than ReadTableValue, and it goes through the Time setter, which turns a
		// negative value into 0.
		Common.LuaSerializer.RegisterUserDataDeserializer<USKeyframe>(
		    delegate(UniLuax.LuaTinker.Table table) {
			USKeyframe keyframe 	= UnityEngine.ScriptableObject.CreateInstance<USKeyframe>();
			keyframe.position 		= Common.LuaSerializer.ReadTableValue<UnityEngine.Vector3>	(table, "p", UnityEngine.Vector3.zero);
			keyframe.rotation 		= Common.LuaSerializer.ReadTableValue<UnityEngine.Quaternion>(table, "r", UnityEngine.Quaternion.identity);
			keyframe.scale    		= Common.LuaSerializer.ReadTableValue<UnityEngine.Vector3>	(table, "s", UnityEngine.Vector3.one);
			keyframe.curve    		= (USKeyframe.CurveType)Common.LuaSerializer.ReadTableValue<int>(table, "c", (int)USKeyframe.CurveType.Linear);
			keyframe.Time	  		= table.Get<float>("t", 0f);
			return keyframe;
		    });

		// Duration goes through its setter, so any stored value below 0.01 becomes 0.01. The
		// default passed for "d" is 1, while a newly created keyframe's field starts at 0.1.
		Common.LuaSerializer.RegisterUserDataDeserializer<USAnimKeyframe>(
		    delegate(UniLuax.LuaTinker.Table table) {
			USAnimKeyframe keyframe = UnityEngine.ScriptableObject.CreateInstance<USAnimKeyframe>();
			keyframe.Time           = table.Get<float>("t",    0f);
			keyframe.Duration  	= Common.LuaSerializer.ReadTableValue<float>(table, "d", 1f);      
			keyframe.animation  = Common.LuaSerializer.ReadTableValue<string> (table, "a", string.Empty);
			keyframe.wrapMode   = Common.LuaSerializer.ReadTableValue<UnityEngine.WrapMode>(table, "w", UnityEngine.WrapMode.Once);
			keyframe.offset     = Common.LuaSerializer.ReadTableValue<float>(table, "o", 0f);
			keyframe.crossFade  = Common.LuaSerializer.ReadTableValue<float>(table, "c", 0f);
			keyframe.speed      = Common.LuaSerializer.ReadTableValue<float>(table, "s", 1f);
			return keyframe;
		    });

		USTimelineExtensions.RegisterDeserializer<USTimelineKeyframe>(
		    delegate(UniLuax.LuaTinker.Table table, USTimelineKeyframe data) {
			USTimelineExtensions.USTimelineBase_FromTable(table, data);
			// SetKeyframes gives each keyframe a back-reference to this timeline and sorts the
			// list by time, which the timeline's binary search relies on.
			var keyframes = Common.LuaSerializer.ReadTableValueList<USKeyframe>( table, "keyframes", -1);
			data.SetKeyframes(keyframes);
		    });

		USTimelineExtensions.RegisterDeserializer<USTimelineAnimKeyframe>(
		    delegate(UniLuax.LuaTinker.Table table, USTimelineAnimKeyframe data) {
			USTimelineExtensions.USTimelineBase_FromTable(table, data);
			var keyframes = Common.LuaSerializer.ReadTableValueList<USAnimKeyframe>( table, "keyframes", -1);
			data.SetKeyframes(keyframes);
		    });
	    }

	    static void	Init_Events_Deserializer() {
	    }
	}
    }
}
