/*
 * Groups sixteen value-and-mask holders into one object, one numbered slot per output, and renders
 * them as a single line. The constructor fills every slot with a fresh holder, so each slot reads
 * as non-null until a caller assigns otherwise, and at that point no two slots share an instance.
 * The slots are independent: setting one never touches another, and nothing here checks or limits
 * what is assigned. ToString reads the sixteen properties in order and joins each holder's own
 * text form with spaces.
 */
namespace TaldaLor.API.Model.DatapointTypes
{
    using System.Diagnostics;

    public class DPTCombinedInfoOnOffType
    {
        /// <summary>
        /// Backing fields are hidden from the debugger view, so each slot is shown once through its
        /// public property rather than twice.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CombinedInfoOnOffType output1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CombinedInfoOnOffType output2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CombinedInfoOnOffType output3;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CombinedInfoOnOffType output4;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CombinedInfoOnOffType output5;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CombinedInfoOnOffType output6;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CombinedInfoOnOffType output7;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CombinedInfoOnOffType output8;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CombinedInfoOnOffType output9;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CombinedInfoOnOffType output10;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CombinedInfoOnOffType output11;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CombinedInfoOnOffType output12;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CombinedInfoOnOffType output13;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CombinedInfoOnOffType output14;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CombinedInfoOnOffType output15;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CombinedInfoOnOffType output16;

        /// <summary>
        /// Each property is a plain pass-through to its field; a setter may store null or an
        /// instance already held by another slot, and in the latter case changes made through one
        /// slot show in the other.
        /// </summary>
        public CombinedInfoOnOffType Output1
        {
            get => output1;
            set => output1 = value;
        }
        
        public CombinedInfoOnOffType Output2
        {
            get => output2;
            set => output2 = value;
        }
        
        public CombinedInfoOnOffType Output3
        {
            get => output3;
            set => output3 = value;
        }
        
        public CombinedInfoOnOffType Output4
        {
            get => output4;
            set => output4 = value;
        }
        
        public CombinedInfoOnOffType Output5
        {
            get => output5;
            set => output5 = value;
        }
        
        public CombinedInfoOnOffType Output6
        {
            get => output6;
            set => output6 = value;
        }
        
        public CombinedInfoOnOffType Output7
        {
            get => output7;
            set => output7 = value;
        }
        
        public CombinedInfoOnOffType Output8
        {
            get => output8;
            set => output8 = value;
        }
        
        public CombinedInfoOnOffType Output9
        {
            get => output9;
            set => output9 = value;
        }
        
        public CombinedInfoOnOffType Output10
        {
            get => output10;
            set => output10 = value;
        }
        
        public CombinedInfoOnOffType Output11
        {
            get => output11;
            set => output11 = value;
        }
        
        public CombinedInfoOnOffType Output12
        {
            get => output12;
            set => output12 = value;
        }
        
        public CombinedInfoOnOffType Output13
        {
            get => output13;
            set => output13 = value;
        }
        
        public CombinedInfoOnOffType Output14
        {
            get => output14;
            set => output14 = value;
        }
        
        public CombinedInfoOnOffType Output15
        {
            get => output15;
            set => output15 = value;
        }
        
        public CombinedInfoOnOffType Output16
        {
            get => output16;
            set => output16 = value;
        }

        /// <summary>
        /// A fresh instance per slot avoids aliasing: if one holder were shared, changing
        /// Output1.OutputMask would also change it in every other slot holding that instance.
        /// </summary>
        public DPTCombinedInfoOnOffType()
        {
            Output1 = new CombinedInfoOnOffType();
            Output2 = new CombinedInfoOnOffType();
            Output3 = new CombinedInfoOnOffType();
            Output4 = new CombinedInfoOnOffType();
            Output5 = new CombinedInfoOnOffType();
            Output6 = new CombinedInfoOnOffType();
            Output7 = new CombinedInfoOnOffType();
            Output8 = new CombinedInfoOnOffType();
            Output9 = new CombinedInfoOnOffType();
            Output10 = new CombinedInfoOnOffType();
            Output11 = new CombinedInfoOnOffType();
            Output12 = new CombinedInfoOnOffType();
            Output13 = new CombinedInfoOnOffType();
            Output14 = new CombinedInfoOnOffType();
            Output15 = new CombinedInfoOnOffType();
            Output16 = new CombinedInfoOnOffType();
        }

        /// <summary>
        /// Placeholders {0} to {15} map to Output1 to Output16 in order, so adding or removing a
        /// slot needs the format string and the argument list changed together; a placeholder index
        /// with no matching argument makes string.Format throw FormatException.
        /// </summary>
        public override string ToString()
        {
            // After construction each slot prints as "value - mask" from its defaults, giving
            // sixteen such groups separated by single spaces; a slot set to null is formatted as
            // empty text, which leaves two adjacent spaces in the output.
            return string.Format(
                "{0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11} {12} {13} {14} {15}",
                Output1,
                Output2,
                Output3,
                Output4,
                Output5,
                Output6,
                Output7,
                Output8,
                Output9,
                Output10,
                Output11,
                Output12,
                Output13,
                Output14,
                Output15,
                Output16);
        }
    }
}
