using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTStatusBOC : DPTV16U8B16<DPTStatusBOCType>
    {
        private static readonly LogManagerFactory Log = LogManager.GetLogger<DPTStatusBOC>();

        #region Ctor

        /// <summary>
        /// The first limit bounds the value to 18..19. The second bounds the update indicator from
        /// ValueUpdatedInData to ConflictInData.
        /// </summary>
        public DPTStatusBOC() : base("Status_BOC",
            "20.105",
            UoM.NONE,
            new ValueLimit(18, 19),
            new ValueLimit((byte)UpdateIndicator.ValueUpdatedInData, (byte)UpdateIndicator.ConflictInData))
        {
        }

        #endregion //Ctor

        public override bool HandleTelegram(byte[] payload)
        {
            if (!base.HandleTelegram(payload))
                return false;

            // Rejects any update indicator above ConflictInData, so only the enum's known range up
            // to it passes. The base check runs first.
            if (payload[14] > (byte)UpdateIndicator.ConflictInData)
            {
                Log.Warn("Unexpected UpdateIndicator version ({0}), sending data unlikely to be accepted!", payload[14]);
                return false;
            }

            return true;
        }
    }
}
