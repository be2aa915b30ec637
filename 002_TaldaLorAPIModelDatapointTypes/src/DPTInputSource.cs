using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Input source datapoint that is one bit long and starts at CONTROLLER.
    /// </summary>
    public class DPTInputSource : EnumeratedDPT<DPTInputSourceValues> /* represents DPT 2.110 = enum is not releated */
    {
        private const int MAXIMUM_ALLOWED_LENGTH = 1;

        /* empty constructor */
        public DPTInputSource()
        {
            ID = "Input_Source";
            Name = "Input Source (DPT 2.110)";
            DataLengthInBits = 1;
            Value = DPTInputSourceValues.Calculated;
        } /* DPTInputSource */
    } /* DPTInputSource */
} /* namespace */
