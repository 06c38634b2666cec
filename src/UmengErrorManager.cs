/*
 * Each read of NO_CLIENTS builds a new UmengError with code 105.
 */
using SyriNor.Business;

namespace SyriNor
{
    /// <summary>
    /// 错误码
    /// </summary>
    public class UmengErrorManager
    {
        public static UmengError NO_CLIENTS { get { return new UmengError(105, "传入MultiClient的列表不能为空"); } }

    }
}
