/*
 * Holds a property-write confirmation as plain fields and converts it to and from a byte frame.
 * Encode writes message code 0xf5, the helper-encoded object type, the instance, the property ID,
 * the helper-packed element count and start index, then the data bytes. Decode reads the same
 * layout back and returns null when the first byte is not 0xf5. The constructor and Decode both
 * derive ErrorCode from the element count and the first data byte.
 */
using System;
using System.Diagnostics;

namespace TaldaLor.Interface.Driver.CEmi.Message
{
    public class CEmiPropertyWriteConfirm
    {
        /// <summary>
        /// Header size ahead of the data, as Decode reads it: one message-code byte, two
        /// object-type bytes, instance, property ID, and two bytes of count and start index.
        /// </summary>
        private const int CountFixFieldsEncode = 7;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private CEmiObjectType objectType;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private byte objectInstance;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private byte propertyId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int numberOfElements;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int startIndex;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private byte[] data;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private CEmiErrorCode errorCode;
        
        public CEmiObjectType ObjectType
        {
            get => this.objectType;
            set => this.objectType = value;
        }
        
        public byte ObjectInstance
        {
            get => this.objectInstance;
            set => this.objectInstance = value;
        }
        
        public byte PropertyId
        {
            get => this.propertyId;
            set => this.propertyId = value;
        }
        
        public int NumberOfElements
        {
            get => this.numberOfElements;
            set => this.numberOfElements = value;
        }
        
        public int StartIndex
        {
            get => this.startIndex;
            set => this.startIndex = value;
        }
        
        /// <summary>
        /// Data and ErrorCode can be set only inside this class, by the full constructor or by
        /// Decode.
        /// </summary>
        public byte[] Data
        {
            get => this.data;
            private set => this.data = value;
        }
        
        public CEmiErrorCode ErrorCode
        {
            get => this.errorCode;
            private set => this.errorCode = value;
        }
        
        public CEmiPropertyWriteConfirm() { }
        
        public CEmiPropertyWriteConfirm(CEmiObjectType objectType, byte objectInstance, byte propertyId, int numberOfElements, int startIndex, byte[] data)
        {
            this.ObjectType = objectType;
            this.ObjectInstance = objectInstance;
            this.PropertyId = propertyId;
            this.NumberOfElements = numberOfElements;
            this.StartIndex = startIndex;
            this.Data = data;
            // A nonzero element count means success. A count of zero means the first data byte
            // holds the error code, so Data must then contain at least one byte.
            this.ErrorCode = this.NumberOfElements != 0 ? CEmiErrorCode.NoError : (CEmiErrorCode) this.Data[0];
        }
        
        // Encode && Decode
        public byte[] Encode()
        {
            // Fixed Fields
            var offset = 0;
            // The buffer size assumes the two helper encodings together fill the six header bytes
            // after the message code.
            var buffer = new byte[CountFixFieldsEncode + this.Data.Length];
            
            // Message Code
            buffer[offset++] = 0xf5;

            // Encode Interface Object Type
            var encodedInterfaceObjectType = CEmiHelper.EncodeInterfaceObjectType(this.ObjectType);
            Array.Copy(encodedInterfaceObjectType, 0, buffer, offset, encodedInterfaceObjectType.Length);
            offset += encodedInterfaceObjectType.Length;

            // Object Instance
            buffer[offset++] = this.ObjectInstance;

            // Property ID
            buffer[offset++] = this.PropertyId;

            // Encode Number of Elements && Start Index
            var encodedNumberOfElementsAndStartIndex = CEmiHelper.EncodeNumberOfElementsAndStartIndex(NumberOfElements, StartIndex);
            Array.Copy(encodedNumberOfElementsAndStartIndex, 0, buffer, offset, encodedNumberOfElementsAndStartIndex.Length);
            offset += encodedNumberOfElementsAndStartIndex.Length;

            // DATA[]
            Array.Copy(this.Data, 0, buffer, offset, this.Data.Length);
            offset += this.Data.Length;
            
            // Return encoded buffer
            return buffer;
        }
        
        public static CEmiPropertyWriteConfirm Decode(byte[] data)
        {
            var index = 0;
            var message = new CEmiPropertyWriteConfirm();

            // Decode Byte 1
            var messageCode = data[index++];
            // Any other leading byte is rejected with null rather than an exception. The second
            // byte is then skipped, so only the low byte of the object type is decoded.
            if (messageCode != 0xf5) return null;

            // Skip Byte 2
            index++;
            
            // Decode Byte 3 ... Interface Object Type
            message.ObjectType = (CEmiObjectType) data[index++];

            // Decode Byte 4 ... Object Instance
            message.ObjectInstance = data[index++];

            // Decode Byte 5 ... Property ID
            message.PropertyId = data[index++];
            
            // Decode Byte 6 ...
            message.NumberOfElements = data[index] >> 4;
            // The count is the high nibble of byte 6 (0 to 15). The start index is the 12 bits
            // formed from that byte's low nibble and byte 7. C# evaluates operands left to right,
            // so the two increments read bytes 6 and 7 in order. Example: 0x12 0x34 gives
            // NumberOfElements 1 and StartIndex 0x234, which is 564.
            message.StartIndex = ((data[index++] & 0x0F) << 8) | data[index++];
            
            // Decode Byte 8 ... Data
            var dataLength = data.Length - index;
            // Everything after the seven header bytes is data, so a seven-byte frame yields an
            // empty array.
            message.Data = new byte[dataLength];
            Array.Copy(data, index, message.Data, 0, dataLength);

            // This is the constructor's rule, so a zero count needs at least one data byte.
            message.ErrorCode = message.NumberOfElements != 0 ? CEmiErrorCode.NoError : (CEmiErrorCode) message.Data[0];

            return message;
        }
    }
}
