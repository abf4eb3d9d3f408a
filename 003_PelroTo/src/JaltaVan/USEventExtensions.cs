/*
 * Converts sequencer events (USEventBase and its subclasses) to and from Lua tables, with one
 * writer and one reader per event class. Two static dictionaries, keyed by the short class name,
 * map each name to its writer and its reader; the static constructor fills them with the built-in
 * kinds, and the Register methods add more. ToTable dispatches on the event's runtime class name,
 * and each subclass writer first calls USEventBase_ToTable for the shared fields, then adds its
 * own. ReadFromTable goes the other way: it reads the Type key, picks the reader, builds a new
 * GameObject with a component of the matching class, and lets the reader fill it. Several writers
 * leave out a field that holds its usual value, and the matching reader uses that value as its
 * fallback, so tables stay short and still read back the same.
 */
namespace JaltaVan
{
    using System;
    using System.Collections.Generic;
    using Common;
    using UnityEngine;
    using UniLua;
    using static UniLuax.LuaTinker;

    /// <summary>
    /// Holds no per-event state: everything it keeps is in the two registries below, which every
    /// caller shares.
    /// </summary>
    public static class USEventExtensions
    {
        /// <summary>
        /// Writers keyed by short class name (Type.Name, without namespace). Dictionary.Add throws
        /// on a duplicate key, so each name holds one writer, and classes with the same short name
        /// in different namespaces share one slot.
        /// </summary>
        private static Dictionary<string, Func<ILuaState, USEventBase, Table>> m_toTableFunc = new Dictionary<string, Func<ILuaState, USEventBase, Table>>();
        /// <summary>
        /// Readers keyed the same way, but the key is matched against the Type string stored in a
        /// table, not against a class; RegisterDeserializerByName can add names that are not class
        /// names.
        /// </summary>
        private static Dictionary<string, Action<Table, USEventBase>> m_fromTableFunc = new Dictionary<string, Action<Table, USEventBase>>();

        /// <summary>
        /// Writes the fields every event shares and returns the table for a subclass writer to
        /// extend. Type and FireTime are always written; Name only when the object's name differs
        /// from the class name, Duration only when it is not -1, FireOnSkip only when true.
        /// Example: a USPlayAudioEvent named "USPlayAudioEvent" with Duration -1, FireOnSkip false
        /// and FireTime 2.5 yields {Type="USPlayAudioEvent", FireTime=2.5}.
        /// </summary>
        public static Table USEventBase_ToTable(ILuaState L, USEventBase data)
        {
            var table = new Table(L);
            LuaSerializer.SetTableValue(table, "Type", data.GetType().Name);
            // Name can be left out when it equals the class name because ReadFromTable falls back
            // to the Type string when naming the new GameObject, which gives the same name.
            if (data.GetType().Name != data.name)
                LuaSerializer.SetTableValue(table, "Name", data.name);
            if (data.Duration != -1)
                LuaSerializer.SetTableValue(table, "Duration", data.Duration);
            if (data.FireOnSkip)
                LuaSerializer.SetTableValue(table, "FireOnSkip", data.FireOnSkip);
            LuaSerializer.SetTableValue(table, "FireTime", data.FireTime);

            return table;
        }

        /// <summary>
        /// Reads the shared fields onto an event that already exists; Type and Name are not read
        /// here because ReadFromTable has already used them to pick the class and name the
        /// GameObject.
        /// </summary>
        public static void USEventBase_FromTable(Table table, USEventBase _data)
        {
            // The -1 fallback is the very value the writer leaves out, so an omitted Duration
            // reads back as -1.
            _data.Duration = table.Get<float>("Duration", -1);
            _data.FireOnSkip = table.Get<bool>("FireOnSkip");
            _data.FireTime = table.Get<float>("FireTime");
        }

        /// <summary>
        /// The dispatch tables key on the event's short class name, which is how this writer
        /// expects the as cast to yield a USPlayAnimEvent. The clip name is always written,
        /// wrapMode only when not Once, playbackSpeed only when not 1.
        /// </summary>
        private static Table USPlayAnimEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var typedEvent = _data as USPlayAnimEvent;
            var table = USEventBase_ToTable(L, typedEvent);

            LuaSerializer.SetTableValue(table, "animationClipName", typedEvent.GetAnimationClipName());

