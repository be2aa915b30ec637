/*
 * Builds a tunnelling request's byte frame once, in the constructor. The frame holds the six-byte
 * KNXnet/IP header, then a four-byte connection header with channel and sequence counter, then the
 * cEMI bytes copied unchanged. It is sent as a command that waits for a response and may be
 * retried.
 */
using System;
using System.Net;

namespace TaldaLor.IP.Interface.Commands
{
    /// <summary>
    /// TUNNELLING_REQUEST carrying one cEMI frame over an open tunnel; it waits for the tunnelling
    /// ack of its sequence counter.
    /// </summary>
    public class TunnellingRequestCommand : BaseCommand
    {
        private const byte ConnectionHeaderLength = 0x04;

        public byte CommunicationChannelID { get; private set; }

        public byte SequenceCounter { get; private set; }

        public TunnellingRequestCommand(byte communicationChannelID, byte sequenceCounter, byte[] cEMIBytes, IPEndPoint source, IPEndPoint destination) : base(source, destination)
        {
            WaitResponse = true;
            MaxNumberOfRetries = Constants.ChannelRetryLimit;
            TimeoutMS = Constants.RoutingRetryCount;
            CommunicationChannelID = communicationChannelID;
            SequenceCounter = sequenceCounter;

            // header, service type 0x0420, total length, connection header, then the cEMI frame
            int totalLength = 10 + cEMIBytes.Length;
            CommandData = new byte[totalLength];
            int index = 0;
            CommandData[index++] = Constants.ServiceFamilyId;
            CommandData[index++] = Constants.TunnelLayerCode;
            CommandData[index++] = 0x04;
            CommandData[index++] = 0x20;
            // The length field counts the whole frame, headers included, big-endian: an 11-byte
            // cEMI frame gives 21, written as 0x00 0x15.
            CommandData[index++] = (byte)((totalLength >> 8) & 0xFF);
            CommandData[index++] = (byte)(totalLength & 0xFF);
            // The connection header's own length, 4, comes before the channel id and sequence
            // counter.
            CommandData[index++] = ConnectionHeaderLength;
            CommandData[index++] = communicationChannelID;
            CommandData[index++] = sequenceCounter;
            // Reserved byte of the connection header, always zero.
            CommandData[index++] = 0;
            Array.Copy(cEMIBytes, 0, CommandData, index, cEMIBytes.Length);
        }

        public override string ToString()
        {
            return $"TunnellingRequestCommand channel {CommunicationChannelID} sequence {SequenceCounter}";
        }
    }
}
