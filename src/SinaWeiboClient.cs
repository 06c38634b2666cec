/*
 * Sina Weibo client that takes all behavior from the base web client and only supplies the Sina
 * platform id.
 */
using SyriNor.Business;

namespace SyriNor
{
    public class SinaWeiboClient : RenvenorWebClient
    {
        public SinaWeiboClient(string umengAppKey)
            : base(umengAppKey)
        {
        }

        internal override string PlatformId
        {
            get { return PlatformIdManager.Sina; }
        }
    }
}
