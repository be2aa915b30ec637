/*
 * Converts bus telegrams between Telegram objects and raw byte frames: a seven-byte header
 * (control byte, two source address bytes, two destination bytes, a byte holding address type,
 * routing counter and payload length, then the communication/command byte), followed by payload
 * bytes and an optional XOR check byte. Receiving code collects bytes in a shared ConcurrentQueue.
 * FullTelegramReceived reports whether the length announced in byte 5 has fully arrived, and
 * DecodeTelegram(queue) removes a frame from the queue only after it decodes and its check byte
 * matches. EncodeTelegram builds the header and calls EncodeTelegramPayload, and WrapBytes can
 * then interleave the result with position prefix bytes. DecodeTelegramCommandType and
 * EncodeTelegramCommandType map command codes in opposite directions and must stay mirror images.
 */
using TaldaLor.Common.Utils;
using TaldaLor.Common.Utils.CommonLogging;
using System;
using System.Collections.Concurrent;
using System.Linq;
using static TaldaLor.Interface.Driver.Telegram;

namespace TaldaLor.Interface.Driver
{
    /// <summary>
    /// All members are static, and the only state is the logger, so concurrent callers share
    /// nothing except the queue they pass in.
    /// </summary>
    public class TelegramHandler
    {
        /// <summary>
        /// Counts bytes 0 to 6, from the control byte through the communication/command byte;
        /// payload bytes start at offset 7.
        /// </summary>
        private const int HeaderLengthKnxIpRouting = 7;

        private const int CrcLength = 1;
        /// <summary>
        /// Written only by DecodeTelegramCommandType, when a command code matches no case.
        /// </summary>
        private static readonly LogManagerFactory _Logger = LogManager.GetLogger<TelegramHandler>();

        /// <summary>
        /// Takes a snapshot of the queue, checks the announced length, decodes, then checks the XOR
        /// byte over exactly telegramLength bytes. On any null return nothing is dequeued, so the
        /// same bytes are still at the head of the queue on the next call.
        /// </summary>
        public static Telegram DecodeTelegram(ConcurrentQueue<byte> concurrentQueue)
        {
            var temp = concurrentQueue.ToArray();

            var telegramLength = ParseTelegramLength(temp);

            // -1 means fewer than 6 bytes are buffered, which is too few to read the length field
            // in byte 5.
            if (telegramLength == -1 || telegramLength > temp.Length)
                return null;

            var decodedtelegram = DecodeTelegram(temp);

            if (decodedtelegram == null)
                return null;

            // A fresh snapshot is cut to the announced length, so bytes of a following telegram
            // already in the queue do not affect the check.
            if (!CheckCrc(concurrentQueue.ToArray().GetSubArray(0, telegramLength)))
                return null;

            // Removes exactly one frame, including its check byte, so any later bytes stay queued
            // for the next decode.
            for (var i = 0; i < telegramLength; i++)
                concurrentQueue.TryDequeue(out _);

            return decodedtelegram;
        }

        /// <summary>
        /// Reads the fixed header fields in wire order, with index advancing through them, and then
        /// hands the remaining bytes to DecodeTelegramPayload. The input must contain at least 8
        /// bytes for data packets, because the command code also reads byte 7.
        /// </summary>
        public static Telegram DecodeTelegram(byte[] data)
        {
            var telegram = new Telegram();

            var index = 0;

            telegram.FrameType = (TelegramFrameType)(byte)data[index].GetBitsValue(7, 1);
            telegram.Repeat = (Repeat)data[index].GetBitsValue(5, 1);
            telegram.Priority = (Priority)data[index].GetBitsValue(2, 2);
            index++;

            // Bytes 1 and 2 hold the source address; the destination is kept as two raw bytes
            // because its meaning depends on DestinationAddressType.
            telegram.SourceAddress = IndividualAddress.Parse(data.Skip(index).Take(IndividualAddress.Length).ToArray());
            index += IndividualAddress.Length;

            telegram.DestinationAddress = new byte[2];
            Array.Copy(data, index, telegram.DestinationAddress, 0, 2);
            index += 2;

            // Byte 5 packs the address type, a three-bit routing counter and a four-bit payload
            // length, so PayloadLength ranges from 0 to 15.
            telegram.DestinationAddressType = (DestinationAddressType)data[index].GetBitsValue(7, 1);
            telegram.RoutingCounter = data[index].GetBitsValue(4, 3);
            telegram.PayloadLength = data[index].GetBitsValue(0, 4);
            index++;

            index = DecodeTelegramPayload(data, telegram, index);

            return telegram;
        }

