/*
 * Sends one multipart POST of share fields plus an optional JPEG to the multi-share endpoint, then
 * parses the reply into a SharedEntity. Before building the form, Send stamps the shared BaseData
 * singleton with operation id "17" and this instance's app key. Attach then merges those base
 * fields into the caller's dictionary, and the singleton's EntityKey forms part of the URL. Any
 * failure, including a non-success status, is logged and ends in a null result instead of an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

using Windows.Storage.Streams;
using Windows.Graphics.Imaging;
using Windows.Storage;

using SyriNor.Net.Common;
using SyriNor.Net.Request;
using SyriNor.Net.Response;
using SyriNor.Statistics;
using SyriNor.Business;

namespace SyriNor.Net
{
    /// <summary>
    /// 联合分享的请求
    /// </summary>
    class PostMultiShareRequest
    {
        /// <summary>
        /// Created once in the constructor and reused by every Send call on this instance.
        /// </summary>
        private HttpClient _httpClient;
        private string _appKey;

        public PostMultiShareRequest(string appKey)
        {
            _appKey = appKey;
            _httpClient = new HttpClient();
        }

        #region 发送分享
        /// <summary>
        /// The result is null when an exception occurs or the response body is empty; otherwise it
        /// is whatever JSON.Deserialize yields, cast to SharedEntity.
        /// </summary>
        public async Task<SharedEntity> Send(Dictionary<string, object> shareDic, byte[] fileData = null,string fileName="pic.jpg")
        {
            SharedEntity result = null;
            try
            {
                // Update must run before Attach so the opid, network type and timestamp copied
                // into the form are fresh for this request.
                BaseData.Current.Update("17");
                BaseData.Current.AppKey = _appKey;
                MultipartFormDataContent formContent = new MultipartFormDataContent();
                if (shareDic != null && shareDic.Count > 0)
                {
                    // Attach adds base keys straight into shareDic, so the caller's dictionary
                    // grows. Where a key already exists, the caller's value is kept.
                    BaseData.Current.Attach(shareDic);
                    foreach (var item in shareDic)
                    {
                        // Each value is sent as its ToString text. A null value throws here, the
                        // catch below handles it, and Send returns null.
                        formContent.Add(new StringContent(item.Value.ToString()), item.Key);
                    }
                }
                // The image part is added only when there are bytes and a non-empty file name;
                // otherwise the form carries text fields only.
                if (fileData != null && fileData.Length > 0 && !string.IsNullOrEmpty(fileName))
                {
                    var content = new ByteArrayContent(fileData);
                    formContent.Add(content, fileName);
                    content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("image/jpeg");
                    // Replaces the disposition that Add created, so the part goes out under the
                    // form name "pic" carrying the given file name.
                    content.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data");
                    content.Headers.ContentDisposition.Name = "pic";
                    content.Headers.ContentDisposition.FileName = fileName;
                }

                string multiShareUrl = "http://log.share-service.example/share/multi_add/{0}/{1}/";
                // The path holds the app key and then BaseData's EntityKey. A null EntityKey
                // formats as an empty segment.
                string uri = string.Format(multiShareUrl, _appKey, BaseData.Current.EntityKey);

                DebugUtil.Log(shareDic, "share request:");
                HttpResponseMessage response = await _httpClient.PostAsync(new Uri(uri, UriKind.Absolute), formContent) ;
                // A non-2xx status throws here, and the catch turns it into a null result.
                response.EnsureSuccessStatusCode();

                string str = await response.Content.ReadAsStringAsync();
                DebugUtil.Log(str, "share response:");
                if (!string.IsNullOrEmpty(str))
                    result = JSON.Deserialize(str, typeof(SharedEntity)) as SharedEntity;
            }
            catch (Exception e)
            {
                DebugUtil.Log(e);
            }
            return result;
        }
        #endregion

    }
}
