/*
 * Models datapoint type 26.001: a scene number in bits 0 to 5 and an info flag in bit 6 of one
 * data byte. DPTSceneInfoType holds both fields. GetData packs them into byte 1 of a two-byte
 * array. HandleTelegram checks the length, a zero first byte and bit 7 through CheckReservedBits,
 * then decodes into a fresh value passed to SetValue.
 */
using System.Diagnostics;
using TaldaLor.API.Model.Properties;
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTSceneInfoType
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private SceneInfo sceneInfo = default(SceneInfo);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int sceneNumber;

        public SceneInfo SceneInfo {
            get => sceneInfo;
            set => sceneInfo = value;
        }

        public int SceneNumber {
            get => sceneNumber;
            set => sceneNumber = value;
        }

        public override string ToString() {
            return string.Format(Resources.DPTSceneInfoType_ToString, this.SceneInfo, this.SceneNumber);
        }
    }

    public class DPTSceneInfo : StructuredDPT<DPTSceneInfoType>
    {
        private const int MAX_SIZE = 8;
        
        public DPTSceneInfo() : base()
        {
            this.ID = "26.001";
            this.Name = "DPT_SceneInfo";
            this.DataLengthInBits = 8;
            Value = new DPTSceneInfoType();
        }

        public override byte[] GetData()
        {
            // Byte 0 and bit 7 of byte 1 stay zero. Example: info 1 and scene 3 give 1 << 6 =
            // 0x40, then 0x40 | 3 = 0x43.
            var result = new byte[2];
            result[1] = (byte) GetValue().SceneInfo;
            result[1] = (byte) ((result[1] << 6) | (byte) GetValue().SceneNumber);
            return result;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            if ((payload.Length == GetDataLength()) == false)
            {
                LOG.Warn(Resources.DPTData_payload_does_not_match_requirements_, payload.Length, GetDataLength());
                return false;
            }
            
            //Unused
            if (payload[0] > 0)       
            {
                LOG.Warn(Resources.DPTSceneInfo_HandleTelegram_unused_bits_, payload[0], 0);
                return false;
            }

            // Bit 7 is never decoded below, so the telegram is refused whenever CheckReservedBits
            // returns false for position 7.
            if (payload[1].CheckReservedBits(7) == false)
            {
                LOG.Warn(Resources.DPTSceneInfo_HandleTelegram_reserved_bits_, payload[1]);
                return false;
            }

            var newSceneInfoType = new DPTSceneInfoType();
            // Decoding 0x43 gives scene 0x43 & 0x3F = 3 and info (0x43 >> 6) & 1 = 1.
            newSceneInfoType.SceneNumber = (payload[1] & 0x3f); 
            newSceneInfoType.SceneInfo = (SceneInfo)((payload[1] >> 6) & 0x01); 

            return SetValue(newSceneInfoType);
        }

        internal override bool ValidateValue(DPTSceneInfoType value)
        {
            return 0 <= value.SceneNumber && value.SceneNumber <= 63;
        }

        private static readonly LogManagerFactory LOG = LogManager.GetLogger<DPTSceneInfo>();
    }
}
