using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Storage;

namespace SyriNor.Business
{
    /// <summary>
    /// Wrapper class for the application's local settings
    /// </summary>
    public class LocalSettingsHelper
    {
        /// <summary>
        /// One shared lock for every write, so the check-then-write steps of different keys never
        /// interleave.
        /// </summary>
        private static readonly object syncObj = new object();
        private static Windows.Storage.ApplicationDataContainer _localSettings = Windows.Storage.ApplicationData.Current.LocalSettings;

        #region basic methods for localsettings
        /// <summary>
        /// Put any object to localsettings
        /// </summary>
        /// <param name="key">The key should be unique</param>
        /// <param name="value">The content can be any object, such as string,int,list, class</param>
        public static void Put(string key, object value)
        {
                // Values must be types the settings store can hold; other objects throw there, are
                // only logged, and nothing is stored.
                try
                {
                    lock (syncObj)
                    {
                        if (_localSettings.Values.ContainsKey(key))
                        {
                            _localSettings.Values[key] = value;
                        }
                        else
                        {
                            _localSettings.Values.Add(key, value);
                        }
                    }
                }
                catch (Exception ex)
                {
                    DebugUtil.Log("error in put IsoSettings", ex);
                }
        }


        /// <summary>
        /// Remove the object according to its key from localsettings
        /// </summary>
        public static void Remove(string key)
        {
                try
                {
                    lock (syncObj)
                    {
                        if (_localSettings.Values.ContainsKey(key))
                        {
                            _localSettings.Values.Remove(key);
                        }
                    }
                }
                catch (Exception ex)
                {
                    DebugUtil.Log("Error in clear IsoSettings", ex);
                }
        }


        /// <summary>
        /// Get any object from localsettings, use it according to its type
        /// </summary>
        /// <param name="key">The key should be unique</param>
        /// <returns>The matching object of the key</returns>
        public static T Get<T>(string key)
        {
                try
                {
                    // Reads take no lock; a value of another type than T makes the cast throw,
                    // which is logged and yields default(T).
                    if (_localSettings.Values.ContainsKey(key))
                    {
                        return (T)_localSettings.Values[key];
                    }
                }
                catch (Exception ex)
                {
                    DebugUtil.Log("error in get<T> StoreUtil", ex);
                }

                return default(T);
        }


        /// <summary>
        /// Adds durationDelta to the int stored under key, or stores durationDelta when the key is
        /// absent. For example, 30 stored plus a delta of 15 gives 45.
        /// </summary>
        public static void Acc(string key, int durationDelta)
        {
                int old;
                try
                {
                    // The read and the write must sit under one lock, or two concurrent calls
                    // could both read 30 and one delta would be lost.
                    lock (syncObj)
                    {
                        if (_localSettings.Values.ContainsKey(key))
                        {
                            // A stored value that is not an int throws here and leaves the entry
                            // unchanged.
                            old = (int)_localSettings.Values[key];

                            // Unchecked int addition, so a sum past int.MaxValue wraps to a
                            // negative number.
                            _localSettings.Values[key] = old + durationDelta;
                        }
                        else
                        {
                            _localSettings.Values.Add(key, durationDelta);
                        }
                    }
                }
                catch (Exception ex)
                {
                    DebugUtil.Log("error in getInt StoreUtil", ex);
                }
        }



        /// <summary>
        /// Check whether an object exists in localsettings
        /// </summary>
        public static bool Contains(string key)
        {
            try
            {
                return _localSettings.Values.ContainsKey(key);
            }
            catch (Exception ex)
            {
                // An error while checking reads as "absent", the same as a key that is not there.
                return false;
            }
        }
        #endregion
    }
}
