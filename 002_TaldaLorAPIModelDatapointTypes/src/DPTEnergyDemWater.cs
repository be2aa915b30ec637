using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;
using System;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Holds the decoded water energy demand and its control mode. The byte positions used here
    /// must match those read in FromPayload.
    /// </summary>
    public class DPTEnergyDemWaterType
    {
        //Byte1=EnergyDemValue
        public byte EnergyDem { get; set; }

        //Byte6
        public ContrModeActValues ContrModeAct { get; set; }

        internal byte[] ToPayload()
        {
            byte[] ret = new byte[3];

            //Energy Demand Water
            ret[1] = EnergyDem;
            ret[6] = (byte)ContrModeAct;

            return ret;
        }

        /// <summary>
        /// Reads exactly the byte positions that ToPayload writes, so a change to one layout must
        /// also be made in the other.
        /// </summary>
        internal void FromPayload(byte[] payload)
        {
            EnergyDem = payload[1];
            ContrModeAct = (ContrModeActValues)payload[6];
        }
    }

    public class DPTEnergyDemWater : StructuredDPT<DPTEnergyDemWaterType>
    {
        private static readonly LogManagerFactory log = LogManager.GetLogger<DPTEnergyDemWater>();
        const int DataLength = 16; //2 Bytes => 16Bit

        public DPTEnergyDemWater()
        {
            ID = "222.100";
            Name = "DPT_EnergyDemWater";
            DataLengthInBits = DataLength;
            Value = new DPTEnergyDemWaterType();
        }
        //+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
        public override byte[] GetData()
        {
            byte[] ret = (Value as DPTEnergyDemWaterType).ToPayload();

            return ret;
        }

        /// <summary>
        /// Checks run in a fixed order. Length comes first, then the leading byte, then the enum.
        /// Only a payload that passes all of them is decoded.
        /// </summary>
        public override bool HandleTelegram(byte[] payload)
        {
            bool ret = false;
            if (payload.Length != GetDataLength())
            {
                log.Warn("Payload length seems to be corrupt \t{0} \texpecting \t{1}", payload.Length, GetDataLength());
                return ret;
            }

            if (payload[0] > 0)
            {
                log.Warn("Payload(0) seems to be corrupt \t{0} \texpecting {1}", payload[0], 0);
                return ret;
            }

            if (!Enum.IsDefined(typeof(ContrModeActValues), (int)payload[6]))
            {
                log.Warn("Cant parse the cpmtrolmodeact into a valid ContrMode. Payload given \t{0}", typeof(ContrModeActValues).Name, BitConverter.ToString(payload));
                return ret;
            }

            // The temporary instance keeps a failed SetValue from changing the current value
            // partway through.
            DPTEnergyDemWaterType tmp = new DPTEnergyDemWaterType();
            tmp.FromPayload(payload);

            return ret = SetValue(tmp);
        }

        /// <summary>
        /// The valid demand range is 0 to 100 inclusive. SetValue relies on this check to refuse
        /// out-of-range demands.
        /// </summary>
        internal override bool ValidateValue(DPTEnergyDemWaterType value)
        {
            if (value.EnergyDem < 0 || !(value.EnergyDem <= 100)) return false;
            return true;
        }
    }

}
