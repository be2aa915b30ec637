using System;
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// DPT 222.010
    /// </summary>
    public class DPTEnergyDemAir : StructuredDPT<DPTEnergyDemAirType>
    {
        private static readonly LogManagerFactory log = LogManager.GetLogger<DPTEnergyDemAir>();
        const int DataLength = 24; //3 Bytes => 24Bit

        public DPTEnergyDemAir()
        {
            ID = "222.010";
            Name = "DPT_EnergyDemAir";
            DataLengthInBits = DataLength;
            Value = new DPTEnergyDemAirType();
        }
        //+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
        public override byte[] GetData()
        {
            byte[] ret = GetValue().ToByte();

            return ret;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            bool ret = false;
            if (payload.Length != GetDataLength())
            {
                log.Warn("Payload length seems to be corrupt \t{0} \texpecting \t{1}", payload.Length, GetDataLength());
                return ret;
            }

            // The first payload byte must be zero. Any other value is logged and rejected before
            // the rest of the payload is read.
            if (payload[0] > 0)
            {
                log.Warn("Payload(0) seems to be corrupt \t{0} \texpecting 0 or 1", payload[0], 0);
                return ret;
            }

            // Enum fields are checked before FromByte runs, so the stored value never holds an
            // undefined ContrModeAct or emergency mode.
            if (!Enum.IsDefined(typeof(ContrModeActValues), (int)payload[6]))
            {
                log.Warn("Cant parse the cpmtrolmodeact into a valid ContrMode. Payload given \t{0}", typeof(ContrModeActValues).Name, BitConverter.ToString(payload));
                return ret;
            }

            if (!Enum.IsDefined(typeof(DPTHVACEmergModeValues), (int)payload[3]))
            {
                log.Warn("Cant parse the cpmtrolmodeact into a valid ContrMode. Payload given \t{0}", typeof(DPTHVACEmergModeValues).Name, BitConverter.ToString(payload));
                return ret;
            }

            // Parsing goes into a fresh instance and only reaches SetValue after every check
            // passes, so a rejected telegram leaves the current value untouched.
            var tmp = new DPTEnergyDemAirType();
            tmp.FromByte(payload);
            return ret = SetValue(tmp);
        }

        /// <summary>
        /// Accepts an EnergyDem from 0 to 100 inclusive. For example, 100 passes and 101 is
        /// rejected.
        /// </summary>
        internal override bool ValidateValue(DPTEnergyDemAirType value)
        {
            if (value.EnergyDem < 0 || !(value.EnergyDem <= 100)) 
                return false;
            return true;
        }
    }
}
