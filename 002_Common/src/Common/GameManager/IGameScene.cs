namespace Common.GameManager
{
    /// <summary>
    /// Base of a game scene (a class, despite the name) with its id. Which state a type id stands
    /// for is up to the subclass, so the base PushState creates nothing and returns false;
    /// DeleteState releases the state.
    /// </summary>
    public class IGameScene
    {
        protected int m_id;

        public IGameScene(int id)
        {
            m_id = id;
        }

        public virtual bool OnProcessTransition() { return true; }
        public virtual void OnEnterScene() { }
        public virtual void OnExitScene() { }
        public virtual void OnBeginRender() { }
        public virtual void OnEndRender() { }
        public virtual void OnUpdate(float deltaTime) { }

        protected virtual bool PushState(uint SceneTypeID, object arg, ReservedAction InReserved)
        {
            return false;
        }

        public virtual void DeleteState(IGameState state)
        {
            if (state != null)
                state.OnRelease();
        }
    }
}
