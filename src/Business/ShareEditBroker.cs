using System.Threading.Tasks;
using SyriNor.View;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace SyriNor.Business
{
    class ShareEditResult
    {
        public ShareEditStatus EditStatus { get; set; }
        public int ErrorDetail { get; set; }
    }

    /// <summary>
    /// Shows ShareEditPage on the app's Frame with the content to share, and waits until the user
    /// has shared or left it. The page edits the content in place.
    /// </summary>
    class ShareEditBroker
    {
        private static TaskCompletionSource<ShareEditResult> _completion;

        public static bool ShareEditInProgress { get; private set; }
        public static UmengData Data { get; private set; }

        public static Task<ShareEditResult> EditContentAsync(UmengData data)
        {
            // The page reports from OnNavigatedFrom, inside the Frame's GoBack, so the wait resumes
            // apart from the page's call.
            _completion = new TaskCompletionSource<ShareEditResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            Data = data;
            ShareEditInProgress = true;
            (Window.Current.Content as Frame).Navigate(typeof(ShareEditPage));
            return _completion.Task;
        }

        public static void OnEditFinished(ShareEditStatus status, int errorDetail)
        {
            ShareEditInProgress = false;
            _completion.SetResult(new ShareEditResult()
            {
                EditStatus = status,
                ErrorDetail = errorDetail
            });
        }
    }
}
