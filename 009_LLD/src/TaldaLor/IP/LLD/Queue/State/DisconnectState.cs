/*
 * Drives the closing of a tunnelling connection. On entry it stops the heartbeat, then either
 * disconnects at once when the connection is already closed, or queues a disconnect request built
 * from the current channel id and the local endpoint's address information. After that, only a
 * disconnect response is acted on. It is paired with the disconnect request at the head of the
 * command queue, marks that request answered, and closes the connection when the status is
 * NoError.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Connection;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Indications;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using System.Linq;

namespace TaldaLor.IP.LLD.Queue.State
{
    internal class DisconnectState : BaseState
    {
        private static readonly LogManagerFactory Log = LogManager.GetLogger<DisconnectState>();

        /// <inheritdoc/>
        internal override void Execute(IndicationHandler handler)
        {
            base.Execute(handler);
            // The heartbeat is stopped before either branch, so no keep-alive is sent while the
            // connection is being torn down or is already gone.
            handler.StopHeartbeat();

            if (handler.Owner.Connection.State == ConnectionState.Closed)
            {
                Log.Info("Connection is already disconnected. Handler has to be removed from manager.");
                // With the connection already closed there is nobody to answer a request, so
                // nothing is queued and the disconnect is reported with ConnectionLost instead of
                // ClientRequest.
                handler.Owner.Connection.Disconnect(ConnectionStateChangedReason.ConnectionLost);
                return;
            }

            var hpai = new HostProtocolAddressInformation(handler.Owner.Connection.LocalEndPoint);

            handler.CommandQueue.EnqueueCommand(new DisconnectRequestCommand(handler.CurrentCommunicationChannelId, hpai, handler.Owner.ChannelName, ConnectionStateChangedReason.ClientRequest, handler.Owner.Connection.LocalEndPoint, handler.Owner.FullDuplex));
        }

        /// <inheritdoc/>
        internal override void HandleIndication(BaseIndication indication)
        {
            //Check if we recieve a DisconnectResponseIndication
            if (indication is DisconnectResponseIndication o)
            {
                HandleDisconnectResponseIndication(o);
            }
            else Log.Info("Recieved Indication={0} will be ignored", indication);
        }

        private void HandleDisconnectResponseIndication(DisconnectResponseIndication indication)
        {
            // In routing mode the response is dropped before the command queue is looked at.
            if (Handler.Owner.IsRouting)
            {
                Log.Warn("Recieved a DisconnectResponse indication but connection is not FullDuplex, response will be ignored");
                return;
            }

            var activeCommand = Handler.Commands.FirstOrDefault();
            //Check if we got a command in queue
            if (activeCommand == null || !(activeCommand is DisconnectRequestCommand))
            {
                Log.Warn("Recieved a DisconnectResponse indication but there is no DisconnectRequestCommand in queue or first command in queue is not a DisconnectRequestCommand, response will be ignored");
                return;
            }

            // The head command is marked answered whatever the status, so an error status still
            // ends the wait but leaves the connection open.
            activeCommand.ResponseHeader = indication.Header;
            activeCommand.WaitingForResponse = false;

            if (indication.Status == Common.Tunneling.Body.TunnelingErrorCodes.NoError)
                Handler.Owner.Connection.Disconnect(ConnectionStateChangedReason.ClientRequest);
        }
    }
}
