namespace Common
{
    /// <summary>
    /// Generational collection policy: how many generations exist, how long one lives, and when to
    /// promote or collect.
    /// </summary>
    public interface IGcGenerationStrategy
    {
        /// <summary>
        /// 返回最大允许代数
        /// </summary>
        int GetMaxGenerationCount();

        /// <summary>
        /// 返回某一代的GC间隔时间
        /// </summary>
        int GetGenerationLifeTime();

        /// <summary>
        /// 某代逝去后时触发该代的升代
        /// </summary>
        bool NextGeneration(int gen, int lived);

        /// <summary>
        /// 某代所处代数时,该代的可回收判断
        /// </summary>
        bool Collectable(int gen, int last);
    }
}
