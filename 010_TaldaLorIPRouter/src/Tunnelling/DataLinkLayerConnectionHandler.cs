/*
 * Relays messages one at a time per device between a KNXnet/IP tunnelling client and the KNX bus.
 * IPIndicationReceived handles telegrams from the tunnel and KnxMessageReceived handles telegrams
 * from the bus. Both route by command type into one shared dictionary of DataLinkLayerConnection
 * entries, keyed by individual address. Connect and Disconnect open and close entries, ordinary
 * messages are queued with only the head sent, and an Ack removes the head and sends the next one.
 * SendMesage picks the direction for each outgoing message.
 */
using System.Collections.Generic;
using System.Net;
using System.Text;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Driver.CEmi;
using TaldaLor.IP.Router.Connection;

namespace TaldaLor.IP.Router.Tunnelling
{
    class DataLinkLayerConnectionHandler
    {
        #region Constructor

        internal DataLinkLayerConnectionHandler(IPEndPoint sourceEndPoint, IKnxConnection knxConnection, TunnellingConnection tunnellingConnection, KNXnetIPTunnellingHandler tunnellingHandler)
        {
            this.sourceEndPoint = sourceEndPoint;
            this.knxConnection = knxConnection;
            this.tunnellingConnection = tunnellingConnection;
            this.tunnellingHandler = tunnellingHandler;
        }

        #endregion

        #region Properties

        IPEndPoint sourceEndPoint;
        IKnxConnection knxConnection;
        TunnellingConnection tunnellingConnection;
        KNXnetIPTunnellingHandler tunnellingHandler;

        /// <summary>
        /// Holds one entry per individual address with an open connection. MessageReceived and
        /// PositiveConfirmationReceived log and drop any message for an address that has no entry
        /// here.
        /// </summary>
        readonly Dictionary<IndividualAddress, DataLinkLayerConnection> connections = new Dictionary<IndividualAddress, DataLinkLayerConnection>();
        /// <summary>
        /// Guards the per-connection message queues; AddConnection and RemoveConnection take it
        /// when they change the dictionary.
        /// </summary>
        readonly object messagesLock = new object();

        #endregion

        #region IP Server

        internal void AddConnection(IndividualAddress address)
        {
            lock (messagesLock)
            {
            if (connections.ContainsKey(address))
            {
                log.Warn(Resourceloader.IndividualAddressAlreadyInConnectionList, address);
                return;
            }
                
            log.Info(Resourceloader.AddedIndividualAddress, address);
            connections.Add(address, new DataLinkLayerConnection(address));
            }
        }

        void RemoveConnection(IndividualAddress address)
        {
            log.Info(Resourceloader.RemoveFromConnections, address);
            lock (messagesLock)
            {
                connections.Remove(address);
            }
        }

        internal void IPIndicationReceived(LDataService ldataService, Telegram telegram)
        {
            // Every indication from the tunnel is confirmed back to the tunnel client before it is
            // dispatched, whatever its command type and whether or not a connection exists.
            tunnellingConnection.EnqueueTunnellingRequestMessage(CEmiTelegramHandler.EncodeLDataConfirmResponse(ldataService, tunnellingConnection.PhysicalAddress));

            switch (telegram.TelegramCommandType)
            {
                case TelegramCommandType.Connect:
                    // The entry is added before the Connect is forwarded, so replies from the bus
                    // for this destination already find a queue.
                    AddConnection(IndividualAddress.Parse(telegram.DestinationAddress));
                    knxConnection.SendMessage(telegram);
                    break;
                case TelegramCommandType.Disconnect:
                    // Removing the entry drops any messages still queued for that destination. The
                    // Disconnect itself goes straight to the bus without being queued.
                    RemoveConnection(IndividualAddress.Parse(telegram.DestinationAddress));
                    knxConnection.SendMessage(telegram);
                    break;
                case TelegramCommandType.Ack:
                    PositiveConfirmationReceived(ldataService, IndividualAddress.Parse(telegram.DestinationAddress));
                    break;
                default:
                    MessageReceived(ldataService, IndividualAddress.Parse(telegram.DestinationAddress));
                    break;
            }
        }

        #endregion

        #region KNX Bus

        internal void KnxMessageReceived(Telegram telegram)
        {
            // Bus telegrams are keyed by their source address, while IPIndicationReceived keys
            // tunnel telegrams by destination, so both directions for one device share the same
            // queue.
            LDataService ldataInd = CEmiTelegramHandler.TelegramToLDataService(telegram, CEmiMessageCode.LDataInd);

            switch (telegram.TelegramCommandType)
            {
                case TelegramCommandType.Disconnect:
                    RemoveConnection(telegram.SourceAddress);
                    // The Disconnect is passed on directly after its entry is removed, bypassing
                    // the queue.
                    SendMesage(ldataInd, telegram.SourceAddress);
                    break;
                case TelegramCommandType.Ack:
                    PositiveConfirmationReceived(ldataInd, telegram.SourceAddress);
                    break;
                default:
                    MessageReceived(ldataInd, telegram.SourceAddress);
                    break;
            }
        }

