using System;
using System.Threading.Tasks;
using SyriNor.View;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace SyriNor.Business
{
    class WebAuthenticationResult
    {
        public WebAuthenticationStatus ResponseStatus { get; set; }
        public string ResponseUrl { get; set; }
        public string ResponseHtml { get; set; }
        public int ResponseErrorDetail { get; set; }
    }

    /// <summary>
    /// Shows OAuthPage on the app's Frame and waits until the page reports how the sign-in ended.
    /// </summary>
    class WebAuthenticationBroker
    {
        private static TaskCompletionSource<WebAuthenticationResult> _completion;

        public static bool AuthenticationInProgress { get; private set; }
        public static Uri LoginUri { get; private set; }
        public static UmengWebClient OAuthClient { get; private set; }

        public static Task<WebAuthenticationResult> AuthenticateAsync(UmengWebClient client, Uri loginUri)
        {
            // The page reports from OnNavigatedFrom, inside the Frame's GoBack, so the wait resumes
            // apart from the page's call.
            _completion = new TaskCompletionSource<WebAuthenticationResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            OAuthClient = client;
            LoginUri = loginUri;
            AuthenticationInProgress = true;
            (Window.Current.Content as Frame).Navigate(typeof(OAuthPage));
            return _completion.Task;
        }

        public static void OnAuthenticationFinished(string url, string html, WebAuthenticationStatus status, int errorDetail)
        {
            AuthenticationInProgress = false;
            _completion.SetResult(new WebAuthenticationResult()
            {
                ResponseUrl = url,
                ResponseHtml = html,
                ResponseStatus = status,
                ResponseErrorDetail = errorDetail
            });
        }
    }
}
