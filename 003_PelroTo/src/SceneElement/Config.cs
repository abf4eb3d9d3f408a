namespace SceneElement
{
    /// <summary>
    /// The hooks stay null until assigned, so callers must check them before invoking.
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// 获取模型的路径的委托
        /// </summary>
        /// <param name="id">编号</param>
        /// <param name="type">组件类型</param>
        /// <returns>返回根据指定编号获得的模型路径</returns> 
        public delegate string Func_GetModelPath(int id, System.Type type);

        /// <summary>
        /// 获取编号对应的名字的委托
        /// </summary>
        /// <param name="id">编号</param>
        /// <param name="type">组件类型</param>
        /// <returns>返回根据指定编号获得的名字</returns> 
        public delegate string Func_GetObjectName(int id, System.Type type);

        /// <summary>
        /// 获取模型的路径的钩子方法.
        /// </summary>
        public static Func_GetModelPath GetModelPathHook;

        /// <summary>
        /// 获取编号对应的名字的钩子方法.
        /// </summary>
        public static Func_GetObjectName GetObjectNameHook;
    }
}
