using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.API.Model.Templates;
using System;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Dataclass for DPTEnergyDemAir
    /// 
    /// <para>DPT 2.020</para>
    /// </summary>
    public class DPTEnergyDemAirType
    {
        /// <summary>
        /// -125...125%
        /// </summary>
        public sbyte EnergyDem { get; set; }
        /// <summary>
        /// Contr_Mode_Act
        /// </summary>
        public ContrModeActValues ContrModeAct { get; set; }
        /// <summary>
        /// HVAC_Emerg_Mode
        /// </summary>
        public DPTHVACEmergModeValues HVACEmergMode { get; set; }

        /// <summary>
        /// <para>Konstruktor</para>
        /// </summary>
        public DPTEnergyDemAirType() { }

        /// <summary>
        /// <para>Umwandlung aller Werte in einen byte array</para>
        /// </summary>
        /// <returns>byte[]</returns>
        internal byte[] ToByte()
        {
            // Six bytes in all: byte 1 holds the demand, byte 2 ContrModeAct and byte 3
            // HVACEmergMode, while bytes 0, 4 and 5 stay zero.
            var data = new byte[6] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 }; // 48 bits

            // The cast keeps the two's-complement bit pattern, so -1 is sent as 0xFF.
            data[1] = (byte)EnergyDem;
            // Convert.ToByte throws OverflowException when an enum value lies outside 0 to 255.
            data[3] = System.Convert.ToByte(HVACEmergMode);
            data[2] = System.Convert.ToByte(ContrModeAct);

            return data;
        }
        /// <summary>
        /// <para>Umwandlung eines byte arrays in alle Werte</para>
        /// </summary>
        /// <param name="payload">byte[]</param>
        internal void FromByte(byte[] payload)
        {
            // Reading reverses the sbyte cast, so 0xFF comes back as -1; the payload must be at
            // least four bytes long.
            EnergyDem = (sbyte)payload[1];
            // Enum.ToObject accepts bytes that match no named member, so an unknown code is kept
            // as a plain number.
            HVACEmergMode = (DPTHVACEmergModeValues)System.Enum.ToObject(typeof(DPTHVACEmergModeValues), payload[3]);
            ContrModeAct = (ContrModeActValues)System.Enum.ToObject(typeof(ContrModeActValues), payload[2]);
        }
    }
}
