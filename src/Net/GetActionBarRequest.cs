/*
 * Fetches action bar data for an app key with a GET request and deserializes the JSON reply into
 * an ActionBar. The URL combines fixed query values with the parameters of the shared
 * BaseData.Current, so that shared state is set before the URL is built.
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
    class GetActionBarRequest
    {
        private HttpClient _httpClient;
        private string _appKey;
        private string _descriptor;
        private int _isNewInstall;
        /// <summary>
        /// Each instance creates its own HttpClient here and reuses it on every Send call.
        /// </summary>
        public GetActionBarRequest(string appKey, string descriptor, int isNewInstall)
        {
            this._appKey = appKey;
            this._descriptor = descriptor;
            this._isNewInstall = isNewInstall;
            this._httpClient = new HttpClient();
        }

        public async Task<ActionBar> Send()
        {
            ActionBar actionBar = null;

            try
            {
                // These writes change shared BaseData state that ToParam reads next, so they must
                // come before the URL is built.
                BaseData.Current.EntityKey = "-1";

                BaseData.Current.Update("1");

                BaseData.Current.AppKey = _appKey;

                // The trailing '&' lets the ToParam output follow as further query parameters.
                string baseUrl = "http://log.social-sdk.example/bar/get/{0}/?dc={1}&ni={2}&";
                string actionBarUrl = string.Format(baseUrl, _appKey, _descriptor, _isNewInstall);

                Uri uri = new Uri(actionBarUrl
                   + BaseData.Current.ToParam(), UriKind.Absolute);

                HttpResponseMessage response = await _httpClient.GetAsync(uri);

                response.EnsureSuccessStatusCode();
                string jsonString = await response.Content.ReadAsStringAsync();
                actionBar = JSON.Deserialize(jsonString, typeof(ActionBar)) as ActionBar;
            }
            catch (Exception e)
            {
                // Network errors, a non-success status or bad JSON are logged here, and Send then
                // returns null.
                DebugUtil.Log(e);
            }

            return actionBar;
        }
    }
}
