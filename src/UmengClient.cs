using System.Threading.Tasks;

namespace SyriNor
{
    /// <summary>
    /// Base of every network client and of MultiClient: sign in and out, the profile and the three
    /// kinds of share.
    /// </summary>
    public abstract class UmengClient
    {
        protected string _umengAppKey;

        public UmengClient(string umengAppKey)
        {
            this._umengAppKey = umengAppKey;
        }

        /// <summary>
        /// The network's key, as the share service names it.
        /// </summary>
        internal abstract string PlatformId { get; }

        public abstract Task<LoginResult> LoginAsync();

        public abstract Task<bool> LogoutAsync();

        public abstract Task<bool> CheckLoggedin();

        public abstract Task<UserInfoResult> GetUserInfoAsync();

        public abstract Task<ShareResult> ShareTextAsync(UmengText text, bool isEditable = true);

        public abstract Task<ShareResult> SharePictureAsync(UmengPicture picture, bool isEditable = true);

        public abstract Task<ShareResult> ShareLinkAsync(UmengLink link, bool isEditable = true);
    }
}
