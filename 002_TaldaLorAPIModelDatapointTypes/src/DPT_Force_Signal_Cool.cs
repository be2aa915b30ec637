using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;
using System;
using System.Diagnostics;


namespace TaldaLor.API.Model.DatapointTypes
{
    // helper containing DPT-specific properties representing the associated bits
    public class DPTForceSignCoolType
    {
        public bool ForceRequest { [DebuggerStepThrough] get; [DebuggerStepThrough] set; }
    } /* DPTForceSignCoolType */

    /// <summary>
    /// Forced-cool datapoint holding one flag, written as bit 0 of the second byte.
    /// </summary>
    public class DPTForceSignCool : StructuredDPT<DPTForceSignCoolType>
    {
        private static readonly LogManagerFactory _loggerFactory = LogManager.GetLogger<DPTForceSignCool>();
        private const int MAXIMUM_ALLOWED_LENGTH = 8; /* define this constant directly here for clarity */

        public DPTForceSignCool()
        {
            ID = "Force_Signal_Cool"; // standard-identifier, not changeable
            Name = "Forced signal cool (DPT 20.102)";
            DataLengthInBits = 5; /* In KNX, the used size would be 8 bits (= 1 octet) */
            Value = new DPTForceSignCoolType();
        }

        public override byte[] GetData()
        {
            byte[] result = new byte[MAXIMUM_ALLOWED_LENGTH];

            // Only bit 0 is set, so a false flag leaves the whole second byte at 0 and a true flag
            // gives 1.
            result[1] = result[1].BoolToBit(0, GetValue().ForceRequest);

            return result;
        } /* GetData */

        public override bool HandleTelegram(byte[] payload)
        {
            bool validationSucceeded = false;
            DPTForceSignCoolType toBeSet;

            // The length check comes first so that the index reads below stay inside the array.
            if (payload.Length != GetDataLength())
            {
                _loggerFactory.Warn("Data length does not equal 1 octet. Given signal has length '{0}' where the accepted length is '{1}'", payload.Length, GetDataLength());
                return false;
            }

            // A nonzero first byte is refused and the stored value is left as it was.
            if (payload[0] > 0)
            {
                _loggerFactory.Warn("Octet-Array-Variable '{0}' holds value greater then '{1}'", payload[0], 0);
                return validationSucceeded;
            }

            // Only 0 and 1 are accepted in the data byte; 2 and above are refused instead of being
            // truncated to a bool.
            if (payload[1] > 1)
            {
                _loggerFactory.Warn("Data octet holds unsupported value '{0}'", payload[1]);
                return false;
            }

            toBeSet = new DPTForceSignCoolType();
            // After the range check, 1 maps to true and 0 maps to false.
            toBeSet.ForceRequest = (payload[1] == 1); // convert byte to bool
            validationSucceeded = SetValue(toBeSet);

            return validationSucceeded;
        } /* HandleTelegram */
    } /* DPTForceSignCool */

} /* namespace */
