/*
 * Decodes a routing lost-message indication from a bus frame. The header must carry the
 * KnxCmiIpRouter service type and the RoutingLostMessage code. The body after it must open with a
 * structure-length byte equal to 4, followed by the device-state byte and a 16-bit count of lost
 * messages. Every failure (size, header, structure length or a read past the end) is logged and
 * yields null. ToString prints the raw frame.
 */
namespace TaldaLor.IP.Interface.Indications
{
    using TaldaLor.Common.Utils.CommonLogging;
    using TaldaLor.Interface;
    using TaldaLor.IP.Interface;
    using TaldaLor.IP.Interface.ProtocolData;
    using TaldaLor.IP.Interface.ProtocolData.ChemiKNX;
    using TaldaLor.IP.Interface.ProtocolData.ConnectionHeader;
    using TaldaLor.IP.Interface.ProtocolData.ServiceFamily;
    using TaldaLor.IP.Interface.ProtocolData.StructureElements;
    using TaldaLor.IP.Interface.ProtocolData.StructureFamily;
    using System;
    internal class RoutingLostMessageIndication : BaseIndication
    {
        private const byte Code = 0x04;

        #region Private fields

        private byte deviceState;
        private ushort lostMessages;

        #endregion Private fields

        #region Internal properties

        internal byte DeviceState { get => this.deviceState; set => this.deviceState = value; }

        internal ushort LostMessages { get => this.lostMessages; set => this.lostMessages = value; }

        #endregion Internal properties

        #region Internal constructors

        internal RoutingLostMessageIndication(byte[] dataFromBus)
            : base(dataFromBus)
        {
        }

        #endregion Internal constructors

        #region Public methods

        public static RoutingLostMessageIndication TryParse(byte[] dataFromBus)
        {
            LogManagerFactory logger = LogManager.GetLogger<RoutingLostMessageIndication>();
            // Only null or exactly one byte is rejected here; shorter bodies are caught later by
            // the exception handler.
            bool wrongSize = dataFromBus == null || (dataFromBus.Length == 0x01);
            if (wrongSize)
            {
                logger.Error(Strings.ErrorWrongSize);
                return null;
            }

            RoutingLostMessageIndication routingLostMessage = new RoutingLostMessageIndication(dataFromBus);
            int index = 0;
            bool incorrectMessageType;
            // On success, index points to the first byte after the header; -1 means the service
            // type or code did not match.
            index = IndicationHelper.CheckResponseHeader(dataFromBus, ServiceType.KnxCmiIpRouter, ServiceTypeRouting.RoutingLostMessage);
            incorrectMessageType = index == -1;
            if (incorrectMessageType)
            {
                logger.Warn(Strings.WarnIncorrectResponseData, BitConverter.ToString(dataFromBus));
                return null;
            }

            try
            {
                // The post-increment reads the structure-length byte and leaves index on the
                // device-state byte.
                bool correctStructLength = dataFromBus[index++] == 0x04;
                if (!correctStructLength)
                {
                    logger.Warn(Strings.WarnIncorrectRouterLostMessageStructLength, BitConverter.ToString(dataFromBus));
                    return null;
                }

                // Read without moving index; the loop below does the advancing.
                routingLostMessage.DeviceState = dataFromBus[index];
                // The loop visits elements in enum order, so the DEVICE_STATE step must come
                // before LOST_MESSAGES to move index past the state byte. For example, if the
                // header ends at 6, the length is at 6 and the state at 7, and the count starts at
                // 7 plus device_state_LengthInByte.
                for (int i = 0; i < NumberOfRoutingLostMessageStructElements; i++)
                {
                    switch (i)
                    {
                        case (int)RoutingLostMessageStructElementsType.DEVICE_STATE:
                            index += device_state_LengthInByte;
                            break;
                        case (int)RoutingLostMessageStructElementsType.LOST_MESSAGES:
                            routingLostMessage.LostMessages = dataFromBus.DecodeUInt16(index);
                            break;
                    }
                }
            }
            catch (Exception)
            {
                logger.Warn(Strings.WarnInvalidRouterLostMessage, BitConverter.ToString(dataFromBus));
                return null;
            }

            return routingLostMessage;
        }

        public override string ToString()
        {
            // RawData comes from the base class and holds the whole frame passed to the
            // constructor.
            string infoString = string.Format(Strings.PrintRoutingLostMessageIndication, BitConverter.ToString(this.RawData));
            return infoString;
        }

        #endregion Public methods
    }
}
