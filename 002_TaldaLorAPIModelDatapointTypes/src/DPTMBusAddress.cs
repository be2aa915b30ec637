using System;
using System.Linq;
using System.Text;
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTMBusAddressType
    {
        public ushort ManufactID { get; set; }
        public uint IdentificationNumber { get; set; }
        public byte Version { get; set; }
        public Medium Medium { get; set; }

        #region ctor
        public DPTMBusAddressType()
        {
        }
        #endregion
        public override string ToString()
        {
            return $"ManufactID: {ManufactID}; IdentificationNumber: {IdentificationNumber}; Version: {Version}; Medium: {Medium}";
        }

        internal byte[] ConvertToByteArray()
        {
            // The payload is 9 bytes. Byte 0 is always written as zero, and HandleTelegram
            // rejects any telegram whose first byte is not zero.
            var result = new byte[9];
            result[0] = 0;

            var manufactIDData = BitConverter.GetBytes(ManufactID); //2 Bytes
            // On a little-endian host, BitConverter gives the low byte first. The array is
            // reversed so the payload holds the most significant byte first. For example,
            // ManufactID 0x1234 becomes 0x12 at byte 1 and 0x34 at byte 2.
            var comparasionEndianness = BitConverter.IsLittleEndian ? 0 : 1;
            //When the endianness is not the same, we change the direction of the manufactIDData Array to reverse the current direction.
            if (comparasionEndianness == 0)
                Array.Reverse(manufactIDData);

            Array.Copy(manufactIDData, 0, result, 1, 2);


            // The same byte order applies to the 4-byte number. For example, 0x01020304 is written
            // as 01 02 03 04 at bytes 3 to 6.
            var identificationNumberData = BitConverter.GetBytes(IdentificationNumber); //4 Bytes
            var isLittleEndian = BitConverter.IsLittleEndian;
            if (isLittleEndian) comparasionEndianness = 0; else comparasionEndianness = 1;
            //When the endianness is not the same, we change the direction of the identificationNumberData Array to reverse the current direction.
            if (comparasionEndianness == 0)
                Array.Reverse(identificationNumberData);

            Array.Copy(identificationNumberData, 0, result, 3, 4);

            result[7] = Version;

            result[8] = (byte)Medium;

            return result;
        }
        /// <summary>
        /// The array must hold at least 9 bytes, because index 8 is read. HandleTelegram calls this
        /// only after checking the length, byte 0 and the Medium byte.
        /// </summary>
        internal static DPTMBusAddressType FromByteArray(byte[] bc125Data)
        {
            var result = new DPTMBusAddressType();

            // The payload is most significant byte first, so it is reversed on little-endian hosts
            // before BitConverter reads it. This mirrors ConvertToByteArray.
            var manData = bc125Data.GetSubArray(1, 2);
            var comparasionEndianness = BitConverter.IsLittleEndian ? 0 : 1;
            if (comparasionEndianness == 0)
                Array.Reverse(manData);
            result.ManufactID = BitConverter.ToUInt16(manData, 0);


            var idNumberData = bc125Data.GetSubArray(3, 4);
            var isLittleEndian = BitConverter.IsLittleEndian;
            comparasionEndianness = isLittleEndian ? 0 : 1;
            if (comparasionEndianness == 0)
                Array.Reverse(idNumberData);
            result.IdentificationNumber = BitConverter.ToUInt32(idNumberData, 0);

            result.Version = bc125Data[7];

            result.Medium = (Medium)bc125Data[8];

            return result;
        }
    }
    public class DPTMBusAddress : StructuredDPT<DPTMBusAddressType>
    {
        #region ctor
        public DPTMBusAddress()
        {
            ID = "DPT_MBus_Address";
            Name = "MBusAddress";
            DataLengthInBits = AddressBits;
            Value = new DPTMBusAddressType();
        }
        #endregion
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<DPTMBusAddress>();
        private const int AddressBits = 64;

        /// <summary>
        /// A telegram is accepted only if three checks pass: its length equals GetDataLength(),
        /// byte 0 is zero, and byte 8 is a defined Medium value. Every failure returns false and
        /// logs a warning. The current value is then left unchanged.
        /// </summary>
        public override bool HandleTelegram(byte[] payload)
        {
            var result = false;

            if (payload.Length == GetDataLength())
            {
                if (payload[0] > 0)
                {
                    result = false;
                    Logger.Warn("[L#cm#iceMCMC5*gclG/Vg]", payload[0], 0);
                }
                else if ((Enum.IsDefined(typeof(Medium), (int)payload[8]) == false))
                {
                    Logger.Warn("L#h%u.#uMM@:SD%ig", nameof(Medium), BitConverter.ToString(payload));
                    result = false;
                }
                else
                    result = SetValue(DPTMBusAddressType.FromByteArray(payload));
            }
            else
            {
                Logger.Warn("[L#cm#iceMCMC5*gclG/Vg]", payload.Length, GetDataLength());
                result = false;
            }
            return result;
        }

        public override byte[] GetData()
        {
            var result = GetValue().ConvertToByteArray();
            return result;
        }
    }
}