        /// <summary>
        /// Byte 6 carries the communication type in its top 2 bits and the sequence counter in bits
        /// 5 to 2. Its low 2 bits start the command code. Returns the index just past the payload.
        /// </summary>
        public static int DecodeTelegramPayload(byte[] data, Telegram telegram, int index)
        {
            telegram.TelegramCommunicationType =
                (TelegramCommunicationType)(data[index] >> 6);
            telegram.SequenceCounter = (data[index] & 0b00111100) >> 2;
            telegram.TelegramCommandType = DecodeTelegramCommandType(telegram.TelegramCommunicationType, data, index);
            index++;

            // The first payload byte also holds the low command bits in its top two bits, so
            // GetTelegramApdu masks them off.
            telegram.Payload = GetTelegramApdu(data, index, telegram.PayloadLength);
            index += telegram.PayloadLength;

            return index;
        }

        /// <summary>
        /// Uses the same length check as DecodeTelegram but does not verify the check byte or
        /// dequeue anything, so a true result can still lead to a null decode.
        /// </summary>
        public static bool FullTelegramReceived(ConcurrentQueue<byte> concurrentQueue)
        {
            var temp = concurrentQueue.ToArray();

            var telegramLength = ParseTelegramLength(temp);

            if (telegramLength == -1)
                return false;

            return telegramLength <= temp.Length;
        }

        /// <summary>
        /// Output length is 7 + PayloadLength (+1 with CRC). For example, a 1-byte payload with CRC
        /// gives a 9-byte frame. The fields are laid out so that DecodeTelegram reads them back
        /// from the same offsets.
        /// </summary>
        public static byte[] EncodeTelegram(Telegram telegram, bool addCrc)
        {
            var length = HeaderLengthKnxIpRouting + telegram.PayloadLength + (addCrc ? CrcLength : 0);

            var encodedTelegramBytes = new byte[length];

            var index = 0;

            // Bit 4 of a TP1 L_Data control field is always set; bits 7, 5 and 3-2 follow.
            encodedTelegramBytes[index] = (byte)0b00010000;
            encodedTelegramBytes[index] = encodedTelegramBytes[index]
                .AddBitsToByte(7, (byte)telegram.FrameType);
            encodedTelegramBytes[index] = encodedTelegramBytes[index]
                .AddBitsToByte(5, (int)telegram.Repeat);
            encodedTelegramBytes[index] = encodedTelegramBytes[index]
                .AddBitsToByte(2, (int)telegram.Priority);
            index++;

            var telegramSource = telegram.SourceAddress.EncodeAddress();
            encodedTelegramBytes[index++] = telegramSource[0];
            encodedTelegramBytes[index++] = telegramSource[1];

            encodedTelegramBytes[index] = telegram.DestinationAddress[0];
            encodedTelegramBytes[index + 1] = telegram.DestinationAddress[1];
            index += 2;

            // Byte 5 starts at zero and receives the address type, routing counter and payload
            // length that ParseTelegramLength and DecodeTelegram read back.
            encodedTelegramBytes[index] = encodedTelegramBytes[index]
                .AddBitsToByte(7, (int)telegram.DestinationAddressType);
            encodedTelegramBytes[index] = encodedTelegramBytes[index]
                .AddBitsToByte(4, telegram.RoutingCounter);
            encodedTelegramBytes[index] = encodedTelegramBytes[index].AddBitsToByte(0, telegram.PayloadLength);
            index++;

            // The payload array is PayloadLength + 1 bytes long because it starts with the
            // communication/command byte at offset 6.
            var payload = EncodeTelegramPayload(telegram);
            Array.Copy(payload, 0, encodedTelegramBytes, index, payload.Length);
            index += payload.Length;

            // The last byte is still zero here, and GetCrc skips it, so the check covers bytes 0
            // through length - 2.
            if (addCrc)
                encodedTelegramBytes[index] = GetCrc(encodedTelegramBytes);

            return encodedTelegramBytes;
        }

        /// <summary>
        /// The command code is written across array[0] and the top bits of array[1]. The first
        /// payload byte is then ORed into array[1] with its top two bits cleared so the command
        /// bits survive. For example, GroupValueWrite (code 2) with Payload [0x01] gives array[1] =
        /// 0x80 | 0x01 = 0x81.
        /// </summary>
        public static byte[] EncodeTelegramPayload(Telegram telegram)
        {
            var array = new byte[telegram.PayloadLength + 1];

            var index = 0;

            array[index] = array[index]
                .AddBitsToByte(6, (byte)(int)telegram.TelegramCommunicationType);
            array[index] = array[index]
                .AddBitsToByte(2, (byte)telegram.SequenceCounter);
            EncodeTelegramCommandType(array, index, telegram);
            index++;

            var hasPayload = telegram.Payload.Length > 0;

            // With an empty payload only the command byte is returned. For data packets array[1]
            // is still written by EncodeTelegramCommandType, so PayloadLength must be at least 1
            // there.
            if (!hasPayload)
                return array;

            array[index] |= (byte)(telegram.Payload[0] & 0b00111111);

            var i = 1;
            while (i < telegram.Payload.Length)
            {
                array[index + i] = telegram.Payload[i];
                i++;
            }

            return array;
        }

