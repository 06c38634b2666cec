using System;
using SyriNor.Net.Common;

namespace SyriNor.Business
{
    /// <summary>
    /// The library's log, written to the standard error only while UmengSocialConfig.IsDebug is set.
    /// </summary>
    class DebugUtil
    {
        public static void Log(string message)
        {
            if (UmengSocialConfig.IsDebug)
            {
                Console.Error.WriteLine("[SyriNor] " + message);
            }
        }

        public static void Log(Exception ex)
        {
            Log(ex.ToString());
        }

        public static void Log(string message, Exception ex)
        {
            Log(message + ": " + ex);
        }

        /// <summary>
        /// Logs an object after its title; anything but text is written as JSON.
        /// </summary>
        public static void Log(object obj, string title)
        {
            Log(title + " " + (obj as string ?? JSON.JsonEncode(obj)));
        }

        public static void Log(string message, string prefix, string suffix)
        {
            Log(prefix + message + suffix);
        }
    }
}
