/*
 * Gives web-based social platforms a common base for OAuth login, logout, profile fetch and
 * sharing. Login reuses the authorization that OAuthManager already holds for PlatformId; if there
 * is none, it opens the subclass's login URL in WebAuthenticationBroker, and the subclass turns
 * the final URL and HTML into an OAuthResult. A profile fetch or share first calls LoginAsync,
 * then passes that OAuthResult to an abstract hook that fills the result object it is given.
 * Login, logout, profile fetch and each kind of share record a StatisticsItem holding the platform
 * id and the outcome status.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyriNor.Business;
using SyriNor.Statistics;

namespace SyriNor
{
    /// <summary>
    /// Subclasses provide the login URL, the parsing of the response, the completion check, the
    /// profile call and the share calls for text, picture and link.
    /// </summary>
    public abstract class UmengWebClient : UmengClient
    {
        public UmengWebClient(string umengAppKey)
            : base(umengAppKey)
        {
        }

        /// <summary>
        /// Status starts as Error, so an exception before either branch sets it still reports
        /// Error. When already authorized, the stored OAuthResult indexed by PlatformId is returned
        /// and no web page is shown.
        /// </summary>
        public override async Task<LoginResult> LoginAsync()
        {
            var loginResult = new LoginResult();
            loginResult.Status = LoginStatus.Error;
            try
            {
                if (await this.CheckLoggedin())
                {
                    loginResult.Result = (await OAuthManager.GetInstance())[this.PlatformId];
                    loginResult.Status = LoginStatus.Success;
                }
                else
                {
                    await this.Authenticate(loginResult);
                }
            }
            catch (Exception e)
            {
                loginResult.Status = LoginStatus.Error;
                loginResult.Error = new UmengError(e);
                DebugUtil.Log(e);
            }
            // The catch does not rethrow, so this statistics item is written for failed logins as
            // well.
            await StatisticsManager.Add(new StatisticsItem(this.PlatformId, "Login", loginResult.Status.ToString()));
            return loginResult;
        }

        /// <summary>
        /// Result is filled only when the broker reports Success. Status and Error are set on every
        /// outcome, so a successful login also carries a UmengError built from ResponseErrorDetail.
        /// </summary>
        protected virtual async Task Authenticate(LoginResult loginResult)
        {
            var url = await this.GetLoginUrl();
            var webAuthResult = await WebAuthenticationBroker.AuthenticateAsync(this, url);
            if (webAuthResult.ResponseStatus == WebAuthenticationStatus.Success)
            {
                loginResult.Result = await this.DoneWithAuthenticationData(webAuthResult.ResponseUrl, webAuthResult.ResponseHtml);
            }
            loginResult.Status = this.ConvertStatus(webAuthResult.ResponseStatus);
            loginResult.Error = new UmengError(webAuthResult.ResponseErrorDetail, "");
        }

        /// <summary>
        /// WebAuthenticationStatus.Error and any status not listed here both map to
        /// LoginStatus.Error.
        /// </summary>
        private LoginStatus ConvertStatus(WebAuthenticationStatus webStatus)
        {
            switch (webStatus)
            {
                case WebAuthenticationStatus.Success: 
                    return LoginStatus.Success;
                case WebAuthenticationStatus.UserCanceled:
                    return LoginStatus.UserCanceled;
                case WebAuthenticationStatus.UserDenied:
                    return LoginStatus.UserDenied;
                case WebAuthenticationStatus.Error:
                    return LoginStatus.Error;
                default: 
                    return LoginStatus.Error;
            }
        }

        /// <summary>
        /// With no stored authorization there is nothing to remove, so hasLogout stays true and
        /// logout counts as done. Otherwise the result of Remove decides.
        /// </summary>
        public override async Task<bool> LogoutAsync()
        {
            bool hasLogout = true;
            var manager = await OAuthManager.GetInstance();
            if (manager.CheckAuthorized(this.PlatformId))
            {
                hasLogout = await manager.Remove(this.PlatformId);
            }
            await StatisticsManager.Add(new StatisticsItem(this.PlatformId, "Logout", hasLogout.ToString()));
            return hasLogout;
        }

        public async override Task<bool> CheckLoggedin()
        {
            return (await OAuthManager.GetInstance()).CheckAuthorized(this.PlatformId);
        }

        protected abstract Task<Uri> GetLoginUrl();

        protected abstract Task<OAuthResult> DoneWithAuthenticationData(string url, string html);

        /// <summary>
        /// The default never reports a denial. Subclasses override it to recognise a refusal in the
        /// returned page.
        /// </summary>
        public virtual bool CheckIfOAuthDenied(Uri uri, string html)
        {
            return false;
        }

        public abstract bool CheckIfOAuthCompleted(Uri uri, string html);

        public async override Task<UserInfoResult> GetUserInfoAsync()
        {
            var result = new UserInfoResult();
            result.Status = GeInfoStatus.Error;
            try
            {
                // LoginAsync records its own "Login" item, so one profile fetch records two
                // statistics items. A login that did not succeed ends the fetch with its status
                // and error.
                var loginResult = await this.LoginAsync();
                if (loginResult.Status == LoginStatus.Success)
                {
                    await this.GetUserInfo(result, loginResult.Result);
                }
                else
                {
                    // Only a cancel is passed through. For example, LoginStatus.UserDenied becomes
                    // GeInfoStatus.Error, with the login's error attached.
                    result.Status = loginResult.Status == LoginStatus.UserCanceled ? GeInfoStatus.UserCanceled : GeInfoStatus.Error;
                    result.Error = loginResult.Error;
                }
            }
            catch (Exception e)
            {
                // Only the status is reset here. Error keeps whatever value it held when the
                // exception was thrown.
                result.Status = GeInfoStatus.Error;
                DebugUtil.Log(e);
            }
            await StatisticsManager.Add(new StatisticsItem(this.PlatformId, "GetUserInfo", result.Status.ToString()));
            return result;
        }

        protected abstract Task GetUserInfo(UserInfoResult res, OAuthResult oauthResult);

        /// <summary>
        /// ShareData calls LoginAsync, so each share also records a "Login" item before this
        /// "ShareText" one.
        /// </summary>
        public async override Task<ShareResult> ShareTextAsync(UmengText text, bool isEditable = true)
        {
            var shareResult = await this.ShareData(text, isEditable);
            await StatisticsManager.Add(new StatisticsItem(this.PlatformId, "ShareText", shareResult.Status.ToString()));
            return shareResult;
        }

        public async override Task<ShareResult> SharePictureAsync(UmengPicture picture, bool isEditable = true)
        {
            var shareResult = await this.ShareData(picture, isEditable);
            await StatisticsManager.Add(new StatisticsItem(this.PlatformId, "SharePicture", shareResult.Status.ToString()));
            return shareResult;
        }

        public async override Task<ShareResult> ShareLinkAsync(UmengLink link, bool isEditable = true)
        {
            var shareResult = await this.ShareData(link, isEditable);
            await StatisticsManager.Add(new StatisticsItem(this.PlatformId, "ShareLink", shareResult.Status.ToString()));
            return shareResult;
        }

        /// <summary>
        /// Steps run in a fixed order: login, then the optional edit, then dispatch. The edit UI
        /// never appears unless the login succeeded.
        /// </summary>
        protected async Task<ShareResult> ShareData(UmengData data, bool isEditable = true)
        {
            var shareResult = new ShareResult();
            shareResult.Status = ShareStatus.Error;
            try
            {
                var loginResult = await this.LoginAsync();
                if (loginResult.Status == LoginStatus.Success)
                {
                    // When editing is allowed, the content first passes through ShareEditBroker.
                    // Any edit status other than Completed ends the share. UserCanceled maps to
                    // ShareStatus.UserCanceled, and every other status maps to Error with no Error
                    // object set.
                    if (isEditable)
                    {
                        var editResult = await ShareEditBroker.EditContentAsync(data);
                        if (editResult.EditStatus != ShareEditStatus.Completed)
                        {
                            shareResult.Status =
                                editResult.EditStatus == ShareEditStatus.UserCanceled
                                    ? ShareStatus.UserCanceled
                                    : ShareStatus.Error;
                            return shareResult;
                        }
                    }
                    // Dispatch follows the runtime type of data. An UmengData of any other type
                    // matches no branch, so the share returns Error without calling a hook.
                    if (data is UmengText)
                    {
                        await this.ShareText(data as UmengText, shareResult,  loginResult.Result);
                    }
                    else if (data is UmengPicture)
                    {
                        await this.SharePicture(data as UmengPicture, shareResult, loginResult.Result);
                    }
                    else if (data is UmengLink)
                    {
                        await this.ShareLink(data as UmengLink, shareResult, loginResult.Result);
                    }
                }
                else
                {
                    // A cancelled login returns UserCanceled without copying the login error.
                    // UserDenied and Error both fall to Error and carry the login's error.
                    if (loginResult.Status == LoginStatus.UserCanceled)
                    {
                        shareResult.Status = ShareStatus.UserCanceled;
                    }
                    else
                    {
                        shareResult.Status = ShareStatus.Error;
                        shareResult.Error = loginResult.Error;
                    }
                }
            }
            catch (Exception e)
            {
                shareResult.Status = ShareStatus.Error;
                // The exception becomes a UmengError from its HResult and message. Unlike
                // LoginAsync, this path does not log it through DebugUtil.
                shareResult.Error = new UmengError(e.HResult, e.Message);
            }
            return shareResult;
        }

        /// <summary>
        /// Each share hook receives the result object and the logged-in OAuthResult, and must set
        /// the final status itself, because ShareData does not change the status after the call.
        /// </summary>
        protected abstract Task ShareText(UmengText text, ShareResult shareResult, OAuthResult oauthResult);

        protected abstract Task SharePicture(UmengPicture picture, ShareResult shareResult, OAuthResult oauthResult);

        protected abstract Task ShareLink(UmengLink link, ShareResult shareResult, OAuthResult oauthResult);
    }
}
