/*
 * Parses a device configuration request that carries a cEMI message. TryParse checks the device
 * management header via IndicationHelper and reads a four-byte connection header that must declare
 * length 4. From it, it takes the channel ID and the sequence counter, then copies everything
 * after the header as the cEMI payload. The payload is kept only if CEmiTelegramHandler recognizes
 * a message code in it. Otherwise, or on any header mismatch, the result is null.
 */
using System;
using System.Diagnostics;
using System.Linq;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Driver.CEmi;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using TaldaLor.IP.Interface.ProtocolData.ServiceFamily;

namespace TaldaLor.IP.Interface.Indications
{
    public class DeviceConfigurationRequestIndication : BaseIndication
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte communicationChannelID;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte sequenceCounter;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte[] cEmiMessage;

        private static readonly LogManagerFactory Logger = LogManager.GetLogger<DeviceConfigurationRequestIndication>();
        private static readonly byte ConnectionHeaderLength = 0x04;

        public byte CommunicationChannelID { get => communicationChannelID; set => communicationChannelID = value; }
        public byte SequenceCounter { get => sequenceCounter; set => sequenceCounter = value; }
        public byte[] CEmiMessage { get => cEmiMessage; set => cEmiMessage = value; }

        internal DeviceConfigurationRequestIndication(byte[] data) : base(data)
        {
        }

        public static DeviceConfigurationRequestIndication TryParse(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                Logger.Error("Data to Small! >>{Data}<<.");
                return null;
            }

            var retval = new DeviceConfigurationRequestIndication(data);

            var cursor = IndicationHelper.CheckResponseHeader(data, ServiceType.DeviceManagement, ModeKind.DeviceConfigurationRequest);
            // The strict < requires at least one byte beyond the four-byte connection header, so
            // CEmiMessage is never empty and reading its first byte below stays in range; with
            // cursor 6 the array needs at least 11 bytes.
            if (cursor >= 0 && cursor + ConnectionHeaderLength < data.Length)
            {
                var length = data[cursor++];
                if (length == ConnectionHeaderLength)
                {
                    retval.CommunicationChannelID = data[cursor++];
                    retval.SequenceCounter = data[cursor++];
                    // Skips the fourth connection header byte, which this class does not store.
                    cursor += 1;
                    // All bytes to the end of the array become the payload, since no length field
                    // bounds it.
                    retval.CEmiMessage = data.Skip(cursor).ToArray();

                    // A default result from GetMessageCode counts as an unrecognized message code,
                    // and the first payload byte is logged in hex before the packet is rejected.
                    if (CEmiTelegramHandler.GetMessageCode(retval.CEmiMessage) == default)
                    {
                        Logger.Debug("cEmiMessage: >>{cEmiMessage}<<", retval.CEmiMessage[0].ToString("x"));
                        retval = null;
                    }
                }
                else
                {
                    Logger.Warn("Header is shorter than expected! >>{ConnectionHeaderLength}<< Bytes", length);
                    retval = null;
                }
            }
            else
            {
                Logger.Warn("DeviceConfigurationRequestIndication: Failed parsing Data << {Data} >>.", BitConverter.ToString(data));
                retval = null;
            }

            return retval;
        }

        public override string ToString()
        {
            return $"{{ \"{nameof(CommunicationChannelID)}\": {CommunicationChannelID}, " +
                   $"\"{nameof(SequenceCounter)}\": {SequenceCounter}, " +
                   $"\"{nameof(CEmiMessage)}\": {BitConverter.ToString(CEmiMessage)}" +
                   $" }}";
        }
    }
}
