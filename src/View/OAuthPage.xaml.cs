/*
 * Hosts a web view that takes the user through an OAuth login and passes the outcome to
 * WebAuthenticationBroker. OnNavigatedTo loads the broker's LoginUri once. Each completed web
 * navigation is checked with the broker's OAuthClient for denial or completion. A hardware back
 * press either steps back in the web view or cancels. Each outcome records a status and sets
 * authenticationFinished, and most then navigate the frame back. OnNavigatedFrom reports the
 * stored result only when that flag is set and the broker still has an authentication in progress.
 */
using System;
using SyriNor.Business;
using Windows.Phone.UI.Input;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Navigation;
namespace SyriNor.View
{
    public partial class OAuthPage : Page
    {
        /// <summary>
        /// Holds the hosting frame, copied from Frame in OnNavigatedTo; it is null until then.
        /// </summary>
        private Frame NavigationService;
        /// <summary>
        /// Result passed to WebAuthenticationBroker.OnAuthenticationFinished. On success the URL
        /// and HTML are those of the page OAuthClient judged complete; on a cancel, a denial or an
        /// exception they are reset to empty.
        /// </summary>
        private string responseUrl, responseHtml;
        private WebAuthenticationStatus responseStatus;
        /// <summary>
        /// Holds the web view's WebErrorStatus as an integer after a failed navigation; it stays
        /// zero until one happens.
        /// </summary>
        private int responseErrorDetail;
        /// <summary>
        /// The started flag keeps a repeat OnNavigatedTo from reloading the login page. The
        /// finished flag marks a result as ready to report. Both are cleared once the result is
        /// reported.
        /// </summary>
        private bool authenticationStarted, authenticationFinished;

        public OAuthPage()
        {
            this.responseUrl = "";
            this.responseHtml = "";
            // Stays UserCanceled until an outcome overwrites it.
            this.responseStatus = WebAuthenticationStatus.UserCanceled;
            try
            {
                this.InitializeComponent();
                // Removed again in OnNavigatedFrom.
                HardwareButtons.BackPressed += HardwareButtons_BackPressed;
                authWeb.NavigationCompleted += this.authWeb_NavigationCompleted;
            }
            catch (Exception ex)
            {
                DebugUtil.Log(ex);
                this.responseUrl = "";
                this.responseHtml = "";
                this.responseStatus = WebAuthenticationStatus.Error;
                this.authenticationFinished = true;
                if (this.NavigationService.CanGoBack)
                {
                    this.NavigationService.GoBack();
                }
            }
        }

