using SyriNor.Business;

namespace SyriNor
{
    /// <summary>
    /// 社会化组件配置类
    /// </summary>
    public class UmengSocialConfig
    {
        /// <summary>
        /// 是否为调试模式
        /// </summary>
        public static bool IsDebug { get; set; }
    }
}
