/*
 * Builds and parses the byte form of a property read confirmation. Encode writes a message code,
 * object type, instance, property id, two packed count/start-index bytes and then the raw payload.
 * Decode reverses that layout and returns null when the first byte is not the expected code. The
 * full constructor and Decode derive ErrorCode by the same rule, so a built message and a parsed
 * one agree.
 */
using System;
using System.Diagnostics;

namespace TaldaLor.Interface.Driver.CEmi.Message
{
    public class CEmiPropertyReadConfirm
    {
        /// <summary>
        /// Header size before the payload as Decode reads it: code, two object type bytes,
        /// instance, property id and two packed bytes, 1 + 2 + 1 + 1 + 2 = 7.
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

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte[] data;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CEmiErrorCode errorCode;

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

        /// <summary>
        /// Settable only by the full constructor and Decode; it must be non-null before Encode or
        /// the error-code rule reads it.
        /// </summary>
        public byte[] Data
        {
            get => data;
            private set => data = value;
        }

        public CEmiErrorCode ErrorCode
        {
            get => errorCode;
            private set => errorCode = value;
        }

        public CEmiPropertyReadConfirm()
        {
        }

        public CEmiPropertyReadConfirm(CEmiObjectType objectType, byte objectInstance, byte propertyId, int numberOfElements, int startIndex, byte[] data)
        {
            this.ObjectType = objectType;
            this.ObjectInstance = objectInstance;
            this.PropertyId = propertyId;
            this.NumberOfElements = numberOfElements;
            this.StartIndex = startIndex;
            this.Data = data;
            // A zero element count marks an error reply whose first payload byte is the error
            // code; any other count takes the fixed code from ResourceData. With a zero count, an
            // empty Data throws IndexOutOfRangeException.
            this.ErrorCode = (this.NumberOfElements == 0) ? ((CEmiErrorCode)this.Data[0]) : (CEmiErrorCode)ResourceData.GetIntAt(5);
        }

        public byte[] Encode()
        {
            // Allocate array
            byte[] transport = new byte[BaseEncodeLength + this.Data.Length];
            int index = 0;

            byte[] objectTypeBase = CEmiHelper.EncodeInterfaceObjectType(this.ObjectType);
            // Message code
            transport[index++] = (byte)ResourceData.GetIntAt(43);
            Array.Copy(objectTypeBase, 0, transport, index, objectTypeBase.Length);
            index += objectTypeBase.Length;
            transport[index++] = this.ObjectInstance;
            transport[index++] = this.PropertyId;
            byte[] tmp = CEmiHelper.EncodeNumberOfElementsAndStartIndex(this.NumberOfElements, this.StartIndex);
            Array.Copy(tmp, 0, transport, index, tmp.Length);
            index += tmp.Length;

            Array.Copy(this.Data, 0, transport, index, this.Data.Length);
            index += this.Data.Length;

            return transport;
        }

        public static CEmiPropertyReadConfirm Decode(byte[] data)
        {
            CEmiPropertyReadConfirm message = new CEmiPropertyReadConfirm();
            int index = 0;
            // An empty array throws here; only a wrong first byte gives null.
            if (data[index++] != ResourceData.GetIntAt(43))
            {
                // Must be a property read confirmation
                return null;
            }

            // Only the low byte of the object type is read
            index++;

            message.ObjectType =  (CEmiObjectType)data[index++];
            message.ObjectInstance = data[index++];
            message.PropertyId = data[index++];
            // The element count is the high nibble of this byte; a count of 0 is what the
            // error-code rule tests.
            message.NumberOfElements = data[index] >> 4;
            // Operands run left to right, so the first index++ reads byte 5 and the second reads
            // byte 6. For example, 0x13, 0x05 give a count of 1 and a start index of (0x3 << 8) |
            // 0x05 = 773, so counts span 0 to 15 and start indexes 0 to 4095.
            message.StartIndex = ((data[index++] & 0x0f) << 8) | (data[index++]);
            // Everything after the seven header bytes is payload; a bare 7-byte message gives an
            // empty Data.
            int payLoadLength = data.Length - index;
            message.Data = new byte[payLoadLength];
            Array.Copy(data, index, message.Data, 0, payLoadLength);
            message.ErrorCode = (message.NumberOfElements == 0) ? ((CEmiErrorCode)message.Data[0]) : (CEmiErrorCode)ResourceData.GetIntAt(5);
            return message;
        }
    }
}
