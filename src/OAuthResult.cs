/*
 * Holds the credentials from a platform authorization as a data contract, so all four properties
 * can be serialized.
 */
using System.Runtime.Serialization;

namespace SyriNor
{
    [DataContract]
    public class OAuthResult
    {
        public OAuthResult()
        {

        }

        /// <summary>
        /// UserName is not set by this constructor and stays null until assigned.
        /// </summary>
        public OAuthResult(string userId, string accessKey, string accessSecret)
        {
            this.UserId = userId;
            this.AccessKey = accessKey;
            this.AccessSecret = accessSecret;
        }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string UserId { get; set; }

        [DataMember]
        public string AccessKey { get; set; }

        [DataMember]
        public string AccessSecret { get; set; }

    }
}
