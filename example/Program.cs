// The phone app's part: a Frame with a blank first page as the window's content, then one call of
// the library, named on the command line, and its result. The pages it shows are answered with
// gestures on standard input (see README.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using SyriNor;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

class Program
{
    const string AppKey = "example-app-key";

    static async Task<int> Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("usage: <sina|renren|tencent|douban|qzone|multi> <login|loggedin|logout|userinfo|text TEXT|picture FILE TEXT|link URL TEXT [None|Picture|Video|Music]>");
            return 2;
        }
        // The Frame has to be the window's content before any library call, because the library's
        // pages are opened by navigating Window.Current.Content as a Frame. The blank first page
        // gives those pages, which end through the Frame's GoBack, a page to go back to.
        var frame = new Frame();
        frame.Navigate(typeof(Page));
        Window.Current.Content = frame;
        Window.Current.Activate();

        // Any platform name not listed in Client, "multi" included, gives a MultiClient over all
        // five networks, each built with the same app key.
        UmengClient client = Client(args[0]);
        // A missing argument reads as an empty string, so "text" with no TEXT shares "" and "link"
        // with no URL builds a link of "".
        string Arg(int i) => args.Length > i ? args[i] : "";
        switch (args[1])
        {
            case "login":
                LoginResult login = await client.LoginAsync();
                Console.WriteLine("login: " + login.Status + Error(login.Error) + (login.Result == null ? "" : ", uid " + login.Result.UserId));
                break;
            case "loggedin":
                Console.WriteLine("logged in: " + await client.CheckLoggedin());
                break;
            case "logout":
                Console.WriteLine("logged out: " + await client.LogoutAsync());
                break;
            case "userinfo":
                UserInfoResult info = await client.GetUserInfoAsync();
                Console.WriteLine("profile: " + info.Status + Error(info.Error));
                if (info.Result != null)
                {
                    Console.WriteLine("  name: " + info.Result.Name + "\n  gender: " + info.Result.Gender + "\n  location: " + info.Result.Location
                        + "\n  description: " + info.Result.Description + "\n  image: " + info.Result.ProfileImage);
                }
                break;
            case "text":
                Print(await client.ShareTextAsync(new UmengText(Arg(2))));
                break;
            case "picture":
                // The whole file named by the third argument is read into memory as the picture,
                // and the fourth argument is its text.
                Print(await client.SharePictureAsync(new UmengPicture(File.ReadAllBytes(Arg(2)), Arg(3))));
                break;
            case "link":
                // The optional fifth argument is parsed by name as written, case-sensitively:
                // "Video" gives LinkType.Video, while "video" or an unknown name makes Enum.Parse
                // throw ArgumentException.
                LinkType type = args.Length > 4 ? Enum.Parse<LinkType>(args[4]) : LinkType.None;
                Print(await client.ShareLinkAsync(new UmengLink(Arg(2), Arg(3), type)));
                break;
            default:
                Console.WriteLine("unknown call: " + args[1]);
                return 2;
        }
        // Exit code 0 means only that the call ran; a failed login or share is shown only in the
        // printed status.
        return 0;
    }

    static UmengClient Client(string platform)
    {
        switch (platform)
        {
            case "sina": return new SinaWeiboClient(AppKey);
            case "renren": return new RenrenClient(AppKey);
            case "tencent": return new TencentWeiboClient(AppKey);
            case "douban": return new DoubanClient(AppKey);
            case "qzone": return new QzoneClient(AppKey);
            default:
                return new MultiClient(new List<UmengClient>
                {
                    new SinaWeiboClient(AppKey), new RenrenClient(AppKey), new TencentWeiboClient(AppKey), new DoubanClient(AppKey), new QzoneClient(AppKey)
                }, AppKey);
        }
    }

    static string Error(UmengError error)
    {
        // For example, a code of 5027 with message "expired" appends ", error 5027 expired" to the
        // printed line.
        return error == null ? "" : ", error " + error.Code + " " + error.Message;
    }

    static void Print(ShareResult result)
    {
        Console.WriteLine("share: " + result.Status + Error(result.Error));
    }
}
