/*
 * Qzone client built on the shared web client, using the Qzone platform id. Its text, picture and
 * link share methods each report Unsupported without contacting any service, whatever content or
 * editability flag they receive.
 */
using System;
using System.Threading.Tasks;
using SyriNor.Business;

namespace SyriNor
{
    public class QzoneClient : RenvenorWebClient
    {
        public QzoneClient(string umengAppKey)
            : base(umengAppKey)
        {
        }

        /// <summary>
        /// Internal override, so only this assembly can read the Qzone id.
        /// </summary>
        internal override string PlatformId
        {
            get { return PlatformIdManager.Qzone; }
        }

        public async override Task<ShareResult> ShareTextAsync(UmengText text, bool isEditable = true)
        {
            // Task.Run only makes the fixed result asynchronous; ShareResult fields other than
            // Status keep their defaults.
            return await Task.Run(() =>
            {
                return new ShareResult()
                {
                    Status = ShareStatus.Unsupported
                };
            });
        }

        public async override Task<ShareResult> SharePictureAsync(UmengPicture picture, bool isEditable = true)
        {
            return await Task.Run(() =>
            {
                return new ShareResult()
                {
                    Status = ShareStatus.Unsupported
                };
            });
        }

        public async override Task<ShareResult> ShareLinkAsync(UmengLink link, bool isEditable = true)
        {
            return await Task.Run(() =>
            {
                return new ShareResult()
                {
                    Status = ShareStatus.Unsupported
                };
            });
        }
    }
}
