/*
 * Holds one process-wide set of device and request metadata that outgoing requests attach. The
 * constructor fills fixed values once. Update refreshes the operation id, network type and
 * timestamp for each request. ToParam turns the fields into a query string and ToDictionary into a
 * map, and Attach merges that map into a caller's dictionary. Both serializers skip null or empty
 * strings but always emit dt and tp, so those two keys are present even on a fresh instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyriNor.Net.Common;
using System.Text;

namespace SyriNor.Net.Request
{
    class BaseData
    {
        /// <summary>
        /// Created lazily by Current and then shared by every caller, so a field set by one request
        /// stays visible to the next.
        /// </summary>
        private static BaseData _current = null;
        private static object syncObj = new object();

        /// <summary>
        /// Private, so Current is the only way to get an instance. The device id and name are read
        /// once here and are not refreshed later.
        /// </summary>
        private BaseData()
        {
            SDKVersion = "2.0.0";
            Udid = DeviceInfo.GetDeviceId();
            MobileModel = DeviceInfo.GetDeviceName();
            OS = "wp8";
            Type = 0;
        }

        /// <summary>
        /// Double-checked locking. The outer test skips the lock once the instance exists. The
        /// inner test stops two threads that both saw null from each creating their own instance.
        /// </summary>
        public static BaseData Current
        {
            get
            {
                if (_current == null)
                {
                    lock (syncObj)
                    {
                        if (_current == null)
                        {
                            _current = new BaseData();
                        }
                    }
                }
                return _current;
            }
        }

        /// <summary>
        /// Call this before serializing a request. Time holds DateTimeHelper's millisecond value
        /// for local now, and NetEnvironment is re-read on every call.
        /// </summary>
        public void Update(string opid)
        {
            OperationId = opid;
            NetEnvironment = DeviceInfo.GetNetworkType();
            Time = Common.DateTimeHelper.GetMilliseconds(DateTime.Now);
        }

        public string Imei { get; set; }
        public string MD5Imei { get; set; }
        public string Mac { get; set; }
        public string Udid { get; set; }
        public string OpenUdid { get; set; }
        public string Uid { get; set; }

        public string SDKVersion { get; set; }
        public string NetEnvironment { get; set; }
        public string MobileModel { get; set; }
        public string OS { get; set; }
        public long Time { get; set; }
        public string OperationId { get; set; }

        public string AppKey { get; set; }
        public string EntityKey { get; set; }
        public int Type { get; set; }

        /// <summary>
        /// A null input is ignored. Only keys missing from inputDic are added, so the caller's
        /// values win. For example, an input of {"ak":"x"} keeps "x" even when AppKey differs.
        /// </summary>
        public void Attach(Dictionary<string, object> inputDic)
        {
            if (inputDic != null)
            {
                Dictionary<string, object> dic = this.ToDictionary();
                foreach (var item in dic)
                {
                    if (!inputDic.ContainsKey(item.Key))
                    {
                        inputDic.Add(item.Key, item.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Each non-empty string field is written as key=escaped value followed by "&amp;". The dt
        /// and tp pairs are always appended last, and tp has no trailing "&amp;". For example, if
        /// only Udid "a b" were set, with Time 5 and Type 0, the result is
        /// "udid=a%20b&amp;dt=5&amp;tp=0".
        /// </summary>
        public string ToParam()
        {
            StringBuilder str = new StringBuilder();
            if (!string.IsNullOrEmpty(this.Imei))
            {
                str.Append(string.Format("{0}={1}&", "imei", Uri.EscapeDataString(this.Imei)));
            }
            if (!string.IsNullOrEmpty(this.MD5Imei))
            {
                str.Append(string.Format("{0}={1}&", "md5imei", Uri.EscapeDataString(this.MD5Imei)));
            }
            if (!string.IsNullOrEmpty(this.Mac))
            {
                str.Append(string.Format("{0}={1}&", "mac", Uri.EscapeDataString(this.Mac)));
            }
            if (!string.IsNullOrEmpty(this.Udid))
            {
                str.Append(string.Format("{0}={1}&", "udid", Uri.EscapeDataString(this.Udid)));
            }
            if (!string.IsNullOrEmpty(this.OpenUdid))
            {
                str.Append(string.Format("{0}={1}&", "openudid", Uri.EscapeDataString(this.OpenUdid)));
            }
            if (!string.IsNullOrEmpty(this.Uid))
            {
                str.Append(string.Format("{0}={1}&", "uid", Uri.EscapeDataString(this.Uid)));
            }
            if (!string.IsNullOrEmpty(this.SDKVersion))
            {
                str.Append(string.Format("{0}={1}&", "sdkv", Uri.EscapeDataString(this.SDKVersion)));
            }
            if (!string.IsNullOrEmpty(this.NetEnvironment))
            {
                str.Append(string.Format("{0}={1}&", "en", Uri.EscapeDataString(this.NetEnvironment)));
            }
            if (!string.IsNullOrEmpty(this.MobileModel))
            {
                str.Append(string.Format("{0}={1}&", "de", Uri.EscapeDataString(this.MobileModel)));
            }
            if (!string.IsNullOrEmpty(this.OS))
            {
                str.Append(string.Format("{0}={1}&", "os", Uri.EscapeDataString(this.OS)));
            }
            if (!string.IsNullOrEmpty(this.OperationId))
            {
                str.Append(string.Format("{0}={1}&", "opid", Uri.EscapeDataString(this.OperationId)));
            }
            if (!string.IsNullOrEmpty(this.AppKey))
            {
                str.Append(string.Format("{0}={1}&", "ak", Uri.EscapeDataString(this.AppKey)));
            }
            if (!string.IsNullOrEmpty(this.EntityKey))
            {
                str.Append(string.Format("{0}={1}&", "ek", Uri.EscapeDataString(this.EntityKey)));
            }
            // Time and Type are numbers, so they are written without escaping.
            str.Append(string.Format("{0}={1}&", "dt", this.Time));
            str.Append(string.Format("{0}={1}", "tp", this.Type));
            return str.ToString();
        }

        /// <summary>
        /// Uses the same keys and skip rules as ToParam, but the values are unescaped. dt is stored
        /// as a boxed long and tp as the text of Type, so consumers see two different value types.
        /// </summary>
        public Dictionary<string, object> ToDictionary()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(this.Imei))
            {
                dic.Add("imei", this.Imei);
            }
            if (!string.IsNullOrEmpty(this.MD5Imei))
            {
                dic.Add("md5imei", this.MD5Imei);
            }
            if (!string.IsNullOrEmpty(this.Mac))
            {
                dic.Add("mac", this.Mac);
            }
            if (!string.IsNullOrEmpty(this.Udid))
            {
                dic.Add("udid", this.Udid);
            }
            if (!string.IsNullOrEmpty(this.OpenUdid))
            {
                dic.Add("openudid", this.OpenUdid);
            }
            if (!string.IsNullOrEmpty(this.Uid))
            {
                dic.Add("uid", this.Uid);
            }
            if (!string.IsNullOrEmpty(this.SDKVersion))
            {
                dic.Add("sdkv", this.SDKVersion);
            }
            if (!string.IsNullOrEmpty(this.NetEnvironment))
            {
                dic.Add("en", this.NetEnvironment);
            }
            if (!string.IsNullOrEmpty(this.MobileModel))
            {
                dic.Add("de", this.MobileModel);
            }
            if (!string.IsNullOrEmpty(this.OS))
            {
                dic.Add("os", this.OS);
            }
            // Added unconditionally, so dt is present even when Time is zero.
            dic.Add("dt", Time);
            if (!string.IsNullOrEmpty(this.OperationId))
            {
                dic.Add("opid", this.OperationId);
            }
            if (!string.IsNullOrEmpty(this.AppKey))
            {
                dic.Add("ak", this.AppKey);
            }
            if (!string.IsNullOrEmpty(this.EntityKey))
            {
                dic.Add("ek", this.EntityKey);
            }
            // Always present, stored as a string rather than an int.
            dic.Add("tp", this.Type.ToString());
            return dic;
        }
    }
}
