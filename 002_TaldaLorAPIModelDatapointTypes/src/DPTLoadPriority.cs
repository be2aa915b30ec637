using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    ///  220.1200
    /// </summary>
    public class DPTLoadPriority : EnumeratedDPT<DPTLoadPriorityValues>
    {
        private const int DataLength = 8;

        /// <summary>
        /// None is the starting value until a telegram or a setter sets another one.
        /// </summary>
        public DPTLoadPriority()
        {
            ID = "220.1200";
            Name = "DPTLoadPriority";
            DataLengthInBits = DataLength;
            Value = DPTLoadPriorityValues.None;
        }
    }
}
