/*
 * Maps the generic V16U8B8 value fields onto water flow demand names. Value becomes the flow
 * temperature demand, Power becomes the relative demand limit, and bits 0 to 2 of Humidity become
 * the validity and enable flags. DPTPowerFlowWaterDemCPM decodes through the base template first,
 * then accepts the telegram only when payload byte 4 is at most 8.
 */
namespace TaldaLor.API.Model.DatapointTypes
{
    using TaldaLor.API.Model.Templates;
    using TaldaLor.Interface;
    using TaldaLor.Common.Utils.CommonLogging;

    public class DPTPowerFlowWaterDemCPMType : DPTV16U8B8Type
    {
        /// <summary>
        /// Aliases the inherited Value, so reading or writing here and through Value reaches the
        /// same storage.
        /// </summary>
        public float TempFlowDem
        {
            get => Value;
            set => Value = value;
        }

        /// <summary>
        /// Aliases the inherited Power, so the relative demand limit and Power always read the same
        /// byte.
        /// </summary>
        public byte RelDemLimit
        {
            get => base.Power;
            set => Power = value;
        }

        /// <summary>
        /// Flag bits 0 to 2 of Humidity; each setter replaces the array with one bit changed.
        /// </summary>
        public bool TempFlowDemValid
        {
            get => Extensions.BitBoolValue(Humidity, 0);
            set => Humidity = Extensions.BoolToBit(Humidity, 0, value);
        }
        public bool RelDemLimitValid
        {
            get => Extensions.BitBoolValue(Humidity, 1);
            set => Humidity = Extensions.BoolToBit(Humidity, 1, value);
        }

        public bool ChillerEnable
        {
            get => Extensions.BitBoolValue(Humidity, 2);
            set => Humidity = Extensions.BoolToBit(Humidity, 2, value);
        }
    }

    public class DPTPowerFlowWaterDemCPM : DPTV16U8B8<DPTPowerFlowWaterDemCPMType>
    {
        private static readonly LogManagerFactory logger = LogManager.GetLogger<DPTPowerFlowWaterDemCPM>();

        public DPTPowerFlowWaterDemCPM() : base("DPST-30103-1", "DPT_PowerFlowWaterDem_CPM", 19, new ValueLimit(18, 19), new ValueLimit(0, 2))
        {
            
        }

        public override bool HandleTelegram(byte[] payload)
        {
            bool returnValue = false;

            // Returns false at once when the base template rejects the payload, so byte 4 is only
            // checked on a payload the base accepted.
            if (base.HandleTelegram(payload) == false)
            {
                return returnValue;
            }
            
            // Byte 4 is reported as byte #5 in the log and must be from 0 to 8. For example, 8
            // returns true, while 9 logs a warning and returns false.
            if (payload[4] <= 8)
            {
                returnValue = true;
            }
            else
            {
                logger.Warn("Byte #5 is {0}", payload[4]);
                returnValue = false;
            }

            return returnValue;
        }

    }
}
