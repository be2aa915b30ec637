/*
 * Narrows DPTString to 7-bit ASCII by adding a per-byte and a per-character check on top of each
 * base validation.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// ASCII (DPT232)
    /// </summary>
    public class DPTStringASCII : DPTString
    {
        private static readonly LogManagerFactory _logger = LogManager.GetLogger<DPTStringASCII>();

        /// <summary>
        /// 127 is the highest 7-bit code, and both validators use it as an inclusive upper bound.
        /// </summary>
        private const int _asciiMaxValue = 127;
        public DPTStringASCII() : base("232.000", "DPT_String_ASCII")
        {
        }

        /// <summary>
        /// Runs the base check first, then fails on the first payload byte above 127 and logs it.
        /// An empty payload that passes the base check passes here too.
        /// </summary>
        protected override bool ValidatePayload(byte[] payload)
        {
            var result = false;
            var baseValidate = base.ValidatePayload(payload);
            if (!baseValidate)
                return result;

            foreach (var c in payload)
            {
                var isGraterThanAscii = c > _asciiMaxValue;
                if (!isGraterThanAscii)
                    continue;

                _logger.Warn("Value '{0}' in Payload is gretter 255 in the coded number", c);
                return result;
            }
            return true;
        }

        internal override bool ValidateValue(string value)
        {
            var result = false;
            var baseValidate = base.ValidateValue(value);
            if (!baseValidate)
                return result;

            // Compares UTF-16 code units with 127, so a character such as 'é' (233) is rejected,
            // while plain ASCII text passes.
            foreach (var c in value.ToCharArray())
            {
                var isGraterThanAscii = c > _asciiMaxValue;
                if (!isGraterThanAscii)
                    continue;

                _logger.Warn("Value '{0}' in Payload is gretter 255 in the coded number", c);
                return result;
            }
            return true;
        }
    }
}
