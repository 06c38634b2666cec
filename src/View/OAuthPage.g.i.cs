// What a WinRT app's XAML build generates for OAuthPage.xaml: its named fields and InitializeComponent.

namespace SyriNor.View
{
    partial class OAuthPage : global::Windows.UI.Xaml.Controls.Page
    {
        private global::Windows.UI.Xaml.Controls.Grid LayoutRoot;
        private global::Windows.UI.Xaml.Controls.Image imageLogo;
        private global::Windows.UI.Xaml.Controls.Grid ContentPanel;
        private global::Windows.UI.Xaml.Controls.WebView authWeb;
        private global::Windows.UI.Xaml.Controls.StackPanel loadingPanel;
        private global::Windows.UI.Xaml.Controls.ProgressBar pbLoading;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;

            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///View/OAuthPage.xaml"));
            LayoutRoot = (global::Windows.UI.Xaml.Controls.Grid)this.FindName("LayoutRoot");
            imageLogo = (global::Windows.UI.Xaml.Controls.Image)this.FindName("imageLogo");
            ContentPanel = (global::Windows.UI.Xaml.Controls.Grid)this.FindName("ContentPanel");
            authWeb = (global::Windows.UI.Xaml.Controls.WebView)this.FindName("authWeb");
            loadingPanel = (global::Windows.UI.Xaml.Controls.StackPanel)this.FindName("loadingPanel");
            pbLoading = (global::Windows.UI.Xaml.Controls.ProgressBar)this.FindName("pbLoading");
        }
    }
}
