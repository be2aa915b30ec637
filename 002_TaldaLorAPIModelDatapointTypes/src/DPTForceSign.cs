using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils;
using TaldaLor.Common.Utils.CommonLogging;
using System;


namespace TaldaLor.API.Model.DatapointTypes
{

    /// <summary>
    /// Datapoint whose value is a DPTForceSignType, carried in the second byte of an otherwise
    /// zeroed buffer.
    /// </summary>
    public class DPTForceSign : StructuredDPT<DPTForceSignType>
    {
        private static readonly LogManagerFactory _loggerFactory = LogManager.GetLogger<DPTForceSign>();
        private const int MAXIMUM_ALLOWED_LENGTH = 8; /* define this constant directly here for clarity */

        public DPTForceSign()
        {
            ID = "Force_Signal"; // standard-identifier, not changeable
            Name = "Force signal (DPT 20.100)";
            DataLengthInBits = 5; /* In KNX, the used size would be 8 bits (= 1 octet) */
            Value = new DPTForceSignType();
        }

        public override byte[] GetData()
        {
            // Buffer is always MAXIMUM_ALLOWED_LENGTH (8) bytes; only index 1 is written, the rest
            // stay zero.
            byte[] result = new byte[MAXIMUM_ALLOWED_LENGTH];

            result[1] = GetValue().ToPayload();

            return result;
        } /* GetData */

        public override bool HandleTelegram(byte[] payload)
        {
            bool validationSucceeded = false;
            DPTForceSignType toBeSet;

            // Length must equal GetDataLength() exactly, so a short payload is rejected before
            // payload[1] is read.
            if (payload.Length != GetDataLength())
            {
                _loggerFactory.Warn("Data length does not equal 1 octet. Given signal has length '{0}' where the accepted length is '{1}'", payload.Length, GetDataLength());
                return false;
            }

            // The first byte must be zero; any other value rejects the telegram without changing
            // the current value.
            if (payload[0] > 0)
            {
                _loggerFactory.Warn("Octet-Array-Variable '{0}' holds value greater then '{1}'", payload[0], 0);
                return validationSucceeded;
            }

            toBeSet = new DPTForceSignType();
            toBeSet.FromPayload(payload[1]);
            // The result of SetValue decides the return value, so a rejected value also reports
            // false.
            validationSucceeded = SetValue(toBeSet);

            return validationSucceeded;
        } /* HandleTelegram */
    } /* DPTForceSign */

} /* namespace */
