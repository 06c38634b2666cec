// What a WinRT app's XAML build generates for ChoosePlatformPage.xaml: its named fields and InitializeComponent.

namespace SyriNor.View
{
    partial class ChoosePlatformPage : global::Windows.UI.Xaml.Controls.Page
    {
        private global::Windows.UI.Xaml.Controls.Grid LayoutRoot;
        private global::Windows.UI.Xaml.Controls.Grid ContentPanel;
        private global::Windows.UI.Xaml.Controls.ListView lsPlatform;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;

            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///View/ChoosePlatformPage.xaml"));
            LayoutRoot = (global::Windows.UI.Xaml.Controls.Grid)this.FindName("LayoutRoot");
            ContentPanel = (global::Windows.UI.Xaml.Controls.Grid)this.FindName("ContentPanel");
            lsPlatform = (global::Windows.UI.Xaml.Controls.ListView)this.FindName("lsPlatform");
        }
    }
}
