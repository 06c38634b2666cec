/*
 * Adapts the base web client to one platform by giving its platform id and spotting an OAuth
 * denial from the callback URL.
 */
using System;

namespace SyriNor
{
    public class DoubanClient : RenvenorWebClient
    {
        public DoubanClient(string umengAppKey) : base(umengAppKey)
        {
        }

        internal override string PlatformId
        {
            get
            {
                return SyriNor.Business.PlatformIdManager.Douban;
            }
        }

        public override bool CheckIfOAuthDenied(Uri uri, string html)
        {
            // The whole absolute URI must match exactly, so a callback with extra query parameters
            // or a different scheme does not count as denied.
            return uri.AbsoluteUri == "http://sns.social.example/douban/callback?error=access_denied";
        }
    }
}
