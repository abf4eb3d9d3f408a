/*
 * Registers, for six sequencer event types, a callback that fills an event's fields from a Lua
 * table. Each callback first lets USEventExtensions.USEventBase_FromTable read the fields shared
 * by every event, then reads its own keys. Plain numbers, strings and bools come through
 * table.Get, while Transforms, enums, slots and vectors go through LuaSerializer.ReadTableValue.
 * Init is the single public entry that runs both registration steps.
 */
using Common;
using System;
using UnityEngine;
using PelroTo;
using UniLuax;
using UniSound;
using IxriNix.Base;
using JaltaVan;

namespace JaltaVanEx.Core
{
    public static class Extension
    {
        public static void Init()
        {
            Init_Timelines_Deserializer();
            Init_Events_Deserializer();
        }

        static void Init_Timelines_Deserializer()
        {
        }

        static void Init_Events_Deserializer()
        {
            USEventExtensions.RegisterDeserializer<USScriptEvent>((table, data) =>
            {
                USEventExtensions.USEventBase_FromTable(table, data);
                // The second argument of every Get in these callbacks equals the matching field's
                // initializer in its event class: empty string for text, 1.0f for speed, scale and
                // power, 0 for offsets and curveId, and -1 for the sound fades and volume.
                data.m_methodName = table.Get("methodName", string.Empty);
                data.m_types = table.Get("types", string.Empty);
                data.m_args = table.Get("args", string.Empty);
                // The table holds a Transform, and the LuaBehaviour on it becomes the call target.
                // When no Transform is read, the event's existing m_target is left as it was.
                Transform target = LuaSerializer.ReadTableValue<Transform>(table, "target");
                if (target != null)
                    data.m_target = target.GetComponent<LuaBehaviour>();               
            });

            USEventExtensions.RegisterDeserializer<USSoundEvent>((table, data) =>
            {
                USEventExtensions.USEventBase_FromTable(table, data);
                // Lua keys differ from the field names here: "soundname" fills m_sound, "in" and
                // "out" fill the fades, and "offset" fills m_timeOffset.
                data.m_sound = table.Get("soundname", string.Empty);
                data.m_owner = LuaSerializer.ReadTableValue<Transform>(table, "owner");
                data.m_fadeIn = table.Get("in", -1.0f);
                data.m_fadeOut = table.Get("out", -1.0f);
                data.m_timeOffset = table.Get("offset", 0f);
                data.m_volume = table.Get("volume", -1f);
            });

            USEventExtensions.RegisterDeserializer<USPlayFreeVFX>((table, data) =>
            {
                USEventExtensions.USEventBase_FromTable(table, data);
                data.m_speed = table.Get("speed", 1.0f);
                data.m_offset = table.Get("offset", 0.0f);
            });

            USEventExtensions.RegisterDeserializer<USPlaySlotVFX>((table, data) =>
            {
                USEventExtensions.USEventBase_FromTable(table, data);
                data.m_path = table.Get("path", string.Empty);
                data.m_speed = table.Get("speed", 1.0f);
                data.m_scale = table.Get("scale", 1.0f);
                data.m_slot = LuaSerializer.ReadTableValue<SlotTool.Slot>(table, "slot");
                // "rotMask" fills m_rotateMask. The slot, mask, target and both vectors are read
                // as typed values rather than through Get.
                data.m_rotateMask = LuaSerializer.ReadTableValue<AxisMask>(table, "rotMask");
                data.m_target = LuaSerializer.ReadTableValue<Transform>(table, "target");
                data.m_position = LuaSerializer.ReadTableValue<Vector3>(table, "position");
                data.m_rotation = LuaSerializer.ReadTableValue<Vector3>(table, "rotation");
            });

            USEventExtensions.RegisterDeserializer<USStopFreeVFX>((table, data) =>
            {
                USEventExtensions.USEventBase_FromTable(table, data);
                data.m_stopEmitOnly = table.Get("stopEmitOnly", false);
            });

            USEventExtensions.RegisterDeserializer<USShakeEvent>((table, data) =>
            {
                USEventExtensions.USEventBase_FromTable(table, data);
                data.m_curveId = table.Get("curveId", 0);
                data.m_power = table.Get("power", 1.0f);
                data.m_shakeType = LuaSerializer.ReadTableValue<PelroTo.TimelineShaker.Type>(table, "shakeType");
                data.m_target = LuaSerializer.ReadTableValue<Transform>(table, "target");
            });
        }
    }
}
