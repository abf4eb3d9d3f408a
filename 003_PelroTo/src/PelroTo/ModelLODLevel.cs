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
    }
}
