/*
 * Converts a serial-number datapoint between its structured form and raw telegram bytes. The
 * structured form is a two-byte manufacturer code plus a four-byte incremented number. GetData
 * writes both fields big-endian and then applies PrependByteArray(0). HandleTelegram goes the
 * other way: it refuses payloads of the wrong length or with a non-zero first byte, then decodes
 * the fields and stores them through SetValue.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;
using System;
using System.Linq;

namespace TaldaLor.API.Model.DatapointTypes
{
    // int(11)
    public class DPTSerNum : StructuredDPT<DPTSerNumType>
    {
        private static readonly LogManagerFactory log = LogManager.GetLogger<DPTSerNum>();
        private const int dataLength = 48;

        /// <summary>
        /// A new DPT Data class
        /// </summary>
        public DPTSerNum()
        {
            ID = "11.1100";
            Name = "DPT_SerNum";
            // 48 bits covers the six value bytes: 16 for the ushort code and 32 for the uint
            // number.
            DataLengthInBits = 48;

            Value = new DPTSerNumType();
        }

        /// <summary>
        /// Get the raw data from the object
        /// </summary>
        public override byte[] GetData()
        {
            byte[] manufaturerCode = null;
            byte[] incrementedNumber;

            // Installer Manufacturer‘s software identification number 
            {
                  manufaturerCode = BitConverter.GetBytes(GetValue().ManufacturerCode);
                  // BitConverter uses host byte order, so on little-endian machines the bytes are
                  // reversed to put the most significant byte first; code 0x0102 becomes 01 02.
                  if (BitConverter.IsLittleEndian == true)
                        Array.Reverse(manufaturerCode);
            }

            // Manufacturer’s incremented number
            {
                  incrementedNumber = BitConverter.GetBytes(GetValue().IncrementedNumber);
                  if (BitConverter.IsLittleEndian == true)
                        Array.Reverse(incrementedNumber);
            }

            // For code 0x0102 and number 0x00000A0B the concatenation is 01 02 00 00 0A 0B before
            // PrependByteArray(0) is applied.
            return manufaturerCode.Concat(incrementedNumber).ToArray().PrependByteArray(0);
        }

        /// <summary>
        /// Handle the telegram for the DPT (only for inbound requests)
        /// </summary>
        /// <param name="payload">Datagram payload</param>
        /// <returns>TRUE if the telegram was handled</returns>
        public override bool HandleTelegram(byte[] payload)
        {
            bool success = false;

            // Any length other than GetDataLength() is logged and refused before the fixed offsets
            // below are read.
            if (payload.Length != GetDataLength())
            {
                log.Warn("The payload length {0} does not math the data length {1} for this DPT! The datagram cannot get decoded as requested!", payload.Length, GetDataLength());
                goto exitPoint;
            }

            // Byte 0 carries no field and must be zero; the value fields start at index 1.
            if (payload[0] > 0)
            {
                log.Warn("The payload first array element value {0} has an unknown value and will be ignored! Enforce first element to {1}", payload[0], 0);
                goto exitPoint;
            }

            {
                  DPTSerNumType tmp = new DPTSerNumType();

                  byte[] manufacturerCode = payload.GetSubArray(1, 2);
                  if (System.BitConverter.IsLittleEndian)
                        System.Array.Reverse(manufacturerCode);
                  // Reversing back to host order lets ToUInt16 yield the big-endian value, the
                  // inverse of what GetData writes.
                  tmp.ManufacturerCode = System.BitConverter.ToUInt16(manufacturerCode, 0);

                  byte[] incrementedNumber = payload.GetSubArray(3, 4);
                  if (System.BitConverter.IsLittleEndian)
                        System.Array.Reverse(incrementedNumber);
                  tmp.IncrementedNumber = System.BitConverter.ToUInt32(incrementedNumber, 0);

                  success = SetValue(tmp);
            }
            // Every rejection jumps here with success still false; otherwise the result is
            // whatever SetValue returned.
            exitPoint:
            return success;
        }
    }
}
