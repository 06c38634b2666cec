using System.Runtime.Serialization;

namespace SyriNor.Net.Response
{
    /// <summary>
    /// 请求用户信息返回结果
    /// </summary>
    [DataContract]
    public class UserInfoEntity
    {
        [DataMember]
        public string msg { get; set; }

        /// <summary>
        /// data stays null when the reply has no data key, so check it before reading the profile.
        /// </summary>
        [DataMember]
        public PlatformInfoData data { get; set; }

        /// <summary>
        /// st reads as 0 when absent, which looks the same as a sent 0.
        /// </summary>
        [DataMember]
        public int st { get; set; }
    }

    /// <summary>
    /// 用户信息
    /// </summary>
    [DataContract]
    public class PlatformInfoData
    {
        /// <summary>
        /// 图像URL
        /// </summary>
        [DataMember]
        public string profile_image_url { get; set; }

        /// <summary>
        /// 昵称
        /// </summary>
        [DataMember]
        public string name { get; set; }

        /// <summary>
        /// API返回的昵称
        /// </summary>
        [DataMember]
        public string screen_name { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        [DataMember]
        public string gender { get; set; }

        /// <summary>
        /// 位置(国家, 省, 市, 区)
        /// </summary>
        [DataMember]
        public string location { get; set; }

        /// <summary>
        /// 个性签名
        /// </summary>
        [DataMember]
        public string description { get; set; }
    }
}
