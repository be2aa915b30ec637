using TaldaLor.Common.Utils.CommonLogging;
using System;
using TaldaLor.IP.Interface.ProtocolData.CRI;

namespace TaldaLor.IP.Interface.ProtocolData.CRD
{
    public class DeviceManagementConnectionResponseData : ConnectionResponseData
    {
        private static readonly LogManagerFactory _iLogManager = LogManager.GetLogger<DeviceManagementConnectionResponseData>();
        private const byte _structureLength = 2;


        /// <summary>
        /// Decodes a byte array to a DeviceManagementConnectionResponseData structure
        /// </summary>
        /// <param name="data">byte array containing the device management CRD</param>
        /// <returns>if succeeds an instance of type DeviceManagementConnectionResponseData otherwise null</returns>
        public static DeviceManagementConnectionResponseData Decode(byte[] data)
        {
            DeviceManagementConnectionResponseData? result = new DeviceManagementConnectionResponseData();

            // Only a 2 byte block of type DeviceManagementConnection is accepted; any other
            // content yields null. Callers must check for null even though the signature does not
            // show it.
            if (data[0] != _structureLength || data[1] != (byte)ConnectionType.DeviceManagementConnection)
            {
                _iLogManager.Warn("Invalid DeviceManagementRequestInformation {0}", BitConverter.ToString(data));
                result = null;
            }

            return result!;
        }

        /// <summary>
        /// Encode this object to get a 2 byte array
        /// </summary>
        /// <returns>the 2 byte array</returns>
        internal override byte[] ToBytes()
        {
            // Must stay in step with the check in Decode so an encoded block decodes back.
            byte[] data = new byte[_structureLength];
            data[0] = _structureLength;
            data[1] = (byte)ConnectionType.DeviceManagementConnection;
            return data;
        }

        /// <summary>
        /// Literal description of this object
        /// </summary>
        /// <returns>the literal value</returns>
        public override string ToString()
        {
            // The text says Request though the type holds response data.
            return "DeviceManagementConnectionRequestData";
        }
    }
}
