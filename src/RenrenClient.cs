/*
 * Renren client that takes all behavior from the base web client and only supplies the Renren
 * platform id.
 */
using SyriNor.Business;
namespace SyriNor
{
    public class RenrenClient : RenvenorWebClient
    {
        public RenrenClient(string umengAppKey)
            : base(umengAppKey)
        {
        }

        internal override string PlatformId
        {
            get { return PlatformIdManager.Renren; }
        }
    }
}
