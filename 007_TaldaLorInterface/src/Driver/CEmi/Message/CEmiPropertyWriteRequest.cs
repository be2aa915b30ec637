using System;

namespace TaldaLor.Interface.Driver.CEmi.Message
{
    /// <summary>
    /// Property write request: the read request's seven-byte frame followed by the data.
    /// </summary>
    public class CEmiPropertyWriteRequest
    {
        private const int BaseEncodeLength = 7;

        public CEmiObjectType ObjectType { get; set; }

        public byte ObjectInstance { get; set; }

        public byte PropertyId { get; set; }

        public int NumberOfElements { get; set; }

        public int StartIndex { get; set; }

        public byte[] Data { get; set; }

        public CEmiPropertyWriteRequest(CEmiObjectType objectType, byte objectInstance, byte propertyId, int numberOfElements, int startIndex, byte[] data)
        {
            this.ObjectType = objectType;
            this.ObjectInstance = objectInstance;
            this.PropertyId = propertyId;
            this.NumberOfElements = numberOfElements;
            this.StartIndex = startIndex;
            this.Data = data;
        }

        public byte[] Encode()
        {
            byte[] transport = new byte[BaseEncodeLength + this.Data.Length];
            int index = 0;

            transport[index++] = (byte)CEmiMessageCode.MPropWriteReq;
            byte[] objectTypeBase = CEmiHelper.EncodeInterfaceObjectType(this.ObjectType);
            Array.Copy(objectTypeBase, 0, transport, index, objectTypeBase.Length);
            index += objectTypeBase.Length;
            transport[index++] = this.ObjectInstance;
            transport[index++] = this.PropertyId;
            byte[] tmp = CEmiHelper.EncodeNumberOfElementsAndStartIndex(this.NumberOfElements, this.StartIndex);
            Array.Copy(tmp, 0, transport, index, tmp.Length);
            index += tmp.Length;
            Array.Copy(this.Data, 0, transport, index, this.Data.Length);
            return transport;
        }

        /// <summary>
        /// Reads the layout Encode writes; null when the code byte is not a property write request.
        /// </summary>
        public static CEmiPropertyWriteRequest Decode(byte[] data)
        {
            if (data[0] != (byte)CEmiMessageCode.MPropWriteReq)
            {
                return null;
            }

            // Only the low byte of the object type is read, as in the read request's Decode.
            byte[] values = new byte[data.Length - BaseEncodeLength];
            Array.Copy(data, BaseEncodeLength, values, 0, values.Length);
            return new CEmiPropertyWriteRequest((CEmiObjectType)data[2], data[3], data[4], data[5] >> 4,
                ((data[5] & 0x0f) << 8) | data[6], values);
        }
    }
}