            if (typedEvent.wrapMode != WrapMode.Once)
                LuaSerializer.SetTableValue(table, "wrapMode", typedEvent.wrapMode);
            
            if (typedEvent.playbackSpeed != 1.0f)
                LuaSerializer.SetTableValue(table, "playbackSpeed", typedEvent.playbackSpeed);

            return table;
        }

        private static void USPlayAnimEvent_FromTable(Table table, USEventBase _data)
        {
            var typedEvent = _data as USPlayAnimEvent;
            USEventBase_FromTable(table, typedEvent);

            typedEvent.SetAnimationClipName(table.Get<string>("animationClipName"));
            // Fallbacks mirror the writer: a table without wrapMode or playbackSpeed reads back as
            // Once and 1.0. For example, an event saved at speed 1 has no playbackSpeed key and
            // gets 1.0 again here.
            typedEvent.wrapMode = LuaSerializer.ReadTableValue(table, "wrapMode", WrapMode.Once);
            typedEvent.playbackSpeed = table.Get<float>("playbackSpeed", 1.0f);
        }

        /// <summary>
        /// Same pattern as the plain animation writer with three more optional fields: blendMode is
        /// written only when not Blend, animationWeight only when not 1, and animationLayer only
        /// when not 0.
        /// </summary>
        private static Table USPlayAdvancedAnimEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var typedEvent = _data as USPlayAdvancedAnimEvent;
            var table = USEventBase_ToTable(L, typedEvent);

            table.Set("animationClipName", typedEvent.GetAnimationClipName());

            if (typedEvent.wrapMode != WrapMode.Once)
                LuaSerializer.SetTableValue(table, "wrapMode", typedEvent.wrapMode);

            if (typedEvent.blendMode != AnimationBlendMode.Blend)
                LuaSerializer.SetTableValue(table, "blendMode", typedEvent.blendMode);

            if (typedEvent.playbackSpeed != 1.0f)
                LuaSerializer.SetTableValue(table, "playbackSpeed", typedEvent.playbackSpeed);

            if (typedEvent.animationWeight != 1.0f)
                LuaSerializer.SetTableValue(table, "animationWeight", typedEvent.animationWeight);

            if (typedEvent.animationLayer != 0)
                LuaSerializer.SetTableValue(table, "animationLayer", typedEvent.animationLayer);
            
