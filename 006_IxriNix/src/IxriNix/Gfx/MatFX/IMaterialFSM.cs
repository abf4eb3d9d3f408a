using PelroTo;

namespace IxriNix.Gfx.MatFX
{
    /// <summary>
    /// What an entity's material effect state machine offers its owner (EntitySkin) and the scripts.
    /// IxriNix.ArcReactor.Gfx.MatFX.BaseMaterialFSM implements it.
    /// </summary>
    public interface IMaterialFSM
    {
        bool TryTransTo(StateId id, CtrCmd arg);
        int StartColorFX(ColorFX type);
        void SetMainFX(MainFX mainFX);
        void SetGroup(Group group);
        void SetAddonFX(AddonFX addon, int subMask);
        void SetProperty<T>(int id, T value, int subSlotMask = -1);
        void UpdateFSM(float dt);
        void Refresh();
        void Destroy();
    }

    /// <summary>
    /// Ids of the material FSM's states (MatFX_*) and of the shader states a material's shader is in
    /// (stored in its _Status property). ShaderFactory looks shader state names up by their index in
    /// Enum.GetNames, so every value below _Count has exactly one name and the values run from 0.
    /// The fading states, 1 and 2, are the two that take the "_fade" shader suffix.
    /// MatFX_Simple is id 0: a tint or a colour effect moves the FSM out of state 0.
    /// </summary>
    public enum StateId
    {
        MatFX_Simple,
        FadeIn,
        FadeOut,
        Normal,
        Dissolving,
        DissolvingOut,
        Transparent,
        Glitch,
        Transparent_States_First,
        Transparent_States_Last,
        _Count,

        MatFX_Normal,
        MatFX_FadeIn,
        MatFX_FadeOut,
        MatFX_Dissolve,
        MatFX_Petrifaction,
        MatFX_PetrifactionOut,
        MatFX_GrayModel,
        MatFX_GrayModelOut,

        /// <summary>The state a tint colour moves the FSM into: MFX_Normal applies the tint.</summary>
        TintFX = MatFX_Normal,
        /// <summary>No state (a transition state with None as destination stays).</summary>
        None = -1,
    }

    /// <summary>Shader group; indexes ShaderFactory's group name table ("", "xray").</summary>
    public enum Group
    {
        None,
        xray,
        _Count,
    }

    /// <summary>
    /// Shader technique; indexes the technique name and vertex-skinning keyword tables (2 entries).
    /// T1, the GPU-skinning technique Setup picks, is the Mobile (vertex skinning) one.
    /// </summary>
    public enum Technique
    {
        None,
        Mobile,
        _Count,
        T1 = Mobile,
    }

    /// <summary>
    /// Main FX; indexes ShaderKeyword_MainFX (_MAIN_FX_NONE, _MAIN_FX_SIDE_LIT, _MAIN_FX_RIM_LIT).
    /// RimColor is the rim-lit keyword.
    /// </summary>
    public enum MainFX
    {
        None,
        Litghtmap,
        Lightmap_Additive,
        RimColor = Lightmap_Additive,
    }

    /// <summary>Light FX; indexes ShaderKeyword_LightFX (_LIGHT_FX_NONE, _LIGHT_FX_HIGHT_LIT).</summary>
    public enum LightFX
    {
        None,
        Enabled,
    }

    /// <summary>
    /// Addon FX; indexes ShaderKeyword_AddonFX (_ADDON_FX_NONE, _ADDON_FX_FLUXAY, _ADDON_FX_FLUXAYMASKED).
    /// SetAddonFX enables the keyword for HSV_Extra, the flux-light addon callers ask for as FluxayFX1.
    /// </summary>
    public enum AddonFX
    {
        None,
        FluxayFX1,
        HSV_Extra = FluxayFX1,
    }

    /// <summary>Timed colour effects; indexes ColorModAddon's effect table.</summary>
    public enum ColorFX
    {
        Blink,
        Flickering,
        Poisoned,
        Frozen,
    }

    /// <summary>Three-way switch: True/Enabled set, False/Disabled clear, NA copies the source.</summary>
    public enum Ternary
    {
        False = 0,
        True = 1,
        NA = -1,
        Enabled = True,
        Disabled = False,
    }
}
