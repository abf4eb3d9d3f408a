/*
 * Declares VFX quality and LOD levels, plus three False/True option enums.
 */
using UnityEngine;

namespace PelroTo
{
    public enum VFXQualityLevel
    {
        /// <summary>
        /// Starting at 1 makes Middle 2 and High 3; Default aliases Middle.
        /// </summary>
        Low = 1,
        Middle,
        High,

        Default = Middle,
    }

    public enum VFXLODLevel
    {
        Default = 0,
        ShowIfYouCan,
        Hide,
    }
}
namespace PelroTo.VFX
{
    public enum VFXUseAsyncLoad
    {
        False,
        True,
    }

    public enum VFXBindType
    {
        False,
        True,
    }

    public enum VFXPathWithRoot
    {
        False,
        True,
    }
}
