/*
 * Presents a list of platform clients as one client: each login, logout, user-info or share call
 * first checks that the list is non-empty, then asks ChoosePlatformBroker to pick a client from
 * it, and forwards the call to the chosen client, returning that client's result unchanged. The
 * share methods all go through ShareData, which dispatches on the runtime type of the content. A
 * cancelled choice becomes a UserCanceled status, and exceptions are caught, logged and turned
 * into an Error status. No choice is remembered between calls, so every operation asks for a
 * platform again.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using SyriNor.Business;

namespace SyriNor
{
    public class MultiClient : UmengClient
    {
        /// <summary>
        /// Holds the caller's list reference, so later changes to that list are seen by every call;
        /// the constructor guarantees it is non-null.
        /// </summary>
        private List<UmengClient> _clients;

        public MultiClient(List<UmengClient> clients, String umengKey = "")
            : base(umengKey)
        {
            this._clients = clients;
            // A null list is replaced by an empty one so later Count checks cannot throw. An empty
            // list is accepted too, and each operation then reports NO_CLIENTS instead of showing
            // a chooser.
            if (this._clients == null)
            {
                _clients = new List<UmengClient>();
                DebugUtil.Log("parameter \"clients\" can't be null, and must have one client at least!", "", "");
            }
        }

        internal override String PlatformId
        {
            get { return "multi"; }
        }

        public async override Task<LoginResult> LoginAsync()
        {
            // Starts as Error, so a chooser status other than Completed or UserCanceled, or a
            // Completed choice with no selected client, returns Error with no Error object
            // attached.
            var result = new LoginResult { Status = LoginStatus.Error };
            try
            {
                if (CheckClients())
                {
                    var chooseResult = await ChoosePlatformBroker.ChooseAsync(_clients);

                    if (chooseResult.ChooseStatus == ChoosePlatformStatus.Completed)
                    {
                        var client = chooseResult.SelectedClient;
                        if (client != null)
                        {
                            result = await client.LoginAsync();
                        }
                    }
                    else if (chooseResult.ChooseStatus == ChoosePlatformStatus.UserCanceled)
                    {
                        result.Status = LoginStatus.UserCanceled;
                    }
                }
                else
                {
                    // Status is already Error from the initial value, so only the error detail is
                    // set here.
                    result.Error = UmengErrorManager.NO_CLIENTS;
                }
            }
            catch (Exception ex)
            {
                result.Status = LoginStatus.Error;
                result.Error = new UmengError(ex);
                DebugUtil.Log(ex);
            }
            return result;
        }

        public async override Task<bool> LogoutAsync()
        {
            // False covers no clients, a cancelled or empty choice, a failed logout and an
            // exception alike, so callers cannot tell these apart from the value alone.
            var result = false;
            try
            {
                if (CheckClients())
                {
                    var chooseResult = await ChoosePlatformBroker.ChooseAsync(_clients);

                    if (chooseResult.ChooseStatus == ChoosePlatformStatus.Completed)
                    {
                        var client = chooseResult.SelectedClient;
                        if (client != null)
                        {
                            result = await client.LogoutAsync();
                        }
                    }
                    else if (chooseResult.ChooseStatus == ChoosePlatformStatus.UserCanceled)
                    {
                        result = false;
                    }
                }
            }
            catch (Exception ex)
            {
                DebugUtil.Log(ex);
            }
            return result;
        }

        /// <summary>
        /// Answers false without asking any client, whatever their own login state is.
        /// </summary>
        public override Task<bool> CheckLoggedin()
        {
            return Task.Run(() =>
            {
                return false;
            });

        }
        public async override Task<UserInfoResult> GetUserInfoAsync()
        {
            // Same pattern as LoginAsync: Error by default, replaced wholesale by the chosen
            // client's result, or switched to UserCanceled.
            var result = new UserInfoResult { Status = GeInfoStatus.Error };
            try
            {
                if (CheckClients())
                {
                    var chooseResult = await ChoosePlatformBroker.ChooseAsync(_clients);

                    if (chooseResult.ChooseStatus == ChoosePlatformStatus.Completed)
                    {
                        var client = chooseResult.SelectedClient;
                        if (client != null)
                        {
                            result = await client.GetUserInfoAsync();
                        }
                    }
                    else if (chooseResult.ChooseStatus == ChoosePlatformStatus.UserCanceled)
                    {
                        result.Status = GeInfoStatus.UserCanceled;
                    }
                }
                else
                {
                    result.Error = UmengErrorManager.NO_CLIENTS;
                }
            }
            catch (Exception ex)
            {
                result.Status = GeInfoStatus.Error;
                result.Error = new UmengError(ex);
                DebugUtil.Log(ex);
            }
            return result;
        }

        /// <summary>
        /// The client check happens here rather than in ShareData, so ShareData assumes a non-empty
        /// list; only the ShareResult half of the tuple is returned.
        /// </summary>
        public async override Task<ShareResult> ShareTextAsync(UmengText text, Boolean isEditable = true)
        {
            if (CheckClients())
            {
                Tuple<ShareResult, String> tuple = await ShareData(text, isEditable);
                return tuple.Item1;
            }
            else
            {
                return new ShareResult { Status = ShareStatus.Error, Error = UmengErrorManager.NO_CLIENTS };
            }
        }

        public async override Task<ShareResult> SharePictureAsync(UmengPicture picture, Boolean isEditable = true)
        {
            if (CheckClients())
            {
                Tuple<ShareResult, String> tuple = await ShareData(picture, isEditable);
                return tuple.Item1;
            }
            else
            {
                return new ShareResult { Status = ShareStatus.Error, Error = UmengErrorManager.NO_CLIENTS };
            }
        }

        public async override Task<ShareResult> ShareLinkAsync(UmengLink link, Boolean isEditable = true)
        {
            if (CheckClients())
            {
                Tuple<ShareResult, String> tuple = await ShareData(link, isEditable);
                return tuple.Item1;
            }
            else
            {
                return new ShareResult { Status = ShareStatus.Error, Error = UmengErrorManager.NO_CLIENTS };
            }
        }

        /// <summary>
        /// Returns the share result paired with the chosen client's PlatformId, which stays null
        /// when nothing was chosen or the chooser threw.
        /// </summary>
        private async Task<Tuple<ShareResult, String>> ShareData(UmengData data, Boolean isEditable)
        {
            var result = new ShareResult { Status = ShareStatus.Error };
            String platform = null;
            try
            {
                // Exceptions from the chooser or the chosen client are caught below, which is why
                // the public share methods need no try block of their own.
                var chooseResult = await ChoosePlatformBroker.ChooseAsync(_clients);

                if (chooseResult.ChooseStatus == ChoosePlatformStatus.Completed)
                {
                    var client = chooseResult.SelectedClient;
                    if (client != null)
                    {
                        platform = client.PlatformId;

                        // The type tests run in this order; data that is none of the three types
                        // leaves the result at its initial Error status. For example, passing an
                        // UmengLink skips the first two tests and calls ShareLinkAsync.
                        if (data is UmengText)
                        {
                            result = await client.ShareTextAsync(data as UmengText, isEditable);
                        }
                        else if (data is UmengPicture)
                        {
                            result = await client.SharePictureAsync(data as UmengPicture, isEditable);
                        }
                        else if (data is UmengLink)
                        {
                            result = await client.ShareLinkAsync(data as UmengLink, isEditable);
                        }
                    }
                }
                else if (chooseResult.ChooseStatus == ChoosePlatformStatus.UserCanceled)
                {
                    result.Status = ShareStatus.UserCanceled;
                }
            }
            catch (Exception ex)
            {
                // Unlike login and user info, no UmengError is attached here, so the exception is
                // only visible through the log.
                result.Status = ShareStatus.Error;
                DebugUtil.Log(ex);
            }
            return new Tuple<ShareResult, string>(result, platform);
        }

        /// <summary>
        /// True only for a non-null list with at least one entry; a list of one client still goes
        /// through the chooser.
        /// </summary>
        private Boolean CheckClients()
        {
            return _clients != null && _clients.Count > 0;
        }
    }
}
