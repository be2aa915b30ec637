using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary> Zwei Sollwert für Temperaturregelung und Sollwertverschiebung.</summary>
    public class DPTTempRoomSetpSetShift_4Type : DPTV16V16V16V16Type
    {
        /// <summary>Temperatur in der Einheit Kelvin (:K).</summary>
        public float TempSetpShiftComf
        {
            // Slots Value1 to Value4 give the encoded order comfort, standby, economy, building
            // protection.
            get { return Value1; }
            set { Value1 = value; }
        }
        /// <summary>Temperatur in der Einheit Kelvin (:K).</summary>
        public float TempSetpShiftStdby
        {
            get { return Value2; }
            set { Value2 = value; }
        }
        /// <summary>Temperatur in der Einheit Kelvin (:K).</summary>
        public float TempSetpShiftEco
        {
            get { return Value3; }
            set { Value3 = value; }
        }
        /// <summary>Temperatur in der Einheit Kelvin (:K).</summary>
        public float TempSetpShiftBProt
        {
            get { return Value4; }
            set { Value4 = value; }
        }
    }

    public class DPTTempRoomSetpSetShift_4 : DPTV16V16V16V16<DPTTempRoomSetpSetShift_4Type>
    {
        /// <summary>
        /// Passes a factor of 10 to the base; the lower limit of 0 means negative shifts fall
        /// outside this range.
        /// </summary>
        public DPTTempRoomSetpSetShift_4()
            : base("Zwei Sollwert für Temperaturregelung", " und Sollwertverschiebung", 10f, new ValueLimit(0, 670760.96))
        {
        }
    }
}
