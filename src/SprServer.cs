/*
 * Describes a reset server by address, port and protocol, along with the result of looking one up;
 * both are serializable data contracts.
 */
using System;
using System.Runtime.Serialization;

namespace Caltafen.uReset.Mobile.Reset
{
    [DataContract(Namespace = "http://schemas.dalnovik.com/SPR")]
    public class SprServer
    {
        public SprServer(string address, int port, string protocol = "https")
        {
            Address = address;
            Port = port;
            Protocol = protocol;
        }

        [DataMember()]
        public string Address { get; set; }

        [DataMember()]
        public int Port { get; set; }

        [DataMember()]
        public string Protocol { get; set; }

        public override string ToString()
        {
            // Example: Address "srv" with Port 8443 gives "srv:8443". A null or empty address
            // falls back to the type name.
            return string.IsNullOrEmpty(Address) ? base.ToString() : Address + ":" + Port;
        }
    }

    [DataContract]
    public class PasswordResetServerResult
    {
        public PasswordResetServerResult(PasswordResetServerType type, string url)
        {
            Type = type;
            Url = url;
        }

        /// <summary>
        /// The private setters still let the data contract serializer assign the value during
        /// deserialization.
        /// </summary>
        [DataMember]
        public PasswordResetServerType Type { get; private set; }
        
        [DataMember]
        public string Url { get; private set; }

        public static PasswordResetServerResult CreateServerNotFound()
        {
            // Not found is signalled with an empty Url rather than null.
            return new PasswordResetServerResult(PasswordResetServerType.NotFound, string.Empty);
        }
    }
}
