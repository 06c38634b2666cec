/*
 * Tencent Weibo client that supplies its platform id and its own test for a denied authorization.
 */
using System;
using SyriNor.Business;

namespace SyriNor
{
    public class TencentWeiboClient : RenvenorWebClient
    {
        public TencentWeiboClient(string umengAppKey)
            : base(umengAppKey)
        {
        }

        internal override string PlatformId
        {
            get { return PlatformIdManager.Tencent; }
        }

        public override bool CheckIfOAuthDenied(Uri uri, string html)
        {
            // True only when the URL contains the authorize address and adds more, such as a
            // query; the bare address gives false.
            return uri.AbsoluteUri.Contains("https://open.t.qq.com/cgi-bin/oauth2/authorize") &&
                (uri.AbsoluteUri != "https://open.t.qq.com/cgi-bin/oauth2/authorize");
        }
    }
}