        /// <summary>
        /// Doubles the frame by putting a prefix byte before each data byte. The prefix is position
        /// | (2 &lt;&lt; 6), except the last one, which uses 1 &lt;&lt; 6. For example, 3 bytes
        /// b0,b1,b2 become 0x80,b0,0x81,b1,0x42,b2.
        /// </summary>
        public static byte[] WrapBytes(byte[] encodedTelegram)
        {
            var length = encodedTelegram.Length * 2;

            var array = new byte[length];

            var num = 0;

            var index = 0;

            while (index < length - 2)
            {
                array[index++] = NewByte(2, num);

                array[index++] = encodedTelegram[num++];
            }

            array[index++] = NewByte(1, num);

            array[index] = encodedTelegram[num];

            return array;
        }

        private static byte NewByte(int b, int num)
        {
            return (byte)(b << 6 | num);
        }

        /// <summary>
        /// The announced length is 7 header bytes + the low 4 bits of byte 5 + 1 check byte. For
        /// example, a byte 5 of 0xE1 gives 7 + 1 + 1 = 9. The check byte is always counted, so
        /// received frames are expected to carry one.
        /// </summary>
        private static int ParseTelegramLength(byte[] data)
        {
            if (data.Length < 6)
                return -1;

            return HeaderLengthKnxIpRouting + data[5].GetBitsValue(0, 4) + CrcLength;
        }

        /// <summary>
        /// Data packets use a 4-bit code: the low 2 bits of data[index] are shifted left 2, and the
        /// top 2 bits of data[index + 1] are added. For example, 0x00 then 0x80 gives 0 | 2 = 2,
        /// which is GroupValueWrite. Control types use only the low 2 bits of data[index].
        /// </summary>
        public static TelegramCommandType DecodeTelegramCommandType(TelegramCommunicationType type, byte[] data, int index)
        {
            var length = type == TelegramCommunicationType.UnnumberedDataPacket || type == TelegramCommunicationType.NumberedDataPacket
                ? (data[index] & 0b00000011) << 2 | (data[index + 1] >> 6)
                : data[index] & 0b00000011;

            switch (type)
            {
                case TelegramCommunicationType.UnnumberedDataPacket:
                case TelegramCommunicationType.NumberedDataPacket:
                    switch (length)
                    {
                        case 0:
                            return TelegramCommandType.GroupValueRead;

                        case 1:
                            return TelegramCommandType.GroupValueResponse;

                        case 2:
                            return TelegramCommandType.GroupValueWrite;

                        case 3:
                            return TelegramCommandType.IndividualAddressWrite;

                        case 4:
                            return TelegramCommandType.IndividualAddressRead;

                        case 5:
                            return TelegramCommandType.IndividualAddressResponse;

                        case 6:
                            return TelegramCommandType.IndividualAddressSerialNumberRead;

                        case 7:
                            return TelegramCommandType.IndividualAddressSerialNumberResponse;

                        case 8:
                            return TelegramCommandType.IndividualAddressSerialNumberWrite;

                        case 9:
                            return TelegramCommandType.PropertyValueExtRead;

                        case 10:
                            return TelegramCommandType.PropertyValueExtResponse;

                        case 11:
                            return TelegramCommandType.PropertyValueExtWriteConfirm;

                        case 12:
                            return TelegramCommandType.PropertyValueExtWriteConCon;

                        case 13:
                            return TelegramCommandType.PropertyValueExtWriteUnknown;

                        case 14:
                            return TelegramCommandType.DomainAddressWrite;

                        case 15:
                            return TelegramCommandType.DomainAddressRead;
                    }
                    break;

                case TelegramCommunicationType.UnnumberedControlData:
                    switch (length)
                    {
                        case 0:
                            return TelegramCommandType.Connect;

                        case 1:
                            return TelegramCommandType.Disconnect;
                    }
                    break;

                case TelegramCommunicationType.NumberedControlData:
                    switch (length)
                    {
                        case 2:
                            return TelegramCommandType.Ack;

                        case 3:
                            return TelegramCommandType.Nak;
                    }
                    break;
            }

            // Reached when the control code has no case, or for a communication type not handled
            // above. The whole frame is logged and the enum's default value is returned rather
            // than an exception thrown.
            _Logger.Error(string.Format(StringResources.GetString(34528), type, BitConverter.ToString(data)));

            return default;
        }

