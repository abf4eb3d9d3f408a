using UnityEngine;
using System;

namespace PelroTo
{
    /// <summary>
    /// 角色逻辑层所有需要的Model组件和那些功能的枚举, 如果创建了附属组件,注意修改的Component的初始化/清理
    /// </summary>
    [Flags]
    public enum ModelComponent
    {
        /// <summary>
        /// Values are single bits so several components combine in one mask, e.g. Default =
        /// 0x1|0x2|0x4 = 0x7.
        /// </summary>
        None = 0x0,

        Collider = 0x1,//碰撞盒子
        AnimEventDispatcher = 0x2,//动画事件分派组件
        SFXPlayer = 0x4,//音效播放组件
        LightProbeSampler = 0x8,
        Shadow = 0x10, //是否需要阴影表现组件
        VFXPlayer = 0x20, //挂在特效节点上的组件，播每帧特效事件。

        Default = Collider | AnimEventDispatcher | SFXPlayer,		//默认组件
        /// <summary>
        /// All holds only these four bits (0xF). Shadow and VFXPlayer must be OR-ed in separately
        /// when wanted.
        /// </summary>
        All = Collider | AnimEventDispatcher | SFXPlayer | LightProbeSampler,			//所有组件

        // Parts a model setup may name that need no component of their own here.
        Renderer = 0x40,
        Animation = 0x80,
        spComponent = 0x100,

        // The same flags under the names the game scripts use.
        none = None,
        AnimEvt = AnimEventDispatcher,
        SFX = SFXPlayer,
        VFX = VFXPlayer,
        UseShadow = Shadow,
        DefaultMask = Default,
    }
}
