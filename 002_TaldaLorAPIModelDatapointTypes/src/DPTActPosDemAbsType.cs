using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Describes DPTType 20.126
    /// </summary>
    public class DPTActPosDemAbsType : DPTU8B8Type
    {
        // U8
        /// <summary>
        /// Actual position demand absolute
        /// </summary>
        public byte ActPosDemAbs
        {
            get
            {
                // The position byte is kept apart from the flag byte, so setting a flag never
                // changes the position.
                return ByteVal; // U8
            }
            set
            {
                ByteVal = value;
            }
        }

        // DPT_Bool, B1, 0..1
        /// <summary>
        /// States, if demand is valid
        /// </summary>
        public bool DemValid
        {
            get
            {
                // Bits 0 to 3 of the same StatusCommandVal byte hold DemValid, AbsLoadPriority,
                // ShiftLoadPriority and EmergDem, so each flag must keep its own bit index.
                return Extensions.BitBoolValue(StatusCommandVal, 0); // B1
            }
            set
            {
                // Only bit 0 of StatusCommandVal changes; the other flag bits are carried over from the
                // current byte, so the four flags can be set in any order.
                StatusCommandVal = Extensions.BoolToBit(StatusCommandVal, 0, value);
            }
        }

        // DPT_Bool, B1, 0..1
        /// <summary>
        /// States, if abs load priority is active
        /// </summary>
        public bool AbsLoadPriority
        {
            get
            {
                return Extensions.BitBoolValue(StatusCommandVal, 1); // B1
            }
            set
            {
                StatusCommandVal = Extensions.BoolToBit(StatusCommandVal, 1, value);
            }
        }

        // DPT_Bool, B1, 0..1
        /// <summary>
        /// States, if shift load priority is active
        /// </summary>
        public bool ShiftLoadPriority
        {
            get
            {
                return Extensions.BitBoolValue(StatusCommandVal, 2); // B1
            }
            set
            {
                StatusCommandVal = Extensions.BoolToBit(StatusCommandVal, 2, value);
            }
        }

        // DPT_Bool, B1, 0..1
        /// <summary>
        /// States, if emergency demanded
        /// </summary>
        public bool EmergDem
        {
            get
            {
                return Extensions.BitBoolValue(StatusCommandVal, 3); // B1
            }
            set
            {
                StatusCommandVal = Extensions.BoolToBit(StatusCommandVal, 3, value);
            }
        }
    }
}
