/*
 * Recognises a connected-router synchronize response in a frame from the bus. A frame is accepted
 * only if its header carries the KnxCmiIpRouter service type and the
 * ConnectedRouterSynchronizeResponse code. No body fields are decoded; the result only wraps the
 * raw bytes through BaseIndication. A null frame, a one-byte frame or a header mismatch is logged
 * and returns null.
 */
namespace TaldaLor.IP.Interface.Indications.Interconnection
{
    using TaldaLor.Common.Utils.CommonLogging;
    using TaldaLor.IP.Interface.Commands.Interconnection;
    using TaldaLor.IP.Interface.ProtocolData;
    using TaldaLor.IP.Interface.ProtocolData.ChemiKNX;
    using TaldaLor.IP.Interface.ProtocolData.ConnectionHeader;
    using TaldaLor.IP.Interface.ProtocolData.IpChemiKNX;
    using TaldaLor.IP.Interface.ProtocolData.ServiceFamily;
    using TaldaLor.IP.Interface.ProtocolData.StructureElements;
    using TaldaLor.IP.Interface.ProtocolData.StructureFamily;
    using System;
    internal class ConnectedRouterSynchronizeResponseIndication : BaseIndication
    {

        internal ConnectedRouterSynchronizeResponseIndication(byte[] dataFromBus)
            : base(dataFromBus)
        {
        }

        public static ConnectedRouterSynchronizeResponseIndication TryParse(byte[] dataFromBus)
        {
            LogManagerFactory logger = LogManager.GetLogger<ConnectedRouterSynchronizeResponseIndication>();
            // Only null and exactly one byte are rejected here; an empty array or any other short
            // frame goes on to the header check.
            bool wrongSize = dataFromBus == null || (dataFromBus.Length == 0x01);
            if (wrongSize)
            {
                logger.Error(Strings.ErrorWrongSize);
                return null;
            }

            // The instance is built before validation and is dropped if the header check fails.
            ConnectedRouterSynchronizeResponseIndication connectedRouterSynchronizeResponse = new ConnectedRouterSynchronizeResponseIndication(dataFromBus);
            int index = 0;
            bool incorrectMessageType;
            // The helper returns -1 on a mismatch; the position it returns otherwise is not
            // needed, since no body follows.
            index = IndicationHelper.CheckResponseHeader(dataFromBus, ServiceType.KnxCmiIpRouter, ServiceTypeBelriniaIpRouter.ConnectedRouterSynchronizeResponse);
            incorrectMessageType = index == -1;
            if (incorrectMessageType)
            {
                logger.Warn(Strings.WarnIncorrectResponseData, BitConverter.ToString(dataFromBus));
                return null;
            }

            return connectedRouterSynchronizeResponse;
        }

        public override string ToString()
        {
            // A fixed name; unlike other indications, the raw bytes are not printed.
            return "ConnectedRouterSynchronizeResponse";
        }
    }
}
