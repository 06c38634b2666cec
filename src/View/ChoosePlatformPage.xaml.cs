/*
 * Code-behind for a page that lists the clients from ChoosePlatformBroker and returns the user's
 * choice. OnNavigatedTo turns each client into a ClientViewModel with a name and image looked up
 * by platform id, then binds the list. Picking a row, pressing back or hitting an exception
 * records a status and sets _chooseFinished. Picking a row or an exception also navigates back.
 * OnNavigatedFrom then reports the selected client, status and error detail through
 * ChoosePlatformBroker.OnChooseFinished and resets the flags so a later visit can start over.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.ApplicationModel;
using Windows.Phone.UI.Input;
using Windows.UI.Core;
using Windows.UI.Xaml.Controls;
using SyriNor;
using SyriNor.Business;
using Page = Windows.UI.Xaml.Controls.Page;
using NavigationEventArgs = Windows.UI.Xaml.Navigation.NavigationEventArgs;
using SelectionChangedEventArgs = Windows.UI.Xaml.Controls.SelectionChangedEventArgs;

namespace SyriNor.View
{
    public sealed partial class ChoosePlatformPage : Page
    {
        /// <summary>
        /// Captured from this.Frame in OnNavigatedTo; it is not set while the constructor runs.
        /// </summary>
        private Frame NavigationService;

        private List<ClientViewModel> _platforms;
        private UmengClient _selectedClient;
        /// <summary>
        /// Starts as UserCanceled, so leaving after a back press without picking a row reports a
        /// cancel.
        /// </summary>
        private ChoosePlatformStatus _chooseStatus = ChoosePlatformStatus.UserCanceled;
        /// <summary>
        /// Holds the HResult of the exception that set the Error status.
        /// </summary>
        private int _errorDetail;

        /// <summary>
        /// 防止重复choose导致一些异常。
        /// 当page加载完时，已经是Choosing状态stop，使它导致重复触发。
        /// </summary>
        private bool _chooseStarted;
        /// <summary>
        /// OnNavigatedFrom reports to the broker only when this is true.
        /// </summary>
        private bool _chooseFinished;

        /// <summary>
        /// Platform ids missing from this map, or from the name map below, leave ImageUrl or Name
        /// null on their row.
        /// </summary>
        Dictionary<string, string> ClientImageDic = new Dictionary<string, string>()
        {
            {PlatformIdManager.Sina, "/UmImages/sns/sina.png"},
            {PlatformIdManager.Renren, "/UmImages/sns/renren.png"},
            {PlatformIdManager.Qzone, "/UmImages/sns/qzone.png"},
            {PlatformIdManager.Tencent, "/UmImages/sns/tencent.png"},
            {PlatformIdManager.Douban, "/UmImages/sns/douban.png"},
            {PlatformIdManager.Weixin, "/UmImages/sns/wechat.png"},
            {PlatformIdManager.Facebook, "/UmImages/sns/facebook.png"},
            {PlatformIdManager.Twitter, "/UmImages/sns/twitter.png"}
        };

        Dictionary<string, string> ClientNameDic = new Dictionary<string, string>()
        {
            {PlatformIdManager.Sina, "新浪微博"},
            {PlatformIdManager.Renren, "人人网"},
            {PlatformIdManager.Qzone, "QQ空间"},
            {PlatformIdManager.Tencent, "腾讯微博"},
            {PlatformIdManager.Douban, "豆瓣"},
            {PlatformIdManager.Weixin, "微信"},
            {PlatformIdManager.Facebook, "Facebook"},
            {PlatformIdManager.Twitter, "Twitter"}
        };

        public ChoosePlatformPage()
        {
            try
            {
                InitializeComponent();
                // The handler is detached in OnNavigatedFrom.
                HardwareButtons.BackPressed += HardwareButtons_BackPressed;
            }
            catch(Exception ex)
            {
                DebugUtil.Log(ex);
                _chooseStatus = ChoosePlatformStatus.Error;
                _errorDetail = ex.HResult;
                _chooseFinished = true;
                // 结束
                if (NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                }
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            try
            {
                base.OnNavigatedTo(e);

                NavigationService = this.Frame;

                // When the broker has no choice in progress, the page navigates back.
                if (!ChoosePlatformBroker.ChooseInProgress)
                {
                    NavigationService.GoBack();
                }

                if (_chooseStarted)
                {
                    return;
                }

                _chooseStarted = true;
                _chooseFinished = false;

                _platforms = new List<ClientViewModel>();

                // One row is built per client, in the order the broker lists them.
                foreach (var client in ChoosePlatformBroker.Clients)
                {
                    ClientViewModel model = new ClientViewModel() {Client = client};
                    if (ClientNameDic.ContainsKey(client.PlatformId))
                    {
                        model.Name = ClientNameDic[client.PlatformId];
                    }
                    if (ClientImageDic.ContainsKey(client.PlatformId))
                    {
                        model.ImageUrl = ClientImageDic[client.PlatformId];
                    }
                    _platforms.Add(model);
                }

                // Selecting an item from this list raises lsPlatform_SelectionChanged.
                lsPlatform.ItemsSource = _platforms;
            }
            catch (Exception ex)
            {
                DebugUtil.Log(ex);
                _chooseStatus = ChoosePlatformStatus.Error;
                _errorDetail = ex.HResult;
                _chooseFinished = true;
                // 结束
                if (NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                }
            }
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            try
            {
                HardwareButtons.BackPressed -= HardwareButtons_BackPressed;
                // Reports only when a choice is still pending and this page recorded an outcome.
                // Clearing both flags first lets the next navigation rebuild the list.
                if (ChoosePlatformBroker.ChooseInProgress && _chooseFinished)
                {
                    _chooseStarted = false;
                    _chooseFinished = false;
                    // 回调用户
                    ChoosePlatformBroker.OnChooseFinished(_selectedClient, _chooseStatus, _errorDetail);

                }
            }
            catch(Exception ex)
            {
                DebugUtil.Log(ex);
                _chooseStatus = ChoosePlatformStatus.Error;
                _errorDetail = ex.HResult;
                _chooseFinished = true;
            }
        }

        /// <summary>
        /// Only records a cancel; the report to the broker happens in OnNavigatedFrom.
        /// </summary>
        private void HardwareButtons_BackPressed(object sender, BackPressedEventArgs e)
        {
            _chooseStatus = ChoosePlatformStatus.UserCanceled;
            _chooseFinished = true;
        }

        private void lsPlatform_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // If AddedItems is empty, the indexer throws and the status becomes Error.
                ClientViewModel selectedModel = e.AddedItems[0] as ClientViewModel;
                if (selectedModel != null)
                {
                    _selectedClient = selectedModel.Client;
                }

                // Completed is set even when the item is not a ClientViewModel; _selectedClient
                // then keeps its earlier value.
                _chooseStatus = ChoosePlatformStatus.Completed;
            }
            catch (Exception ex)
            {
                DebugUtil.Log(ex);
                _chooseStatus = ChoosePlatformStatus.Error;
                _errorDetail = ex.HResult;
            }

            // Set in both the success and error paths. The GoBack below then triggers
            // OnNavigatedFrom, which delivers the result.
            _chooseFinished = true;
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }
    }
}
