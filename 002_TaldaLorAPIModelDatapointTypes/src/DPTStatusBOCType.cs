using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Boiler status.
    /// </summary>
    public class DPTStatusBOCType : DPTV16U8B16Type
    {
        /// <summary>
        /// Boiler temperature. Only in combination with TempBoilerValid.
        /// </summary>
        public float TempBoiler
        {
            // The value is stored in the inherited Temp1 and should be read only when
            // TempBoilerValid is set.
            get { return Temp1; }
            set { Temp1 = value; }
        }
        /// <summary>
        /// Relative burner output. Only in combination with PrelBurnerValid.
        /// </summary>
        public byte PrelBurner
        {
            // The value is stored in the inherited perOut and should be read only when
            // PrelBurnerValid is set.
            get { return perOut; }
            set { perOut = value; }
        }
        /// <summary>
        /// Boiler temperature is valid.
        /// </summary>
        public bool TempBoilerValid
        {
            get { return Extensions.BitBoolValue(Attributes, 0); }
            set { Attributes = Extensions.BoolToBit(Attributes, 0, value); }
        }
        /// <summary>
        /// Relative burner output is valid.
        /// </summary>
        public bool PrelBurnerValid
        {
            get { return Extensions.BitBoolValue(Attributes, 1); }
            set { Attributes = Extensions.BoolToBit(Attributes, 1, value); }
        }
        /// <summary>
        /// Fault.
        /// </summary>
        public bool Fault
        {
            get { return Extensions.BitBoolValue(Attributes, 2); }
            set { Attributes = Extensions.BoolToBit(Attributes, 2, value); }
        }

        /// <summary>
        /// Summer mode.
        /// </summary>
        public bool SummerMode
        {
            get { return Extensions.BitBoolValue(Attributes, 3); }
            set { Attributes = Extensions.BoolToBit(Attributes, 3, value); }
        }

        /// <summary>
        /// Permanently off.
        /// </summary>
        public bool OffPerm
        {
            get { return Extensions.BitBoolValue(Attributes, 6); }
            set { Attributes = Extensions.BoolToBit(Attributes, 6, value); }
        }


        /// <summary>
        /// No more heat available.
        /// </summary>
        public bool NoHeatAvailable
        {
            get { return Extensions.BitBoolValue(Attributes, 9); }
            set { Attributes = Extensions.BoolToBit(Attributes, 9, value); }
        }

        /// <summary>
		/// Status of the burner stage 1 enable.
		/// </summary>
		public EnableDisableValue StatusBurnerStage1Enable
        {
            // The stage enable states sit at bit 12 for stage 1 and bit 10 for stage 2, so stage 2
            // lies below stage 1; keep these positions apart from the single-bit flags at 0, 1, 2,
            // 3, 6 and 9 so no two properties overlap.
            get { return (EnableDisableValue)Extensions.BitIntValue(Attributes, 12); }
            // The enum is cast to int and written at bit 12 through IntToBit, so its numeric
            // values must match what BitIntValue reads back from the same position.
            set { Attributes = Extensions.IntToBit(Attributes, 12, (int)value); }
        }

        /// <summary>
		/// Status of the burner stage 2 enable.
		/// </summary>
		public EnableDisableValue StatusBurnerStage2Enable
        {
            // Stage 2 reads from bit 10 of Attributes, which is the mirror of the stage 1 accessor
            // at bit 12.
            get { return (EnableDisableValue)Extensions.BitIntValue(Attributes, 10); }
            set { Attributes = Extensions.IntToBit(Attributes, 10, (int)value); }
        }

        /// <summary>
		/// Request or Release of Next Stage (for timing controlled sequence).
		/// </summary>
		public bool ReqNextStage
        {
            // These request and availability flags live in Bits, a field separate from Attributes,
            // so bit 0 here does not collide with TempBoilerValid.
            get { return Extensions.BitBoolValue(Bits, 0); }
            set { Bits = Extensions.BoolToBit(Bits, 0, value); }
        }

        /// <summary>
		/// Request or Release of Next Boiler (for timing controlled sequence).
		/// </summary>
		public bool ReqNextBoiler
        {
            get { return Extensions.BitBoolValue(Bits, 1); }
            set { Bits = Extensions.BoolToBit(Bits, 1, value); }
        }

        /// <summary>
		/// Reduced availability of heat.
		/// </summary>
		public bool ReducedAvailability
        {
            // ReducedAvailability uses bit 4 and ChimneySweep bit 3, so the order of declaration
            // does not follow bit order.
            get { return Extensions.BitBoolValue(Bits, 4); }
            set { Bits = Extensions.BoolToBit(Bits, 4, value); }
        }

        /// <summary>
		/// Chimney sweep performed.
		/// </summary>
		public bool ChimneySweep
        {
            get { return Extensions.BitBoolValue(Bits, 3); }
            set { Bits = Extensions.BoolToBit(Bits, 3, value); }
        }
    }
}
