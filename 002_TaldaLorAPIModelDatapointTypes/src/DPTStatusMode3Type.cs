/*
 * Holds one value made of five status fields, A to E, and a mode, each kept in a private field
 * behind a plain get/set property. The constructor starts every status at Clear and the mode at
 * Mode0, and ToString renders all six fields on one line.
 */
using TaldaLor.API.Model.Templates;
using System.Diagnostics;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTStatusMode3Type
    {

        #region Properties

        /// <summary>
        /// Hiding each backing field from the debugger means every value appears only once, under
        /// its property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StatusModeStatus statusA;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StatusModeStatus statusB;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StatusModeStatus statusC;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StatusModeStatus statusD;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StatusModeStatus statusE;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StatusModeMode mode;

        public StatusModeStatus StatusA
        {
            get { return statusA; }
            set { statusA = value; }
        }

        public StatusModeStatus StatusB
        {
            get { return statusB; }
            set { statusB = value; }
        }

        public StatusModeStatus StatusC
        {
            get { return statusC; }
            set { statusC = value; }
        }

        public StatusModeStatus StatusD
        {
            get { return statusD; }
            set { statusD = value; }
        }

        public StatusModeStatus StatusE
        {
            get { return statusE; }
            set { statusE = value; }
        }

        public StatusModeMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        #endregion Properties
        
        /// <summary>
        /// The fields are set here, so a new instance reads as Clear and Mode0 whichever enum
        /// member happens to be zero.
        /// </summary>
        public DPTStatusMode3Type()
        {
            StatusA = StatusModeStatus.Clear;
            StatusB = StatusModeStatus.Clear;
            StatusC = StatusModeStatus.Clear;
            StatusD = StatusModeStatus.Clear;
            StatusE = StatusModeStatus.Clear;

            Mode = StatusModeMode.Mode0;
        }

        public override string ToString()
        {
            // Enums format by member name, so a new instance gives
            // "A=Clear,B=Clear,C=Clear,D=Clear,E=Clear,Mode=Mode0".
            return string.Format(
                "A={0},B={1},C={2},D={3},E={4},Mode={5}",
                StatusA,
                StatusB,
                StatusC,
                StatusD,
                StatusE,
                Mode);
        }

    }
}
