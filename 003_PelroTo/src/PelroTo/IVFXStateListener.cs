namespace PelroTo
{
    /// <summary>
    /// What a caller of VFXManager.PlayAt may pass to follow the effect it starts; the manager
    /// takes it but reports nothing to it.
    /// </summary>
    public interface IVFXStateListener
    {
    }
}
