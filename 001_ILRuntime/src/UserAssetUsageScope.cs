/// <summary>
/// Scope indexes 0 to 5, with _Count at 6. Scope n matches bit 1 &lt;&lt; n in
/// UserAssetUsageScopeMask.
/// </summary>
public enum UserAssetUsageScope
{
    Default = 0,
    Scene = 1,
    Cutscene = 2,
    UI = 3,
    Scene_Local = 4,
    Scene_Boss = 5,
    _Count = 6
}
