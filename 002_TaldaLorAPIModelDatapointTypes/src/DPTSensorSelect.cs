/*
 * Defines datapoint type 20.108 as an eight-bit enumerated value over DPTSensorSelectValues,
 * starting at the member with numeric value zero.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTSensorSelect : EnumeratedDPT<DPTSensorSelectValues>
    {
        
        private const int MAX_SIZE = 8;

        public DPTSensorSelect() : base()
        {
            this.ID = "20.108";
            this.Name = "DPT_SensorSelect";
            this.DataLengthInBits = 8;
            Value = (DPTSensorSelectValues) 0;
        }
    }
}
