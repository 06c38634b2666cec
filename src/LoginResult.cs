namespace SyriNor
{
    /// <summary>
    /// Bundles the outcome of a login: a status, the authorization result and any error.
    /// </summary>
    public class LoginResult
    {
        /// <summary>
        /// Login status
        /// </summary>
        public LoginStatus Status { get; set; }

        /// <summary>
        /// Authorization result
        /// </summary>
        public OAuthResult Result { get; set; }

        /// <summary>
        /// Umeng error
        /// </summary>
        public UmengError Error { get; set; }

        public LoginResult()
        {

        }
    }
}
