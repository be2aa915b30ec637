/*
 * Defines the enumerated datapoint type 1.015, named DPT_Actuator_Connect, eight bits wide, with
 * SensorConnection as the value it holds after construction.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Describes DPT 1.015
    /// </summary>
    public class DPTActuatorConnectType : EnumeratedDPT<DPTActuatorConnectTypeValues>
    {
        private const int DATALENGTH = 8;

        public DPTActuatorConnectType()
        {
            ID = "1.015";
            Name = "DPT_Actuator_Connect";
            DataLengthInBits = 8;
            Value = DPTActuatorConnectTypeValues.SensorConnection;
        }
    }
}
