// Stand-in of the Windows Runtime's device facts, read from this machine: its machine id, its DMI
// facts, its first network interface that is up, a position from WINRT_GEOPOSITION ("lon,lat"),
// and the phone's Back button.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;
using Windows.Storage.Streams;

namespace Windows.System.Profile
{
    public sealed class HardwareToken
    {
        internal HardwareToken(IBuffer id)
        {
            Id = id;
        }

        public IBuffer Id { get; }
    }

    public static class HardwareIdentification
    {
        /// <summary>
        /// Ignores the nonce. Unlike Windows, the token has no signature or certificate, and its Id
        /// is the machine id's UTF-8 bytes or the machine name rather than one built from the
        /// hardware.
        /// </summary>
        public static HardwareToken GetPackageSpecificToken(IBuffer nonce)
        {
            string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
            return new HardwareToken(new Windows.Storage.Streams.Buffer(Encoding.UTF8.GetBytes(id)));
        }
    }
}

namespace Windows.Security.ExchangeActiveSyncProvisioning
{
    public sealed class EasClientDeviceInformation
    {
        public string SystemManufacturer { get; } = Dmi("sys_vendor");

        public string SystemProductName { get; } = Dmi("product_name");

        private static string Dmi(string name)
        {
            string path = "/sys/class/dmi/id/" + name;
            return File.Exists(path) ? File.ReadAllText(path).Trim() : "";
        }
    }
}

namespace Windows.Networking.Connectivity
{
    public sealed class NetworkAdapter
    {
        public uint IanaInterfaceType { get; internal set; }
    }

    public sealed class ConnectionProfile
    {
        public NetworkAdapter NetworkAdapter { get; internal set; }
    }

    public static class NetworkInformation
    {
        /// <summary>
        /// Picks the first interface that is up and not loopback, with no check that it reaches the
        /// internet, unlike Windows, which gives the profile of the connection used for the
        /// internet.
        /// </summary>
        public static ConnectionProfile GetInternetConnectionProfile()
        {
            // .NET's NetworkInterfaceType values are the IANA interface type numbers.
            NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n =>
                n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
            if (nic == null)
            {
                return null;
            }
            return new ConnectionProfile { NetworkAdapter = new NetworkAdapter { IanaInterfaceType = (uint)nic.NetworkInterfaceType } };
        }
    }
}

namespace Windows.Devices.Geolocation
{
    public struct BasicGeoposition
    {
        public double Latitude;
        public double Longitude;
    }

    public sealed class Geopoint
    {
        public BasicGeoposition Position { get; internal set; }
    }

    public sealed class Geocoordinate
    {
        public Geopoint Point { get; internal set; }
    }

    public sealed class Geoposition
    {
        public Geocoordinate Coordinate { get; internal set; }
    }

    public sealed class Geolocator
    {
        public uint? DesiredAccuracyInMeters { get; set; }

        public Task<Geoposition> GetGeopositionAsync(TimeSpan maximumAge, TimeSpan timeout)
        {
            string setting = Environment.GetEnvironmentVariable("WINRT_GEOPOSITION");
            if (string.IsNullOrEmpty(setting))
            {
                // The HResult that a phone gives when location is turned off in its settings.
                throw new InvalidOperationException("Location is turned off.") { HResult = -2147467260 };
            }
            string[] parts = setting.Split(',');
            var position = new BasicGeoposition
            {
                Longitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                Latitude = double.Parse(parts[1], CultureInfo.InvariantCulture)
            };
            return Task.FromResult(new Geoposition { Coordinate = new Geocoordinate { Point = new Geopoint { Position = position } } });
        }
    }
}

namespace Windows.Phone.UI.Input
{
    public sealed class BackPressedEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public static class HardwareButtons
    {
        public static event EventHandler<BackPressedEventArgs> BackPressed;

        /// <summary>
        /// Raises BackPressed; true when a handler marked the press handled.
        /// </summary>
        internal static bool Press()
        {
            var args = new BackPressedEventArgs();
            BackPressed?.Invoke(null, args);
            return args.Handled;
        }
    }
}
