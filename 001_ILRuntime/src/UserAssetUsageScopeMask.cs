/// <summary>
/// Each value is 1 &lt;&lt; the matching UserAssetUsageScope, so values combine with bitwise OR.
/// </summary>
public enum UserAssetUsageScopeMask
{
    Default = 1,
    Scene = 2,
    Cutscene = 4,
    UI = 8,
    Scene_Local = 16,
    Scene_Boss = 32,
    // Skins kept in a pool for reuse (RoleSkin skips ground alignment for them): the bit past the
    // six scopes.
    Pool = 64
}
