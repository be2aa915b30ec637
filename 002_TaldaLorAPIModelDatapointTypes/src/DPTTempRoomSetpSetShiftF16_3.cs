using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary> Zwei Sollwert für Temperaturregelung und Sollwertverschiebung.</summary>
    public class DPTTempRoomSetpSetShiftF16_3Type : DPTF16F16F16Type
    {
        /// <summary>Temperatur in der Einheit Kelvin (:K).</summary>
        public double TempSetpShiftComf
        {
            // Comfort maps to slot Value1; the order Value1, Value2, Value3 fixes where each value sits in the
            // encoded frame.
            get { return Value1; }
            set { Value1 = value; }
        }
        /// <summary>Temperatur in der Einheit Kelvin (:K).</summary>
        public double TempSetpShiftStdby
        {
            get { return Value2; }
            set { Value2 = value; }
        }
        /// <summary>Temperatur in der Einheit Kelvin (:K).</summary>
        public double TempSetpShiftEco
        {
            get { return Value3; }
            set { Value3 = value; }
        }
    }

    public class DPTTempRoomSetpSetShiftF16_3 : DPTF16F16F16<DPTTempRoomSetpSetShiftF16_3Type>
    {
        /// <summary>
        /// Limits are symmetric because shifts may be negative; the two text parts are joined into
        /// one name.
        /// </summary>
        public DPTTempRoomSetpSetShiftF16_3()
            : base("Zwei Sollwert für Temperaturregelung", " und Sollwertverschiebung", new ValueLimit(-670760.96, 670760.96))
        {
        }
    }
}
