using UnityEngine;

using IxriNix;

namespace PelroTo
{
    public enum ModelLODLevel
    {
        /// <summary>
        /// None is -1 so it stays apart from Default, which is zero and so is also what a freshly
        /// zeroed field holds.
        /// </summary>
        None = -1,
        Default = 0,		//由角色管理器自动控制
        Placeholder = 1,  //占位表示剪影(使用低模+剪影ShaderFX)
        Hide = 2,

        // The same three levels under the names the game scripts use: LOD0 full detail, LOD1 the
        // low placeholder model, LOD2 hidden (an empty model). Undefined leaves the choice to the
        // other operand of ResHolder.GetLower.
        Undefined = None,
        LOD0 = Default,
        High = Default,
        QL_Normal = Default,
        LOD1 = Placeholder,
        Middle = Placeholder,
        Simple = Placeholder,
        VeryLow = Placeholder,
        LOD2 = Hide,
        /// <summary>Effect levels past Hide: the entity is not ready for the effect yet, or the
        /// effect must not play; both fall back to the placeholder effect (or none).</summary>
        LOD_UnReady = 3,
        LOD_DisablePlay = 4,
    }
}
