using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Radio filter flags are packed into one byte: DoA is bit 0, KNXSN is bit 1 and DoAAndKNXSN is
    /// bit 2. All other bits stay zero.
    /// </summary>
    public class DPTRFFilterInfoType
    {
        /// <summary>
        /// Gets or sets the do a.
        /// </summary>
        /// <value>
        /// The do a.
        /// </value>
        public bool DoA { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="DPTRFFilterInfoType" /> is knxsn.
        /// </summary>
        /// <value>
        ///   <c>true</c> if knxsn; otherwise, <c>false</c>.
        /// </value>
        public bool KNXSN { get; set; }
        /// <summary>
        /// Gets or sets the do a and knxsn.
        /// </summary>
        /// <value>
        /// The do a and knxsn.
        /// </value>
        public bool DoAAndKNXSN { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="DPTRFFilterInfoType"/> class.
        /// </summary>
        public DPTRFFilterInfoType()
        {
        }
        /// <summary>
        ///     Gets a string that represents the current object.
        /// </summary>
        /// <returns>
        ///     Строка, представляющая текущий объект.
        /// </returns>
        public override string ToString()
        {
            var result = $"(DoA:{DoA}, KNXSN:{KNXSN}, DoA and KNXSN:{DoAAndKNXSN})";

            return result;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns></returns>
        internal byte GetValue()
        {
            // The order of the calls does not matter, because each flag has its own bit. For
            // example, DoA and DoAAndKNXSN set together give 0b101 = 5.
            return new byte()
                .BoolToBit(1, KNXSN)
            .BoolToBit(2, DoAAndKNXSN)
            .BoolToBit(0, DoA);
        }

        /// <summary>
        /// Bits 3 to 7 of the input are ignored, so decoding 0xFF gives the same result as decoding
        /// 0x07.
        /// </summary>
        internal static DPTRFFilterInfoType GetValue(byte byt)
        {
            var answer = new DPTRFFilterInfoType
            {
                DoAAndKNXSN = byt.BitBoolValue(2),
                DoA = byt.BitBoolValue(0),
                KNXSN = byt.BitBoolValue(1)
            };

            return answer;
        }
    }
}
