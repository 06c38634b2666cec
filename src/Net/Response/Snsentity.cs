/*
 * Response shapes for the service's JSON replies, marked as data contracts for deserialization.
 * SharedEntity is the type PostMultiShareRequest returns. It carries msg and st plus a Data
 * object. Data holds five SnsEntity properties, one per key, and each has its own msg, st and
 * InnerData. No DataMember sets a Name, so each property name is the exact JSON key it binds to.
 * The error classes at the end carry no contract attributes.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SyriNor.Net.Response
{
    #region 响应实体

    /// <summary>
    /// The field names stand as the wire uses them. Renaming a property changes the key it reads.
    /// </summary>
    [DataContract]
    public class ActionBar
    {
        [DataMember]
        public string fr { get; set; }

        [DataMember]
        public int pv { get; set; }

        [DataMember]
        public string uid { get; set; }

        [DataMember]
        public int cm { get; set; }

        [DataMember]
        public int lk { get; set; }

        [DataMember]
        public string ek { get; set; }

        [DataMember]
        public string st { get; set; }

        [DataMember]
        public int sn { get; set; }

        [DataMember]
        public string sid { get; set; }

        [DataMember]
        public string ft { get; set; }
    }

    [DataContract]
    public class AuthEntity
    {
        [DataMember]
        public string UserId { get; set; }

        [DataMember]
        public string AccessKey { get; set; }

        [DataMember]
        public string AccessSecret { get; set; }
    }

    /// <summary>
    /// Same msg and st shape as SharedEntity, but data stays a raw string, so any nested object
    /// arrives as unparsed text.
    /// </summary>
    [DataContract]
    public class CommonEntity
    {
        [DataMember]
        public string msg { get; set; }

        [DataMember]
        public string data { get; set; }

        [DataMember]
        public int st { get; set; }
    }

    /// <summary>
    /// st and msg sit at the top level, and per-key results sit inside data.
    /// </summary>
    [DataContract]
    public class SharedEntity
    {
        [DataMember]
        public string msg { get; set; }

        [DataMember]
        public Data data { get; set; }

        [DataMember]
        public int st { get; set; }
    }

    [DataContract]
    public class SendResult
    {
        [DataMember]
        public int response { get; set; }

        [DataMember]
        public string id { get; set; }

        [DataMember]
        public int time { get; set; }

        [DataMember]
        public string mid { get; set; }

        [DataMember]
        public string idstr { get; set; }
    }

    [DataContract]
    public class InnerData
    {
        [DataMember]
        public int sina_rate { get; set; }

        /// <summary>
        /// Typed as a string, so its contents are not parsed into an object here.
        /// </summary>
        [DataMember]
        public string send_result { get; set; }

        [DataMember]
        public string hour { get; set; }

        [DataMember]
        public int tenc_rate { get; set; }

        [DataMember]
        public int qzone_rate { get; set; }

        [DataMember]
        public int renr_rate { get; set; }

        [DataMember]
        public string result { get; set; }

        [DataMember]
        public int doub_rate { get; set; }

        [DataMember]
        public string today { get; set; }
    }

    [DataContract]
    public class SnsEntity
    {
        [DataMember]
        public string msg { get; set; }

        [DataMember]
        public InnerData data { get; set; }

        [DataMember]
        public int st { get; set; }
    }

    /// <summary>
    /// Each property matches one JSON key. A key missing from the reply leaves its property null,
    /// so callers must check before reading st.
    /// </summary>
    [DataContract]
    public class Data
    {
        [DataMember]
        public SnsEntity renren { get; set; }

        [DataMember]
        public SnsEntity tencent { get; set; }

        [DataMember]
        public SnsEntity sina { get; set; }

        [DataMember]
        public SnsEntity qzone { get; set; }

        [DataMember]
        public SnsEntity douban { get; set; }
    }

    /// <summary>
    /// Unlike the classes above, this has no DataContract or DataMember attributes.
    /// </summary>
    public class Error
    {
        public int code { get; set; }
        public string message { get; set; }
    }

    /// <summary>
    /// 错误的标准格式
    /// </summary>
    public class TwitterListErrorEntity
    {
        public List<Error> errors { get; set; }
    }

    /// <summary>
    /// 错误的格式
    /// </summary>
    public class TwitterTextErrorEntity
    {
        public string error { get; set; }
    }



    #endregion
}
