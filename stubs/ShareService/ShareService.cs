// Stand-in of the remote share service behind the *.example addresses that the library names. It
// is reached as the proxy (http_proxy=http://127.0.0.1:5080) and tells the hosts apart by the
// request's Host. It listens on 127.0.0.1, port SHARESERVICE_PORT (default 5080). Its state lives
// in memory, so a restart forgets every user; each post and each upload of counts is printed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace ShareService
{
    public sealed class User
    {
        public string Platform { get; set; }
        public string Uid { get; set; }
        public string AccessKey { get; set; }
        public string AccessSecret { get; set; }
        public string ScreenName { get; set; }
        public List<Dictionary<string, string>> Posts { get; } = new List<Dictionary<string, string>>();
    }

    public sealed class ShareServiceHost : IAsyncDisposable
    {
        private static readonly string[] Platforms = { "sina", "renren", "tencent", "qzone", "douban" };
        private static readonly string[] PostFields = { "ct", "lc", "furl", "ftype", "title", "author" };

        private readonly WebApplication _app;
        private readonly object _sync = new object();
        private readonly Dictionary<string, string> _entityKeys = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _deviceUids = new Dictionary<string, string>();
        private readonly Dictionary<string, User> _signIns = new Dictionary<string, User>();

        /// <summary>
        /// The users that signed in, by "platform/uid".
        /// </summary>
        public Dictionary<string, User> Users { get; } = new Dictionary<string, User>();

        /// <summary>
        /// How often each "appkey/descriptor" asked for its entity key.
        /// </summary>
        public Dictionary<string, int> Asked { get; } = new Dictionary<string, int>();

        /// <summary>
        /// The usage counts uploaded so far, added up by key.
        /// </summary>
        public Dictionary<string, long> Totals { get; } = new Dictionary<string, long>();

        private ShareServiceHost(int port)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            _app = builder.Build();
            _app.Urls.Add("http://127.0.0.1:" + port);
            _app.Run(Serve);
        }

        public static async Task Main()
        {
            int port;
            if (!int.TryParse(Environment.GetEnvironmentVariable("SHARESERVICE_PORT"), out port))
            {
                port = 5080;
            }
            ShareServiceHost host = await StartAsync(port);
            Console.WriteLine("share service on http://127.0.0.1:" + port + " (use it as http_proxy)");
            await host._app.WaitForShutdownAsync();
        }

        public static async Task<ShareServiceHost> StartAsync(int port)
        {
            var host = new ShareServiceHost(port);
            await host._app.StartAsync();
            return host;
        }

        public async ValueTask DisposeAsync()
        {
            await _app.DisposeAsync();
        }

        private async Task Serve(HttpContext context)
        {
            HttpRequest request = context.Request;
            IFormCollection form = request.HasFormContentType ? await request.ReadFormAsync() : null;
            IResult answer;
            lock (_sync)
            {
                answer = Answer(request, request.Host.Host + request.Path, request.Path.Value.Trim('/').Split('/'), form);
            }
            await answer.ExecuteAsync(context);
        }

        private IResult Answer(HttpRequest request, string address, string[] path, IFormCollection form)
        {
            string via = request.Query["via"];
            bool get = request.Method == "GET";
            if (get && address.StartsWith("log.social-sdk.example/bar/get/"))
            {
                return Results.Json(ActionBar(path[2], request.Query["dc"], request.Query["udid"]));
            }
            if (get && address.StartsWith("log.sharelog.example/share/auth/") && Platforms.Contains(via))
            {
                if (path.Length == 4)
                {
                    string next = "/" + string.Join("/", path) + "/{0}" + request.QueryString;
                    return Page("Sign in to " + via, "<p>The app " + path[2] + " asks to share for you.</p><a href=\""
                        + string.Format(next, "authorize") + "\">Authorize</a> <a href=\"" + string.Format(next, "deny") + "\">Deny</a>");
                }
                if (path[4] == "authorize")
                {
                    User user = Authorize(via, request.Query["udid"]);
                    return Results.Redirect("http://oauth.callback.example/?uid=" + user.Uid + "&access_key=" + user.AccessKey
                        + "&access_secret=" + user.AccessSecret);
                }
                // Only grants go to the callback: a refusal stays on the sign-in host, except
                // Douban's, which has its own refusal address.
                return via == "douban"
                    ? Results.Redirect("http://sns.social.example/douban/callback?error=access_denied")
                    : Page("Sign-in", "<p>You refused the sign-in.</p>");
            }
            if (get && (address == "oauth.callback.example/" || address == "sns.social.example/douban/callback"))
            {
                return Page("Sign-in", request.Query.ContainsKey("error") ? "<p>You refused the sign-in.</p>" : "<p>Signed in.</p>");
            }
            if (get && address.StartsWith("log.social-sdk.example/share/userinfo/"))
            {
                return Results.Json(UserInfo(request.Query["sns"], path[3]));
            }
            if (form != null && address.StartsWith("log.share-service.example/share/multi_add/"))
            {
                return Results.Json(Post(form));
            }
            if (form != null && address.StartsWith("log.analytics.example/app/oper/"))
            {
                return Results.Json(Count(path[2], form["param"]));
            }
            return Results.NotFound();
        }

        private static IResult Page(string title, string body)
        {
            return Results.Content("<html><head><title>" + title + "</title></head><body><h1>" + title + "</h1>" + body + "</body></html>",
                "text/html; charset=utf-8");
        }

        private static string Random(int digits)
        {
            return string.Concat(Enumerable.Range(0, digits).Select(i => RandomNumberGenerator.GetInt32(10)));
        }

        /// <summary>
        /// The entity key of the app's descriptor, the device's user id, and how often that key was
        /// asked for.
        /// </summary>
        private object ActionBar(string appKey, string descriptor, string udid)
        {
            string key = appKey + "/" + descriptor;
            if (!_entityKeys.ContainsKey(key))
            {
                _entityKeys[key] = "ek" + Random(12);
            }
            Asked[key] = Asked.GetValueOrDefault(key) + 1;
            if (!_deviceUids.ContainsKey(udid))
            {
                _deviceUids[udid] = "u" + Random(9);
            }
            return new { st = "200", ek = _entityKeys[key], uid = _deviceUids[udid], pv = Asked[key] };
        }

        /// <summary>
        /// Signs the device's user in to that network: the same uid each time, new keys.
        /// </summary>
        private User Authorize(string platform, string udid)
        {
            User user;
            if (!_signIns.TryGetValue(platform + "/" + udid, out user))
            {
                user = new User { Platform = platform, Uid = Random(10) };
                user.ScreenName = platform + " user " + user.Uid.Substring(0, 4);
                Users[platform + "/" + user.Uid] = user;
                _signIns[platform + "/" + udid] = user;
            }
            user.AccessKey = Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant();
            user.AccessSecret = Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant();
            return user;
        }

        private object UserInfo(string platform, string uid)
        {
            User user;
            if (!Users.TryGetValue(platform + "/" + uid, out user))
            {
                return new { st = 5014, msg = "no such user on " + platform };
            }
            return new
            {
                st = 200,
                data = new
                {
                    screen_name = user.ScreenName,
                    name = user.ScreenName,
                    profile_image_url = "http://log.social-sdk.example/avatar/" + platform + "/" + uid + ".png",
                    description = user.Posts.Count + " posts shared"
                }
            };
        }

        /// <summary>
        /// Puts the post on the list of each user that sns names; a user it doesn't know answers
        /// 5027, and a post with no text, picture or link is refused.
        /// </summary>
        private object Post(IFormCollection form)
        {
            var post = PostFields.Where(f => !string.IsNullOrEmpty(form[f])).ToDictionary(f => f, f => (string)form[f]);
            IFormFile picture = form.Files["pic"];
            if (picture != null)
            {
                post["pic"] = picture.Length + " bytes";
            }
            if (!post.ContainsKey("ct") && !post.ContainsKey("furl") && picture == null)
            {
                return new { st = 5030, msg = "nothing to share: no text, picture or link", data = new { } };
            }
            var targets = JsonSerializer.Deserialize<Dictionary<string, string>>(string.IsNullOrEmpty(form["sns"]) ? "{}" : (string)form["sns"]);
            var data = new Dictionary<string, object>();
            int st = 200;
            foreach (var target in targets)
            {
                User user;
                if (Users.TryGetValue(target.Key + "/" + target.Value, out user))
                {
                    user.Posts.Add(post);
                    Console.WriteLine("post to " + target.Key + "/" + target.Value + ": " + JsonSerializer.Serialize(post));
                    data[target.Key] = new { st = 200, msg = "ok" };
                }
                else
                {
                    st = 5027;
                    data[target.Key] = new { st = 5027, msg = "the sign-in has expired" };
                }
            }
            return new { st = st, msg = st == 200 ? "ok" : "not shared everywhere", data = data };
        }

        private object Count(string appKey, string counts)
        {
            foreach (var count in JsonSerializer.Deserialize<Dictionary<string, long>>(counts))
            {
                Totals[count.Key] = Totals.GetValueOrDefault(count.Key) + count.Value;
            }
            Console.WriteLine("counts from " + appKey + ": " + counts);
            return new { st = 200 };
        }
    }
}
