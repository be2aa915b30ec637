/*
 * Parses a device configuration acknowledgement into a channel ID, a sequence counter and a
 * status. TryParse checks the device management header via IndicationHelper. It then reads a fixed
 * four-byte connection header whose first byte must equal 4, and any mismatch returns null.
 * ToString gives a one-line JSON-like summary.
 */
using System;
using System.Diagnostics;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Interface.ProtocolData.ResponseStatus;
using TaldaLor.IP.Interface.ProtocolData.ServiceFamily;

namespace TaldaLor.IP.Interface.Indications
{
    public class DeviceConfigurationAckIndication : BaseIndication
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte communicationChannelID;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte sequenceCounter;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DeviceConfigurationStatus status;

        public byte CommunicationChannelID { get => communicationChannelID; set => communicationChannelID = value; }
        public byte SequenceCounter { get => sequenceCounter; set => sequenceCounter = value; }
        public DeviceConfigurationStatus Status { get => status; set => status = value; }

        private static readonly LogManagerFactory Logger = LogManager.GetLogger<DeviceConfigurationAckIndication>();
        /// <summary>
        /// Expected value of the connection header's length byte, which counts itself plus the
        /// channel ID, the sequence counter and the status.
        /// </summary>
        private static readonly byte ConnectionHeaderLength = 0x04;

        internal DeviceConfigurationAckIndication(byte[] data) : base(data)
        {

        }

        public static DeviceConfigurationAckIndication TryParse(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                Logger.Error("Data to Small! >>{Data}<<.");
                return null;
            }

            var retval = new DeviceConfigurationAckIndication(data);

            var cursor = IndicationHelper.CheckResponseHeader(data, ServiceType.DeviceManagement, ModeKind.DeviceConfigurationAck);
            // The <= test makes sure the four header bytes starting at cursor exist; with cursor 6
            // the array must hold at least 10 bytes, and the status is read from index 9.
            if (cursor >= 0 && cursor + ConnectionHeaderLength <= data.Length)
            {
                var length = data[cursor++];
                // The length byte is compared with the fixed size rather than used to skip ahead,
                // so a header declaring any other length rejects the packet.
                if (length == ConnectionHeaderLength)
                {
                    retval.CommunicationChannelID = data[cursor++];
                    retval.SequenceCounter = data[cursor++];
                    // The raw byte is cast to the enum without a range check, so an unknown value
                    // passes through as an unnamed enum value.
                    retval.Status = (DeviceConfigurationStatus)data[cursor];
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

            // Both failure branches set retval to null, so this single return covers every
            // outcome.
            return retval;
        }

        public override string ToString()
        {
            return $"{{ \"{nameof(CommunicationChannelID)}\": {CommunicationChannelID}, " +
                   $"\"{nameof(SequenceCounter)}\": {SequenceCounter}, " +
                   $"\"{nameof(Status)}\": {Status}" +
                   $" }}";
        }
    }
}
