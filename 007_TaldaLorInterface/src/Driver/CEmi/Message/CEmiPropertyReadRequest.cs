/*
 * Builds and parses the fixed seven-byte property read request, which is the same header the
 * confirmation carries but with no payload. Encode packs the message code, object type, instance,
 * property id and the shared count/start-index bytes in that order. Decode reads them back and
 * returns null if the first byte is not the request's code.
 */
using System;
using System.Diagnostics;

namespace TaldaLor.Interface.Driver.CEmi.Message
{
    public class CEmiPropertyReadRequest
    {
        /// <summary>
        /// Encode allocates exactly this many bytes, so the helper outputs after the code byte must
        /// total six.
        /// </summary>
        private const int BaseEncodeLength = 7;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CEmiObjectType objectType;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte objectInstance;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte propertyId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int numberOfElements;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int startIndex;

        public CEmiObjectType ObjectType
        {
            get => objectType;
            set => objectType = value;
        }

        public byte ObjectInstance
        {
            get => objectInstance;
            set => objectInstance = value;
        }

        public byte PropertyId
        {
            get => propertyId;
            set => propertyId = value;
        }

        public int NumberOfElements
        {
            get => numberOfElements;
            set => numberOfElements = value;
        }

        public int StartIndex
        {
            get => startIndex;
            set => startIndex = value;
        }

        public CEmiPropertyReadRequest()
        {
        }

        public CEmiPropertyReadRequest(CEmiObjectType objectType, byte objectInstance, byte propertyId, int numberOfElements, int startIndex)
        {
            this.ObjectType = objectType;
            this.ObjectInstance = objectInstance;
            this.PropertyId = propertyId;
            this.NumberOfElements = numberOfElements;
            this.StartIndex = startIndex;
        }

        public byte[] Encode()
        {
            // Allocate array
            byte[] transport = new byte[BaseEncodeLength];
            int index = 0;

            byte[] objectTypeBase = CEmiHelper.EncodeInterfaceObjectType(this.ObjectType);
            // Message code
            transport[index++] = (byte)ResourceData.GetIntAt(44);
            Array.Copy(objectTypeBase, 0, transport, index, objectTypeBase.Length);
            index += objectTypeBase.Length;
            transport[index++] = this.ObjectInstance;
            transport[index++] = this.PropertyId;
            // For a round trip through Decode to give the same values, NumberOfElements must fit
            // the four bits it reads back (0 to 15) and StartIndex twelve bits (0 to 4095).
            byte[] tmp = CEmiHelper.EncodeNumberOfElementsAndStartIndex(this.NumberOfElements, this.StartIndex);
            Array.Copy(tmp, 0, transport, index, tmp.Length);
            index += tmp.Length;
            return transport;
        }

        public static CEmiPropertyReadRequest Decode(byte[] data)
        {
            CEmiPropertyReadRequest message = new CEmiPropertyReadRequest();
            int index = 0;
            // Reading data[0] throws on an empty array; a wrong first byte returns null instead.
            if (data[index++] != ResourceData.GetIntAt(44))
            {
                // Must be a property read request
                return null;
            }

            // Only the low byte of the object type is read
            index++;

            message.ObjectType = (CEmiObjectType)data[index++];
            message.ObjectInstance = data[index++];
            message.PropertyId = data[index++];
            // The element count is the high nibble of this byte, as Encode writes it.
            message.NumberOfElements = data[index] >> 4;
            // The low nibble of byte 5 is shifted up 8 and ORed with byte 6, so 0x20, 0x10 give a
            // count of 2 and a start index of 16. Bytes past index 6 are ignored, and a shorter
            // array throws IndexOutOfRangeException.
            message.StartIndex = ((data[index++] & 0x0f) << 8) | (data[index++]);
            return message;
        }
    }
}
