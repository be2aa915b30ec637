/*
 * Pairs one output value with an output mask in a mutable holder whose text form shows the two as
 * "value - mask"; the constructor sets both to their type defaults.
 */
namespace TaldaLor.API.Model.DatapointTypes
{
    using System.Diagnostics;

    public class CombinedInfoOnOffType
    {
        /// <summary>
        /// Hidden from the debugger so the value shows once, through its property, rather than
        /// twice.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private OutputValue outputValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private OutputMask outputMask;

        public OutputValue OutputValue
        {
            get => outputValue;
            set => outputValue = value;
        }
        
        public OutputMask OutputMask
        {
            get => outputMask;
            set => outputMask = value;
        }

        public CombinedInfoOnOffType()
        {
            OutputValue = default(OutputValue);
            OutputMask = default(OutputMask);
        }

        public override string ToString()
        {
            return string.Format(
                "{0} - {1}",
                OutputValue,
                OutputMask);
        }
    }
}
