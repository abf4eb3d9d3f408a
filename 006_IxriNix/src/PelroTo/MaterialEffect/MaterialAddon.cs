namespace PelroTo.MaterialEffect
{
    /// <summary>
    /// An effect layered over a material FSM's state, known by an int addon type. The colour
    /// addons (ColorModAddons.*) are built on it and listed as ColorModAddon by the FSM.
    /// </summary>
    public class MaterialAddon : ColorModAddon
    {
        protected MaterialAddon(BaseMaterialFSM fsm, int addonType) : base(fsm, (ColorModAddonType)addonType) { }

        public int addonType { get { return (int)type; } }
    }
}
