using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;
using System;
using System.Diagnostics;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Fuel set flags mapped to bits 0 (Oil), 1 (Gas) and 6 (SolidState) of one byte.
    /// </summary>
    public class DPTFuelTypeSetType
    {
        public bool Oil { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }
        public bool Gas { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }
        public bool SolidState { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }

        internal byte GetData()
        {
            // Each flag ORs into this byte; with all three flags set the byte is 0b0100_0011,
            // which is 67.
            byte result = 0; // no need to declare an array

            result = result.BoolToBit(0, Oil);
            result = result.BoolToBit(1, Gas);
            result = result.BoolToBit(6, SolidState);

            return result;
        } /* GetData */

        /// <summary>
        /// Reads the same bit positions that GetData writes, so a round trip keeps the three flags.
        /// </summary>
        internal void HandleData(byte data)
        {
            Oil = data.BitBoolValue(0);
            Gas = data.BitBoolValue(1);
            SolidState = data.BitBoolValue(6);
        } /* HandleData */
    } /* DPTFuelTypeSetType */

    /// <summary>
    /// Fuel type set datapoint with the flag byte placed at index 1 of an 8-byte buffer.
    /// </summary>
    public class DPTFuelTypeSet : StructuredDPT<DPTFuelTypeSetType>
    {
        private static readonly LogManagerFactory _loggerFactory = LogManager.GetLogger<DPTFuelTypeSet>();
        private const int MAXIMUM_ALLOWED_LENGTH = 8; /* 8 Bits = 1 Octet */

        public DPTFuelTypeSet()
        {
            ID = "HVAC.Fuel_Type_Set";
            Name = "Fuel Type (DPT 29.011)";
            DataLengthInBits = 5;
            Value = new DPTFuelTypeSetType();
        } /* DPTFuelTypeSet */

        public override byte[] GetData()
        {
            byte[] result = new byte[MAXIMUM_ALLOWED_LENGTH];

            result[1] = GetValue().GetData();

            return result;
        } /* GetData */

        public override bool HandleTelegram(byte[] payload)
        {
            DPTFuelTypeSetType toBeSet;
            bool validationSucceeded = false;

            if(payload.Length != GetDataLength())
            {
                _loggerFactory.Warn("Data length does not equal 1 octet. Given signal has length '{0}' where the accepted length is '{1}'", payload.Length, GetDataLength());
                return false;
            }

            if (payload[0] > 0)
            {
                _loggerFactory.Warn("Octet-Array-Variable '{0}' holds value greater then '{1}'", payload[0], 0);
                return validationSucceeded;
            }

            // Values above 8 are refused. Since SolidState sets bit 6 (64), an encoded byte with
            // SolidState true never passes this check.
            if (payload[1] > 8)
            {
                _loggerFactory.Warn("Data octet holds unsupported value '{0}'", payload[1]);
                return false;
            }

            toBeSet = new DPTFuelTypeSetType();
            // Bits other than 0, 1 and 6 in an accepted byte are ignored.
            toBeSet.HandleData(payload[1]);
            validationSucceeded = SetValue(toBeSet);

            return validationSucceeded;
        } /* HandleTelegram */
    } /* DPTFuelTypeSet */
} /* namespace */
