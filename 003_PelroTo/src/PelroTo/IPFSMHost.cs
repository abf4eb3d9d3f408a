namespace PelroTo
{
    /// <summary>
    /// The host of an EntityPFSM: it creates the parallel states and rules which may coexist.
    /// </summary>
    public interface IPFSMHost
    {
        EntityPFSMState PFSM_Create(uint id);
        bool PFSM_IsTransAble(uint src, uint dst);
        bool PFSM_IsMutex(uint src, uint dst);
        bool IsXState(EntityState state);
    }
}
