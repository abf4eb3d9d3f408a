using UnityEngine;

namespace PelroTo
{
    // only use by State Machine
    public enum PFSMStateParam
    {
        /// <summary>
        /// Zero is Undefine, so an unset parameter never reads as a real display state.
        /// </summary>
        Undefine = 0,

        PosDisplayState = 2,        // Normal Logic
        AnimDisplayState = 3,
    }
}
