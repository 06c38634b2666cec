using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using ShareService;
using SyriNor;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SyriNor.Tests
{
    /// <summary>
    /// The phone app's part, as the example does it: a fresh local folder, a Frame with a blank
    /// first page, the screen read from the console, and the stand-in service as the proxy.
    /// </summary>
    public sealed class Phone : IAsyncLifetime
    {
        public const string AppKey = "test-app-key";

        public Phone()
        {
            _console = TextWriter.Synchronized(_screen);
            Environment.SetEnvironmentVariable("WINRT_LOCAL_FOLDER", Path.Combine(Path.GetTempPath(), "syrinor-tests-" + Guid.NewGuid().ToString("N")));
            Console.SetOut(_console);
            var frame = new Frame();
            frame.Navigate(typeof(Page));
            Window.Current.Content = frame;
        }

        private readonly StringWriter _screen = new StringWriter();
        private readonly TextWriter _console;
        private int _shownFrom;

        /// <summary>
        /// What the screen showed since the last call began.
        /// </summary>
        public string Shown
        {
            get
            {
                // The synchronized writer locks itself while it writes.
                lock (_console)
                {
                    return _screen.ToString().Substring(_shownFrom);
                }
            }
        }

        public ShareServiceHost Service { get; private set; }

        public async Task InitializeAsync()
        {
            await StartService();
        }

        public async Task DisposeAsync()
        {
            await Service.DisposeAsync();
        }

        /// <summary>
        /// A new service forgets every user and every key.
        /// </summary>
        public async Task RestartService()
        {
            await Service.DisposeAsync();
            await StartService();
        }

        /// <summary>
        /// Points the proxy at a port where nothing listens; true points it back at the service.
        /// </summary>
        public void Connect(bool online)
        {
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + (online ? Port : FreePort()));
        }

        private int Port { get; set; }

        private async Task StartService()
        {
            Port = FreePort();
            Service = await ShareServiceHost.StartAsync(Port);
            Connect(true);
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Makes the call as the app does, answers its pages with the gestures, and gives its
        /// result.
        /// </summary>
        public async Task<T> Answer<T>(Func<Task<T>> call, params string[] gestures)
        {
            lock (_console)
            {
                _shownFrom = _screen.GetStringBuilder().Length;
            }
            Task<T> task = Task.Run(call);
            foreach (string gesture in gestures)
            {
                Assert.True(await Task.Run(() => Window.Current.Gesture(gesture)), gesture);
            }
            return await task.WaitAsync(TimeSpan.FromSeconds(30));
        }

        /// <summary>
        /// Signs the client in anew through the service's sign-in page.
        /// </summary>
        public async Task<LoginResult> SignIn(UmengClient client)
        {
            await client.LogoutAsync();
            return await Answer(() => client.LoginAsync(), "click authWeb Authorize");
        }

        public User UserOf(string platform, LoginResult login)
        {
            return Service.Users[platform + "/" + login.Result.UserId];
        }
    }

    [CollectionDefinition("phone")]
    public class PhoneCollection : ICollectionFixture<Phone>
    {
    }
}
