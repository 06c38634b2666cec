namespace SyriNor.Business
{
    /// <summary>
    /// The networks' keys, as the share service names them.
    /// </summary>
    class PlatformIdManager
    {
        public const string Sina = "sina";
        public const string Renren = "renren";
        public const string Qzone = "qzone";
        public const string Tencent = "tencent";
        public const string Douban = "douban";
        public const string Weixin = "weixin";
        public const string Facebook = "facebook";
        public const string Twitter = "twitter";
    }
}
