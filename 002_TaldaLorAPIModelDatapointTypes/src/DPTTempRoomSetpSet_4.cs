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
            // Xd.
            get { return Xa; }
            set { Xa = value; }
        }
        /// <summary>Temperatur in der Einheit Kelvin (:K).</summary>
        public float TempSetpStdby
        {
            get { return Xb; }
            set { Xb = value; }
        }
        /// <summary>Temperatur in der Einheit Kelvin (:K).</summary>
        public float TempSetpEco
        {
            get { return Xc; }
            set { Xc = value; }
        }
        /// <summary>Temperatur in der Einheit Kelvin (:K).</summary>
        public float TempSetpBProt
        {
            get { return Xd; }
            set { Xd = value; }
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
