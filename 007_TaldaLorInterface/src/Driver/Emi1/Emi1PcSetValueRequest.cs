/*
 * Encodes a write request as the message code, the payload length, the encoded address, then the
 * payload bytes.
 */
using TaldaLor.Interface.Driver.BCU;
using TaldaLor.Interface.Messages;
using System;

namespace TaldaLor.Interface.Driver.Emi1
{
    public class Emi1PcSetValueRequest
    {
        private const int TotalDataLength = 4;

        public BcuMemoryMap Address { get; set; }

        public byte[] Payload { get; set; }

        public byte[] Encode()
        {
            // The buffer holds four header bytes plus the payload, so a 3-byte payload gives 7
            // bytes; a null Payload throws here.
            byte[] data = new byte[TotalDataLength + Payload.Length],
                   properties = Address.Encode();

            var index = 0;

            data[index++] = (byte)MessageCode.PropertyValueWriteRequest;
            data[index++] = (byte)Payload.Length;

            Array.Copy(properties, 0, data, index, properties.Length);

            // The payload begins right after however many bytes the address encoded to.
            index += properties.Length;

            Array.Copy(Payload, 0, data, index, Payload.Length);

            return data;
        }
    }
}