            return table;
        }

        private static void USPlayAdvancedAnimEvent_FromTable(Table table, USEventBase _data)
        {
            var typedEvent = _data as USPlayAdvancedAnimEvent;
            USEventBase_FromTable(table, typedEvent);

            typedEvent.SetAnimationClipName(table.Get<string>("animationClipName"));
            typedEvent.wrapMode = LuaSerializer.ReadTableValue(table, "wrapMode", WrapMode.Once);
            // blendMode here and animationLayer below are read with no explicit fallback, unlike
            // wrapMode, playbackSpeed and animationWeight, whose fallbacks equal the values the
            // writer omits.
            typedEvent.blendMode = LuaSerializer.ReadTableValue<AnimationBlendMode>(table, "blendMode");
            typedEvent.playbackSpeed = table.Get<float>("playbackSpeed", 1.0f);
            typedEvent.animationWeight = table.Get<float>("animationWeight", 1.0f);
            typedEvent.animationLayer = table.Get<int>("animationLayer");
        }

        /// <summary>
        /// Writes the time-scale curve every time; how an AnimationCurve becomes a Lua value is
        /// left to LuaSerializer.SetTableValue, and the reader asks for an AnimationCurve back.
        /// </summary>
        private static Table USTimeScaleEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var typedEvent = _data as USTimeScaleEvent;
            var table = USEventBase_ToTable(L, typedEvent);
            
            LuaSerializer.SetTableValue(table, "scaleCurve", typedEvent.scaleCurve);

            return table;
        }

        private static void USTimeScaleEvent_FromTable(Table table, USEventBase _data)
        {
            var typedEvent = _data as USTimeScaleEvent;
            USEventBase_FromTable(table, typedEvent);
            typedEvent.scaleCurve = LuaSerializer.ReadTableValue<AnimationCurve>(table, "scaleCurve");
        }

        /// <summary>
        /// Message events add one string field, written every time and read back with
        /// table.Get&lt;string&gt;.
        /// </summary>
        private static Table USMessageEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var typedEvent = _data as USMessageEvent;
            var table = USEventBase_ToTable(L, typedEvent);
            
            LuaSerializer.SetTableValue(table, "message", typedEvent.message);

            return table;
        }

        private static void USMessageEvent_FromTable(Table table, USEventBase _data)
        {
            var typedEvent = _data as USMessageEvent;
            USEventBase_FromTable(table, typedEvent);
            typedEvent.message = table.Get<string>("message");
        }

        /// <summary>
        /// Writes the colour through LuaSerializer every time; the reader asks for it back as a
        /// Color.
        /// </summary>
        private static Table USChangeColor_ToTable(ILuaState L, USEventBase _data)
        {
            var typedEvent = _data as USChangeColor;
            var table = USEventBase_ToTable(L, typedEvent);
            
            LuaSerializer.SetTableValue(table, "newColor", typedEvent.newColor);

            return table;
        }

        private static void USChangeColor_FromTable(Table table, USEventBase _data)
        {
            var typedEvent = _data as USChangeColor;
            USEventBase_FromTable(table, typedEvent);
            typedEvent.newColor = LuaSerializer.ReadTableValue<Color>(table, "newColor");
        }

        /// <summary>
        /// enable is written every time, true or false, so the reader always finds the key.
        /// </summary>
        private static Table USMeshRenderDisable_ToTable(ILuaState L, USEventBase _data)
        {
            var typedEvent = _data as USMeshRenderDisable;
            var table = USEventBase_ToTable(L, typedEvent);
            
            LuaSerializer.SetTableValue(table, "enable", typedEvent.enable);

            return table;
        }

        private static void USMeshRenderDisable_FromTable(Table table, USEventBase _data)
        {
            var typedEvent = _data as USMeshRenderDisable;
            USEventBase_FromTable(table, typedEvent);
            typedEvent.enable = table.Get<bool>("enable");
        }

        /// <summary>
        /// The curve is stored under the key AnimationCurve rather than under its field name; the
        /// reader uses the same key, so the two must change together.
        /// </summary>
        private static Table USMatchObjectEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var typedEvent = _data as USMatchObjectEvent;
            var table = USEventBase_ToTable(L, typedEvent);
            
            LuaSerializer.SetTableValue(table, "objectToMatch", typedEvent.objectToMatch);
            LuaSerializer.SetTableValue(table, "AnimationCurve", typedEvent.inCurve);

            return table;
        }

        private static void USMatchObjectEvent_FromTable(Table table, USEventBase _data)
        {
            var typedEvent = _data as USMatchObjectEvent;
            USEventBase_FromTable(table, typedEvent);
            typedEvent.objectToMatch = LuaSerializer.ReadTableValue<GameObject>(table, "objectToMatch");
            typedEvent.inCurve = LuaSerializer.ReadTableValue<AnimationCurve>(table, "AnimationCurve");
        }

        /// <summary>
        /// Stores the target GameObject and the rotation flag, both every time; the reader takes
        /// them back as GameObject and bool.
        /// </summary>
        private static Table USWarpToObject_ToTable(ILuaState L, USEventBase _data)
        {
            var typedEvent = _data as USWarpToObject;
            var table = USEventBase_ToTable(L, typedEvent);
            
            LuaSerializer.SetTableValue(table, "objectToWarpTo", typedEvent.objectToWarpTo);
            LuaSerializer.SetTableValue(table, "useObjectRotation", typedEvent.useObjectRotation);

            return table;
        }

        private static void USWarpToObject_FromTable(Table table, USEventBase _data)
        {
            var typedEvent = _data as USWarpToObject;
            USEventBase_FromTable(table, typedEvent);
            typedEvent.objectToWarpTo = LuaSerializer.ReadTableValue<GameObject>(table, "objectToWarpTo");
            typedEvent.useObjectRotation = table.Get<bool>("useObjectRotation");
        }

        /// <summary>
        /// parent and child are stored under the keys objectToWarpTo and useObjectRotation, the
        /// same keys the warp event uses for its own fields. The reader reads from those same keys,
        /// so renaming the keys on one side alone breaks the round trip.
        /// </summary>
        private static Table USParentAndResetObjectEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var typedEvent = _data as USParentAndResetObjectEvent;
            var table = USEventBase_ToTable(L, typedEvent);
            
            LuaSerializer.SetTableValue(table, "objectToWarpTo", typedEvent.parent);
            LuaSerializer.SetTableValue(table, "useObjectRotation", typedEvent.child);

            return table;
        }

        private static void USParentAndResetObjectEvent_FromTable(Table table, USEventBase _data)
        {
            var typedEvent = _data as USParentAndResetObjectEvent;
            USEventBase_FromTable(table, typedEvent);
            typedEvent.parent = LuaSerializer.ReadTableValue<Transform>(table, "objectToWarpTo");
            typedEvent.child = LuaSerializer.ReadTableValue<Transform>(table, "useObjectRotation");
        }

        /// <summary>
        /// Stores the receiving GameObject and the action string, both every time.
        /// </summary>
        private static Table USSendMessageEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var typedEvent = _data as USSendMessageEvent;
            var table = USEventBase_ToTable(L, typedEvent);
            
            LuaSerializer.SetTableValue(table, "receiver", typedEvent.receiver);
            LuaSerializer.SetTableValue(table, "action", typedEvent.action);

            return table;
        }

        private static void USSendMessageEvent_FromTable(Table table, USEventBase _data)
        {
            var typedEvent = _data as USSendMessageEvent;
            USEventBase_FromTable(table, typedEvent);
            typedEvent.receiver = LuaSerializer.ReadTableValue<GameObject>(table, "receiver");
            typedEvent.action = table.Get<string>("action");
        }

        /// <summary>
        /// Unlike the play, skip, stop and rate events, this writes the USSequencer itself rather
        /// than its transform, and only when it is set; its reader asks for a USSequencer directly
        /// instead of going through ReadSequence.
        /// </summary>
        private static Table USPauseSequenceEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var typedEvent = _data as USPauseSequenceEvent;
            var table = USEventBase_ToTable(L, typedEvent);

            if (typedEvent.sequence != null)
                LuaSerializer.SetTableValue(table, "sequence", typedEvent.sequence);

            return table;
        }

        private static void USPauseSequenceEvent_FromTable(Table table, USEventBase _data)
        {
            var typedEvent = _data as USPauseSequenceEvent;
            USEventBase_FromTable(table, typedEvent);
            typedEvent.sequence = LuaSerializer.ReadTableValue<USSequencer>(table, "sequence");
        }

        /// <summary>
        /// The sequence is written as its Transform, and restartSequencer is written only inside
        /// the same null check, so an event with no sequence produces just the shared fields.
        /// </summary>
        private static Table USPlaySequenceEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var typedEvent = _data as USPlaySequenceEvent;
            var table = USEventBase_ToTable(L, typedEvent);
            
            if (typedEvent.sequence != null)
            {
                LuaSerializer.SetTableValue(table, "sequence", typedEvent.sequence.transform);
                LuaSerializer.SetTableValue(table, "restartSequencer", typedEvent.restartSequencer);
            }

            return table;
        }

        private static void USPlaySequenceEvent_FromTable(Table table, USEventBase _data)
        {
            var typedEvent = _data as USPlaySequenceEvent;
            USEventBase_FromTable(table, typedEvent);
            typedEvent.sequence = ReadSequence(table);
            // restartSequencer is read whether or not a sequence was stored.
            typedEvent.restartSequencer = table.Get<bool>("restartSequencer");
        }

        /// <summary>
        /// Inverse of the writers that store sequence.transform: reads the Transform under the key
        /// sequence and returns the USSequencer component on it, or null when the key gave no
        /// Transform.
        /// </summary>
        private static USSequencer ReadSequence(Table table)
        {
            var sequenceTransform = LuaSerializer.ReadTableValue<Transform>(table, "sequence");
            return sequenceTransform != null ? sequenceTransform.GetComponent<USSequencer>() : null;
        }

        /// <summary>
        /// The sequence is optional, but skipToEnd and skipToTime are written every time, so both
        /// come back even when no sequence is set.
        /// </summary>
        private static Table USSkipSequenceEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var typedEvent = _data as USSkipSequenceEvent;
            var table = USEventBase_ToTable(L, typedEvent);
            
            if (typedEvent.sequence != null)
                LuaSerializer.SetTableValue(table, "sequence", typedEvent.sequence.transform);

            LuaSerializer.SetTableValue(table, "skipToEnd", typedEvent.skipToEnd);
            LuaSerializer.SetTableValue(table, "skipToTime", typedEvent.skipToTime);

            return table;
        }

        private static void USSkipSequenceEvent_FromTable(Table table, USEventBase _data)
        {
            var typedEvent = _data as USSkipSequenceEvent;
            USEventBase_FromTable(table, typedEvent);

            typedEvent.sequence = ReadSequence(table);

            typedEvent.skipToEnd = table.Get<bool>("skipToEnd");
            typedEvent.skipToTime = table.Get<float>("skipToTime");
        }

        /// <summary>
        /// Beyond the shared fields, only the optional sequence reference is written, as its
        /// Transform.
        /// </summary>
        private static Table USStopSequenceEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var typedEvent = _data as USStopSequenceEvent;
            var table = USEventBase_ToTable(L, typedEvent);
            
            if (typedEvent.sequence != null)
                LuaSerializer.SetTableValue(table, "sequence", typedEvent.sequence.transform);

            return table;
        }

        private static void USStopSequenceEvent_FromTable(Table table, USEventBase _data)
        {
            var typedEvent = _data as USStopSequenceEvent;
            USEventBase_FromTable(table, typedEvent);
            typedEvent.sequence = ReadSequence(table);
        }

        /// <summary>
        /// playbackRate is written even when sequence is null; the reader restores the sequence
        /// through ReadSequence.
        /// </summary>
        private static Table USSetPlaybackRateEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var typedEvent = _data as USSetPlaybackRateEvent;
            var table = USEventBase_ToTable(L, typedEvent);
            
            if (typedEvent.sequence != null)
                LuaSerializer.SetTableValue(table, "sequence", typedEvent.sequence.transform);
            LuaSerializer.SetTableValue(table, "playbackRate", typedEvent.playbackRate);

            return table;
        }

        private static void USSetPlaybackRateEvent_FromTable(Table table, USEventBase _data)
        {
            var typedEvent = _data as USSetPlaybackRateEvent;
            USEventBase_FromTable(table, typedEvent);
            typedEvent.sequence = ReadSequence(table);
            typedEvent.playbackRate = table.Get<float>("playbackRate");
        }

        /// <summary>
        /// enable is written every time and read back as a bool.
        /// </summary>
        private static Table USEnableObjectEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var typedEvent = _data as USEnableObjectEvent;
            var table = USEventBase_ToTable(L, typedEvent);
            
            LuaSerializer.SetTableValue(table, "enable", typedEvent.enable);

            return table;
        }

        private static void USEnableObjectEvent_FromTable(Table table, USEventBase _data)
        {
            var typedEvent = _data as USEnableObjectEvent;
            USEventBase_FromTable(table, typedEvent);
            typedEvent.enable = table.Get<bool>("enable");
        }

        /// <summary>
        /// The parent is written as the field holds it and read back as a Transform.
        /// </summary>
        private static Table USAttachToParentEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var typedEvent = _data as USAttachToParentEvent;
            var table = USEventBase_ToTable(L, typedEvent);
            
            LuaSerializer.SetTableValue(table, "parentObject", typedEvent.parentObject);

            return table;
        }

        private static void USAttachToParentEvent_FromTable(Table table, USEventBase _data)
        {
            var typedEvent = _data as USAttachToParentEvent;
            USEventBase_FromTable(table, typedEvent);
            typedEvent.parentObject = LuaSerializer.ReadTableValue<Transform>(table, "parentObject");
        }

        /// <summary>
        /// Writes the UI layer, fade curve and fade colour, all three every time; the reader
        /// converts the layer back to the nested USEventBase.UILayer type.
        /// </summary>
        private static Table USFadeScreenEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var typedEvent = _data as USFadeScreenEvent;
            var table = USEventBase_ToTable(L, typedEvent);
            
            LuaSerializer.SetTableValue(table, "uiLayer", typedEvent.uiLayer);
            LuaSerializer.SetTableValue(table, "fadeCurve", typedEvent.fadeCurve);
            LuaSerializer.SetTableValue(table, "fadeColour", typedEvent.fadeColour);

            return table;
        }

        private static void USFadeScreenEvent_FromTable(Table table, USEventBase _data)
        {
            var typedEvent = _data as USFadeScreenEvent;
            USEventBase_FromTable(table, typedEvent);
            typedEvent.uiLayer = LuaSerializer.ReadTableValue<USEventBase.UILayer>(table, "uiLayer");
            typedEvent.fadeCurve = LuaSerializer.ReadTableValue<AnimationCurve>(table, "fadeCurve");
            typedEvent.fadeColour = LuaSerializer.ReadTableValue<Color>(table, "fadeColour");
        }

        /// <summary>
        /// Only the fade curve is added, and it is read back as an AnimationCurve.
        /// </summary>
        private static Table USFadeAudioEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var typedEvent = _data as USFadeAudioEvent;
            var table = USEventBase_ToTable(L, typedEvent);
            
            LuaSerializer.SetTableValue(table, "fadeCurve", typedEvent.fadeCurve);

            return table;
        }

        private static void USFadeAudioEvent_FromTable(Table table, USEventBase _data)
        {
            var typedEvent = _data as USFadeAudioEvent;
            USEventBase_FromTable(table, typedEvent);
            typedEvent.fadeCurve = LuaSerializer.ReadTableValue<AnimationCurve>(table, "fadeCurve");
        }

        /// <summary>
        /// pause is written every time, so the same event type serves both pausing and resuming.
        /// </summary>
        private static Table USPauseResumeAudioEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var typedEvent = _data as USPauseResumeAudioEvent;
            var table = USEventBase_ToTable(L, typedEvent);
            
            LuaSerializer.SetTableValue(table, "pause", typedEvent.pause);

            return table;
        }

        private static void USPauseResumeAudioEvent_FromTable(Table table, USEventBase _data)
        {
            var typedEvent = _data as USPauseResumeAudioEvent;
            USEventBase_FromTable(table, typedEvent);
            typedEvent.pause = table.Get<bool>("pause");
        }

        /// <summary>
        /// audioClip is always written and read back as an AudioClip; loop is written only when
        /// true.
        /// </summary>
        private static Table USPlayAudioEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var typedEvent = _data as USPlayAudioEvent;
            var table = USEventBase_ToTable(L, typedEvent);
            
            LuaSerializer.SetTableValue(table, "audioClip", typedEvent.audioClip);
            if (typedEvent.loop)
                LuaSerializer.SetTableValue(table, "loop", typedEvent.loop);

            return table;
        }

        private static void USPlayAudioEvent_FromTable(Table table, USEventBase _data)
        {
            var typedEvent = _data as USPlayAudioEvent;
            USEventBase_FromTable(table, typedEvent);
            typedEvent.audioClip = LuaSerializer.ReadTableValue<AudioClip>(table, "audioClip");
            typedEvent.loop = table.Get<bool>("loop");
        }

        /// <summary>
        /// Stop-audio events carry no fields of their own, so the table is exactly the shared one.
        /// </summary>
        private static Table USStopAudioEvent_ToTable(ILuaState L, USEventBase _data)
        {
            var typedEvent = _data as USStopAudioEvent;
            return USEventBase_ToTable(L, typedEvent);
        }

        private static void USStopAudioEvent_FromTable(Table table, USEventBase _data)
        {
            var typedEvent = _data as USStopAudioEvent;
            USEventBase_FromTable(table, typedEvent);
        }

        /**
         * 
         * USEvent Registration for Serialization.
         * 
         **/
        static USEventExtensions()
        {
            // The runtime runs this constructor before any static member of the class is first
            // used, so these built-in entries exist before any RegisterSerializer or
            // RegisterDeserializer call; registering one of these names again throws from
            // Dictionary.Add. The USEventBase entry serves an event whose runtime class is exactly
            // USEventBase.
            m_toTableFunc.Add("USEventBase", USEventBase_ToTable);
            m_toTableFunc.Add("USPlayAnimEvent", USPlayAnimEvent_ToTable);
            m_toTableFunc.Add("USPlayAdvancedAnimEvent", USPlayAdvancedAnimEvent_ToTable);
            m_toTableFunc.Add("USTimeScaleEvent", USTimeScaleEvent_ToTable);
            m_toTableFunc.Add("USMessageEvent", USMessageEvent_ToTable);
            m_toTableFunc.Add("USChangeColor", USChangeColor_ToTable);
            m_toTableFunc.Add("USMeshRenderDisable", USMeshRenderDisable_ToTable);
            m_toTableFunc.Add("USMatchObjectEvent", USMatchObjectEvent_ToTable);
            m_toTableFunc.Add("USWarpToObject", USWarpToObject_ToTable);
            m_toTableFunc.Add("USParentAndResetObjectEvent", USParentAndResetObjectEvent_ToTable);
            m_toTableFunc.Add("USSendMessageEvent", USSendMessageEvent_ToTable);
            m_toTableFunc.Add("USPlaySequenceEvent", USPlaySequenceEvent_ToTable);
            m_toTableFunc.Add("USPauseSequenceEvent", USPauseSequenceEvent_ToTable);
            m_toTableFunc.Add("USSkipSequenceEvent", USSkipSequenceEvent_ToTable);
            m_toTableFunc.Add("USStopSequenceEvent", USStopSequenceEvent_ToTable);
            m_toTableFunc.Add("USSetPlaybackRateEvent", USSetPlaybackRateEvent_ToTable);
            m_toTableFunc.Add("USEnableObjectEvent", USEnableObjectEvent_ToTable);
            m_toTableFunc.Add("USAttachToParentEvent", USAttachToParentEvent_ToTable);
            m_toTableFunc.Add("USFadeScreenEvent", USFadeScreenEvent_ToTable);
            m_toTableFunc.Add("USFadeAudioEvent", USFadeAudioEvent_ToTable);
            m_toTableFunc.Add("USPauseResumeAudioEvent", USPauseResumeAudioEvent_ToTable);
            m_toTableFunc.Add("USPlayAudioEvent", USPlayAudioEvent_ToTable);
            m_toTableFunc.Add("USStopAudioEvent", USStopAudioEvent_ToTable);                

            // Readers are registered under the same names as the writers; a name present in only
            // one table can be written but not read, or the reverse.
            m_fromTableFunc.Add("USEventBase", USEventBase_FromTable);
            m_fromTableFunc.Add("USPlayAnimEvent", USPlayAnimEvent_FromTable);
            m_fromTableFunc.Add("USPlayAdvancedAnimEvent", USPlayAdvancedAnimEvent_FromTable);
            m_fromTableFunc.Add("USTimeScaleEvent", USTimeScaleEvent_FromTable);
            m_fromTableFunc.Add("USMessageEvent", USMessageEvent_FromTable);
            m_fromTableFunc.Add("USChangeColor", USChangeColor_FromTable);
            m_fromTableFunc.Add("USMeshRenderDisable", USMeshRenderDisable_FromTable);
            m_fromTableFunc.Add("USMatchObjectEvent", USMatchObjectEvent_FromTable);
            m_fromTableFunc.Add("USWarpToObject", USWarpToObject_FromTable);
            m_fromTableFunc.Add("USParentAndResetObjectEvent", USParentAndResetObjectEvent_FromTable);
            m_fromTableFunc.Add("USSendMessageEvent", USSendMessageEvent_FromTable);
            m_fromTableFunc.Add("USPlaySequenceEvent", USPlaySequenceEvent_FromTable);
            m_fromTableFunc.Add("USPauseSequenceEvent", USPauseSequenceEvent_FromTable);
            m_fromTableFunc.Add("USSkipSequenceEvent", USSkipSequenceEvent_FromTable);
            m_fromTableFunc.Add("USStopSequenceEvent", USStopSequenceEvent_FromTable);
            m_fromTableFunc.Add("USSetPlaybackRateEvent", USSetPlaybackRateEvent_FromTable);
            m_fromTableFunc.Add("USEnableObjectEvent", USEnableObjectEvent_FromTable);
            m_fromTableFunc.Add("USAttachToParentEvent", USAttachToParentEvent_FromTable);
            m_fromTableFunc.Add("USFadeScreenEvent", USFadeScreenEvent_FromTable);
            m_fromTableFunc.Add("USFadeAudioEvent", USFadeAudioEvent_FromTable);
            m_fromTableFunc.Add("USPauseResumeAudioEvent", USPauseResumeAudioEvent_FromTable);
            m_fromTableFunc.Add("USPlayAudioEvent", USPlayAudioEvent_FromTable);
            m_fromTableFunc.Add("USStopAudioEvent", USStopAudioEvent_FromTable);                
        }
        
        /// <summary>
        /// Wraps a typed writer so it fits the untyped registry: the lambda casts with as, then
        /// calls f. The key is typeof(T).Name, so the writer is found only for events whose runtime
        /// class has exactly that short name, not for subclasses of T.
        /// </summary>
        public static void RegisterSerializer<T>(Func<ILuaState, T, Table> f) where T : USEventBase
        {
            Func<ILuaState, USEventBase, Table> foo = (l, e) => f(l, e as T);
            m_toTableFunc.Add(typeof(T).Name, foo);
        }
        
        /// <summary>
        /// Typed counterpart for readers, keyed the same way; for ReadFromTable to find it, the key
        /// must equal the Type string that USEventBase_ToTable writes, which is the runtime class's
        /// short name.
        /// </summary>
        public static void RegisterDeserializer<T>(Action<Table, T> f) where T : USEventBase
        {
            Action<Table, USEventBase> foo = (t, e) => f(t, e as T);
            m_fromTableFunc.Add(typeof(T).Name, foo);
        }

        /// <summary>
        /// Registers a reader under an arbitrary name. This covers a name whose class is resolved
        /// only through the lookup in ReadFromTable; a name that finds no class is not read.
        /// </summary>
        public static void RegisterDeserializerByName(string name, Action<Table, USEventBase> f)
        {
            // As with the other registrations, a name that is already present throws from
            // Dictionary.Add.
            Action<Table, USEventBase> foo = (t, e) => f(t, e);
            m_fromTableFunc.Add(name, foo);
        }

        /// <summary>
        /// Dispatches on the runtime class's short name only; base classes are not tried, so a
        /// subclass of a registered event with no entry of its own is logged as unknown and gets
        /// Table.Empty instead of a partial table.
        /// </summary>
        public static Table ToTable(this USEventBase data, ILuaState L)
        {
            Func<ILuaState, USEventBase, Table> foo;
            if (!m_toTableFunc.TryGetValue(data.GetType().Name, out foo))
            {
                LogFile.Instance.LogError("USTimelineExtensions: Unknown USTimeline type: {0}", data.GetType().Name);
                return Table.Empty;
            }
            
            return foo(L, data);
        }
        
        /// <summary>
        /// Builds a new event from a table. value is set to null first so the out parameter is
        /// assigned on every path; it stays null, and an error is logged, when the Type has no
        /// reader, when no class of that name is found, or when the added component is not a
        /// USEventBase.
        /// </summary>
        public static void ReadFromTable(Table table, out USEventBase value)
        {
            value = null;
            Action<Table, USEventBase> foo;

            // Type selects both the reader and the class; the reader is chosen by this string, not
            // by the class the lookup finds.
            string type = table.Get<string>("Type");
            if (m_fromTableFunc.TryGetValue(type, out foo))
            {
                // Name falls back to the type string, matching the writer, which omits Name when
                // it equals the class name.
                string name = table.Get<string>("Name", type);
                Type obj = null;
                // If a lookup throws, the exception is dropped and the code goes on with whatever
                // obj holds.
                try {
                    // Lookup order matters: a class in JaltaVanEx wins over one of the same short
                    // name in JaltaVan, which wins over a type with no namespace. This lets a
                    // project shadow a built-in event kind by declaring a class with the same name
                    // in JaltaVanEx.
                    TypeHelper.TryFindType(string.Format("JaltaVanEx.{0}", type), out obj);
                    if (obj == null)
                        TypeHelper.TryFindType(string.Format("JaltaVan.{0}", type), out obj);
                    if (obj == null)
                        TypeHelper.TryFindType(type, out obj);
                } catch (Exception) {
                }

                if (obj != null)
                {
                    // Each successful read creates a new GameObject that carries the event; the
                    // caller gets the component and reaches the object through it.
                    var go = new GameObject(name);
                    value = go.AddComponent(obj) as USEventBase;
                    if (value != null)
                    {
                        // The reader runs only after the component exists, because every reader
                        // writes into an existing instance rather than creating one.
                        foo(table, value);
                        return;
                    }
                    // Removes the GameObject made for a class that did not yield a USEventBase
                    // component, then falls through to the error log.
                    UnityEngine.Object.Destroy(go);
                }
            }

            // Reached on every failure path; a successful read returns above.
            LogFile.Instance.LogError("USEventExtensions: Unknown USEvent type: {0}", type);
        }
    }
}
