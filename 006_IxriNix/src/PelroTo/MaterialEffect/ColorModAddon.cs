/*
 * Base class for tint effects layered over a BaseMaterialFSM's current state. A static table
 * indexed by ColorModAddonType gives each type its uniqueness, priority and factory; Create builds
 * an instance through it, and CompareTo orders instances by priority. The FSM calls Start, Update,
 * Reflush and End, which wrap the virtual hooks in try/catch and log failures. The first addon to
 * start and the last to end reset the tint RGB to white.
 */
using System;
using UnityEngine;
using UnityEngine.Profiling;

namespace PelroTo.MaterialEffect
{
	public class ColorModAddon : System.IComparable<ColorModAddon>
    {
        protected BaseMaterialFSM m_fsm;
        protected Int32 m_instId;
        protected ColorModAddonType m_type;

        public ColorModAddon(BaseMaterialFSM fsm, ColorModAddonType type)
        {
            m_fsm = fsm;
            m_type = type;
        }

        /// <summary>
        /// Shared by all addons and starting at 1, so 0 never names an addon and StartAddonEffect
        /// can return it for failure.
        /// </summary>
        static int _IdGen = 1;
        public static int GenId() { return _IdGen++; }
        public int id { get { return m_instId; } }
        public ColorModAddonType type { get { return m_type; } }
        public BaseMaterialFSM fsm { get { return m_fsm; } }
        public static EffectDetail[] effectDetails { get { return _EffectDetails; } }
        /// <summary>
        /// Looked up by (int)type, so each entry's position must equal its type's enum value.
        /// </summary>
        static readonly EffectDetail[] _EffectDetails = new[]{
            new EffectDetail(){
                type = ColorModAddonType.Blink, unique = false, modType = ColorModifyType.Replace, priority = 0,
                ctor = (fsm)=>new ColorModAddons.CMA_Blink(fsm)},
            new EffectDetail(){
                type = ColorModAddonType.Flicker, unique = true, modType = ColorModifyType.Replace, priority = 0,
                ctor = (fsm)=>new ColorModAddons.CMA_Flickering(fsm)},
            new EffectDetail(){
                type = ColorModAddonType.Poisoned, unique = true, modType = ColorModifyType.Modulate, priority = 1,
                ctor = (fsm)=>new ColorModAddons.CMA_Poisoned(fsm)},
            new EffectDetail(){
                type = ColorModAddonType.Frozen, unique = true, modType = ColorModifyType.Modulate, priority = 1,
                ctor = (fsm)=>new ColorModAddons.CMA_Frozen(fsm)},
        };
        
        /// <summary>
        /// The id is assigned before the try block, so an addon whose OnStart throws still gets an
        /// id.
        /// </summary>
        public void Start(bool theFirst)
        {
            m_instId = GenId();
            try
            {
                if (theFirst)
                    fsm.CommitPropsToShaders(ShaderFactory._TintColor, Color.white, ColorFieldMask.RGB, ColorModifyType.Replace);
                OnStart();
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }
        /// <summary>
        /// theLast is true when no other addon will remain, and only then is the tint RGB reset to
        /// white after OnEnd.
        /// </summary>
        public void End(bool theLast)
        {
            try
            {
                OnEnd();
                if (theLast)
                    fsm.CommitPropsToShaders(ShaderFactory._TintColor, Color.white, ColorFieldMask.RGB, ColorModifyType.Replace);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }

        /** update the addon's effect, return true to keep it updated, otherwise the addon will be removed from FSM*/
        public bool Update(float dt)
        {
            try
            {
                return OnUpdate(dt);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
            // A throwing OnUpdate counts as keep-alive, so the addon stays in the list.
            return true;
        }
        public void Reflush()
        {
            try
            {
                OnReflush();
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }

        public struct EffectDetail
        {
            public ColorModAddonType type;
            public bool unique;
            public ColorModifyType modType;
            public int priority;
            public System.Func<BaseMaterialFSM, ColorModAddon> ctor;
        }
        /// <summary>
        /// Difference of table priorities, negative when this addon sorts first; Blink and Flicker
        /// (0) come before Poisoned and Frozen (1).
        /// </summary>
        public int CompareTo(ColorModAddon other)
        {
            return _EffectDetails[(int)this.type].priority - _EffectDetails[(int)other.type].priority;
        }
        protected virtual void OnStart() { }
        protected virtual void OnEnd() { }
        /// <summary>
        /// The default hook keeps the addon forever; subclasses return false to be removed.
        /// </summary>
        protected virtual bool OnUpdate(float dt) { return true; }
        protected virtual void OnReflush() { }

        public static EffectDetail GetDetail(ColorModAddonType type)
        {
            return _EffectDetails[(int)type];
        }
        public static ColorModAddon Create(ColorModAddonType type, BaseMaterialFSM fsm)
        {
            return GetDetail(type).ctor(fsm);
        }

    }
}
