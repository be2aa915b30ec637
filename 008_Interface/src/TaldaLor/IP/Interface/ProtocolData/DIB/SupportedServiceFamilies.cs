using System;
using System.Collections.Generic;
using System.Diagnostics;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.IP.Interface.ProtocolData.DIB
{
    public class SupportedServiceFamilies
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<ServiceFamilyItem> _serviceFamilies;

        public List<ServiceFamilyItem> ServiceFamilies { get => _serviceFamilies; set => _serviceFamilies = value; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SupportedServiceFamilies" /> class.
        /// </summary>
        public SupportedServiceFamilies()
        {
            ServiceFamilies = new List<ServiceFamilyItem>();
        }

        /// <summary>
        /// Converts the provided byte array to its DIB text class representation.
        /// </summary>
        /// <param name="byteArray">The byte array.</param>
        /// <returns>
        /// Instance of <see cref="SupportedServiceFamilies" /> class, <see langword="null" /> if the byte array does not contain valid supported service families.
        /// </returns>
        internal static SupportedServiceFamilies Decode(byte[] byteArray)
        {
            // At least the length byte and the type code must be present before either can be
            // read.
            if (byteArray.Length < 2)
            {
                Log.Warn(NLogErrorMessages.DIB_SERVICEFAMILIES_PARSE_DIBLENGTH_GREATER_THEN_MAX, BitConverter.ToString(byteArray));
                return null;
            }

            var arrayPosition = 0;
            var length = byteArray[arrayPosition++];
            byte version;
            ProtocolData.ServiceFamily.ServiceType serviceType;
            // The declared length covers the two header bytes plus two bytes per family, so it
            // must be even, at least two, and no larger than the array. For example, a length of 6
            // means two families.
            var probablyNoHeartbeat = (length > byteArray.Length || length < 2 || length % 2 != 0);

            // no way parsing the request, do not check, so probably no heartbeat
            if (probablyNoHeartbeat)
            {
                Log.Warn(NLogErrorMessages.DIB_SERVICEFAMILIES_PARSE_DIBLENGTH_GREATER_THEN_MAX, BitConverter.ToString(byteArray));
                return null;
            }

            // This advances the position to two, where the first family pair starts.
            if (byteArray[arrayPosition++] != Constants.DescriptionTypeCode)
            {
                Log.Warn(NLogErrorMessages.DIB_SERVICEFAMILIES_PARSE_DIBTYPECODE_NOTSERVICEFAMILIES, BitConverter.ToString(byteArray));
                return null;
            }

            var supportedServiceFamilies = new SupportedServiceFamilies();
            supportedServiceFamilies.ServiceFamilies = new List<ServiceFamilyItem>();

            // The loop stops at the declared length and not at the array end, so any trailing
            // bytes beyond that length are ignored. A length of 2 yields an empty list.
            while (arrayPosition < length)
            {
                serviceType = (ProtocolData.ServiceFamily.ServiceType)byteArray[arrayPosition++];
                version = byteArray[arrayPosition++];

                supportedServiceFamilies.ServiceFamilies.Add(new ServiceFamilyItem(serviceType, version));
            }

            return supportedServiceFamilies;
        }

        /// <summary>
        /// Encodes the DIB supported service families to it's byte array representation.
        /// </summary>
        /// <returns>
        /// Byte array representing the current DIB class.
        /// </returns>
        internal byte[] Encode()
        {
            // For example, three families give 2 + 3 * 2 = 8 bytes. The cast to byte below wraps
            // once there are more than 126 families.
            var lenght = 2 + ServiceFamilies.Count * 2;
            var knxIPContentArray = new byte[lenght];
            var arrayPosition = 0;

            knxIPContentArray[arrayPosition++] = (byte)lenght;
            knxIPContentArray[arrayPosition++] = Constants.DescriptionTypeCode;

            foreach (var serviceFamilyItem in ServiceFamilies)
            {
                knxIPContentArray[arrayPosition++] = (byte)serviceFamilyItem.ServiceFamilyId;

                knxIPContentArray[arrayPosition++] = serviceFamilyItem.ServiceFamilyVersion;
            }
            
            return knxIPContentArray;
        }

        private static readonly LogManagerFactory Log = LogManager.GetLogger<SupportedServiceFamilies>();
    }
}
