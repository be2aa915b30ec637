/*
 * Encodes a read request as four bytes: the message code, the requested length, then the encoded
 * address at offsets 2 and 3.
 */
using TaldaLor.Interface.Driver.BCU;
using TaldaLor.Interface.Messages;
using System;

namespace TaldaLor.Interface.Driver.Emi1
{
    public class Emi1PcGetValueRequest
    {
        private const int TotalDataLength = 4;

        public BcuMemoryMap Address { get; set; }

        public byte Length { get; set; }

        public byte[] Encode()
        {
            var data = new byte[TotalDataLength];
            var index = 0;

            data[index++] = (byte)MessageCode.PropertyValueRead;
            data[index++] = Length;

            var buffer = Address.Encode();

            // The fixed four-byte buffer leaves room for only two address bytes, so a longer
            // encoding makes Array.Copy throw.
            Array.Copy(buffer, 0, data, index, buffer.Length);

            return data;
        }
    }
}
