/*
 * Models a status datapoint made of a 16-bit value and a flag byte. DPTStatusCPMType exposes the
 * inherited power value as a flow temperature and bits 0–3 of b8 as four flags. DPTStatusCPM
 * accepts a telegram only when the base parsing succeeds and the byte at payload index 3 uses no
 * bits above bit 3.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTStatusCPMType : DPTV16B8Type
    {
        public float TempFlowProdSegmC { get => power; set => power = value; }
        public bool TempFlowValid { get => b8.BitBoolValue(0); set => b8 = b8.BoolToBit(0, value); }
        public bool Fault { get => b8.BitBoolValue(1); set => b8 = b8.BoolToBit(1, value); }
        public bool OffPerm { get => b8.BitBoolValue(2); set => b8 = b8.BoolToBit(2, value); }
        public bool NoCoolAvailable { get => b8.BitBoolValue(3); set => b8 = b8.BoolToBit(3, value); }
    }

    /// <summary>
    /// Status Information from a CPM (Cooling Production Module).
    /// </summary>
    public class DPTStatusCPM : DPTV16B8<DPTStatusCPMType>
    {
        private static readonly LogManagerFactory logger = LogManager.GetLogger<DPTStatusCPM>();

        public DPTStatusCPM() : base("20.105", "DPT_Status_CPM", 16, new ValueLimit(-273, 670760))
        {
        }
        public override bool HandleTelegram(byte[] payload)
        {
            bool handled = false;
            if (base.HandleTelegram(payload))
            {
                // Only bits 0–3 carry flags, so any value above 0x0F has a higher bit set. For
                // example, 0x10 is logged and rejected, while 0x0B is accepted.
                if (payload[3] > 0x0F)
                {
                    logger.Warn("Unexpected value {0} for {1}.", payload[3], nameof(DPTStatusCPM));
                }
                else
                {
                    handled = true;
                }
            }
            return handled;
        }
    }
}
