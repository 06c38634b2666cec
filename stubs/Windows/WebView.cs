// Stand-in of the Windows Runtime's WebView: it loads an address with HttpClient (so the proxy
// setting applies), following redirects, keeps its history, raises NavigationCompleted with the
// final address, and answers the one script that reads its document. It runs no other script.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Web;

namespace Windows.Web
{
    public enum WebErrorStatus
    {
        Unknown = 0,
        CannotConnect = 14,
        NotFound = 404
    }
}

namespace Windows.UI.Xaml.Controls
{
    public sealed class WebViewNavigationCompletedEventArgs
    {
        public Uri Uri { get; internal set; }

        public bool IsSuccess { get; internal set; }

        public WebErrorStatus WebErrorStatus { get; internal set; }
    }

    public sealed class WebView : UIElement
    {
        /// <summary>
        /// How many loads are under way in all web views.
        /// </summary>
        internal static int Loading;

        private readonly HttpClient _http = new HttpClient();
        private readonly List<Uri> _history = new List<Uri>();
        private Uri _source;
        private string _html = "";
        private List<KeyValuePair<string, Uri>> _links = new List<KeyValuePair<string, Uri>>();

        public event TypedEventHandler<WebView, WebViewNavigationCompletedEventArgs> NavigationCompleted;

        public Uri Source
        {
            get { return _source; }
            set { Navigate(value); }
        }

        public bool CanGoBack
        {
            get { return _history.Count > 1; }
        }

        public void Navigate(Uri source)
        {
            Load(source, true);
        }

        public void GoBack()
        {
            _history.RemoveAt(_history.Count - 1);
            Load(_history[_history.Count - 1], false);
        }

        /// <summary>
        /// Only eval with exactly that one argument is answered, and it gives the raw text the load
        /// fetched, not the serialized live DOM that outerHTML gives on Windows.
        /// </summary>
        public Task<string> InvokeScriptAsync(string scriptName, IEnumerable<string> arguments)
        {
            if (scriptName != "eval" || !arguments.SequenceEqual(new[] { "document.documentElement.outerHTML;" }))
            {
                throw new NotSupportedException("The stand-in web view runs no script but the one that reads its document.");
            }
            return Task.FromResult(_html);
        }

        /// <summary>
        /// The address of the loaded page's link with that text; null while loading.
        /// </summary>
        internal Uri Link(string text)
        {
            return _links.Where(l => l.Key == text).Select(l => l.Value).FirstOrDefault();
        }

        private async void Load(Uri uri, bool record)
        {
            Interlocked.Increment(ref Loading);
            _links = new List<KeyValuePair<string, Uri>>();
            var args = new WebViewNavigationCompletedEventArgs { Uri = uri, IsSuccess = true };
            string html = "";
            try
            {
                if (uri.Scheme != "about")
                {
                    using (HttpResponseMessage response = await _http.GetAsync(uri))
                    {
                        args.Uri = response.RequestMessage.RequestUri;
                        args.IsSuccess = response.IsSuccessStatusCode;
                        args.WebErrorStatus = args.IsSuccess ? WebErrorStatus.Unknown : (WebErrorStatus)(int)response.StatusCode;
                        html = await response.Content.ReadAsStringAsync();
                    }
                }
            }
            catch (HttpRequestException)
            {
                args.IsSuccess = false;
                args.WebErrorStatus = WebErrorStatus.CannotConnect;
            }
            lock (Window.Gate)
            {
                Interlocked.Decrement(ref Loading);
                if (args.IsSuccess)
                {
                    _source = args.Uri;
                    _html = html;
                    _links = Regex.Matches(html, @"<a\s[^>]*href=""([^""]*)""[^>]*>(.*?)</a>", RegexOptions.Singleline | RegexOptions.IgnoreCase)
                        .Select(m => new KeyValuePair<string, Uri>(WebUtility.HtmlDecode(m.Groups[2].Value).Trim(), new Uri(args.Uri, WebUtility.HtmlDecode(m.Groups[1].Value))))
                        .ToList();
                    if (record)
                    {
                        _history.Add(args.Uri);
                    }
                }
                // Only NavigationCompleted is raised, under Window.Gate on whatever thread the
                // fetch finished on, where Windows raises it on the UI thread after
                // NavigationStarting and other events.
                NavigationCompleted?.Invoke(this, args);
                Window.Current.Show(this);
            }
        }

        internal override IEnumerable<string> Describe()
        {
            return new[] { Name + ": " + _source }.Concat(_links.Select(l => "  link: " + l.Key));
        }
    }
}
