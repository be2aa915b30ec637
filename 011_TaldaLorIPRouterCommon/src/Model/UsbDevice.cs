/*
 * Serializable description of a USB device by name, path, serial number and index, with ToString
 * building the text shown for it.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace TaldaLor.IP.Router.Common.Model
{
    [Serializable()]
    public class UsbDevice
    {
        public UsbDevice()
        {
        }
        public string Name { get; set; }
        public string Path { get; set; }
        public string SerialNumber { get; set; }
        public int DeviceIndex { get; set; }

        public override string ToString()
        {
            string displayName = Name;
            if (!string.IsNullOrEmpty(SerialNumber))
            {
                // The suffix is added only when there is a serial number and the index is not -1;
                // for example, Name "Box", serial "A1" and index 2 give "Box(A1)[2]", and
                // otherwise only the name is returned.
                if (DeviceIndex != -1)
                {
                    displayName = displayName += "(" + SerialNumber + ")" + "[" + DeviceIndex.ToString() + "]";
                }
            }
            return displayName;
        }
    }
}
