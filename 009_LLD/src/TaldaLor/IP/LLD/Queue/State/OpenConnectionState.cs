/*
 * Opens the connection for the handler's owner. In routing mode no handshake is sent: the handler
 * moves straight to OperationState, connects, and reports a successful initialization. Otherwise a
 * tunnelling connect request built from the local endpoint is queued, and afterwards only a
 * connect response is processed. That response is paired with the connect request at the head of
 * the queue. A NoError status resets the channel id and both sequence counters, stores the
 * individual address, connects and starts the heartbeat. Any other status disconnects and reports
 * a failed initialization.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Common.Utils.DataStructures;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Messages;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Indications;
using TaldaLor.IP.Interface.ProtocolData.CRD;
using TaldaLor.IP.Interface.ProtocolData.CRI;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using System.Linq;

namespace TaldaLor.IP.LLD.Queue.State
{
    internal class OpenConnectionState : BaseState
    {
        private static readonly LogManagerFactory Log = LogManager.GetLogger<OpenConnectionState>();

        /// <inheritdoc/>
        internal override void Execute(IndicationHandler handler)
        {
            base.Execute(handler);
            if (handler.Owner.IsRouting)
            {
                // The state is changed before Connect is called and before the finished message is
                // raised, so the handler is already operating when they run.
                handler.ChangeState(new OperationState());
                handler.Owner.Connection.Connect();
                handler.DoMessageEvent(new OpenConnectionInitializationFinishedMessage(true));
                return;
            }

            var hpai = new HostProtocolAddressInformation(handler.Owner.Connection.LocalEndPoint);
            // The same local endpoint supplies both address information blocks of the request.
            handler.CommandQueue.EnqueueCommand(new ConnectRequestCommand(hpai, new HostProtocolAddressInformation(handler.Owner.Connection.LocalEndPoint), handler.Owner.ChannelName, new TunnellingConnectionRequestInformation(), handler.Owner.Connection.LocalEndPoint, handler.Owner.FullDuplex));
        }

        /// <inheritdoc/>
        internal override void HandleIndication(BaseIndication indication)
        {
            Log.Info("Handle Indication={0}", indication);

            //Check if we recieve a ConnectResponseIndication
            if (indication is ConnectResponseIndication o)
            {
                HandleConnectResponseIndication(o);
            }
            else Log.Info("Recieved Indication={0} will be ignored", indication);
        }

        private void HandleConnectResponseIndication(ConnectResponseIndication indication)
        {
            if (Handler.Owner.IsRouting)
            {
                Log.Warn("Recieved a ConnectResponse indication but connection is not FullDuplex, response will be ignored");
                return;
            }
            var activeCommand = Handler.Commands.FirstOrDefault();

            //Check if we got a command in queue
            if (activeCommand == null || !(activeCommand is ConnectRequestCommand))
            {
                Log.Warn("Recieved a ConnectResponse indication but there is no ConnectRequestCommand in queue or first command in queue is not a ConnectRequestCommand, response will be ignored");
                return;
            }

            // The head command is marked answered whatever the status, so an error response also
            // ends its wait.
            activeCommand.ResponseHeader = indication.Header;
            activeCommand.WaitingForResponse = false;

            if (indication.Status == Common.Tunneling.Body.TunnelingErrorCodes.NoError)
            {
                //initialize sequence numbers again
                Handler.CurrentCommunicationChannelId = indication.CommunicationChannelId;
                // Both sequence counters restart at zero for the new channel. The reset happens
                // even if the response data below is not tunnelling data, in which case the state
                // stays unchanged and only a warning is logged.
                Handler.CommandSequenceNumber = 0;
                Handler.SequenceNumber = 0;
                //connection response with no error codes should also contain a connection response
                if (indication.Data is TunnellingConnectionResponseData correctData)
                {
                    Log.Info("Connection opened with communication channel id={0}", indication.CommunicationChannelId);
                    //change state machine to operating
                    Handler.ChangeState(new OperationState());

                    // The individual address comes from the tunnelling response data and is
                    // published only after Connect.
                    Handler.IndividualAddress = correctData.KnxAdress;

                    Handler.Owner.Connection.Connect();

                    Handler.DoMessageEvent(new PhysicalAddressFromDeviceMessage(Handler.IndividualAddress));
                    // The heartbeat starts last, only after a response that carries the expected
                    // data.
                    Handler.DoMessageEvent(new OpenConnectionInitializationFinishedMessage(true));
                    //start heartbeat for this connection
                    Handler.StartHeartbeat();
                }
                else Log.Warn("Connection response data is wrong={0}", indication.Data);
            }
            else
            {
                Log.Info("Connection initialization got error from knx router={0}");
                // The heartbeat is stopped before disconnecting, so no keep-alive follows a failed
                // open.
                Handler.StopHeartbeat();
                // ErrorNoMoreConnections maps to the NoMoreConnections reason; every other error
                // status maps to Error.
                Handler.Owner.Connection.Disconnect(indication.Status == Common.Tunneling.Body.TunnelingErrorCodes.ErrorNoMoreConnections ? ConnectionStateChangedReason.NoMoreConnections : ConnectionStateChangedReason.Error);
                Handler.DoMessageEvent(new OpenConnectionInitializationFinishedMessage(false));
            }
        }
    }
}
