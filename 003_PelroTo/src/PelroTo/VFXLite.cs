using UnityEngine;


namespace PelroTo
{
    /// <summary>
    /// VFXParam
    /// </summary>
    public enum VFXState
    {
        /// <summary>
        /// Invalid is zero, so a default-initialised state reads as invalid.
        /// </summary>
        Invalid = 0,

        New,                    // VFX Play

        Playing,                // VFX Is Playing
        Stoped,                 // VFX Is Stoped
        Finished,               // VFX is Finished.
    }

    public enum VFXType
    {
        /// <summary>
        /// Normal is zero, so the default type plays a single cycle.
        /// </summary>
        Normal = 0,    // Cycle 1
        Looper,	       // Cycle N
        Missile,	   // Flying Mode
        Laser,	       // For LaserBack Attack
    }
}
