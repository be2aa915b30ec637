using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

// ReSharper disable once CheckNamespace
namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Represents the DPT type structure for Status_CC
    /// </summary>
    public class DPTStatusCCType : DPTV16U8B16Type
    {
        /// <summary>
        /// Temperatur Chiller
        /// </summary>
        public float TempChiller
        {
            // The temperature is stored in the V16 field of the base type.
            get => power;
            set => power = value;
        }

        /// <summary>
        /// Prewarmung Chiller
        /// </summary>
        public byte PrelChiller
        {
            get => b4;
            set => b4 = value;
        }

        /// <summary>
        /// Temperatur Chiller Flag Gültigkeit
        /// </summary>
        public bool TempChillerValid
        {
            // The flags share the status byte b8: bit 0 here, then 1 to 7 below;
            // each setter changes only its own bit.
            get => b8.BitBoolValue(0);
            set => b8 = b8.BoolToBit(0, value);
        }

        /// <summary>
        /// Prewarmung Chiller Flag Gültigkeit
        /// </summary>
        public bool PrelChillerValid
        {
            get => b8.BitBoolValue(1);
            set => b8 = b8.BoolToBit(1, value);
        }
        /// <summary>
        /// Status
        /// </summary>
        public bool Status
        {
            get => b8.BitBoolValue(2);
            set => b8 = b8.BoolToBit(2, value);
        }
        /// <summary>
        /// Fehler
        /// </summary>
        public bool Fault
        {
            get => b8.BitBoolValue(3);
            set => b8 = b8.BoolToBit(3, value);
        }

        /// <summary>
        /// Bit 4 of the flag field.
        /// </summary>
        public bool OffPerm
        {
            get => b8.BitBoolValue(4);
            set => b8 = b8.BoolToBit(4, value);
        }

        /// <summary>
        /// Bit 5 of the flag field.
        /// </summary>
        public bool ReqNextStage
        {
            get => b8.BitBoolValue(5);
            set => b8 = b8.BoolToBit(5, value);
        }

        /// <summary>
        /// Bit 6 of the flag field.
        /// </summary>
        public bool ReqNextChiller
        {
            get => b8.BitBoolValue(6);
            set => b8 = b8.BoolToBit(6, value);
        }

        /// <summary>
        /// Bit 7 of the flag field.
        /// </summary>
        public bool ReducedAvailability
        {
            get => b8.BitBoolValue(7);
            set => b8 = b8.BoolToBit(7, value);
        }
    }

    /// <summary>
    /// Represents the DPT structure for Status_CC
    /// </summary>
    public class DPTStatusCC : DPTV16U8B16<DPTStatusCCType>
    {
        /// <summary>
        /// One logger shared by every instance, created once when the type is first used.
        /// </summary>
        private static readonly LogManagerFactory Log = LogManager.GetLogger<DPTStatusCC>();

        public DPTStatusCC() : base("", "", 19, new ValueLimit(18, 19), new ValueLimit(0, 2))
        {
        }

        /// <inheritdoc />
        public override bool HandleTelegram(byte[] payload)
        {
            // Only payloads that pass the base check reach the index checks below.
            if (!base.HandleTelegram(payload)) return false;

            // Any nonzero byte at index 4 rejects the telegram, even though the base check
            // accepted it; the warning logs byte 1 as the priority.
            if (payload[4] > 0)
            {
                Log.Warn("Keine Temperatur vorhanden. Priorität: {prio}!", payload[1]);
                return false;
            }

            return true;
        }
    }
}
