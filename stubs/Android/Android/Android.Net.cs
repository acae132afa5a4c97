// Stand-in for Mono.Android's Android.Net, Android.Net.Wifi and Android.Bluetooth on this machine: no Wi-Fi radio
// and no Bluetooth adapter; network requests wait for a network that never appears, as on a phone out of range.
using System;
using System.Collections.Generic;
using NLog;

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string _text;

        private Uri(string text) => _text = text;

        public static Uri Parse(string uriString) => new Uri(uriString);

        public static Uri FromFile(string path) => new Uri("file://" + path);

        public string Scheme => _text.Contains("://") ? _text.Substring(0, _text.IndexOf("://", StringComparison.Ordinal)) : null;

        /// <summary>The path of a file uri, or the text itself when it has no scheme.</summary>
        public string Path => Scheme == null ? _text : Scheme == "file" ? _text.Substring(7) : new System.Uri(_text).AbsolutePath;

        public override string ToString() => _text;
    }

    public enum TransportType
    {
        Cellular = 0,
        Wifi = 1,
        Ethernet = 3
    }

    public enum NetCapability
    {
        Internet = 12
    }

    public class Network : Java.Lang.Object
    {
    }

    public class NetworkSpecifier : Java.Lang.Object
    {
    }

    public class NetworkRequest : Java.Lang.Object
    {
        public IReadOnlyCollection<TransportType> Transports { get; private set; }
        public IReadOnlyCollection<NetCapability> Capabilities { get; private set; }
        public NetworkSpecifier Specifier { get; private set; }

        public class Builder : Java.Lang.Object
        {
            private readonly HashSet<TransportType> _transports = new HashSet<TransportType>();
            private readonly HashSet<NetCapability> _capabilities = new HashSet<NetCapability> { NetCapability.Internet };
            private NetworkSpecifier _specifier;

            public Builder AddTransportType(TransportType transportType)
            {
                _transports.Add(transportType);
                return this;
            }

            public Builder RemoveCapability(NetCapability capability)
            {
                _capabilities.Remove(capability);
                return this;
            }

            public Builder SetNetworkSpecifier(NetworkSpecifier networkSpecifier)
            {
                _specifier = networkSpecifier;
                return this;
            }

            public NetworkRequest Build() => new NetworkRequest { Transports = _transports, Capabilities = _capabilities, Specifier = _specifier };
        }
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly Dictionary<NetworkCallback, NetworkRequest> _requests = new Dictionary<NetworkCallback, NetworkRequest>();

        public Network BoundNetworkForProcess { get; private set; }

        public class NetworkCallback : Java.Lang.Object
        {
            public virtual void OnAvailable(Network network)
            {
            }
        }

        /// <summary>Keeps the request until it is unregistered; this machine has no network of the requested kind to offer.</summary>
        public void RequestNetwork(NetworkRequest request, NetworkCallback networkCallback)
        {
            lock (_requests)
            {
                if (_requests.ContainsKey(networkCallback))
                    throw new Java.Lang.IllegalArgumentException("NetworkCallback was already registered");
                _requests[networkCallback] = request;
            }
            Logger.Info("Network requested over {Transports}", string.Join(",", request.Transports));
        }

        public void UnregisterNetworkCallback(NetworkCallback networkCallback)
        {
            lock (_requests)
                if (!_requests.Remove(networkCallback))
                    throw new Java.Lang.IllegalArgumentException("NetworkCallback was not registered");
        }

        public bool BindProcessToNetwork(Network network)
        {
            BoundNetworkForProcess = network;
            return true;
        }
    }
}

namespace Android.Net.Wifi
{
    public class SupplicantState : Java.Lang.Object
    {
        private readonly string _name;

        private SupplicantState(string name) => _name = name;

        public static SupplicantState Disconnected { get; } = new SupplicantState("DISCONNECTED");

        public override string ToString() => _name;
    }

    public class WifiInfo : Java.Lang.Object
    {
        public string SSID { get; internal set; }
        public SupplicantState SupplicantState { get; internal set; }
    }

    /// <summary>This machine has no Wi-Fi radio: the connection info is the one of a radio with no network.</summary>
    public class WifiManager : Java.Lang.Object
    {
        public WifiInfo ConnectionInfo => new WifiInfo { SSID = "<unknown ssid>", SupplicantState = SupplicantState.Disconnected };

        /// <summary>The access points found by the latest scan: none, as there is no radio to scan with.</summary>
        public IList<ScanResult> ScanResults => new List<ScanResult>();
    }

    public class ScanResult : Java.Lang.Object
    {
        public string Ssid { get; internal set; }
    }

    public class WifiNetworkSpecifier : NetworkSpecifier
    {
        public Android.OS.PatternMatcher SsidPattern { get; private set; }

        public class Builder : Java.Lang.Object
        {
            private Android.OS.PatternMatcher _pattern;

            public Builder SetSsidPattern(Android.OS.PatternMatcher ssidPattern)
            {
                _pattern = ssidPattern;
                return this;
            }

            public WifiNetworkSpecifier Build() => new WifiNetworkSpecifier { SsidPattern = _pattern };
        }
    }
}

namespace Android.Bluetooth
{
    public class BluetoothAdapter : Java.Lang.Object
    {
        /// <summary>Null: this machine has no Bluetooth adapter, as a phone without one answers.</summary>
        public static BluetoothAdapter DefaultAdapter => null;

        public bool IsEnabled { get; private set; }

        public bool Enable() => IsEnabled = true;

        public bool Disable() => !(IsEnabled = false);
    }
}
