/*
 * Runs each client job once, along with the settings helper and the debug log. Most tests sign in
 * through Phone.SignIn and run a call with Phone.Answer and its gestures. They then compare the
 * result with Phone.Shown, the screen text since that call began, and with the service's user
 * record found by Phone.UserOf. Posts are read from the end of that user's list, so each test
 * checks only what it added itself. Process-wide settings such as environment variables, the
 * current culture, console writers and the debug flag are set inside try and restored in finally.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using SyriNor.Business;
using Xunit;

namespace SyriNor.Tests
{
    /// <summary>
    /// One test a job, through the library as the phone app calls it.
    /// </summary>
    [Collection("phone")]
    public class JobTests
    {
        /// <summary>
        /// The single Phone shared across the "phone" collection; its service and saved sign-ins
        /// persist between tests.
        /// </summary>
        private readonly Phone _phone;

        public JobTests(Phone phone)
        {
            _phone = phone;
        }

        [Fact]
        public async Task SignInShowsTheServicePageSavesTheCallbackKeysAndReusesThem()
        {
            var sina = new SinaWeiboClient(Phone.AppKey);
            LoginResult login = await _phone.SignIn(sina);

            Assert.Equal(LoginStatus.Success, login.Status);
            Assert.Contains("link: Authorize", _phone.Shown);
            Assert.Equal(_phone.UserOf("sina", login).AccessKey, login.Result.AccessKey);
            Assert.Equal(_phone.UserOf("sina", login).AccessSecret, login.Result.AccessSecret);

            // The service's count under this key is read before the second sign-in. An unchanged
            // count afterwards shows that a fresh client reused the saved keys. No gesture is
            // passed because a saved sign-in should show no page.
            int asked = _phone.Service.Asked.GetValueOrDefault(Phone.AppKey + "/umeng_default_descriptor");
            LoginResult again = await _phone.Answer(() => new SinaWeiboClient(Phone.AppKey).LoginAsync());
            Assert.Equal(LoginStatus.Success, again.Status);
            Assert.Equal(login.Result.UserId, again.Result.UserId);
            Assert.Equal(asked, _phone.Service.Asked.GetValueOrDefault(Phone.AppKey + "/umeng_default_descriptor"));
        }

        [Fact]
        public async Task CheckLoggedinFollowsTheSavedSignIn()
        {
            var renren = new RenrenClient(Phone.AppKey);
            // Logging out first makes the check start from false, whatever earlier tests left
            // behind.
            await renren.LogoutAsync();
            Assert.False(await renren.CheckLoggedin());

            await _phone.SignIn(renren);
            // A new client instance sees the sign-in, so it is saved rather than held by the first
            // instance.
            Assert.True(await new RenrenClient(Phone.AppKey).CheckLoggedin());
        }

        [Fact]
        public async Task LogoutDropsTheSavedSignIn()
        {
            var tencent = new TencentWeiboClient(Phone.AppKey);
            await _phone.SignIn(tencent);

            Assert.True(await tencent.LogoutAsync());
            Assert.False(await new TencentWeiboClient(Phone.AppKey).CheckLoggedin());
            // A second logout, with nothing left saved, still reports true.
            Assert.True(await tencent.LogoutAsync());
        }

        [Fact]
        public async Task ProfileIsTheServiceUserOfTheSignIn()
        {
            var renren = new RenrenClient(Phone.AppKey);
            LoginResult login = await _phone.SignIn(renren);

            UserInfoResult info = await _phone.Answer(() => renren.GetUserInfoAsync());
            Assert.Equal(GeInfoStatus.Success, info.Status);
            Assert.Equal(_phone.UserOf("renren", login).ScreenName, info.Result.Name);
            // The description is built from the service's post count; a user with 3 posts gives "3
            // posts shared".
            Assert.Equal(_phone.UserOf("renren", login).Posts.Count + " posts shared", info.Result.Description);

            await renren.LogoutAsync();
            // After logout, the profile call shows the sign-in page, and Back there ends it as
            // canceled.
            UserInfoResult canceled = await _phone.Answer(() => renren.GetUserInfoAsync(), "back");
            Assert.Equal(GeInfoStatus.UserCanceled, canceled.Status);
        }

        [Fact]
        public async Task ShareTextWithTheEditedTextAndPositionOrWithoutTheEditor()
        {
            var sina = new SinaWeiboClient(Phone.AppKey);
            LoginResult login = await _phone.SignIn(sina);
            // German culture writes decimals with a comma. The expected "(116.41, 39.90)"
            // therefore shows the position is posted with points and two decimals, rounding
            // 116.4074 to 116.41 and 39.9042 to 39.90.
            Environment.SetEnvironmentVariable("WINRT_GEOPOSITION", "116.4074,39.9042");
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // The editor opens with "first draft", the typed text replaces it, and location is
                // switched on before sharing. The post must carry the edited text, not the
                // original.
                ShareResult edited = await _phone.Answer(() => sina.ShareTextAsync(new UmengText("first draft")),
                    "type tbContent edited text", "tap imageLocation", "tap imageShare");
                Assert.Equal(ShareStatus.Success, edited.Status);
                Assert.Contains("tbContent: [first draft]", _phone.Shown);
            }
            finally
            {
                // Restored in finally so a failed share cannot leak the position or culture into
                // later tests.
                Environment.SetEnvironmentVariable("WINRT_GEOPOSITION", null);
                CultureInfo.CurrentCulture = culture;
            }
            ShareResult plain = await _phone.Answer(() => sina.ShareTextAsync(new UmengText("as it is"), false));
            Assert.Equal(ShareStatus.Success, plain.Status);

            List<Dictionary<string, string>> posts = _phone.UserOf("sina", login).Posts;
            // Shares are appended in order, so [^2] is the edited post and [^1] the one sent
            // without the editor.
            Assert.Equal("edited text", posts[^2]["ct"]);
            Assert.Equal("(116.41, 39.90)", posts[^2]["lc"]);
            Assert.Equal("as it is", posts[^1]["ct"]);
        }

        [Fact]
        public async Task SharePictureShowsItInTheEditorAndPostsIt()
        {
            var douban = new DoubanClient(Phone.AppKey);
            LoginResult login = await _phone.SignIn(douban);

            // The editor shows the picture as its size plus description. The service stores "3000
            // bytes" under "pic" and the description under "ct".
            ShareResult result = await _phone.Answer(() => douban.SharePictureAsync(new UmengPicture(new byte[3000], "a picture")), "tap imageShare");
            Assert.Equal(ShareStatus.Success, result.Status);
            Assert.Contains("image: a picture of 3000 bytes", _phone.Shown);
            Dictionary<string, string> post = _phone.UserOf("douban", login).Posts[^1];
            Assert.Equal("3000 bytes", post["pic"]);
            Assert.Equal("a picture", post["ct"]);
        }

        [Fact]
        public async Task ShareLinkSendsNoneAsTextAndTheOtherTypesWithTheirFields()
        {
            var tencent = new TencentWeiboClient(Phone.AppKey);
            LoginResult login = await _phone.SignIn(tencent);

            // A link of the default type, sent without the editor, is posted as plain text. Only
            // "ct" holding the URL is expected, and the description "a page" is not sent.
            ShareResult text = await _phone.Answer(() => tencent.ShareLinkAsync(new UmengLink("http://a.example/page", "a page"), false));
            // A video link adds "furl", "ftype" as "1", "title" and "author", with its description
            // as "ct".
            var video = new UmengLink("http://a.example/video", "a video", LinkType.Video) { Title = "The video", Author = "Someone" };
            ShareResult link = await _phone.Answer(() => tencent.ShareLinkAsync(video), "tap imageShare");

            Assert.Equal(ShareStatus.Success, text.Status);
            Assert.Equal(ShareStatus.Success, link.Status);
            Assert.Contains("tbUrl: http://a.example/video", _phone.Shown);
            List<Dictionary<string, string>> posts = _phone.UserOf("tencent", login).Posts;
            Assert.Equal(new Dictionary<string, string> { { "ct", "http://a.example/page" } }, posts[^2]);
            Assert.Equal(new Dictionary<string, string>
            {
                { "ct", "a video" }, { "furl", "http://a.example/video" }, { "ftype", "1" }, { "title", "The video" }, { "author", "Someone" }
            }, posts[^1]);
        }

        [Fact]
        public async Task QzoneAnswersEveryShareUnsupported()
        {
            // Calls are made outside Answer because Qzone is expected to answer Unsupported
            // without showing a page or needing a sign-in.
            var qzone = new QzoneClient(Phone.AppKey);

            Assert.Equal(ShareStatus.Unsupported, (await qzone.ShareTextAsync(new UmengText("text"))).Status);
            Assert.Equal(ShareStatus.Unsupported, (await qzone.SharePictureAsync(new UmengPicture(new byte[1], "picture"))).Status);
            Assert.Equal(ShareStatus.Unsupported, (await qzone.ShareLinkAsync(new UmengLink("http://a.example/"))).Status);
        }

        [Fact]
        public async Task MultiClientRunsTheCallOnTheClientPickedFromTheList()
        {
            var renren = new RenrenClient(Phone.AppKey);
            // Renren starts signed out, so picking it leads on to its sign-in page.
            await renren.LogoutAsync();
            var multi = new MultiClient(new List<UmengClient> { new SinaWeiboClient(Phone.AppKey), renren }, Phone.AppKey);

            // Index 1 picks the second client in the list, Renren. The list shows each platform's
            // name at its position.
            LoginResult login = await _phone.Answer(() => multi.LoginAsync(), "select lsPlatform 1", "click authWeb Authorize");
            Assert.Contains("lsPlatform[0]: 新浪微博", _phone.Shown);
            Assert.Contains("lsPlatform[1]: 人人网", _phone.Shown);
            Assert.Equal(LoginStatus.Success, login.Status);
            Assert.True(await renren.CheckLoggedin());
            Assert.Equal("renren", _phone.UserOf("renren", login).Platform);
        }

        [Fact]
        public async Task UsageCountsKeptAfterAFailedUploadGoWithTheNextOne()
        {
            var douban = new DoubanClient(Phone.AppKey);
            await douban.LogoutAsync();
            // The first logout makes the starting count include any earlier pending counts.
            long before = _phone.Service.Totals.GetValueOrDefault("douban_Logout_True");

            _phone.Connect(false);
            try
            {
                // Offline, the upload fails, so the total stays unchanged. The count is kept and
                // goes out with the next upload, so after the online logout the total has grown by
                // 2.
                await douban.LogoutAsync();
            }
            finally
            {
                _phone.Connect(true);
            }
            Assert.Equal(before, _phone.Service.Totals.GetValueOrDefault("douban_Logout_True"));
            await douban.LogoutAsync();
            Assert.Equal(before + 2, _phone.Service.Totals["douban_Logout_True"]);
        }

        [Fact]
        public void LocalSettingsHelperPutsGetsAddsUpAndRemoves()
        {
            // Acc adds to the stored number, so 30 + 15 gives 45, while Put overwrites it. Reading
            // an int as string gives null.
            LocalSettingsHelper.Put("minutes", 30);
            LocalSettingsHelper.Acc("minutes", 15);
            Assert.Equal(45, LocalSettingsHelper.Get<int>("minutes"));
            LocalSettingsHelper.Put("minutes", 5);
            Assert.Equal(5, LocalSettingsHelper.Get<int>("minutes"));
            Assert.Null(LocalSettingsHelper.Get<string>("minutes"));

            // Acc on a missing key starts from zero, giving 7. Acc leaves a string value
            // unchanged, and a List is not stored at all.
            LocalSettingsHelper.Acc("fresh", 7);
            Assert.Equal(7, LocalSettingsHelper.Get<int>("fresh"));
            LocalSettingsHelper.Put("name", "text");
            LocalSettingsHelper.Acc("name", 1);
            Assert.Equal("text", LocalSettingsHelper.Get<string>("name"));
            LocalSettingsHelper.Put("list", new List<int> { 1, 2 });
            Assert.False(LocalSettingsHelper.Contains("list"));

            LocalSettingsHelper.Remove("minutes");
            Assert.False(LocalSettingsHelper.Contains("minutes"));
            Assert.True(LocalSettingsHelper.Contains("fresh"));
            // After Remove, Get<int> falls back to 0.
            Assert.Equal(0, LocalSettingsHelper.Get<int>("minutes"));
        }

        [Fact]
        public void DebugLogAppearsOnlyWhileIsDebug()
        {
            TextWriter error = Console.Error;
            var log = new StringWriter();
            Console.SetError(log);
            try
            {
                // 141 characters is one over the 140 limit. The truncation message reaches
                // Console.Error only after IsDebug is set to true.
                new UmengText(new string('a', 141));
                Assert.Equal("", log.ToString());
                UmengSocialConfig.IsDebug = true;
                new UmengText(new string('b', 141));
                Assert.Contains("Content beyond the max length of 140, so truncate it to " + new string('b', 140), log.ToString());
            }
            finally
            {
                // The flag and the error writer are reset in finally so later tests log nothing
                // and write to the real console.
                UmengSocialConfig.IsDebug = false;
                Console.SetError(error);
            }
        }
    }
}
