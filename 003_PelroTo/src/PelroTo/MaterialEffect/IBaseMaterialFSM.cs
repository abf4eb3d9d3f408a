/*
 * Declares the contract for a material state machine that moves between MaterialFX states and
 * layers ColorModAddonType colour effects on top. Starting an add-on by type returns an int id,
 * and the add-on can be stopped by that type or by the id. The same contract sets shader
 * properties, groups, techniques and details, and the Get methods return nullable values.
 */
using UnityEngine;

namespace PelroTo.MaterialEffect
{
    public enum ColorModAddonType
    {
        None = -1,

        Blink,  //闪烁
        Flickering, //闪烁
        Poisoned,   //中毒
        Frozen,     //冰冻

        /// <summary>
        /// _Count is 4, one past Frozen, because Blink restarts numbering at 0 after None's
        /// explicit -1; it can serve as an array size.
        /// </summary>
        _Count,

        Flicker = Flickering,
    }

    /// <summary>
    /// 材质的状态机逻辑
    /// </summary>
    public interface IBaseMaterialFSM 
    {
        //Auto call Internal
        void UpdateFSM(float dt);

        //状态可用性检查
        bool Exists(ColorModAddonType type);
        int StartAddonEffect(ColorModAddonType type);
        bool StopAddonEffect(ColorModAddonType type);
        bool StopAddonEffect(int id);
        bool StopAllAddonEffects();
        bool ReflushAllAddonEffects();

        // 设置/尝试转换默认/目标状态机.
        bool SetDefaultStateId(MaterialFX state);
        bool TryTransTo(MaterialFX id, CtrCmd arg = null);

        // Refresh Material Config From Shader
        void Refresh();

        void Destroy();

        void SetProperty<T>(int id, T value, int subSlotMask = -1);

        void SetShaderGroup(ShaderGroup group);
        System.Nullable<ShaderGroup> GetShaderGroup();

        void SetShaderTechnique(ShaderTechnique tech);
        System.Nullable<ShaderTechnique> GetShaderTechnique();

        void SetShaderDetail(ShaderDetail detail, int subSlotMask = -1);
        System.Nullable<ShaderDetail> GetShaderDetail();
    }
}
