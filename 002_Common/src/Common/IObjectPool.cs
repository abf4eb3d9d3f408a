namespace Common
{
    /// <summary>
    /// 对象池接口
    /// </summary>
    public interface IObjectPool
    {
        /// <summary>
        /// 整理
        /// </summary>
        void Sweep();

        /// <summary>
        /// 统计（当前创建的物体的总大小）
        /// </summary>
        int GetTotalSize();
    }
}
