using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTStatusBUCType : DPTU8B8Type
    {
        /// <summary>
        /// This is an alias over ByteVal, so both names read and write the same byte.
        /// </summary>
        public byte PrelBurner
        {
            get
            {
                return this.ByteVal;
            }
            set
            {
                this.ByteVal = value;
            }
        }

        public bool PrelBurnerValid
        {
            get
            {
                return StatusCommandVal.BitBoolValue(0);
            }
            set
            {
                // BoolToBit returns a payload, and only the assignment stores the change.
                StatusCommandVal = StatusCommandVal.BoolToBit(0, value);
            }
        }

        public bool Fault
        {
            get
            {
                return StatusCommandVal.BitBoolValue(1);
            }
            set
            {
                StatusCommandVal = StatusCommandVal.BoolToBit(1, value);
            }
        }

        public OnOffValue StatusStage1
        {
            get
            {
                // Stage 1 is read from bit 6 and stage 2 from bit 3. The bit order is not
                // ascending by stage, so keep each index paired with its stage.
                return (OnOffValue)StatusCommandVal.BitIntValue(6);
            }
            set
            {
                StatusCommandVal = StatusCommandVal.IntToBit(6, (int)value);
            }
        }

        public OnOffValue StatusStage2
        {
            get
            {
                return (OnOffValue)StatusCommandVal.BitIntValue(3);
            }
            set
            {
                StatusCommandVal = StatusCommandVal.IntToBit(3, (int)value);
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
