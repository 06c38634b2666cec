namespace SyriNor
{
    /// <summary>
    /// Outcome of a sign-in attempt. Values are explicit, so reordering members does not change the
    /// numbers callers may store or compare.
    /// </summary>
    public enum LoginStatus
    {
        /// <summary>
        /// 授权成功并成功拿到accesstoken  
        /// </summary>
        Success = 0,

        /// <summary>
        /// 用户中途取消  
        /// </summary>
        UserCanceled = 1,

        /// <summary>
        /// 用户拒绝授权 
        /// </summary>
        UserDenied = 2,

        /// <summary>
        /// 授权失败 
        /// </summary> 
        Error = 3,

        /// <summary>
        /// 或者该平台不支持该功能         
        /// </summary>
        Unsupported = 4
    }

    /// <summary>
    /// Outcome of a share. Note the numbering differs from LoginStatus: Unsupported is 3 here and
    /// Error is 4, so codes must not be compared across these enums.
    /// </summary>
    public enum ShareStatus
    {
        /// <summary>
        /// 分享成功 
        /// </summary> 
        Success = 0,

        /// <summary>
        /// 用户中途取消 
        /// </summary>
        UserCanceled = 1,

        /// <summary>
        /// 授权过期
        /// 请先进行授权 
        /// </summary>    
        OAuthExpired = 2,

        /// <summary>
        /// 或者该平台不支持该功能 
        /// </summary> 
        Unsupported = 3,

        /// <summary>
        /// 在请求参数“RequestParameter中指定的参数非法”、“由于网络问题”或“微博后台问题”、分享图片超出32K限制等都能导致该错误               
        /// </summary> 
        Error = 4
    }

    /// <summary>
    /// Outcome of fetching profile details; OAuthExpired is 1 here, unlike ShareStatus where it is
    /// 2.
    /// </summary>
    public enum GeInfoStatus
    {
        /// <summary>
        /// 获取用户信息成功 
        /// </summary>
        Success = 0,

        /// <summary>
        ///  登录过期，请重新进行授权 
        /// </summary> 
        OAuthExpired = 1,

        /// <summary>
        /// 用户取消授权 
        /// </summary>
        UserCanceled = 2,

        /// <summary>
        /// 不支持该功能 
        /// </summary> 
        Unsupported = 3,

        /// <summary>
        /// 获取信息失败 
        /// </summary>
        Error = 4

    }

    /// <summary>
    /// None is -1, so Picture, Video and Music take 0, 1 and 2 implicitly.
    /// </summary>
    public enum LinkType
    {
        /// <summary>
        /// 没有Link
        /// </summary>
        None = -1,

        /// <summary>
        /// 图片
        /// </summary>
        Picture,

        /// <summary>
        /// 视频
        /// </summary>
        Video,

        /// <summary>
        /// 音乐
        /// </summary>
        Music

    }

}
