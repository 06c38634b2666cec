using System.Collections.Generic;
using System.Threading.Tasks;
using SyriNor.Net.Common;
using SyriNor.Net.Response;

namespace SyriNor.Business
{
    /// <summary>
    /// The action bars (entity key and user id) that the service gave, one per descriptor, kept as
    /// JSON in a file of the local folder, so the service is asked once per install.
    /// </summary>
    class ActionBarManager
    {
        const string ACTIONBAR_FILE = "UmengSocialActionBar.bin";

        private static readonly object syncObj = new object();
        private static Task<ActionBarManager> _instance;

        private Dictionary<string, ActionBar> _actionBars;

        /// <summary>
        /// The one instance, loaded from the file on the first call.
        /// </summary>
        public static Task<ActionBarManager> GetInstance()
        {
            lock (syncObj)
            {
                if (_instance == null)
                {
                    _instance = Load();
                }
                return _instance;
            }
        }

        private static async Task<ActionBarManager> Load()
        {
            string json = await LocalPersistentHelper.Load<string>(ACTIONBAR_FILE);
            ActionBarManager manager = new ActionBarManager();
            manager._actionBars = JSON.Deserialize(json, typeof(Dictionary<string, ActionBar>)) as Dictionary<string, ActionBar>
                ?? new Dictionary<string, ActionBar>();
            return manager;
        }

        public bool HasKey(string descriptor)
        {
            return _actionBars.ContainsKey(descriptor);
        }

        public ActionBar this[string descriptor]
        {
            get { return _actionBars[descriptor]; }
        }

        public Task AddOrUpdate(string descriptor, ActionBar actionBar)
        {
            _actionBars[descriptor] = actionBar;
            return LocalPersistentHelper.Save(JSON.Serialize(_actionBars), ACTIONBAR_FILE);
        }
    }
}
