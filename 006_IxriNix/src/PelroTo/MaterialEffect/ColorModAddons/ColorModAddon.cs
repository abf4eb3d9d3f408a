/*
 * Base for the color tint addons, storing a ColorModAddonType as the base integer addon type and
 * casting it back.
 */
using UnityEngine;

namespace PelroTo.MaterialEffect.ColorModAddons
{
using SolriTra;
    /**颜色叠加效果
    */
    class ColorModAddon : MaterialAddon
    {
        public new ColorModAddonType addonType { get { return (ColorModAddonType)base.addonType; } }
        protected ColorModAddon(BaseMaterialFSM fsm, ColorModAddonType type) : base(fsm, (int)type) { }
    }
}