        /// <summary>
        /// The reverse of DecodeTelegramCommandType's code table. An unlisted command throws before
        /// anything is written, and EncodeTelegram then produces no frame.
        /// </summary>
        private static void EncodeTelegramCommandType(byte[] payload, int index, Telegram telegram)
        {
            var length = default(int);
            switch (telegram.TelegramCommandType)
            {
                case TelegramCommandType.GroupValueRead:
                    length = 0;
                    break;

                case TelegramCommandType.GroupValueResponse:
                    length = 1;
                    break;

                case TelegramCommandType.GroupValueWrite:
                    length = 2;
                    break;

                case TelegramCommandType.IndividualAddressWrite:
                    length = 3;
                    break;

                case TelegramCommandType.IndividualAddressRead:
                    length = 4;
                    break;

                case TelegramCommandType.IndividualAddressResponse:
                    length = 5;
                    break;

                case TelegramCommandType.IndividualAddressSerialNumberRead:
                    length = 6;
                    break;

                case TelegramCommandType.IndividualAddressSerialNumberResponse:
                    length = 7;
                    break;

                case TelegramCommandType.IndividualAddressSerialNumberWrite:
                    length = 8;
                    break;

                case TelegramCommandType.PropertyValueExtRead:
                    length = 9;
                    break;

                case TelegramCommandType.PropertyValueExtResponse:
                    length = 10;
                    break;

                case TelegramCommandType.PropertyValueExtWriteConfirm:
                    length = 11;
                    break;

                case TelegramCommandType.PropertyValueExtWriteConCon:
                    length = 12;
                    break;

                case TelegramCommandType.PropertyValueExtWriteUnknown:
                    length = 13;
                    break;

                case TelegramCommandType.DomainAddressWrite:
                    length = 14;
                    break;

                case TelegramCommandType.DomainAddressRead:
                    length = 15;
                    break;

                case TelegramCommandType.Connect:
                    length = 0;
                    break;

                case TelegramCommandType.Disconnect:
                    length = 1;
                    break;

                case TelegramCommandType.Ack:
                    length = 2;
                    break;

                case TelegramCommandType.Nak:
                    length = 3;
                    break;

                default:
                    throw new ArgumentException(string.Format(StringResources.GetString(33058), telegram.TelegramCommandType));
            }

            switch (telegram.TelegramCommunicationType)
            {
                case TelegramCommunicationType.UnnumberedDataPacket:
                case TelegramCommunicationType.NumberedDataPacket:
                    // Splits the 4-bit code: the high 2 bits go into the low bits of this byte,
                    // and the low 2 bits go into bits 7 to 6 of the next byte, matching the
                    // decoder's data[index + 1] >> 6.
                    payload[index] = payload[index]
                        .AddBitsToByte(0, length >> 2);
                    index++;

                    payload[index] = payload[index]
                        .AddBitsToByte(6, length & 3);
                    break;

                default:
                    payload[index] = payload[index]
                        .AddBitsToByte(0, length);
                    break;
            }
        }

        /// <summary>
        /// Starts from 0xFF and XORs every byte except the last, which is the slot the result is
        /// written into. For bytes 0xBC, 0x11 the result is 0xFF ^ 0xAD = 0x52.
        /// </summary>
        private static byte GetCrc(byte[] b)
        {
            var result = (byte)0xFF;
            var i = 0;

            while (i < b.Length - 1)
            {
                result ^= b[i];
                i++;
            }

            return result;
        }

        /// <summary>
        /// XORs all bytes including the check byte. A frame built by GetCrc always gives 0xFF; in
        /// the example above, 0xBC ^ 0x11 ^ 0x52 = 0xFF.
        /// </summary>
        private static bool CheckCrc(byte[] b)
        {
            var @byte = (byte)0;

            var i = 0;

            while (i < b.Length)
            {
                @byte ^= b[i];
                i++;
            }

            return @byte == 0xFF;
        }

        /// <summary>
        /// The top two bits of the first payload byte belong to the command code read by
        /// DecodeTelegramCommandType, so only its low six bits are kept as data.
        /// </summary>
        private static byte[] GetTelegramApdu(byte[] data, int index, int length)
        {
            if (length == 0)
                return new byte[0];

            var array = new byte[length];

            Array.Copy(data, index, array, 0, length);

            array[0] = (byte)(array[0] & 0b00111111);

            return array;
        }
    }
}
