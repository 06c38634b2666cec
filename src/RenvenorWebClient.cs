/*
 * Logs in to a social platform and posts shares to it through a remote share service. Login first
 * loads the default action-bar descriptor, from the cache or over the network, which sets the uid
 * and entity key in BaseData.Current; GetLoginUrl later builds the auth URL from these. Login then
 * reuses a stored OAuth record, or authenticates when none is stored. Sharing builds a parameter
 * dictionary and adds an "sns" target naming the platform and user before posting it. Failed posts
 * become error or expired-auth statuses, and an expired token removes the stored OAuth record for
 * the platform.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

using SyriNor.Net;
using SyriNor.Net.Common;
using SyriNor.Net.Request;
using SyriNor.Net.Response;
using SyriNor.Business;
using Windows.Storage;
using SyriNor.Statistics;

namespace SyriNor
{
    public abstract class RenvenorWebClient : UmengWebClient
    {
        public RenvenorWebClient(string umengAppKey)
            : base(umengAppKey)
        {
        }

        public async override Task<LoginResult> LoginAsync()
        {
            // The status starts as Error, so a null action bar, which skips the whole block, is
            // reported as a failed login.
            LoginResult result = new LoginResult();
            result.Status = LoginStatus.Error;
            try
            {
                // This must run first, because it fills BaseData.Current.Uid and EntityKey, and
                // GetLoginUrl reads the entity key when it builds the auth URL.
                ActionBar actionBar = await GetActionBar();
                if (actionBar != null)
                {
                    if (await CheckLoggedin())
                    {
                        // When already logged in, the result is the stored OAuth record for this
                        // platform, and no web flow runs.
                        result.Result = (await OAuthManager.GetInstance())[PlatformId];
                        result.Status = LoginStatus.Success;
                    }
                    else
                    {
                        // The same result object is handed over, so whatever status it holds after
                        // this call is what gets logged and returned.
                        await Authenticate(result);
                    }
                }
            }
            catch (Exception e)
            {
                result.Status = LoginStatus.Error;
                result.Error = new UmengError(e);
                DebugUtil.Log(e);
            }
            // This sits after the catch, so a statistics item is added for every outcome,
            // exceptions included, with the final status as its value.
            await StatisticsManager.Add(new StatisticsItem(PlatformId, "Login", result.Status.ToString()));
            return result;
        }

        protected async Task<ActionBar> GetActionBar()
        {
            ActionBar actionBar = null;
            ActionBarManager manager = await ActionBarManager.GetInstance();
            // The cache is checked first, and the same descriptor key is used as the cache key and
            // in the request.
            if (manager.HasKey("umeng_default_descriptor"))
            {
                actionBar = manager["umeng_default_descriptor"];
                BaseData.Current.Uid = actionBar.uid;
                BaseData.Current.EntityKey = actionBar.ek;
            }
            else
            {
                GetActionBarRequest request = new GetActionBarRequest(_umengAppKey, "umeng_default_descriptor", 1);
                actionBar = await request.Send();
                if (actionBar != null)
                {
                    // Only a non-null action bar is cached, so a failed fetch is tried again on
                    // the next login instead of being stored as empty.
                    manager.AddOrUpdate("umeng_default_descriptor", actionBar);
                    BaseData.Current.Uid = actionBar.uid;
                    BaseData.Current.EntityKey = actionBar.ek;
                }
            }
            return actionBar;
        }

        protected override Task<Uri> GetLoginUrl()
        {
            // The URL is built on a thread-pool task, and BaseData.Current is updated before its
            // parameters are read.
            return Task.Run<Uri>(() => 
            {
                BaseData.Current.Update("10");

                // The trailing "&" lets the text from ToParam follow straight on as further query
                // parameters. The platform id is lowercased for the via value.
                string url = string.Format("http://log.sharelog.example/share/auth/{0}/{1}?via={2}&", _umengAppKey, BaseData.Current.EntityKey, PlatformId.ToLower());
                url += BaseData.Current.ToParam();
                DebugUtil.Log(url);
                Uri uri = new Uri(url);
                return uri;
            });
        }
        protected async override Task<OAuthResult> DoneWithAuthenticationData(string url, string html)
        {
            OAuthResult result = null;
            string scheme;
            Dictionary<string, string> dic;
            // A URL that fails to parse, or that has no uid, returns null and stores nothing. For
            // example, "...?uid=42&access_key=abc" gives UserId "42" and AccessKey "abc", and
            // AccessSecret stays unset.
            if (UrlParser.Parse(url, out scheme, out dic))
            {
                if (dic.ContainsKey("uid"))
                {
                    result = new OAuthResult();
                    result.UserId = dic["uid"];
                    if (dic.ContainsKey("access_key"))
                    {
                        result.AccessKey = dic["access_key"];
                    }
                    if (dic.ContainsKey("access_secret"))
                    {
                        result.AccessSecret = dic["access_secret"];
                    }
                    OAuthManager m = await OAuthManager.GetInstance();
                    // The parsed credentials are stored under this platform's id, which is the key
                    // LoginAsync reads back when the user is already logged in.
                    await m.AddOrUpdate(PlatformId, result);
                }
            }
            return result;
        }

        /// <summary>
        /// Any value not listed, like an explicit Error, maps to LoginStatus.Error.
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

        public override bool CheckIfOAuthCompleted(Uri uri, string html)
        {
            // Contains does a substring match on the host, so any host that includes the callback
            // name counts, but only once the query string is non-empty. A null uri throws.
            return uri.Host.Contains("oauth.callback.example") && !string.IsNullOrEmpty(uri.Query);
        }

        protected async override Task GetUserInfo(UserInfoResult res, OAuthResult oauthResult)
        {
            if (oauthResult != null && !string.IsNullOrEmpty(oauthResult.UserId))
            {
                GetUserInfoRequest request = new GetUserInfoRequest(_umengAppKey, PlatformId, oauthResult.UserId);
                UserInfoEntity entity = await request.Send();
                if (entity != null)
                {
                    // Status code 5014 or a missing data object counts as an error; any other
                    // response with data counts as success. A null response leaves res untouched.
                    res.Status = entity.st == 5014 || entity.data == null ? GeInfoStatus.Error : GeInfoStatus.Success;
                    if (res.Status == GeInfoStatus.Success)
                    {
                        UserInfo data = new UserInfo();
                        data.ProfileImage = entity.data.profile_image_url;
                        data.Name = entity.data.screen_name;
                        data.Gender = entity.data.gender;
                        data.Location = entity.data.location;
                        data.Description = entity.data.description;
                        res.Result = data;
                    }
                }
            }
        }

        protected async override Task ShareText(UmengText text, ShareResult shareResult, OAuthResult oauthResult)
        {
            await ShareDic(text, CreateDataParam(text), null, null, shareResult, oauthResult);

        }

        protected override async Task SharePicture(UmengPicture picture, ShareResult shareResult, OAuthResult oauthResult)
        {
            // The picture bytes go up as a file named "pic.jpg" whatever the image format.
            await ShareDic(picture, CreateDataParam(picture), picture.Image, "pic.jpg", shareResult, oauthResult);
        }

        protected override async Task ShareLink(UmengLink link, ShareResult shareResult, OAuthResult oauthResult)
        {
            // A link of type None is shared as plain text holding only the URL, so its text and
            // location are not sent.
            if (link.Type == LinkType.None)
            {
                await ShareText(new UmengText(link.Url), shareResult, oauthResult);
            }
            else
            {
                await ShareDic(link, CreateLinkParam(link), null, null, shareResult, oauthResult);
            }
        }

        private async Task ShareDic(UmengData umengData, Dictionary<string, object> dic, byte[] fileData, string fileName, ShareResult shareResult, OAuthResult oauthResult)
        {
            // The checks run left to right and stop at the first false one. Without a user id, or
            // when the sns target can't be added, nothing is posted and shareResult is left
            // unchanged.
            if (oauthResult != null && !string.IsNullOrEmpty(oauthResult.UserId) && SetShareTarget(dic, oauthResult.UserId))
            {
                await PostShare(shareResult, dic, fileData, fileName);
            }
        }

        private async Task PostShare(ShareResult result, Dictionary<string, object> dic, byte[] fileData, string fileName)
        {
            // After SetShareTarget succeeds the dictionary holds at least "sns", so this guard
            // passes for every call from ShareDic.
            if (dic != null && dic.Count > 0)
            {
                PostMultiShareRequest request = new PostMultiShareRequest(_umengAppKey);
                SharedEntity entity = await request.Send(dic, fileData, fileName);
                if (entity != null)
                {
                    // Only status 200 counts as success. Any other code marks the share as failed
                    // before the details are looked at.
                    if (entity.st != 200)
                    {
                        result.Status = ShareStatus.Error;
                        // A per-platform error entry is preferred to the overall code when
                        // building the error.
                        SnsEntity errorPlatform = FindErrorPlatform(entity);
                        if (errorPlatform != null)
                        {
                            bool expired = await CheckAuthExpired(errorPlatform);
                            if (expired)
                            {
                                result.Status = ShareStatus.OAuthExpired;
                            }
                            // The error still carries the platform's code and message when the
                            // status has been changed to OAuthExpired.
                            result.Error = new UmengError(errorPlatform.st, errorPlatform.msg);
                        }
                        else
                        {
                            result.Error = new UmengError(entity.st, entity.msg);
                        }
                        DebugUtil.Log(string.Format("分享失败：{0}-{1}:{2}", PlatformId, result.Error.Code, result.Error.Message));
                    }
                    else
                    {
                        result.Status = ShareStatus.Success;
                    }
                }
                else
                {
                    // A null response sets Error but leaves result.Error unset.
                    result.Status = ShareStatus.Error;
                }
            }
        }

        private Dictionary<string, object> CreateDataParam(UmengData umengData)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(umengData.Text))
            {
                // The "ct" key is added only for non-empty text, so a share with no text and no
                // location may carry only the target.
                dic.Add("ct", umengData.Text);
            }
            SetLocation(dic, umengData.Loc);
            return dic;
        }

        private Dictionary<string, object> CreateLinkParam(UmengLink link)
        {
            Dictionary<string, object> dic = CreateDataParam(link);
            if (link != null)
            {
                if (!string.IsNullOrEmpty(link.Url))
                {
                    dic.Add("furl", link.Url);
                    // The link type is sent as its integer enum value. All link fields depend on a
                    // non-empty Url; title and author are optional.
                    dic.Add("ftype", (int)link.Type);
                    if (!string.IsNullOrEmpty(link.Title))
                    {
                        dic.Add("title", link.Title);
                    }
                    if (!string.IsNullOrEmpty(link.Author))
                    {
                        dic.Add("author", link.Author);
                    }
                }
            }
            return dic;
        }

        private bool SetShareTarget(Dictionary<string, object> dic, string userId)
        {
            try
            {
                if (dic != null)
                {
                    Dictionary<string, object> snsDic = new Dictionary<string, object>();
                    snsDic.Add(PlatformId, userId);
                    // Every backslash is removed from the JSON, escapes included. For example,
                    // platform "x" and user "42" give {"x":"42"}. If "sns" is already present, Add
                    // throws, which is caught and returns false.
                    string jsonStr = JSON.JsonEncode(snsDic).Replace(@"\", "");
                    if (!string.IsNullOrEmpty(jsonStr))
                    {
                        dic.Add("sns", jsonStr);
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                DebugUtil.Log(e);
            }
            return false;
        }

        private void SetLocation(Dictionary<string, object> dic, Location loc)
        {
            if (loc != null && !string.IsNullOrEmpty(loc.Longitude) && !string.IsNullOrEmpty(loc.Latitude))
            {
                // Longitude comes first: longitude "116.4" and latitude "39.9" give "(116.4,
                // 39.9)". The location is sent only when both parts are non-empty.
                string location = string.Format("({0}, {1})", loc.Longitude, loc.Latitude);
                if (!string.IsNullOrEmpty(location))
                {
                    dic.Add("lc", location);
                }
            }
        }


        /// <summary>
        /// The platform fields are checked in a fixed order and the first non-null one is returned.
        /// A null entity.data throws.
        /// </summary>
        private SnsEntity FindErrorPlatform(SharedEntity entity) 
        {
            if (entity.data.renren != null)
            {
                return entity.data.renren;
            }
            else if (entity.data.sina != null)
            {
                return entity.data.sina;
            }
            else if (entity.data.qzone != null)
            {
                return entity.data.qzone;
            }
            else if (entity.data.tencent != null)
            {
                return entity.data.tencent;
            }
            else if (entity.data.douban != null)
            {
                return entity.data.douban;
            }
            return null;
        }

        private async Task<bool> CheckAuthExpired(SnsEntity entity) 
        {
            // Status 5027 counts as expired auth. The stored OAuth record for this platform is
            // removed, so it is no longer available from OAuthManager.
            if (entity != null && entity.st == 5027)
            {
                OAuthManager om = await OAuthManager.GetInstance();
                await om.Remove(PlatformId);
                return true;
            }
            return false;
        }
    }
}
