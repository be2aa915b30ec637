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
                return U8Value; // U8
            }
            set
            {
                U8Value = value;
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
                // Bits 0 to 3 of the same B8Value byte hold DemValid, AbsLoadPriority,
                // ShiftLoadPriority and EmergDem, so each flag must keep its own bit index.
                return Extensions.BitBoolValue(B8Value, 0); // B1
            }
            set
            {
                // Only bit 0 of B8Value changes; the other flag bits are carried over from the
                // current byte, so the four flags can be set in any order.
                B8Value = Extensions.BoolToBit(B8Value, 0, value);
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
                return Extensions.BitBoolValue(B8Value, 1); // B1
            }
            set
            {
                B8Value = Extensions.BoolToBit(B8Value, 1, value);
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
                return Extensions.BitBoolValue(B8Value, 2); // B1
            }
            set
            {
                B8Value = Extensions.BoolToBit(B8Value, 2, value);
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
                return Extensions.BitBoolValue(B8Value, 3); // B1
            }
            set
            {
                B8Value = Extensions.BoolToBit(B8Value, 3, value);
            }
        }
    }
}
