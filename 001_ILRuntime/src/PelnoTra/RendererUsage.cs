namespace PelnoTra
{
    /// <summary>
    /// What a model is rendered for, as bit flags combined into EntitySkin.userUsage (an int): a
    /// cut-scene actor of the main player in the controlled area sets all three.
    /// </summary>
    public static class RendererUsage
    {
        public const int ControlArea = 1 << 0;
        public const int MainPlayer = 1 << 1;
        public const int CutSceneActor = 1 << 2;
    }
}
