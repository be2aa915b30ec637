using TaldaLor.API.Model.DatapointTypes.Enums;
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTStatusBUCType : DPTU8B8Type
    {
        /// <summary>
        /// This is an alias over PerCen, so both names read and write the same byte.
        /// </summary>
        public byte PrelBurner
        {
            get
            {
                return this.PerCen;
            }
            set
            {
                this.PerCen = value;
            }
        }

        public bool PrelBurnerValid
        {
            get
            {
                return Payload.BitBoolValue(0);
            }
            set
            {
                // BoolToBit returns a payload, and only the assignment stores the change.
                Payload = Payload.BoolToBit(0, value);
            }
        }

        public bool Fault
        {
            get
            {
                return Payload.BitBoolValue(1);
            }
            set
            {
                Payload = Payload.BoolToBit(1, value);
            }
        }

        public OnOffValue StatusStage1
        {
            get
            {
                // Stage 1 is read from bit 6 and stage 2 from bit 3. The bit order is not
                // ascending by stage, so keep each index paired with its stage.
                return (OnOffValue)Payload.BitIntValue(6);
            }
            set
            {
                Payload = Payload.IntToBit(6, (int)value);
            }
        }

        public OnOffValue StatusStage2
        {
            get
            {
                return (OnOffValue)Payload.BitIntValue(3);
            }
            set
            {
                Payload = Payload.IntToBit(3, (int)value);
            }
        }
    }

    public class DPTStatusBUC : DPTU8B8<DPTStatusBUCType>
    {
        private static readonly LogManagerFactory Log = LogManager.GetLogger<DPTStatusBUC>();

        /// <summary>
        /// The value is limited to 0..2.
        /// </summary>
        public DPTStatusBUC() : base("Status_BUC",
            "21.105",
            new Templates.ValueLimit(0, 2))
        {
        }

        public override bool HandleTelegram(byte[] payload)
        {
            if (!base.HandleTelegram(payload))
                return false;

            // Here the update indicator sits at payload index 6, unlike index 14 for Status_BOC.
            // The base check must pass before this byte is read.
            if (payload[6] > (byte)UpdateIndicator.ConflictInData)
            {
                Log.Warn("Unexpected UpdateIndicator version ({0}), sending data unlikely to be accepted!", payload[6]);
                return false;
            }

            return true;
        }
    }
}
