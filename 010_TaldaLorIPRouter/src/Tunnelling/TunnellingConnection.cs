/*
 * Holds one tunnelling slot of the router: the client's control and data endpoints, channel ID,
 * NAT flag and sequence counters, plus a command queue that sends this client's tunnelling and
 * device configuration requests. TakeConnection fills the slot and starts the queue's worker
 * thread, and ReleaseConnection clears the slot and stops that thread. When the queue gives up on
 * a command, it raises an event that leads to DropConnection, which sends a disconnect request to
 * the client and releases the slot. Acks from the IP connection are passed straight to the queue.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Driver;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Indications;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using TaldaLor.IP.Router.Connection;
using System;
using System.Net;

namespace TaldaLor.IP.Router.Tunnelling
{
    class TunnellingConnection
    {
        #region Fields...
        static readonly LogManagerFactory log = LogManager.GetLogger<TunnellingConnection>();

        private object enqueueCommandLock = new object();
        private object dropConnectionLock = new object();
        private TunnellingConnectionCommandQueue commandQueue;
        private RouterIpConnection routerIpConnection;
        #endregion Fields...

        #region Properties...
        /// <summary>
        /// Set last in TakeConnection, after the runner has started, and checked by DropConnection
        /// so that a slot that is already free is not dropped twice.
        /// </summary>
        internal bool IsUsed { get; set; } = false;
        internal IPEndPoint ControlEndPoint { get; set; }
        internal IPEndPoint DataEndPoint { get; set; }
        internal IndividualAddress PhysicalAddress { get; set; }
        internal byte CommunicationChannelID { get; set; } = 0x00;
        internal bool IsNat { get; set; }
        internal byte ReceiveSequenceCounter { get; set; } = 0x00;
        /// <summary>
        /// Both request types take their sequence number from this byte counter, so in the default
        /// unchecked context it wraps from 0xFF back to 0x00.
        /// </summary>
        internal byte SendSequenceCounter { get; set; } = 0x00;
        internal DataLinkLayerConnectionHandler DataLinkLayerConnectionHandler { get; set; }
        internal DateTime LastReceivedTime { get; set; }
        #endregion Properties...

        #region Constructor
        internal TunnellingConnection(IndividualAddress physicalAddress, RouterIpConnection routerIpConnection)
        {
            PhysicalAddress = physicalAddress;
            this.routerIpConnection = routerIpConnection;
            // The queue is created and subscribed once per object, so the drop handler stays wired
            // when the slot is released and taken again.
            commandQueue = new TunnellingConnectionCommandQueue(this, routerIpConnection);
            commandQueue.DropTunnellingConnection += CommandQueue_DropTunnellingConnection;
        }
        #endregion Constructor

        private void CommandQueue_DropTunnellingConnection(object sender, string message)
        {
            this.DropConnection(message);
        }

        #region Methods...
        /// <summary>
        /// Both counters restart at zero, so each new session numbers its frames from zero again.
        /// </summary>
        internal void TakeConnection(byte communicationChannelID, IPEndPoint controlEndPoint, IPEndPoint dataEndPoint, bool isNat)
        {
            this.CommunicationChannelID = communicationChannelID;
            this.ControlEndPoint = controlEndPoint;
            this.DataEndPoint = dataEndPoint;
            this.IsNat = isNat;
            ReceiveSequenceCounter = 0x00;
            SendSequenceCounter = 0x00;
            this.LastReceivedTime = DateTime.UtcNow;
            commandQueue.StartRunner();
            IsUsed = true;
        }

        /// <summary>
        /// The counters are left as they are here and reset by the next TakeConnection; StopRunner
        /// empties the queue and waits for the worker thread.
        /// </summary>
        internal void ReleaseConnection()
        {
            this.IsUsed = false;
            this.CommunicationChannelID = 0x00;
            this.ControlEndPoint = null;
            this.DataEndPoint = null;
            this.IsNat = false;
            this.commandQueue.StopRunner();
        }

        internal void DropConnection(string message)
        {
            // The lock makes the IsUsed check and the release one step, so two concurrent drops
            // send only one disconnect request.
            lock (dropConnectionLock)
            {
                if (!IsUsed)
                {
                    log.Info("skip DropConnection - !IsUsed");
                    return;
                }

                log.Warn(message + ", ReleaseConnection [{0}]", this.CommunicationChannelID);

                // The reason is always TunnellingNoResponseFromClient, whatever the message says.
                DisconnectRequestCommand disconnectRequest = new DisconnectRequestCommand(this.CommunicationChannelID,
                    new HostProtocolAddressInformation(ControlEndPoint), this.IsNat,
                    ConnectionStateChangedReason.TunnellingNoResponseFromClient, routerIpConnection.IPConnection.LocalEndPoint, ControlEndPoint);
                // The disconnect goes out directly, not through the queue, and must come before
                // ReleaseConnection because that nulls ControlEndPoint.
                routerIpConnection.IPConnection.SendData(disconnectRequest.Destination, disconnectRequest.CommandData);
                this.ReleaseConnection();
            }
        }

        internal void EnqueueTunnellingRequestMessage(byte[] cEMI)
        {
            // The lock makes sure each command gets its own counter value and enters the queue in
            // counter order; for example, with the counter at 5 the command carries 5 and the
            // counter becomes 6.
            lock (enqueueCommandLock)
            {
                commandQueue.EnqueueCommand(new TunnellingRequestCommand(CommunicationChannelID, SendSequenceCounter++, cEMI, this.routerIpConnection.IPConnection.LocalEndPoint, DataEndPoint));
            }
        }

        internal void EnqueueDeviceConfigurationRequestMessage(byte[] cEMI)
        {
            lock (enqueueCommandLock)
            {
                commandQueue.EnqueueCommand(new DeviceConfigurationRequestCommand(CommunicationChannelID, SendSequenceCounter++, cEMI, this.routerIpConnection.IPConnection.LocalEndPoint, DataEndPoint));
            }
        }

        internal void HandleIPConnectionIndication(BaseIndication indication)
        {
            commandQueue.HandleIPConnectionIndication(indication);
        }
        #endregion Methods...
    }
}
