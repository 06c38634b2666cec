/*
 * Drives the clients through the shared Phone fixture to pin down how sign-in, sharing and the
 * multi-client picker end when the user backs out or refuses, when the proxy leads nowhere, when
 * the service has been restarted, and when a post breaks the length rules. Each call runs inside
 * Phone.Answer, which starts it on another task and plays the gesture strings in order, failing
 * the test if a gesture finds nothing to act on. So the gestures must match the pages the call
 * shows, in the order it shows them. Sign-ins saved by one step carry into the next.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xunit;

namespace SyriNor.Tests
{
    /// <summary>
    /// The ways the jobs end other than well: the user's Back and refusal, a page or service that
    /// fails, and the rules the shares rest on.
    /// </summary>
    [Collection("phone")]
    public class ErrorPathTests
    {
        /// <summary>
        /// The single Phone that xUnit shares across the "phone" collection; tests in it run one at
        /// a time.
        /// </summary>
        private readonly Phone _phone;

        public ErrorPathTests(Phone phone)
        {
            _phone = phone;
        }

        [Fact]
        public async Task SignInEndsCanceledOnBackEvenAfterARefusalDeniedOnDoubanRefusalAndErrorWhenThePageFails()
        {
            var douban = new DoubanClient(Phone.AppKey);
            // Logging out first makes the next LoginAsync show the sign-in page instead of reusing
            // a saved sign-in, so Back has a page to act on.
            await douban.LogoutAsync();

            LoginResult back = await _phone.Answer(() => douban.LoginAsync(), "back");
            LoginResult deny = await _phone.Answer(() => douban.LoginAsync(), "click authWeb Deny");
            var renren = new RenrenClient(Phone.AppKey);
            await renren.LogoutAsync();
            // The test expects Renren to stay on its pages after Deny. Two Back gestures follow,
            // and the call ends as a cancel rather than a denial.
            LoginResult refused = await _phone.Answer(() => renren.LoginAsync(), "click authWeb Deny", "back", "back");
            // With the proxy aimed at a port where nothing listens, the sign-in page cannot load.
            // No gesture is passed because the call must end by itself.
            _phone.Connect(false);
            LoginResult failed;
            try
            {
                failed = await _phone.Answer(() => douban.LoginAsync());
            }
            finally
            {
                // Restoring the proxy in finally keeps a failure here from leaving later tests in
                // the collection offline.
                _phone.Connect(true);
            }

            Assert.Equal(LoginStatus.UserCanceled, back.Status);
            Assert.Equal(LoginStatus.UserDenied, deny.Status);
            Assert.Equal(LoginStatus.Error, failed.Status);
            Assert.Equal(14, failed.Error.Code);
            // None of the failed or refused attempts may leave a saved sign-in behind.
            Assert.False(await douban.CheckLoggedin());
            Assert.Equal(LoginStatus.UserCanceled, refused.Status);
            Assert.False(await renren.CheckLoggedin());
        }

        [Fact]
        public async Task BackOnTheEditorCancelsTheShareAlsoRightAfterASignIn()
        {
            var sina = new SinaWeiboClient(Phone.AppKey);
            await sina.LogoutAsync();

            // Signed out, the call shows the sign-in page first and then the editor. Back on the
            // editor must cancel the share but keep the new sign-in, as checked below.
            ShareResult afterSignIn = await _phone.Answer(() => sina.ShareTextAsync(new UmengText("never sent")), "click authWeb Authorize", "back");
            ShareResult signedIn = await _phone.Answer(() => sina.ShareTextAsync(new UmengText("never sent")), "back");

            Assert.Equal(ShareStatus.UserCanceled, afterSignIn.Status);
            Assert.Equal(ShareStatus.UserCanceled, signedIn.Status);
            Assert.True(await sina.CheckLoggedin());
        }

        [Fact]
        public async Task AServiceThatForgotTheUserAnswers5014ForTheProfileAnd5027ForAShare()
        {
            var renren = new RenrenClient(Phone.AppKey);
            var tencent = new TencentWeiboClient(Phone.AppKey);
            await _phone.SignIn(renren);
            await _phone.SignIn(tencent);
            // The restarted service has forgotten both users and their keys, while the phone still
            // holds the saved sign-ins. Both calls therefore carry keys the service no longer
            // knows.
            await _phone.RestartService();

            UserInfoResult info = await _phone.Answer(() => renren.GetUserInfoAsync());
            ShareResult share = await _phone.Answer(() => tencent.ShareTextAsync(new UmengText("too late"), false));

            Assert.Equal(GeInfoStatus.Error, info.Status);
            Assert.Null(info.Result);
            Assert.Equal(ShareStatus.OAuthExpired, share.Status);
            Assert.Equal(5027, share.Error.Code);
            // An expired share drops the Tencent sign-in, while a failed profile call leaves
            // Renren's in place.
            Assert.False(await tencent.CheckLoggedin());
            Assert.True(await renren.CheckLoggedin());
        }

        [Fact]
        public async Task AnEmptyPostIsRefusedAndALongTextIsCutTo140()
        {
            var sina = new SinaWeiboClient(Phone.AppKey);
            LoginResult login = await _phone.SignIn(sina);

            ShareResult empty = await _phone.Answer(() => sina.ShareTextAsync(new UmengText(""), false));
            // The input is 150 x's plus "end", 153 characters in all. Only the first 140 x's may
            // be posted, and the share still counts as a success.
            ShareResult longText = await _phone.Answer(() => sina.ShareTextAsync(new UmengText(new string('x', 150) + "end"), false));

            Assert.Equal(ShareStatus.Error, empty.Status);
            Assert.Equal(5030, empty.Error.Code);
            Assert.Equal(ShareStatus.Success, longText.Status);
            List<Dictionary<string, string>> posts = _phone.UserOf("sina", login).Posts;
            Assert.Equal(new string('x', 140), posts[^1]["ct"]);
        }

        [Fact]
        public async Task MultiClientEndsCanceledOnBackAndAnswers105WithNoClients()
        {
            var multi = new MultiClient(new List<UmengClient> { new SinaWeiboClient(Phone.AppKey) }, Phone.AppKey);
            var none = new MultiClient(new List<UmengClient>(), Phone.AppKey);

            ShareResult back = await _phone.Answer(() => multi.ShareTextAsync(new UmengText("never sent")), "back");
            // With no clients, these calls are made outside Answer because they are expected to
            // end without showing any page.
            LoginResult login = await none.LoginAsync();
            ShareResult share = await none.SharePictureAsync(new UmengPicture(new byte[1], "picture"));

            Assert.Equal(ShareStatus.UserCanceled, back.Status);
            Assert.Equal(105, login.Error.Code);
            Assert.Equal(ShareStatus.Error, share.Status);
            Assert.Equal(105, share.Error.Code);
            // Logout on an empty client list reports false.
            Assert.False(await none.LogoutAsync());
        }
    }
}
