using System;

namespace NorleZo.SecureTower.UIComponents.PropertyGrid
{
    /// <summary>
    /// An address queued for IPAddressResolveManager. ResolvedName starts as the address itself
    /// and is the host name after a successful lookup.
    /// </summary>
    public class IPAddressResolveRequest
    {
        public IPAddressResolveRequest(string ipAddress)
        {
            ID = Guid.NewGuid().ToString();
            IPAddress = ipAddress;
            ResolvedName = ipAddress;
        }

        public string ID { get; private set; }

        public string IPAddress { get; private set; }

        public string ResolvedName { get; set; }

        /// <summary>
        /// Called on the resolving thread when the lookup has ended, whether it found a name or not.
        /// </summary>
        public Action OnResolveComplete { get; set; }
    }
}
