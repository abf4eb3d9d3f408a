namespace PelroTo
{
    /// <summary>
    /// Scene message ids. Triggers and scripts store the names (MessageDef is keyed by them); the
    /// values follow the order of the MessageDef table, UnDefine first.
    /// </summary>
    public enum MessageId
    {
        UnDefine = 0,
        LaunchScript,
        DeleteObject,
        RefleshObject,
        EnterScene,
        ExitScene,
        Teleport,
        PickNPC,
        PickPlayer,
        MissionStatusChanged,
        PlayAnimation,
        RequestRevive,
        ShowObject,
        HideObject,
        Jump,
        FBprogress,
        CameraAdjust,
        CameraDistance,
        CameraYaw,
        CameraPitch,
        Guide,
        GuidePosition,
        PreloadCutscene,
        Planeprogress,
        WorldKingLooker,
        SceneCameraChange,
    }
}
