using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary> Zwei Sollwert für Temperaturregelung.</summary>
    public class DPTTempRoomSetpSet_3Type : DPTV16V16V16Type
    {
        /// <summary>Temperatur in der Einheit Kelvin (:K).</summary>
        public float TempSetpComf
        {
            // Slots DewpointTemp to RelativeHumidity give the encoded order comfort, standby, economy.
            get { return DewpointTemp; }
            set { DewpointTemp = value; }
        }
        /// <summary>Temperatur in der Einheit Kelvin (:K).</summary>
        public float TempSetpStdby
        {
            get { return TempDierence; }
            set { TempDierence = value; }
        }
        /// <summary>Temperatur in der Einheit Kelvin (:K).</summary>
        public float TempSetpEco
        {
            get { return RelativeHumidity; }
            set { RelativeHumidity = value; }
        }
    }

    public class DPTTempRoomSetpSet_3 : DPTV16V16V16<DPTTempRoomSetpSet_3Type>
    {
        /// <summary>
        /// Empty suffix, so the name is only the first text; the factor 10 and the 0 lower limit
        /// match the four-value types.
        /// </summary>
        public DPTTempRoomSetpSet_3()
            : base("Zwei Sollwert für Temperaturregelung", string.Empty, 10f, new ValueLimit(0, 670760.96))
        {
        }
    }
}
