using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Radio mode flags are packed into one byte: Asynchronous is bit 0, BiBatMaster is bit 1 and
    /// BiBatSlave is bit 2. Nothing prevents the master and slave flags from being set together,
    /// and both are then encoded as given.
    /// </summary>
    public class DPTRFModeInfoType
    {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="DPTRFModeInfoType" /> is asynchronous.
        /// </summary>
        /// <value>
        ///   <c>true</c> if asynchronous; otherwise, <c>false</c>.
        /// </value>
        public bool Asynchronous { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [bi bat master].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [bi bat master]; otherwise, <c>false</c>.
        /// </value>
        public bool BiBatMaster { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [bi bat slave].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [bi bat slave]; otherwise, <c>false</c>.
        /// </value>
        public bool BiBatSlave { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DPTRFModeInfoType"/> class.
        /// </summary>
        public DPTRFModeInfoType()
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
            var result = $"(Asynchrous:{Asynchronous}, Bidirectional with backchannel-Master:{BiBatMaster}, Bidirectional with backchannel-Slave:{BiBatSlave})";

            return result;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns></returns>
        internal byte GetValue()
        {
            // For example, BiBatSlave and Asynchronous set together encode to 0b101 = 5. Because
            // each flag has a separate bit, the order of the calls does not matter.
            return new byte()
            .BoolToBit(2, BiBatSlave)
            .BoolToBit(1, BiBatMaster)
            .BoolToBit(0, Asynchronous);
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="byt">The byt.</param>
        /// <returns></returns>
        internal static DPTRFModeInfoType GetValue(byte byt)
        {
            // Bits 3 to 7 are discarded, so when a byte is decoded and then encoded again, any
            // higher bits come back as zero.
            var answer = new DPTRFModeInfoType
            {
                BiBatSlave = byt.BitBoolValue(2),
                BiBatMaster = byt.BitBoolValue(1),
                Asynchronous = byt.BitBoolValue(0)
            };

            return answer;
        }
    }
}
