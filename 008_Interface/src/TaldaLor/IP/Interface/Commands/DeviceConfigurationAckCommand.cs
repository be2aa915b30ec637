using System;
using System.Net;

using TaldaLor.IP.Interface.ProtocolData.ResponseStatus;

namespace TaldaLor.IP.Interface.Commands
{
    /// <summary>
    /// Effects of transmitting DIB_CONFIG_ACK on the communication system:
    /// Client/Server service
    /// </summary>
    public class DeviceConfigurationAckCommand : BaseCommand
    {
        #region Constants 

        /// <summary>
        /// length of device configuration ack
        /// </summary>
        private const byte LengthOfDeviceConfigurationAck = 10;

        /// <summary>
        /// KNXnetIP header length 
        /// </summary>
        private const byte HeaderLength = 0x04;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceConfigurationAckCommand"/> class.
        /// </summary>
        public DeviceConfigurationAckCommand(byte communicationChannelID, byte sequenceCounter, DeviceConfigurationStatus status, IPEndPoint source, IPEndPoint destination) : base(source, destination)
        {
            // build the command data array
            CommandData = BuildAckBytes(communicationChannelID, sequenceCounter, status);
        }

        /// <inheritdoc />
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Globalization", "CA1305:Specify IFormatProvider", Justification = "<Pending>")]
        public override string ToString()
        {
            // The description comes from a fixed string resource with no arguments, so it carries
            // no channel or status values.
            return string.Format(StringResources.GetString(24154), Array.Empty<object>());
        }

        /// <summary>
        /// Builds a fixed ten-byte frame; every field is one byte except the two-byte total length.
        /// </summary>
        internal byte[] BuildAckBytes(byte communicationChannelID, byte sequenceCounter, DeviceConfigurationStatus status)
        {
            // header, service type, total length, connection header (structure length, channel id, sequence counter, status)
            var retVal = new byte[LengthOfDeviceConfigurationAck];

            int index = 0;

            retVal[index++] = Constants.ServiceFamilyId;
            retVal[index++] = Constants.TunnelLayerCode;
            // Bytes 2 and 3 form the service type identifier of this acknowledgement, high byte
            // first.
            retVal[index++] = 0x03;
            retVal[index++] = 0x11;
            // Total length is big-endian; the frame is always 10 bytes, so the high byte is zero.
            retVal[index++] = 0;
            retVal[index++] = LengthOfDeviceConfigurationAck;
            // The connection header length of 4 counts itself, the channel id, the sequence
            // counter and the status byte.
            retVal[index++] = HeaderLength;
            retVal[index++] = communicationChannelID;
            retVal[index++] = sequenceCounter;
            // The status enum value is truncated to one byte, so only values up to 255 survive
            // unchanged.
            retVal[index++] = (byte)(int)status;

            // Return configuration ack data
            return retVal;
        }
    }
}