        async protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            try
            {
                base.OnNavigatedTo(e);
                this.NavigationService = this.Frame;
                // The page only has work to do while the broker has an authentication running, so
                // otherwise it navigates back.
                if (!WebAuthenticationBroker.AuthenticationInProgress)
                {
                    this.NavigationService.GoBack();
                }
                if (!this.authenticationStarted)
                {
                    this.authenticationStarted = true;
                    this.authenticationFinished = false;

                    // Setting Source starts the login, and each page load ends in
                    // authWeb_NavigationCompleted.
                    authWeb.Source = WebAuthenticationBroker.LoginUri;
                }
            }
            catch (Exception ex)
            {
                DebugUtil.Log(ex);
                this.responseUrl = "";
                this.responseHtml = "";
                this.responseStatus = WebAuthenticationStatus.Error;
                this.authenticationFinished = true;
                if (this.NavigationService.CanGoBack)
                {
                    this.NavigationService.GoBack();
                }
            }
        }
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            try
            {
                // Unsubscribed before any check, so the handler is removed even when no result is
                // reported.
                HardwareButtons.BackPressed -= HardwareButtons_BackPressed;
                // Reports only when the broker is still waiting and an outcome was recorded. For
                // example, leaving mid-login before any outcome leaves both flags unchanged and
                // reports nothing.
                if (!WebAuthenticationBroker.AuthenticationInProgress || !this.authenticationFinished)
                {
                    return;
                }
                // Flags are cleared before reporting, so a later visit starts the login again.
                this.authenticationStarted = false;
                this.authenticationFinished = false;
                WebAuthenticationBroker.OnAuthenticationFinished(this.responseUrl, this.responseHtml, this.responseStatus, this.responseErrorDetail);
            }
            catch (Exception ex)
            {
                DebugUtil.Log(ex);
                this.responseUrl = "";
                this.responseHtml = "";
                this.responseStatus = WebAuthenticationStatus.Error;
                this.authenticationFinished = true;
            }
        }
        private void HardwareButtons_BackPressed(object sender, BackPressedEventArgs e)
        {
            try
            {
                // Back first walks the web view's own history. For example, after two pages inside
                // the login flow, one press returns to the first page and marks the event handled.
                if (authWeb.CanGoBack)
                {
                    authWeb.GoBack();
                    e.Handled = true;
                }
                else
                {
                    // With no web history left, the press counts as a cancel. The event is not
                    // marked handled, and if the page is then left, OnNavigatedFrom reports
                    // UserCanceled.
                    this.responseUrl = "";
                    this.responseHtml = "";
                    this.responseStatus = WebAuthenticationStatus.UserCanceled;
                    this.authenticationFinished = true;
                }
            }
            catch (Exception ex)
            {
                DebugUtil.Log(ex);
                this.responseUrl = "";
                this.responseHtml = "";
                this.responseStatus = WebAuthenticationStatus.Error;
                this.authenticationFinished = true;
            }
        }
        async private void authWeb_NavigationCompleted(WebView sender, WebViewNavigationCompletedEventArgs args)
        {
            try
            {
                if (args.IsSuccess)
                {
                    #region 由于需要登录，暂时隐藏了control
                    // While the web view is collapsed behind the loading panel, a successful
                    // navigation only reveals it and returns, so that page is not tested for
                    // denial or completion.
                    if (this.authWeb.Visibility == Windows.UI.Xaml.Visibility.Collapsed)
                    {
                        this.authWeb.Visibility = Windows.UI.Xaml.Visibility.Visible; //显示webbrower
                        this.loadingPanel.Visibility = Windows.UI.Xaml.Visibility.Collapsed; //关掉进度条
                        this.pbLoading.IsIndeterminate = false;
                        return;
                    }
                    #endregion
                    // The page's full HTML is read through eval so that OAuthClient can inspect
                    // both the address and the markup.
                    string text = await this.authWeb.InvokeScriptAsync("eval", new string[]
					{
						"document.documentElement.outerHTML;"
					});

                    // Denial is tested before completion, so a page matching both counts as
                    // denied. A page matching neither leaves the login running until the next
                    // navigation.
                    if (WebAuthenticationBroker.OAuthClient.CheckIfOAuthDenied(args.Uri, text))
                    {
                        this.responseUrl = "";
                        this.responseHtml = "";
                        this.responseStatus = WebAuthenticationStatus.UserDenied;
                        this.authenticationFinished = true;
                        if (this.NavigationService.CanGoBack)
                        {
                            this.NavigationService.GoBack();
                        }
                    }
                    else if (WebAuthenticationBroker.OAuthClient.CheckIfOAuthCompleted(args.Uri, text))
                    {
                        // The final URL and HTML are kept for the broker to receive in
                        // OnNavigatedFrom.
                        this.responseUrl = args.Uri.ToString();
                        this.responseHtml = text;
                        this.responseStatus = WebAuthenticationStatus.Success;
                        this.authenticationFinished = true;
                        if (this.NavigationService.CanGoBack)
                        {
                            this.NavigationService.GoBack();
                        }
                    }
                }
                else
                {
                    DebugUtil.Log(args.WebErrorStatus.ToString(), "", "");
                    // URL and HTML keep whatever they held before; only the error detail and
                    // status change.
                    this.responseErrorDetail = (int)args.WebErrorStatus;
                    this.responseStatus = WebAuthenticationStatus.Error;
                    this.authenticationFinished = true;
                    // Navigating to about:blank replaces the failed page in the view before the
                    // frame goes back.
                    this.authWeb.Source = new Uri("about:blank");
                    if (this.NavigationService.CanGoBack)
                    {
                        this.NavigationService.GoBack();
                    }
                }
            }
            catch (Exception ex)
            {
                DebugUtil.Log(ex);
                this.responseUrl = "";
                this.responseHtml = "";
                this.responseStatus = WebAuthenticationStatus.Error;
                this.authenticationFinished = true;
                if (this.NavigationService.CanGoBack)
                {
                    this.NavigationService.GoBack();
                }
            }
        }

    }
}
