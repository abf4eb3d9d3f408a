/// <summary>
/// Model Physics.
/// 角色在战斗流程中的表现状态, 主要是由动画表现来做
/// </summary>
namespace PelroTo
{
    public enum PhysicsState
    {
        UnDefine = -1,
        InAir = 0,
        OnGround = 1,

        /// <summary>
        /// Any is 0xFF, well outside the real states, so it can act as a wildcard when matching a
        /// physics state.
        /// </summary>
        Any = 0xFF,     //任意物理状态都满足
    }
}
