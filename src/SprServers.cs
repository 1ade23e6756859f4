/*
 * Groups located servers together with the DNS server they came from, and exposes them as a
 * sequence in the order they were added.
 */
using System.Collections.Generic;

namespace Caltafen.uReset.Mobile.Reset
{
     public class SprServers
     {
        public string CameFromDnsServer { get; private set; }

        public SprServers()
            : this(string.Empty)
        {
        }

        private readonly List<SprServer> _sprServers = new List<SprServer>();
        public SprServers(string cameFromDnsServer)
        {
            // A null DNS server name is stored as an empty string, so CameFromDnsServer is never
            // null.
            if (cameFromDnsServer == null)
            {
                cameFromDnsServer = string.Empty;
            }
            CameFromDnsServer = cameFromDnsServer;
        }

        public IEnumerable<SprServer> Servers
        {
            get { return _sprServers; }
        }

        public void Add(SprServer sprServer)
        {
            _sprServers.Add(sprServer);
        }
     }
}
