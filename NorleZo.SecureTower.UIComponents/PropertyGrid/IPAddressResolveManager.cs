/*
 * Resolves IP address strings to host names on one background thread shared by all callers through
 * the singleton Instance. Callers queue requests, and the worker polls the queue, takes the oldest
 * request, fills its ResolvedName, then calls its OnResolveComplete callback. Lookups are cached
 * by address with any port stripped. Requests that are still queued can be withdrawn by ID.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;

namespace NorleZo.SecureTower.UIComponents.PropertyGrid
{
    public class IPAddressResolveManager
    {
        private static IPAddressResolveManager _instance;
        private readonly Thread _resolveIPAddressesThread;
        /// <summary>
        /// Oldest-first queue, guarded by locking the list itself, because callers add and remove
        /// entries while the worker takes them.
        /// </summary>
        private readonly List<IPAddressResolveRequest> _ipAddressResolveRequests;
        /// <summary>
        /// Only the worker thread reads and writes this cache, so it needs no lock.
        /// </summary>
        private readonly Dictionary<string, string> _resolveCache = new Dictionary<string, string>();

        public static IPAddressResolveManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new IPAddressResolveManager();
                }
                return _instance;
            }
        }

        private IPAddressResolveManager()
        {
            _ipAddressResolveRequests = new List<IPAddressResolveRequest>();
            // As a background thread, it does not keep the process alive at exit, though its loop
            // never ends.
            _resolveIPAddressesThread = new Thread(DoWork) {IsBackground = true};
            _resolveIPAddressesThread.Start();
        }

        public void AddIPAddressResolveRequest(IPAddressResolveRequest ipAddressResolveRequest)
        {
            lock (_ipAddressResolveRequests)
            {
                _ipAddressResolveRequests.Add(ipAddressResolveRequest);
            }
        }

        public void RemoveIPAddressResolveRequest(string id)
        {
            lock (_ipAddressResolveRequests)
            {
                // Matches IDs ignoring case and removes every match. A request the worker has
                // already dequeued is not affected.
                _ipAddressResolveRequests.RemoveAll(request => string.Compare(request.ID, id, true) == 0);
            }
        }

        private IPAddressResolveRequest GetIPAddressResolveRequest()
        {
            IPAddressResolveRequest ipAddressResolveRequest;
            lock (_ipAddressResolveRequests)
            {
                if (_ipAddressResolveRequests.Count == 0)
                {
                    return null;

                }
                // Taking index 0 serves requests in the order they were added.
                ipAddressResolveRequest = _ipAddressResolveRequests[0];
                _ipAddressResolveRequests.RemoveAt(0);

            }
            return ipAddressResolveRequest;
        }

        private void DoWork()
        {
            while (true)
            {
                var ipAddressResolveRequest = GetIPAddressResolveRequest();
                if (ipAddressResolveRequest == null)
                {
                    // With nothing queued, the loop checks again every 100 ms.
                    Thread.Sleep(100);
                }
                else
                {
                    ResolveIPAddressInternal(ipAddressResolveRequest);
                    if (ipAddressResolveRequest.OnResolveComplete != null)
                    {
                        // The callback runs on the worker thread, not on the thread that queued
                        // the request.
                        ipAddressResolveRequest.OnResolveComplete();
                    }
                }
            }
        }

        private void ResolveIPAddressInternal(IPAddressResolveRequest ipAddressResolveRequest)
        {
            // Any exception, such as a failed DNS lookup, is swallowed. ResolvedName keeps its
            // earlier value and nothing is cached, so a later request for the same address queries
            // DNS again.
            try
            {
                var restrictedComputer = ipAddressResolveRequest.IPAddress;
                // Only a single colon sets off a port; an IPv6 address is looked up whole.
                if (restrictedComputer.Contains(":") && restrictedComputer.IndexOf(":") == restrictedComputer.LastIndexOf(":"))
                {
                    restrictedComputer = restrictedComputer.Substring(0, restrictedComputer.IndexOf(":"));
                }
                if (_resolveCache.ContainsKey(restrictedComputer))
                {
                    ipAddressResolveRequest.ResolvedName = _resolveCache[restrictedComputer];
                    return;
                }
                var iPHostEntry = Dns.GetHostEntry(restrictedComputer);
                ipAddressResolveRequest.ResolvedName = iPHostEntry.HostName;
                // The key has the port already removed, so the same host on different ports shares
                // one cached lookup.
                _resolveCache[restrictedComputer] = ipAddressResolveRequest.ResolvedName;
            }
            catch (Exception)
            {
            }
        }
    }
}
