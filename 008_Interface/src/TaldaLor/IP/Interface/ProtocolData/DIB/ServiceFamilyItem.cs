using System.Diagnostics;

namespace TaldaLor.IP.Interface.ProtocolData.DIB
{
    /// <summary>
    /// Item containing information about the supported service and the version for the current service under the control of a <see cref="SupportedServiceFamilies" />
    /// </summary>
    public class ServiceFamilyItem
    {
        /// <summary>
        /// The family identifier is written to the wire as a single byte, so only enum values below
        /// 256 survive encoding.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ProtocolData.ServiceFamily.ServiceType _serviceFamilyID;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte _serviceFamilyVersion;

        internal ProtocolData.ServiceFamily.ServiceType ServiceFamilyId { get => _serviceFamilyID; set => _serviceFamilyID = value; }

        internal byte ServiceFamilyVersion { get => _serviceFamilyVersion; set => _serviceFamilyVersion = value; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceFamilyItem" /> class.
        /// </summary>
        /// <param name="serviceFamilyID">The service family identifier that should be encoded.</param>
        /// <param name="serviceFamilyVersion">The service family version that should be encoded.</param>
        public ServiceFamilyItem(ProtocolData.ServiceFamily.ServiceType serviceFamilyID, byte serviceFamilyVersion)
        {
            // The values are stored as given; the version is a raw byte and is not checked against
            // the family.
            ServiceFamilyId = serviceFamilyID;
            ServiceFamilyVersion = serviceFamilyVersion;
        }
    }
}