        #endregion

        #region Logic

        #region Common

        internal bool HasActiveConnection(IndividualAddress address)
        {
            return connections.ContainsKey(address);
        }

        #endregion

        #region IP Server

        /// <summary>
        /// Completes the head message of the queue: it removes the head, forwards this Ack through
        /// SendMesage, then sends the new head if one is waiting. Example: with queue [A, B], an
        /// Ack removes A, is forwarded, and then B is sent.
        /// </summary>
        void PositiveConfirmationReceived(LDataService ldataConf, IndividualAddress address)
        {
            log.Info(Resourceloader.PositiveConfirmationReceived,  address, ldataConf);

            lock (messagesLock)
            {
                if(connections.ContainsKey(address))
                {
                    DataLinkLayerConnection activeConnection = connections[address];
                    
                    if(activeConnection.Messages.Count > 0)
                    {
                        log.Info(Resourceloader.ReceivingPositiveConfirmationForMessages, address, activeConnection.Messages[0]);
                        
                        activeConnection.Messages.RemoveAt(0);

                        LogMessagesState(activeConnection, Resourceloader.ConnsBuffer);
                    }
                    else
                    {
                        log.Info(Resourceloader.NoMessagesNotSendingAnything, address);
                    }
                    
                    // The Ack is forwarded even when the queue was already empty.
                    SendMesage(ldataConf, address);

                    if(activeConnection.Messages.Count > 0)
                        SendMesage(activeConnection.Messages[0], address);
                }                
                else
                {
                    log.Info(Resourceloader.NoConnection, address, ldataConf);
                }
            }
        }

        /// <summary>
        /// Appends the message to the address's queue and sends it only if it became the head, so
        /// each address has at most one unconfirmed message. Example: with an empty queue, A
        /// arrives and is sent; B then arrives behind A and waits until
        /// PositiveConfirmationReceived removes A.
        /// </summary>
        void MessageReceived(LDataService ldataInd, IndividualAddress address)
        {
            log.Info(Resourceloader.MessageReceivedForPhysicalAddress, address, ldataInd);

            lock (messagesLock)
            {
                if (connections.ContainsKey(address))
                {
                    DataLinkLayerConnection activeConnection = connections[address];

                    log.Info(Resourceloader.AddingMessageAsNonActive, ldataInd);
                    
                    activeConnection.Messages.Add(ldataInd);

                    LogMessagesState(activeConnection, Resourceloader.NewBufferState);

                    // This is a reference comparison. It is true when the queue held nothing
                    // before this Add, or when the same instance was already at the head.
                    if (activeConnection.Messages[0] == ldataInd)
                    {
                        SendMesage(ldataInd, address);
                    }
                }
                else
                {
                    log.Info(Resourceloader.NoConnectionAvailableDiscardingTelegram, address, ldataInd);
                }
            }
        }


        #endregion

        #region Common

        /// <summary>
        /// Chooses the direction by comparing the message's source with the connection address. On
        /// a match, the message goes to the tunnel with its destination rewritten to the tunnel's
        /// physical address; otherwise it goes to the bus as a Telegram.
        /// </summary>
        void SendMesage(LDataService ldataService, IndividualAddress address)
        {
            log.Info(Resourceloader.SendingMessageToTheKnxGateway, ldataService);

            if (ldataService.SourceAddress.Equals(address))
            {
                ldataService.DestinationAddress = tunnellingConnection.PhysicalAddress.EncodeAddress();

                tunnellingConnection.EnqueueTunnellingRequestMessage(ldataService.Encode());
                log.Info(Resourceloader.DiscardingMessageAsIndicationNotForMeFromAddress, address, ldataService);
            }
            else
            {
                knxConnection.SendMessage(CEmiTelegramHandler.LDataServiceToTelegram(ldataService));
            }
        }

        /// <summary>
        /// Builds a single multi-line log entry: a header naming the id, then one line per queued
        /// message in queue order.
        /// </summary>
        static void LogMessagesState(DataLinkLayerConnection connection, string id)
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine(string.Format(Resourceloader.CurrentMessagesStateForConn, id));

            foreach (LDataService ldataService in connection.Messages)
            {
                text.AppendLine(ldataService.ToString());
            }

            log.Info(text.ToString());
        }

        #endregion

        #endregion

        /// <summary>
        /// The logger is static so that the static LogMessagesState can use it too.
        /// </summary>
        static readonly LogManagerFactory log = LogManager.GetLogger<DataLinkLayerConnectionHandler>();
    }
}
