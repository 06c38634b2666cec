/*
 * A Windows Phone page that shows the share item pending in ShareEditBroker, which may include an
 * image and a location. The user can attach the current location, confirm the share or back out.
 * OnNavigatedTo binds the broker's data once per edit, guarded by _editStarted. The tap handlers,
 * the hardware back button and errors set _editStatus and _editFinished. OnNavigatedFrom passes
 * the result to ShareEditBroker.OnEditFinished, but only when the broker still has an edit in
 * progress and _editFinished is set, then clears both flags for the next edit.
 */
using System;
using System.Globalization;
using System.IO;
using Windows.Devices.Geolocation;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Phone.UI.Input;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;
using SyriNor.Business;


namespace SyriNor.View
{
    public partial class ShareEditPage : Page
    {
        private Frame NavigationService;
        /// <summary>
        /// Stays 0 unless the share tap records an exception's HResult; it is passed to the broker
        /// with the status.
        /// </summary>
        private int _errorDetail = 0;
        /// <summary>
        /// Set while a location request runs, so repeated taps don't start overlapping requests.
        /// </summary>
        private bool _isLocating = false;
        /// <summary>
        /// Together with _editFinished, this marks where the page is in one edit: started means the
        /// data is bound, and finished means a result is ready to report.
        /// </summary>
        private bool _editStarted = false;
        private bool _editFinished = false;

        public ShareEditPage()
        {
            // The status starts as UserCanceled; only a share tap or an error changes it.
            _editStatus = ShareEditStatus.UserCanceled;

            try
            {
                this.InitializeComponent();
                // This subscription is removed in OnNavigatedFrom.
                Windows.Phone.UI.Input.HardwareButtons.BackPressed += HardwareButtons_BackPressed;
            }
            catch (Exception ex)
            {
                DebugUtil.Log(ex);
            }
        }

        private ShareEditStatus _editStatus;
        protected override async void OnNavigatedTo(NavigationEventArgs e)
        {
            try
            {
                base.OnNavigatedTo(e);

                NavigationService = this.Frame;
                // The page only makes sense while the broker has an edit pending, so otherwise it
                // navigates back.
                if (!ShareEditBroker.ShareEditInProgress)
                {
                    NavigationService.GoBack();
                }

                // Returning to the page mid-edit skips this block, so the image is not reloaded
                // and the location text is not reset.
                if (!_editStarted)
                {
                    _editStarted = true;
                    _editFinished = false;
                    this.DataContext = ShareEditBroker.Data;

                    // Only UmengPicture data carries image bytes. For any other data the image
                    // border keeps the visibility set in XAML.
                    UmengPicture data = ShareEditBroker.Data as UmengPicture;
                    if (data != null && data.Image != null)
                    {
                        MemoryStream stream = new MemoryStream(data.Image);
                        BitmapImage img = new BitmapImage();
                        await img.SetSourceAsync(stream.AsRandomAccessStream());
                        image.Source = img;
                        borderImage.Visibility = Visibility.Visible;
                    }

                    Location loc = ShareEditBroker.Data.Loc;
                    // Both parts must be non-empty; for example, longitude "116.41" and latitude
                    // "39.90" show as "(116.41,39.90)".
                    if (loc != null && !string.IsNullOrEmpty(loc.Longitude) && !string.IsNullOrEmpty(loc.Latitude))
                    {
                        string location = string.Format("({0},{1})", loc.Longitude, loc.Latitude);
                        tbLocation.Text = location;
                    }
                }
            }
            catch (Exception ex)
            {
                DeadWithException(ex);
            }
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            try
            {
                Windows.Phone.UI.Input.HardwareButtons.BackPressed -= HardwareButtons_BackPressed;
                // Reporting and the flag reset happen only once an outcome is set; a plain
                // navigation away mid-edit leaves the session open.
                if (!ShareEditBroker.ShareEditInProgress || !_editFinished)
                {
                    return;
                }

                _editStarted = false;
                _editFinished = false;
                ShareEditBroker.OnEditFinished(_editStatus, _errorDetail);
            }
            catch (Exception ex)
            {
                DebugUtil.Log(ex);
                // After a failed report the page is marked finished with Error, so a later
                // navigation away can report again.
                _editStatus = ShareEditStatus.Error;
                _editFinished = true;
            }
        }

        private void HardwareButtons_BackPressed(object sender, BackPressedEventArgs e)
        {
            // It doesn't navigate itself; it only marks the edit canceled and finished, so that
            // OnNavigatedFrom reports it.
            _editStatus = ShareEditStatus.UserCanceled;
            _editFinished = true;
        }

        private void imageShare_Tapped(object sender, TappedRoutedEventArgs e)
        {
            try
            {
                _editStatus = ShareEditStatus.Completed;
            }
            catch (Exception ex)
            {
                DebugUtil.Log(ex);
                _editStatus = ShareEditStatus.Error;
                _errorDetail = ex.HResult;
            }

            // GoBack raises OnNavigatedFrom, which sends the Completed or Error status to the
            // broker.
            _editFinished = true;
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        private async void imageLocation_Tapped(object sender, TappedRoutedEventArgs e)
        {
            if (_isLocating)
            {
                return;
            }
            _isLocating = true;
            StartWaiting();

            try
            {
                Geolocator locator = new Geolocator();
                // The call accepts a cached position up to five minutes old and waits at most ten
                // seconds; a timeout or denial lands in the catch block.
                locator.DesiredAccuracyInMeters = 50u;
                TimeSpan maximumAge = TimeSpan.FromMinutes(5);
                TimeSpan timeout = TimeSpan.FromSeconds(10);

                Geoposition geoposition = await locator.GetGeopositionAsync(maximumAge, timeout);
                double longitude = geoposition.Coordinate.Point.Position.Longitude;
                // Rounded to two decimals with a dot whatever the culture, so 116.4074 becomes
                // "116.41"; this rounded text is what goes to the broker.
                string x = longitude.ToString("0.00", CultureInfo.InvariantCulture);
                double latitude = geoposition.Coordinate.Point.Position.Latitude;
                string y = latitude.ToString("0.00", CultureInfo.InvariantCulture);
                string location = string.Format("({0},{1})", x, y);
                tbLocation.Text = location;

                if (ShareEditBroker.Data != null)
                {
                    ShareEditBroker.Data.UpdateLocation(x, y);
                }
            }
            catch (Exception ex)
            {
                // This one HResult is shown as location being turned off; every other failure gets
                // the generic message.
                if (ex.HResult == -2147467260)
                {
                    tbLocation.Text = "Location is Disabled in Phone Settings.";
                }
                else
                {
                    tbLocation.Text = "Get Location Failed!";
                }
            }
            finally
            {
                // Runs on success and failure alike, so the progress bar is always hidden and the
                // page accepts another location tap.
                this.EndWaiting();
                _isLocating = false;
            }
        }

        private void StartWaiting()
        {
            pbSharing.IsIndeterminate = true;
            pbSharing.Visibility = Visibility.Visible;
        }

        private void EndWaiting()
        {
            pbSharing.IsIndeterminate = false;
            pbSharing.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// This is the failure path for page setup: it logs the exception, marks the edit finished
        /// with Error and leaves, so the broker still gets a result.
        /// </summary>
        private void DeadWithException(Exception ex)
        {
            DebugUtil.Log(ex);
            _editStatus = ShareEditStatus.Error;
            _editFinished = true;

            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }
    }
}
