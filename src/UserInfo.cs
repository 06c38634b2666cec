/*
 * Plain containers for a user's profile fields and for a lookup result that carries the profile, a
 * status and an error.
 */
using SyriNor.Business;
using SyriNor.Net.Response;

namespace SyriNor
{
    public class UserInfo
    {
        public string ProfileImage { get; set; }
        public string Name { get; set; }
        public string Gender { get; set; }
        public string Location { get; set; }
        public string Description { get; set; }
    }
    public class UserInfoResult
    {
        public UserInfo Result { get; set; }
        public GeInfoStatus Status { get; set; }
        public UmengError Error { get; set; }
    }
}
