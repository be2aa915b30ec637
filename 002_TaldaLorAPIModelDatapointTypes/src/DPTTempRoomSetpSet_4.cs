using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary> Zwei Sollwert für Temperaturregelung mit Bypass.</summary>
    public class DPTTempRoomSetpSet_4Type : DPTV16V16V16V16Type
    {
        /// <summary>Temperatur in der Einheit Kelvin (:K).</summary>
        public float TempSetpComf
        {
            // Same order as the three-value set, with building protection added as the fourth slot
            // Value4.
            get { return Value1; }
            set { Value1 = value; }
        }
        /// <summary>Temperatur in der Einheit Kelvin (:K).</summary>
        public float TempSetpStdby
        {
            get { return Value2; }
            set { Value2 = value; }
        }
        /// <summary>Temperatur in der Einheit Kelvin (:K).</summary>
        public float TempSetpEco
        {
            get { return Value3; }
            set { Value3 = value; }
        }
        /// <summary>Temperatur in der Einheit Kelvin (:K).</summary>
        public float TempSetpBProt
        {
            get { return Value4; }
            set { Value4 = value; }
        }
    }

    public class DPTTempRoomSetpSet_4 : DPTV16V16V16V16<DPTTempRoomSetpSet_4Type>
    {
        /// <summary>
        /// Factor 10 and range 0 to 670760.96 match the three-value set; the suffix marks the
        /// bypass variant.
        /// </summary>
        public DPTTempRoomSetpSet_4()
            : base("Zwei Sollwert für Temperaturregelung", " mit Bypass", 10f, new ValueLimit(0, 670760.96))
        {
        }
    }
}
