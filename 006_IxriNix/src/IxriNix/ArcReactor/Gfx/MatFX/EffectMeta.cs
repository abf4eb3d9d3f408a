namespace IxriNix.ArcReactor.Gfx.MatFX
{
    using PelroTo.MaterialEffect;

    /// <summary>
    /// 表示颜色变换的变换类型。
    /// </summary>
    public enum ColorModifyType
    {
        /// <summary>
        /// 替换。
        /// </summary>
        Replace,
        /// <summary>
        /// 乘。
        /// </summary>
        Modulate,
        /// <summary>
        /// 加。
        /// </summary>
        Add,
    }

    /// <summary>
    /// 用于指示颜色变换该作用于哪些颜色分量的掩码。
    /// </summary>
    public enum ColorFieldMask
    {
        /// <summary>
        /// 红色分量通道。
        /// </summary>
        R = (1 << 0),
        /// <summary>
        /// 绿色分量通道。
        /// </summary>
        G = (1 << 1),
        /// <summary>
        /// 蓝色分量通道。
        /// </summary>
        B = (1 << 2),
        /// <summary>
        /// 透明分量通道。
        /// </summary>
        A = (1 << 3),
        /// <summary>
        /// RGB 三个分量通道。
        /// </summary>
        RGB = R | G | B,
        /// <summary>
        /// RGBA 四个分量通道。
        /// </summary>
        All = 0xFF,
    }
}

namespace PelroTo.MaterialEffect
{
    /// <summary>
    /// 表示颜色变换的变换类型。
    /// </summary>
    public enum ColorModifyType
    {
        /// <summary>
        /// 替换。
        /// </summary>
        Replace,
        /// <summary>
        /// 乘。
        /// </summary>
        Modulate,
        /// <summary>
        /// 加。
        /// </summary>
        Add,
    }

    /// <summary>
    /// 用于指示颜色变换该作用于哪些颜色分量的掩码。
    /// </summary>
    public enum ColorFieldMask
    {
        /// <summary>
        /// 红色分量通道。
        /// </summary>
        R = (1 << 0),
        /// <summary>
        /// 绿色分量通道。
        /// </summary>
        G = (1 << 1),
        /// <summary>
        /// 蓝色分量通道。
        /// </summary>
        B = (1 << 2),
        /// <summary>
        /// 透明分量通道。
        /// </summary>
        A = (1 << 3),
        /// <summary>
        /// RGB 三个分量通道。
        /// </summary>
        RGB = R | G | B,
        /// <summary>
        /// RGBA 四个分量通道。
        /// </summary>
        All = 0xFF,
    }
}
