using System.Collections.Generic;
using System.Threading.Tasks;
using SyriNor.View;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace SyriNor.Business
{
    class ChoosePlatformResult
    {
        public ChoosePlatformStatus ChooseStatus { get; set; }
        public UmengClient SelectedClient { get; set; }
        public int ErrorDetail { get; set; }
    }

    /// <summary>
    /// Shows ChoosePlatformPage on the app's Frame and waits until the user has picked a client.
    /// </summary>
    class ChoosePlatformBroker
    {
        private static TaskCompletionSource<ChoosePlatformResult> _completion;

        public static bool ChooseInProgress { get; private set; }
        public static List<UmengClient> Clients { get; private set; }

        public static Task<ChoosePlatformResult> ChooseAsync(List<UmengClient> clients)
        {
            // The page reports from OnNavigatedFrom, inside the Frame's GoBack, so the wait resumes
            // apart from the page's call.
            _completion = new TaskCompletionSource<ChoosePlatformResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            Clients = clients;
            ChooseInProgress = true;
            (Window.Current.Content as Frame).Navigate(typeof(ChoosePlatformPage));
            return _completion.Task;
        }

        public static void OnChooseFinished(UmengClient client, ChoosePlatformStatus status, int errorDetail)
        {
            ChooseInProgress = false;
            _completion.SetResult(new ChoosePlatformResult()
            {
                SelectedClient = client,
                ChooseStatus = status,
                ErrorDetail = errorDetail
            });
        }
    }
}
