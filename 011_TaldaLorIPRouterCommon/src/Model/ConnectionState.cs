/*
 * Holds the connection state and the cable state of one connection. A new instance starts as
 * Disconnected with the cable Disabled, and ToString prints both values.
 */
using System.Xml.Serialization;

namespace TaldaLor.IP.Router.Common.Model
{
    public class ConnectionState
    {
        /// <summary>
        /// Sets the defaults through the properties, so an object created without values reads as
        /// Disconnected with a Disabled cable.
        /// </summary>
        public ConnectionState()
        {
            State = EConnectionState.Disconnected;
            CableState = ECableState.Disabled;
        }

        private EConnectionState _connectionState;
        public EConnectionState State
        {
            get { return _connectionState; }
            set { _connectionState = value; }
        }

        private ECableState _cableState;
        public ECableState CableState
        {
            get { return _cableState; }
            set { _cableState = value; }
        }

        public override string ToString()
        {
            return $"ConnectionState: {State}, Cable-{CableState}";
        }
    }

}
