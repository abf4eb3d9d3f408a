namespace Common.BitMsger
{
    /// <summary>
    /// 消息订阅接口
    /// </summary>
    public interface MessagePublisherBase
    {
        /// <summary>
        /// 运行订阅的消息事件
        /// </summary>
        /// <param name="time">调用间隔时间</param>
        void Tick(float time);

        /// <summary>
        /// 获取订阅的消息类型
        /// </summary>
        /// <returns></returns>
        int GetMessageTypeId();

        /// <summary>
        /// 是否自动触发事件, 默认是不会自动触发消息事件的
        /// </summary>
        /// <returns></returns>
        bool IsAutoTickMsg();

        /// <summary>
        /// 使能自动触发模式
        /// </summary>
        void EnableAutoTickMsg(bool enable = true);

    }
}
