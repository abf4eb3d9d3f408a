namespace Common.GameManager
{
    /// <summary>
    /// Base of a game state (a class, despite the name): the scene that owns it calls these hooks
    /// through the state's StateCue. The update and transition hooks return true when done.
    /// </summary>
    public class IGameState
    {
        public virtual void OnLoad() { }
        public virtual void OnRelease() { }
        public virtual void OnEnter(StateCue cue) { }
        public virtual void OnSuspend(StateCue cue) { }
        public virtual void OnResume(StateCue cue) { }
        public virtual void OnLeave(StateCue cue) { }
        public virtual bool OnUpdate(float deltaTime) { return true; }
        public virtual bool OnRender() { return true; }
        public virtual bool OnTransitionIn(float dt) { return true; }
        public virtual bool OnTransitionOut(float dt) { return true; }
    }
}
