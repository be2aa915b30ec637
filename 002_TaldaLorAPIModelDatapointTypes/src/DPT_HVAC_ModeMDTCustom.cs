using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;
using System;
using System.Diagnostics;


namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Value for the custom HVAC mode: one mode plus separate heating and alarm flags.
    /// </summary>
    public class DPTHVACModeMDTCustomType
    {
        public DPTHVACContrModeValues HvacMode { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }
        public bool IsHeating { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }
        public bool IsAlarmOn { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }
    } /* DPTHVACModeMDTCustomType */

    /// <summary>
    /// Custom HVAC mode packed as bit flags into the second byte of an 8-byte buffer.
    /// </summary>
    public class DPTHVACModeMDTCustom : StructuredDPT<DPTHVACModeMDTCustomType> /* DPT 20.102.X */
    {
        private static readonly LogManagerFactory _loggerFactory = LogManager.GetLogger<DPTHVACModeMDTCustom>();
        private const int MAXIMUM_ALLOWED_LENGTH = 8;

        #region Constructor
        public DPTHVACModeMDTCustom() : base()
        {
            ID = "HVAC_ModeMDTCustom";
            Name = "HVAC Mode MDT Custom (DPT 20.102.X)";
            DataLengthInBits = 5; /* in KNX uses the 1. byte to specify the value */
            Value = new DPTHVACModeMDTCustomType(); /* initialize struct value to default-values */
        } /* Constructor */
        #endregion

        public override byte[] GetData()
        {
            // Only one mode bit is set: HEAT is bit 0, FAN bit 1, DRY bit 6 and OFF bit 3. Any
            // other mode writes no mode bit.
            byte[] result = new byte[MAXIMUM_ALLOWED_LENGTH];

            // HvacMode determines 'Heat', 'Fan' or 'Dry'
            if (GetValue().HvacMode == DPTHVACContrModeValues.Heat)
            {
                result[1] = result[1].AddBitsToByte(0, 0b1); /* set bit at position 0 */
            }
            else if (GetValue().HvacMode == DPTHVACContrModeValues.FanOnly)
            {
                result[1] = result[1].AddBitsToByte(1, 0b1); /* set bit at position 1*/
            }
            else if (GetValue().HvacMode == DPTHVACContrModeValues.Dehumidification)
            {
                result[1] = result[1].AddBitsToByte(6, 0b1); /* set bit at position 6*/
            }
            else if (GetValue().HvacMode == DPTHVACContrModeValues.Off)
            {
                result[1] = result[1].AddBitsToByte(3, 0b1); /* set bit at position 3*/
            } 

            // Is 'IsHeating' true? Add that.
            if (GetValue().IsHeating == true)
            {
                // Bit positions 9 and 8 lie beyond the width of a byte, so how they land depends
                // on AddBitsToByte.
                result[1] = result[1].AddBitsToByte(9, 0b1); /* set bit at position 9*/
            }

            // Is 'IsAlarmOn' true? Add that.
            if (GetValue().IsAlarmOn == true)
            {
                result[1] = result[1].AddBitsToByte(8, 0b1); /* set bit at position 8*/
            }

            return result;
        } /* GetData */

        public override bool HandleTelegram(byte[] payload)
        {
            bool retVal = false;
            DPTHVACModeMDTCustomType newValue;

            // Length and first-byte checks run before any bit is read from payload[1].
            if (payload.Length != GetDataLength())
            {
                _loggerFactory.Warn("Data length does not equal 1 octet. Given signal has length '{0}' where the accepted length is '{1}'", payload.Length, GetDataLength());
                return false;
            }

            if (payload[0] > 0)
            {
                _loggerFactory.Warn("Octet-Array-Variable '{0}' holds value greater then '0'", payload[0]);
                return retVal;
            }                

            // A fresh value starts with the default HvacMode, which is kept when no mode bit
            // matches.
            newValue = new DPTHVACModeMDTCustomType();

            // Is '0'th bit of 1st Byte set? '1'
            if (payload[1].BitBoolValue(0) == true)
            {
                newValue.HvacMode = DPTHVACContrModeValues.Heat;
            } // Is '1'th bit set? '2'
            else if (payload[1].BitBoolValue(1) == true)
            {
                newValue.HvacMode = DPTHVACContrModeValues.FanOnly;
            } // Is '6'th bit set?   '7'
            else if (payload[1].BitBoolValue(6) == true)
            {
                newValue.HvacMode = DPTHVACContrModeValues.Dehumidification;
            } // Is '3'th bit set?   '4'
            else if (payload[1].BitBoolValue(3) == true)
            {
                newValue.HvacMode = DPTHVACContrModeValues.Off;
            }

            // These flags read positions 9 and 8, mirroring GetData, and are read whatever the
            // mode result was.
            newValue.IsHeating = payload[1].BitBoolValue(9); // Bit 9 (aka 10th bit) set to 1 when heating
            newValue.IsAlarmOn = payload[1].BitBoolValue(8); // Bit 8 (aka 9th bit) set to 1 when alarm set

            retVal = SetValue(newValue);

            return retVal;
        } /* HandleTelegram */
    } /* DPTHVACModeMDTCustom */
} /* namespace */
