using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace NetworkUtils
{
    /// <summary>
    /// Tells whether a host is this machine.
    /// </summary>
    public static class AdapterUtils
    {
        /// <summary>
        /// True for loopback and for this machine's own addresses; a name that does not resolve is
        /// not local.
        /// </summary>
        public static bool IsLocalAddress(string host)
        {
            IPAddress[] addresses;
            try
            {
                addresses = Dns.GetHostAddresses(host);
            }
            catch (System.Exception)
            {
                return false;
            }
            var own = NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(adapter => adapter.GetIPProperties().UnicastAddresses)
                .Select(unicast => unicast.Address);
            return addresses.Any(address => IPAddress.IsLoopback(address) || own.Contains(address));
        }
    }
}
