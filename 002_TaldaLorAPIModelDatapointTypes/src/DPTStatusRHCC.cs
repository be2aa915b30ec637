/*
 * Converts the status datapoint with ID 22.101 between a telegram payload and a flags object.
 * HandleTelegram checks the payload length, requires byte 0 to be zero and the reserved position
 * of byte 1 to be clear, then decodes bytes 1 and 2 into a new DPTStatusRHCCType with SetData and
 * stores it through SetValue. GetData goes the other way and packs the current Value's flags into
 * a byte array.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTStatusRHCC : StructuredDPT<DPTStatusRHCCType>
    {
        private static readonly LogManagerFactory _log = LogManager.GetLogger<DPTStatusRHCC>();
        private const int DATA_LENGTH = 16;

        public DPTStatusRHCC()
        {
            ID = "22.101";
            Name = "DPT_Status_RHCC";
            DataLengthInBits = 16;
            // Starting with a fresh flags object means GetData's cast has a non-null value before
            // any telegram arrives.
            Value = new DPTStatusRHCCType();
        }

        public override byte[] GetData()
        {
            // The cast relies on Value holding a DPTStatusRHCCType, which the constructor sets and
            // HandleTelegram keeps.
            var cdata = (DPTStatusRHCCType)Value;

            return cdata.GetData();
        }

        public override bool HandleTelegram(byte[] payload)
        {
            var ret = false;

            // This check rejects input before any parsing, so Value stays unchanged and the method
            // returns false for a payload of the wrong length.
            if (payload.Length != GetDataLength())
            {
                _log.Warn("Invalid payload count -> {0} | expected {1}", payload.Length, GetDataLength());
                return ret;
            }

            // GetData never writes byte 0, so any nonzero value there is refused.
            if(payload[0] > 0)
            {
                _log.Warn("unsupported byte at 0: {0} | expected {1}", payload[0], 0);
                return ret;
            }

            var b1 = payload[1];

            // SetData maps no property to position 7 of byte 1, and the telegram is refused when
            // CheckReservedBits(7) returns false.
            var rc = b1.CheckReservedBits(7);

            if (!rc)
            {
                _log.Warn("payload has set reserved bites");
                return ret;
            }

            // The result of SetValue becomes the return value, so a failed SetValue also yields
            // false.
            var value = new DPTStatusRHCCType();
            value.SetData(payload);

            ret = SetValue(value);

            return ret;
        }
    }

    public class DPTStatusRHCCType
    {
        public HeatCoolMode HeatCoolMode { get; set; }
        public bool StatusEcoC { get; set; }
        public bool StatusPreCool { get; set; }
        public bool CoolingDisabled { get; set; }
        public bool DewPointStatus { get; set; }
        public bool FrostAlarm { get; set; }
        public bool OverheatAlarm { get; set; }
        public bool Fault { get; set; }
        public bool StatusEcoH { get; set; }
        public bool TempFlowLimit { get; set; }
        public bool TempReturnLimit { get; set; }
        public bool StatusMorningBoostH { get; set; }
        public bool StatusStartOptim { get; set; }
        public bool StatusStopOptim { get; set; }
        public bool HeatingDisabled { get; set; }

        internal byte[] GetData()
        {
            // The array has three bytes and byte 0 stays zero. For example, if only Fault and
            // HeatingDisabled are true, byte 2 gets positions 0 and 7 set and byte 1 keeps only
            // the HeatCoolMode bits.
            var data = new byte[3];

            data[1] = data[1].IntToBit(0, (int)HeatCoolMode);
            data[1] = data[1].BoolToBit(1, StatusEcoC);
            data[1] = data[1].BoolToBit(2, StatusPreCool);
            data[1] = data[1].BoolToBit(3, CoolingDisabled);
            data[1] = data[1].BoolToBit(4, DewPointStatus);
            data[1] = data[1].BoolToBit(5, FrostAlarm);
            data[1] = data[1].BoolToBit(6, OverheatAlarm);

            data[2] = data[2].BoolToBit(0, Fault);
            data[2] = data[2].BoolToBit(1, StatusEcoH);
            data[2] = data[2].BoolToBit(2, TempFlowLimit);
            data[2] = data[2].BoolToBit(3, TempReturnLimit);
            data[2] = data[2].BoolToBit(4, StatusMorningBoostH);
            data[2] = data[2].BoolToBit(5, StatusStartOptim);
            data[2] = data[2].BoolToBit(6, StatusStopOptim);
            data[2] = data[2].BoolToBit(7, HeatingDisabled);

            return data;
        }

        internal void SetData(byte[] data)
        {
            // This method reads indices 1 and 2 with no length check, so callers must pass at
            // least three bytes. HandleTelegram runs its length guard first.
            HeatCoolMode = (HeatCoolMode)data[1].BitIntValue(0);
            StatusEcoC = data[1].BitBoolValue(1);
            StatusPreCool = data[1].BitBoolValue(2);
            CoolingDisabled = data[1].BitBoolValue(3);
            DewPointStatus = data[1].BitBoolValue(4);
            FrostAlarm = data[1].BitBoolValue(5);
            OverheatAlarm = data[1].BitBoolValue(6);

            Fault = data[2].BitBoolValue(0);
            StatusEcoH = data[2].BitBoolValue(1);
            TempFlowLimit = data[2].BitBoolValue(2);
            TempReturnLimit = data[2].BitBoolValue(3);
            StatusMorningBoostH = data[2].BitBoolValue(4);
            StatusStartOptim = data[2].BitBoolValue(5);
            StatusStopOptim = data[2].BitBoolValue(6);
            HeatingDisabled = data[2].BitBoolValue(7);
        }
    }
}
