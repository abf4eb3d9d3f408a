namespace PelroTo
{
    /// <summary>
    /// Animation cues queued by AnimEventDispatcher and handed to IAnimEventInterface.
    /// </summary>
    public enum AnimEventId
    {
        Undefine = 0,
        ActionBegin,
        ActionEnd,
        Hit,
        Missile,
        PlaySFX,
        FootStep,
        Command,
        CameraShake,
        CameraZoom,
    }
}
