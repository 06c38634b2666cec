/*
 * Fetches one user's profile for an app key and platform with a GET request and deserializes the
 * JSON reply into a UserInfoEntity. As with the action bar request, the shared BaseData.Current
 * parameters are appended to the URL.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using SyriNor.Business;
using SyriNor.Net.Common;
using SyriNor.Net.Request;
using SyriNor.Net.Response;

namespace SyriNor.Net
{
    class GetUserInfoRequest
    {
        private HttpClient _httpClient;
        private string _appKey;
        private string _platform;
        private string _userId;
        /// <summary>
        /// The HttpClient is created here and shared by every Send call on this instance.
        /// </summary>
        public GetUserInfoRequest(string appKey, string platformId, string userId)
        {
            this._appKey = appKey;
            this._platform = platformId;
            this._userId = userId;
            this._httpClient = new HttpClient();
        }

        public async Task<UserInfoEntity> Send()
        {
            UserInfoEntity userInfoEntity = null;

            try
            {
                // EntityKey is not set here, so the appended parameters carry whatever value the
                // shared BaseData last held.
                BaseData.Current.Update("12");
                BaseData.Current.AppKey = _appKey;

                // App key and user id go into the path and the platform id into sns; the trailing
                // '&' precedes the ToParam output.
                string baseUrl = "http://log.social-sdk.example/share/userinfo/{0}/{1}/?sns={2}&";
                string userinfoUrl = string.Format(baseUrl,
                    _appKey,
                    _userId,
                    _platform);

                Uri uri = new Uri(userinfoUrl
                    + BaseData.Current.ToParam(), UriKind.Absolute);

                HttpResponseMessage response = await _httpClient.GetAsync(uri);

                response.EnsureSuccessStatusCode();
                string jsonString = await response.Content.ReadAsStringAsync();
                userInfoEntity = JSON.Deserialize(jsonString, typeof(UserInfoEntity)) as UserInfoEntity;
            }
            catch (Exception e)
            {
                // Any failure is logged and Send returns null instead of throwing to the caller.
                DebugUtil.Log(e);
            }

            return userInfoEntity;
        }
    }
}
