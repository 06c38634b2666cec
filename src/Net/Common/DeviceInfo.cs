/*
 * Reads facts about the device and its network from Windows Runtime APIs and returns them as plain
 * values or strings. The methods share no state and may be called in any order. Only the device
 * name lookup traps its own errors; the other methods let Windows exceptions reach the caller.
 */
using System;
using Windows.System.Profile;
using Windows.Storage.Streams;
using Windows.Foundation;
using Windows.Networking.Connectivity;
using Windows.Security.ExchangeActiveSyncProvisioning;
using Windows.Graphics.Display;
using Windows.UI.Xaml;

namespace SyriNor.Net.Common
{
    class DeviceInfo
    {
        /// <summary>
        /// Get device resolution
        /// </summary>
        public static Size GetResolutionWP8()
        {
            // Reads the current window's bounds at call time, so the result follows later resizing
            // or rotation.
            Rect bounds = Window.Current.Bounds;
            return new Size(bounds.Width, bounds.Height);
        }

        /// <summary>
        /// Get device id
        /// </summary>
        public static string GetDeviceId()
        {
            // Passing null asks for the token without a nonce; its Id buffer is specific to this
            // app package on this device.
            var hardwareToken = HardwareIdentification.GetPackageSpecificToken(null);
            var hardwareId = hardwareToken.Id;
            using (var dataReader = DataReader.FromBuffer(hardwareId))
            {
                // Sizing the array from the buffer length lets ReadBytes copy the whole token
                // before Base64 encoding.
                var bytes = new byte[hardwareId.Length];
                dataReader.ReadBytes(bytes);
                return Convert.ToBase64String(bytes);
            }
        }

        /// <summary>
        /// Get device name
        /// </summary>
        public static string GetDeviceName()
        {
            try
            {
                // Any failure while reading the EAS information is swallowed and gives an empty
                // string instead of an exception.
                EasClientDeviceInformation eas = new EasClientDeviceInformation();
                return eas.SystemManufacturer + "-" + eas.SystemProductName;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Network type
        /// </summary>
        /// <remarks>There are types:wifi, 2g/3g and unknown</remarks>
        public static string GetNetworkType()
        {
            string networkType = "unknown";

            // With no internet connection profile the adapter is never read and the result stays
            // unknown.
            var connectProfile = NetworkInformation.GetInternetConnectionProfile();

            if (connectProfile != null)
            {
                // IANA interface type 71 is IEEE 802.11 wireless and 244 is WWAN; every other
                // adapter type maps to unknown.
                var interfaceType = connectProfile.NetworkAdapter.IanaInterfaceType;

                switch (interfaceType)
                {
                    case 71://wifi/wimax
                        networkType = "wifi";
                        break;
                    case 244:
                        networkType = "2g/3g";//Wwan->可为Umts(WCDMA),Gsm(GPRS),Cdma等,具体见NetworkAdapter的IanaInterfaceType
                        break;
                    default:
                        networkType = "unknown";
                        break;
                }
            }

            return networkType;
        }
    }
}
