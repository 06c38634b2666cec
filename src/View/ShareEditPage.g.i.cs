// What a WinRT app's XAML build generates for ShareEditPage.xaml: its named fields and InitializeComponent.

namespace SyriNor.View
{
    partial class ShareEditPage : global::Windows.UI.Xaml.Controls.Page
    {
        private global::Windows.UI.Xaml.Controls.Grid LayoutRoot;
        private global::Windows.UI.Xaml.Controls.Image imageLogo;
        private global::Windows.UI.Xaml.Controls.ProgressBar pbSharing;
        private global::Windows.UI.Xaml.Controls.Grid ContentPanel;
        private global::Windows.UI.Xaml.Controls.TextBox tbContent;
        private global::Windows.UI.Xaml.Controls.Border borderImage;
        private global::Windows.UI.Xaml.Controls.Image image;
        private global::Windows.UI.Xaml.Controls.Border borderUrl;
        private global::Windows.UI.Xaml.Controls.TextBlock tbUrl;
        private global::Windows.UI.Xaml.Controls.TextBlock tbLocation;
        private global::Windows.UI.Xaml.Controls.Image imageShare;
        private global::Windows.UI.Xaml.Controls.Image imageLocation;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;

            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///View/ShareEditPage.xaml"));
            LayoutRoot = (global::Windows.UI.Xaml.Controls.Grid)this.FindName("LayoutRoot");
            imageLogo = (global::Windows.UI.Xaml.Controls.Image)this.FindName("imageLogo");
            pbSharing = (global::Windows.UI.Xaml.Controls.ProgressBar)this.FindName("pbSharing");
            ContentPanel = (global::Windows.UI.Xaml.Controls.Grid)this.FindName("ContentPanel");
            tbContent = (global::Windows.UI.Xaml.Controls.TextBox)this.FindName("tbContent");
            borderImage = (global::Windows.UI.Xaml.Controls.Border)this.FindName("borderImage");
            image = (global::Windows.UI.Xaml.Controls.Image)this.FindName("image");
            borderUrl = (global::Windows.UI.Xaml.Controls.Border)this.FindName("borderUrl");
            tbUrl = (global::Windows.UI.Xaml.Controls.TextBlock)this.FindName("tbUrl");
            tbLocation = (global::Windows.UI.Xaml.Controls.TextBlock)this.FindName("tbLocation");
            imageShare = (global::Windows.UI.Xaml.Controls.Image)this.FindName("imageShare");
            imageLocation = (global::Windows.UI.Xaml.Controls.Image)this.FindName("imageLocation");
        }
    }
}
