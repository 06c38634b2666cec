/*
 * Pairs a share's outcome status with its error details.
 */
namespace SyriNor
{
    /// <summary>
    /// 分享结果实体
    /// </summary>
    public class ShareResult
    {
        public ShareStatus Status { get; set; }

        public UmengError Error { get; set; }
    }
}
