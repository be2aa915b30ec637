using System.Diagnostics;

namespace TaldaLor.IP.Interface.ProtocolData.DIB
{
    /// <summary>
    /// This DIB structure describes the knxnetip project number and installation number in detail
    /// </summary>
    public class ProjectInstallationIdentifier
    {
        /// <summary>
        /// Defines the length of the DIB.
        /// </summary>
        private const byte PROJECT_INSTALLATION_IDENTIFIER_DIB_LENGTH = 2;

        /// <summary>
        /// Stores the <see cref="ProjectNumber"/>.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _projectNumber;

        /// <summary>
        /// Stores the <see cref="InstallationNumber"/>.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _installationNumber;

        /// <summary>
        /// Gets or sets the project number.
        /// </summary>
        public int ProjectNumber { get => _projectNumber; set => _projectNumber = value; }

        /// <summary>
        /// Gets or sets the installation number.
        /// </summary>
        public int InstallationNumber { get => _installationNumber; set => _installationNumber = value; }

        /// <summary>
        /// Converts the provided byte array to its DIB text class representation.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>
        /// Instance of <see cref="ProjectInstallationIdentifier" /> class.
        /// </returns>
        public static ProjectInstallationIdentifier Decode(byte[] data)
        {
            var i = 0;
            var projectInstallationIdentifier = new ProjectInstallationIdentifier();

            // The two bytes hold a twelve-bit project number and a four-bit installation number.
            // For example, bytes 0x12 0x34 give project (0x12 << 4) | 0x3 = 0x123 and installation
            // 0x4. At least two bytes are required; the length is not checked.
            projectInstallationIdentifier.ProjectNumber = (data[i] << 4) | (data[i + 1] >> 4);
            projectInstallationIdentifier.InstallationNumber = data[i + 1] & 0b0000_1111;

            return projectInstallationIdentifier;
        }

        /// <summary>
        /// Encodes the DIB project installation identifier class to it's byte array representation.
        /// </summary>
        /// <returns>
        /// Byte array representing the current DIB class.
        /// </returns>
        public byte[] Encode()
        {
            var projectInstallationIdentifierByteArray = new byte[PROJECT_INSTALLATION_IDENTIFIER_DIB_LENGTH];

            // This is the inverse of Decode: the low nibble of the project number goes above the
            // installation number. The installation number is not masked, so values above 15 spill
            // into the project bits.
            projectInstallationIdentifierByteArray[1] = (byte)((ProjectNumber & 0x0f) << 4 | InstallationNumber);
            // The cast keeps only bits four to eleven, so project numbers above 0xFFF lose their
            // upper bits.
            projectInstallationIdentifierByteArray[0] = (byte)(ProjectNumber >> 4);
            return projectInstallationIdentifierByteArray;
        }

        /// <summary>
        /// Serves as the default hash function.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object" />.
        /// </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns a <see cref="T:System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return $"Project number {ProjectNumber} and installation number {InstallationNumber}";
        }
    }
}
