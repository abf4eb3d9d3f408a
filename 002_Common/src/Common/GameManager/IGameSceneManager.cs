namespace Common.GameManager
{
    /// <summary>
    /// Base of the scene manager (a class, despite the name); Update returns false to stop.
    /// </summary>
    public class IGameSceneManager
    {
        public virtual void Initialize() { }
        public virtual void Uninitialize() { }
        public virtual void Render() { }
        public virtual bool Update(float deltaTime) { return true; }
    }
}
