using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Character (ASCII)
    /// </summary>
    public class DPTCharASCII : Templates.DPTChar
    {
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<DPTCharASCII>();

        private const int MaxValueAsByte = 127;

        public DPTCharASCII()
            : base("160.001", "DPT_StringAsciiValue")
        {
        }

        protected override bool ValidatePayload(byte[] payload)
        {
            bool result = false;

            // The base check runs first, so payload[1] is read only after the base class has
            // accepted the payload.
            bool validated = base.ValidatePayload(payload);
            if (validated)
            {
                // Masking with 0x80 keeps only the top bit. Any character of 128 or above, for
                // example 0xC4, gives a nonzero result here and is rejected.
                byte charAsByte = (byte) (payload[1] & 0x80);

                if (charAsByte > 0)
                {
                    // Rejection is only logged and result stays false; nothing is thrown.
                    Logger.Warn("Value is out of bounds -> {0}", payload[1]);
                    // 1st byte may hold control bit - filter out anyhow - STX, ETX, ACK, etc. supported
                }
                else
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Is character in range
        /// </summary>
        /// <param name="c">
        /// The c.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        internal override bool ValidateValue(char c)
        {
            // This allows 0 to 127, which includes control characters.
            return c <= MaxValueAsByte;
        }
    }
}
