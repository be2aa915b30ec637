using System.Diagnostics;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Represents status bit information of lighting actuator device load control (DPT 216.100) used to indicate fault status relative to the controlled load including load detection, overcurrent, underload, undervoltage, lamp failure, and defective load.
    /// </summary>
    public class DPTLightActuatorErrorInfoType 
    {
        /// <summary>
        /// Gets or sets bit representing load detection: 0 (no error), 1 (error).
        /// </summary>
        /// <remarks>
        /// DPT ID: 216.100<br/>
        /// Encoding: 1 BIT
        /// </remarks>

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool loadDetectionError;

        public bool LoadDetectionError
        {
            get => loadDetectionError;
            set => loadDetectionError = value;
        }
        /// <summary>
        /// Gets or sets bit representing undervoltage: 0 (no error), 1 (error).
        /// </summary>
        /// <remarks>
        /// DPT ID: 216.100<br/>
        /// Encoding: 1 BIT
        /// </remarks>

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool undervoltage;

        public bool Undervoltage
        {
            get => undervoltage;
            set => undervoltage = value;
        }
        /// <summary>
        /// Gets or sets bit representing overcurrent: 0 (no error), 1 (error).
        /// </summary>
        /// <remarks>
        /// DPT ID: 216.100<br/>
        /// Encoding: 1 BIT
        /// </remarks>

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool overcurrent;

        public bool Overcurrent
        {
            get => overcurrent;
            set => overcurrent = value;
        }
        /// <summary>
        /// Gets or sets bit representing underload: 0 (no error), 1 (error).
        /// </summary>
        /// <remarks>
        /// DPT ID: 216.100<br/>
        /// Encoding: 1 BIT
        /// </remarks>

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool underload;

        public bool Underload
        {
            get => underload;
            set => underload = value;
        }
        /// <summary>
        /// Gets or sets bit representing defective load: 0 (no error), 1 (error).
        /// </summary>
        /// <remarks>
        /// DPT ID: 216.100<br/>
        /// Encoding: 1 BIT
        /// </remarks>

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool defectiveLoad;

        public bool DefectiveLoad
        {
            get => defectiveLoad;
            set => defectiveLoad = value;
        }
        /// <summary>
        /// Gets or sets bit representing lamp failure: 0 (no error), 1 (error).
        /// </summary>
        /// <remarks>
        /// DPT ID: 216.100<br/>
        /// Encoding: 1 BIT
        /// </remarks>

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool lampFailure;

        public bool LampFailure
        {
            get => lampFailure;
            set => lampFailure = value;
        }
        /// <summary>
        /// Gets or sets bit representing overheat: 0 (no error), 1 (error).
        /// </summary>
        /// <remarks>
        /// DPT ID: 216.100<br/>
        /// Encoding: 1 BIT
        /// </remarks>

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool overheat;

        public bool Overheat
        {
            get => overheat;
            set => overheat = value;
        }

        /// <summary>
        /// The array is two bytes long. Only data[1] is written, so data[0] always stays 0. The bit
        /// positions used here must match the ones in SetDataBytes, so that a value written and
        /// read back gives the same flags.
        /// </summary>
        internal byte[] GetDataBytes()
        {
            byte[] data = new byte[2];
            
            data[1] = data[1].BoolToBit(1, this.Undervoltage);
            data[1] = data[1].BoolToBit(2, this.Overcurrent);
            data[1] = data[1].BoolToBit(4, this.Overheat);
            data[1] = data[1].BoolToBit(3, this.Underload);            
            // Each flag goes to its own position, so the calls can be listed in any order as long
            // as the positions stay unchanged.
            data[1] = data[1].BoolToBit(0, this.LoadDetectionError);            
            data[1] = data[1].BoolToBit(6, this.DefectiveLoad);
            data[1] = data[1].BoolToBit(5, this.LampFailure);
           
            return data;
        }

        /// <summary>
        /// The array must have at least two elements, or reading data[1] throws
        /// IndexOutOfRangeException. Only data[1] is read, and data[0] is ignored.
        /// </summary>
        internal void SetDataBytes(byte[] data)
        {
            // Every flag is overwritten from the byte, so no earlier state survives a call.
            this.Undervoltage = data[1].BitBoolValue(1);
            this.Overcurrent = data[1].BitBoolValue(2);
            this.Overheat = data[1].BitBoolValue(4);
            this.Underload = data[1].BitBoolValue(3);
            this.LoadDetectionError = data[1].BitBoolValue(0);
            this.DefectiveLoad = data[1].BitBoolValue(6);
            this.LampFailure = data[1].BitBoolValue(5);

        }
    }
}
