using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTStatusActType : DPTU8B8Type
    {
        /// <summary>
        /// Position lives in the U8 part; every flag below lives in StatusCommandVal.
        /// </summary>
        public byte ActPos
        {
            get => ByteVal;
            set => ByteVal = value;
        }

        public bool Failure
        {
            get => StatusCommandVal.BitBoolValue(0);
            set => StatusCommandVal = StatusCommandVal.BoolToBit(0, value);
        }

        public bool ManualOverride
        {
            get => StatusCommandVal.BitBoolValue(1);
            set => StatusCommandVal = StatusCommandVal.BoolToBit(1, value);
        }

        public ActiveValues CalibrationMode
        {
            get => (ActiveValues)StatusCommandVal.BitIntValue(6);
            set => StatusCommandVal = StatusCommandVal.IntToBit(6, (int)value);
        }

        public ActiveValues ValveKick
        {
            get => (ActiveValues)StatusCommandVal.BitIntValue(3);
            set => StatusCommandVal = StatusCommandVal.IntToBit(3, (int)value);
        }

        public ActiveValues SynchronizationMode
        {
            get => (ActiveValues)StatusCommandVal.BitIntValue(14);
            set => StatusCommandVal = StatusCommandVal.IntToBit(14, (int)value);
        }
    }

    public class DPTStatusAct : DPTU8B8<DPTStatusActType>
    {
        private static readonly LogManagerFactory Logger = TaldaLor.Common.Utils.CommonLogging.LogManager.GetLogger<DPTStatusAct>();
        public DPTStatusAct() : base(IDs.DPT_STATUS_ACT, "Actuator Error Status", new ValueLimit(0, 2))
        {
        }

        public override bool HandleTelegram(byte[] payload)
        {
            // The base check runs first, so payload is known to be long enough before payload[6]
            // is read.
            if (base.HandleTelegram(payload) == false)
                return false;

            // A byte above 36 rejects the whole telegram and leaves the value unchanged.
            if (payload[6] > 36)
            {
                Logger.Warn("Invalid Value: {0}", payload[6]);
                return false;
            }
            return true;
        }
    }
}
