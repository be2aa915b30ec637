using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// 207.1200
    /// </summary>
    public class DPTLoadTypeDetected : EnumeratedDPT<DPTLoadTypeDetectedValues>
    {
        private const int DataLength = 8;

        /// <summary>
        /// A new instance starts at Undefined until a telegram or a setter changes it.
        /// </summary>
        public DPTLoadTypeDetected()
        {
            ID = "207.1200";
            Name = "DPTLoadTypeDetected";
            DataLengthInBits = DataLength;
            Value = DPTLoadTypeDetectedValues.Undefined;
        }
    }
}
