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
            // The value is stored in the inherited power and should be read only when
            // TempBoilerValid is set.
            get { return power; }
            set { power = value; }
        }
        /// <summary>
        /// Relative burner output. Only in combination with PrelBurnerValid.
        /// </summary>
        public byte PrelBurner
        {
            // The value is stored in the inherited b4 and should be read only when
            // PrelBurnerValid is set.
            get { return b4; }
            set { b4 = value; }
        }
        /// <summary>
        /// Boiler temperature is valid.
        /// </summary>
        public bool TempBoilerValid
        {
            get { return Extensions.BitBoolValue(b8, 0); }
            set { b8 = Extensions.BoolToBit(b8, 0, value); }
        }
        /// <summary>
        /// Relative burner output is valid.
        /// </summary>
        public bool PrelBurnerValid
        {
            get { return Extensions.BitBoolValue(b8, 1); }
            set { b8 = Extensions.BoolToBit(b8, 1, value); }
        }
        /// <summary>
        /// Fault.
        /// </summary>
        public bool Fault
        {
            get { return Extensions.BitBoolValue(b8, 2); }
            set { b8 = Extensions.BoolToBit(b8, 2, value); }
        }

        /// <summary>
        /// Summer mode.
        /// </summary>
        public bool SummerMode
        {
            get { return Extensions.BitBoolValue(b8, 3); }
            set { b8 = Extensions.BoolToBit(b8, 3, value); }
        }

        /// <summary>
        /// Permanently off.
        /// </summary>
        public bool OffPerm
        {
            get { return Extensions.BitBoolValue(b8, 6); }
            set { b8 = Extensions.BoolToBit(b8, 6, value); }
        }


        /// <summary>
        /// No more heat available.
        /// </summary>
        public bool NoHeatAvailable
        {
            get { return Extensions.BitBoolValue(b8, 9); }
            set { b8 = Extensions.BoolToBit(b8, 9, value); }
        }

        /// <summary>
		/// Status of the burner stage 1 enable.
		/// </summary>
		public EnableDisableValue StatusBurnerStage1Enable
        {
            // The stage enable states sit at bit 12 for stage 1 and bit 10 for stage 2, so stage 2
            // lies below stage 1; keep these positions apart from the single-bit flags at 0, 1, 2,
            // 3, 6 and 9 so no two properties overlap.
            get { return (EnableDisableValue)Extensions.BitIntValue(b8, 12); }
            // The enum is cast to int and written at bit 12 through IntToBit, so its numeric
            // values must match what BitIntValue reads back from the same position.
            set { b8 = Extensions.IntToBit(b8, 12, (int)value); }
        }

        /// <summary>
		/// Status of the burner stage 2 enable.
		/// </summary>
		public EnableDisableValue StatusBurnerStage2Enable
        {
            // Stage 2 reads from bit 10 of b8, which is the mirror of the stage 1 accessor
            // at bit 12.
            get { return (EnableDisableValue)Extensions.BitIntValue(b8, 10); }
            set { b8 = Extensions.IntToBit(b8, 10, (int)value); }
        }

        /// <summary>
		/// Request or Release of Next Stage (for timing controlled sequence).
		/// </summary>
		public bool ReqNextStage
        {
            // These request and availability flags live in b14, a field separate from b8,
            // so bit 0 here does not collide with TempBoilerValid.
            get { return Extensions.BitBoolValue(b14, 0); }
            set { b14 = Extensions.BoolToBit(b14, 0, value); }
        }

        /// <summary>
		/// Request or Release of Next Boiler (for timing controlled sequence).
		/// </summary>
		public bool ReqNextBoiler
        {
            get { return Extensions.BitBoolValue(b14, 1); }
            set { b14 = Extensions.BoolToBit(b14, 1, value); }
        }

        /// <summary>
		/// Reduced availability of heat.
		/// </summary>
		public bool ReducedAvailability
        {
            // ReducedAvailability uses bit 4 and ChimneySweep bit 3, so the order of declaration
            // does not follow bit order.
            get { return Extensions.BitBoolValue(b14, 4); }
            set { b14 = Extensions.BoolToBit(b14, 4, value); }
        }

        /// <summary>
		/// Chimney sweep performed.
		/// </summary>
		public bool ChimneySweep
        {
            get { return Extensions.BitBoolValue(b14, 3); }
            set { b14 = Extensions.BoolToBit(b14, 3, value); }
        }
    }
}
