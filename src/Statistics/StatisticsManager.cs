/*
 * Keeps per-item usage counts in a local JSON file and uploads them. Each item's GenerateID value
 * is a key whose value counts how many times that item was recorded. Cache only adds to the count
 * in the file. Add also adds to the count, then posts the whole map as a form field and writes it
 * back only when the upload is not confirmed. Both methods hold the same one-slot semaphore from
 * the file read until the write, so neither can overwrite the other's update.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyriNor.Business;
using SyriNor.Net.Common;
using SyriNor.Net.Response;
using Windows.ApplicationModel;

namespace SyriNor.Statistics
{
    class StatisticsManager
    {
        /// <summary>
        /// Not read by the methods below; only STATISTICS_FILE names the file they use.
        /// </summary>
        const string KEY_STATISTICS = "UmengSocialStatistics";
        const string STATISTICS_FILE = "UmengSocialStatistics.bin";
        // One call at a time reads, deletes and writes the file, so no call's counts are lost.
        static readonly SemaphoreSlim FileLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// 缓存到本地
        /// </summary>
        /// <param name="item"></param>
        public static async Task Cache(StatisticsItem item)
        {
            // The wait comes before the try, so the finally releases only a slot this call
            // actually holds.
            await FileLock.WaitAsync();
            try
            {
                // A null item returns early, and the finally still releases the lock.
                if (item == null)
                    return;

                // Equal IDs share one counter; for example, if the file holds {"a":2}, an item
                // with ID "a" leaves {"a":3}.
                string key = item.GenerateID();

                Dictionary<string, object> statisticsDictionary = null;

                string json = await LocalPersistentHelper.Load<string>(STATISTICS_FILE);
                if (!string.IsNullOrEmpty(json))
                {
                    statisticsDictionary = JSON.JsonDecode(json) as Dictionary<string, object>;
                    // The file is removed once read and rewritten at the end. An exception in
                    // between is only logged, so the counts read here are not saved again.
                    LocalPersistentHelper.Delete(STATISTICS_FILE);
                }

                // An empty file, or content that does not decode to a dictionary, starts the
                // counts from an empty map.
                if (statisticsDictionary == null)
                    statisticsDictionary = new Dictionary<string, object>();

                if (statisticsDictionary.ContainsKey(key))
                {
                    statisticsDictionary[key] = (long)statisticsDictionary[key] + 1;
                }
                else
                {
                    statisticsDictionary.Add(key, 1);
                }

                string content = JSON.JsonEncode(statisticsDictionary);
                if(!string.IsNullOrEmpty(content))
                {
                    // An empty encoding skips the save, so the counts read earlier are not written
                    // back.
                    await LocalPersistentHelper.Save(content, STATISTICS_FILE);
                }

            }
            catch(Exception ex)
            {
                DebugUtil.Log(ex);
            }
            finally
            {
                FileLock.Release();
            }
        }

        public static async Task Add(StatisticsItem item)
        {
            // The whole read, upload and write-back runs inside Task.Run, off the calling thread;
            // the returned task completes when that work ends.
            await Task.Run(async () =>
            {
                #region 统计数据上传

                await FileLock.WaitAsync();
                try
                {
                    if (item == null)
                        return;

                    string key = item.GenerateID();

                    Dictionary<string, object> statisticsDictionary = null;

                    // This is the same read, delete and count sequence as Cache, so counts stored
                    // by Cache are sent together with this item.
                    string json = await LocalPersistentHelper.Load<string>(STATISTICS_FILE);
                    if (!string.IsNullOrEmpty(json))
                    {
                        statisticsDictionary = JSON.JsonDecode(json) as Dictionary<string, object>;
                        LocalPersistentHelper.Delete(STATISTICS_FILE);
                    }

                    if (statisticsDictionary == null)
                        statisticsDictionary = new Dictionary<string, object>();

                    if (statisticsDictionary.ContainsKey(key))
                    {
                        statisticsDictionary[key] = (long)statisticsDictionary[key] + 1;
                    }
                    else
                    {
                        statisticsDictionary.Add(key, 1);
                    }

                    string content = JSON.JsonEncode(statisticsDictionary);
                    if (string.IsNullOrEmpty(content))
                        return;

                    // The entire count map travels as one JSON string in the form field "param".
                    Dictionary<string, Object> parameters = new Dictionary<string, Object>()
                    {
                        {"param",content}
                    };

                    string uploadUrl = string.Format("http://log.analytics.example/app/oper/{0}/", "YOUR_APP_KEY");
                    string responseContent = null;
                    // Network failures and non-success statuses are only logged here.
                    // responseContent then stays null, which the success check below does not
                    // accept.
                    try
                    {
                        using System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();
                        using System.Net.Http.MultipartFormDataContent formContent = new System.Net.Http.MultipartFormDataContent();
                        foreach (var parameter in parameters)
                        {
                            formContent.Add(new System.Net.Http.StringContent(parameter.Value as string), parameter.Key);
                        }

                        using var response = await client.PostAsync(new Uri(uploadUrl, UriKind.Absolute), formContent);
                        // A non-success HTTP status throws into the catch just below.
                        response.EnsureSuccessStatusCode();

                        responseContent = await response.Content.ReadAsStringAsync();
                    }
                    catch(Exception ex)
                    {
                        DebugUtil.Log(ex);
                    }
                   
                    // The upload counts as successful only when the body is non-empty, parses to a
                    // CommonEntity and its st is 200.
                    CommonEntity result = JSON.Deserialize(responseContent, typeof(CommonEntity)) as CommonEntity;
                    // On success nothing is written back; because the file was deleted when read,
                    // the uploaded counts are not sent again.
                    if (!string.IsNullOrEmpty(responseContent) && result != null && result.st == 200)
                    {

                    }
                    else
                    {
                        // Any other outcome saves the same map back, so these counts are included
                        // in the next upload attempt.
                        string newJson = JSON.JsonEncode(statisticsDictionary);
                        if (string.IsNullOrEmpty(newJson))
                            return;

                        await LocalPersistentHelper.Save<string>(newJson, STATISTICS_FILE);
                    }
                }
                catch(Exception ex)
                {
                    DebugUtil.Log(ex);
                }
                finally
                {
                    FileLock.Release();
                }

                #endregion
            });
        }
    }
}
