/*
 * Builds the byte frame for a device configuration request that carries a caller-supplied cEMI
 * frame, and marks the command as one that waits for a response with a retry limit. The
 * constructor stores the channel ID and sequence counter, then calls BuildRequestBytes, whose
 * result becomes CommandData. The frame is a fixed 10-byte prefix (header, two-byte service type,
 * two-byte total length, four-byte connection header) followed by the cEMI bytes copied unchanged.
 * DeviceConfigurationRequestText produces the identical frame and differs only in the text
 * returned by ToString.
 */
using System;
using System.Net;

namespace TaldaLor.IP.Interface.Commands
{
    /// <summary>
    /// Effects of transmitting DIB_CONFIG_REQUEST on the communication system.
    /// </summary>
    public class DeviceConfigurationRequestCommand : BaseCommand
    {
        #region Constants 

        /// <summary>
        /// KNXnetIP length 
        /// </summary>
        private const byte LengthOfDeviceConfigurationRequest = 6;

        /// <summary>
        /// KNXnetIP header length 
        /// </summary>
        private const byte HeaderLength = 0x04; // 4 Oktett

        #endregion
        #region Properties
        /// <summary>
        /// Gets the communication channel identifier.
        /// </summary>
        /// <value>The communication channel identifier.</value>
        public byte CommunicationChannelID { get; private set; }

        /// <summary>
        /// Gets the sequence counter.
        /// </summary>
        /// <value>The sequence counter.</value>
        public byte SequenceCounter { get; private set; }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceConfigurationRequestCommand"/> class.
        /// </summary>
        public DeviceConfigurationRequestCommand(byte communicationChannelID, byte sequenceCounter, byte[] cEMIBytes, IPEndPoint source, IPEndPoint destination) : base(source, destination)
        {
            WaitResponse = true;
            MaxNumberOfRetries = Constants.ChannelRetryLimit;
            TimeoutMS = Constants.RoutingRetryCount;
            CommunicationChannelID = communicationChannelID;
            SequenceCounter = sequenceCounter;
            // build the command data array
            CommandData = BuildRequestBytes(communicationChannelID, sequenceCounter, cEMIBytes);
        }

        /// <summary>
        /// The total length is the 10 prefix bytes plus the cEMI length, so a null cEMIBytes throws
        /// a NullReferenceException before any array is allocated.
        /// </summary>
        internal byte[] BuildRequestBytes(byte communicationChannelID, byte sequenceCounter, byte[] cEMIBytes)
        {
            // header, service type, total length, connection header, then the cEMI frame
            int totalLength = 10 + cEMIBytes.Length;

            var array = new byte[totalLength];

            int index = 0;

            array[index++] = Constants.ServiceFamilyId;
            array[index++] = Constants.TunnelLayerCode;
            array[index++] = 0x03;
            array[index++] = 0x10;
            // The total length is written big-endian in two bytes: with an 11-byte cEMI frame,
            // totalLength is 21, giving 0x00 then 0x15.
            array[index++] = (byte)((totalLength >> 8) & 0xFF);
            array[index++] = (byte)(totalLength & 0xFF);
            // The connection header is four bytes: its own length byte, the channel ID, the
            // sequence counter and a zero reserved byte.
            array[index++] = HeaderLength;
            array[index++] = communicationChannelID;
            array[index++] = sequenceCounter;
            array[index++] = 0;

            // The cEMI frame starts at offset 10, right after the connection header, and fills the
            // array to its end.
            Array.Copy(cEMIBytes, 0, array, index, cEMIBytes.Length);
            index += cEMIBytes.Length;

            return array;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Globalization", "CA1305:Specify IFormatProvider", Justification = "<Pending>")]
        public override string ToString()
        {
            return string.Format(StringResources.GetString(24162), Array.Empty<object>());
        }
    }
}

/// <summary>
/// Inherits the whole frame construction from its base class and only replaces the description
/// text.
/// </summary>
internal class DeviceConfigurationRequestText : TaldaLor.IP.Interface.Commands.DeviceConfigurationRequestCommand
{
    internal DeviceConfigurationRequestText(byte communicationChannelID, byte sequenceCounter, byte[] cEMIBytes, IPEndPoint source, IPEndPoint destination)
        : base(communicationChannelID, sequenceCounter, cEMIBytes, source, destination)
    {
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Globalization", "CA1305:Specify IFormatProvider", Justification = "<Pending>")]
    public override string ToString()
    {
        return string.Format(StringResources.GetString(24290), Array.Empty<object>());
    }
}
