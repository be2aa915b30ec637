using TaldaLor.IP.Interface.CommonType;
using TaldaLor.IP.Interface.ProtocolData.ResponseStatus;
using System;

namespace TaldaLor.IP.Interface.Commands
{
    /// <summary>
    /// Creates a Tunnelling ACK command.
    /// </summary>
    public class TunnellingAckCommand : BaseCommand
    {
        // ReSharper disable once InconsistentNaming
        private const byte HEADER_SIZE_10 = 0x0A;

        // ReSharper disable once InconsistentNaming
        private const byte CONNECTION_HEADER_SIZE_10 = 0x04;

        /// <summary>
        /// Initializes a new instance of the <see cref="TunnellingAckCommand"/> class with the specified <paramref name="communicationChannelID"/>, <paramref name="sequenceCounter"/> and <paramref name="status"/>.
        /// </summary>
        /// <param name="communicationChannelID">The communication channel ID.</param>
        /// <param name="sequenceCounter">The sequence counter.</param>
        /// <param name="status">The status.</param>
        /// <param name="source">The source network endpoint.</param>
        /// <param name="destination">The destination network endpoint.</param>
        public TunnellingAckCommand(byte communicationChannelID, byte sequenceCounter, TunnellingStatus status, System.Net.IPEndPoint source, System.Net.IPEndPoint destination) : base(source, destination)
        {
            // IsMulticast is not set here, so the ack keeps whatever default the base class gives.
            CommandData = GenerateCommandData(communicationChannelID, sequenceCounter, status);
        }

        /// <summary>
        /// Returns the command as human readable format
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            var description = string.Format(StringResources.GetString(24510));
            return description;
        }

        /// <summary>
        /// Generates the command data.
        /// </summary>
        /// <remarks>
        /// | Field               | Length    | Description                                      |
        /// |---------------------|-----------|------------------------------------------------  |
        /// | Header Size         | 1 Octet   | 06h                                              |
        /// | Protocol Version    | 1 Octet   | 10h                                              |
        /// | Service Type        | 2 Octets  | 0421h                                            |
        /// | Total Length        | 2 Octets  | 000Ah                                            |
        /// | Structure Length    | 1 Octet   | 0x04                                             |
        /// | Communication       | 1 Octet   | Communication channel id                         |
        /// |     Channel ID      |           |                                                  |
        /// | Sequence Counter    | 1 Octet   | Sequence counter will be used to identify        |
        /// |                     |           | the order of the frames during a communication.  |
        /// | Status              | 1 Octet   |                                                  |
        /// 
        /// Status field values:
        /// 
        /// | Name          | Value | Description                                |
        /// |---------------|-------|--------------------------------------------|
        /// | NoError       |  0x00 | No error occurred.                         |
        /// | DataLink      |  0x31 | The requested tunnelling layer is          |
        /// |     Layer      |       | not supported.                             |
        /// | NoMoreConn    |  0x26 | KNXnet/IP client is trying a bus monitor   |
        /// |               |       | or raw KNXnet/IP connection while there    |
        /// |               |       | is already another client using the same   |
        /// |               |       | KNXnet/IP server connection.               |
        /// | Custom        |       | Implementation custom error codes shall use| 
        /// |               |       | values in this range.                      |
        /// </remarks>
        /// <param name="communicationChannelID">The communication channel ID.</param>
        /// <param name="sequenceCounter">The sequence counter.</param>
        /// <param name="status">The status.</param>
        /// <returns></returns>
        private byte[] GenerateCommandData(byte communicationChannelID, byte sequenceCounter, TunnellingStatus status)
        {
            // The ack is always 10 bytes: a 6-byte header plus a 4-byte connection header, with no
            // payload.
            var data      = new byte[HEADER_SIZE_10];
            var index     = 0;

            data[index++] = Constants.ServiceFamilyId;
            data[index++] = Constants.TunnelLayerCode;
            // Service type 0x0421, high byte first.
            data[index++] = 0x04;
            data[index++] = 0x21;
            // The length high byte is zero because the frame is only 10 bytes.
            data[index++] = 0x00;
            // The buffer size is reused as the length low byte, keeping the stated and actual
            // length equal at 0x0A.
            data[index++] = HEADER_SIZE_10;
            // The connection header length of 4 covers its own length byte, the channel id, the
            // sequence counter and the status.
            data[index++] = CONNECTION_HEADER_SIZE_10;
            data[index++] = communicationChannelID;
            // The sequence counter is sent back unchanged so the peer can match this ack to the
            // frame it confirms.
            data[index++] = sequenceCounter;
            // The status is cast to a single byte, so only the low byte of the enum value goes on
            // the wire.
            data[index++] = (byte)status;

            return data;
        }
    }
}
