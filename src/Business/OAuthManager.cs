/*
 * Keeps one saved sign-in per platform id in a dictionary, loaded once from a JSON file in the
 * local folder. After each change, the whole dictionary is written back to that file. GetInstance
 * hands every caller the same loading task, so callers that arrive together all await one load and
 * then share one dictionary. The indexer builds a new OAuthResult from the stored entry, so
 * changing what it returns leaves the store as it was. AddOrUpdate and Remove change the
 * dictionary first and then await the save.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SyriNor.Net.Common;
using SyriNor.Net.Response;

namespace SyriNor.Business
{
    /// <summary>
    /// The saved sign-ins, one per platform, kept as JSON in a file of the local folder.
    /// </summary>
    class OAuthManager
    {
        const string OAUTH_FILE = "UmengSocialOAuth.bin";

        private static readonly object syncObj = new object();
        private static Task<OAuthManager> _instance;

        private Dictionary<string, AuthEntity> _entities;

        /// <summary>
        /// The one instance, loaded from the file on the first call.
        /// </summary>
        public static Task<OAuthManager> GetInstance()
        {
            lock (syncObj)
            {
                // The lock lets only the first caller start Load. The task is kept whether it
                // succeeds or fails, so every later caller awaits that same outcome.
                if (_instance == null)
                {
                    _instance = Load();
                }
                return _instance;
            }
        }

        private static async Task<OAuthManager> Load()
        {
            string json = await LocalPersistentHelper.Load<string>(OAUTH_FILE);
            OAuthManager manager = new OAuthManager();
            // A missing or empty file gives null from JSON.Deserialize, and "as" gives null for a
            // result of another type, so in both cases the manager starts with no sign-ins.
            manager._entities = JSON.Deserialize(json, typeof(Dictionary<string, AuthEntity>)) as Dictionary<string, AuthEntity>
                ?? new Dictionary<string, AuthEntity>();
            return manager;
        }

        /// <summary>
        /// Null when the platform has no saved sign-in.
        /// </summary>
        public OAuthResult this[string platformId]
        {
            get
            {
                AuthEntity entity;
                if (_entities.TryGetValue(platformId, out entity))
                {
                    return new OAuthResult(entity.UserId, entity.AccessKey, entity.AccessSecret);
                }
                return null;
            }
        }

        public bool CheckAuthorized(string platformId)
        {
            return _entities.ContainsKey(platformId);
        }

        public async Task AddOrUpdate(string platformId, OAuthResult result)
        {
            // Any earlier sign-in for the platform is replaced. Only the user id and the two keys
            // are copied from the result.
            _entities[platformId] = new AuthEntity()
            {
                UserId = result.UserId,
                AccessKey = result.AccessKey,
                AccessSecret = result.AccessSecret
            };
            await LocalPersistentHelper.Save(JSON.Serialize(_entities), OAUTH_FILE);
        }

        public async Task<bool> Remove(string platformId)
        {
            bool removed = _entities.Remove(platformId);
            // The file is rewritten even when the platform had no entry; the return value tells
            // whether one was removed.
            await LocalPersistentHelper.Save(JSON.Serialize(_entities), OAUTH_FILE);
            return removed;
        }
    }
}
