/*
 * Models datapoint type 18.001: a scene number in bits 0 to 5 and a control flag in bit 7 of one
 * data byte. DPTSceneControlType holds the two fields. GetData packs them into byte 1 of a
 * two-byte array. HandleTelegram checks the length, a zero first byte and a clear bit 6, then
 * decodes into a fresh value passed to SetValue.
 */
using System.Diagnostics;
using TaldaLor.API.Model.Properties;
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTSceneControlType
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private SceneControl sceneControl = default(SceneControl);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int sceneNumber;

        public SceneControl SceneControl {
            get => sceneControl;
            set => sceneControl = value;
        }

        public int SceneNumber {
            get => sceneNumber;
            set => sceneNumber = value;
        }

        public override string ToString() {
            return string.Format(Resources.DPTSceneControlType_ToString, this.SceneControl, this.SceneNumber
                );
        }
    }

    public class DPTSceneControl : StructuredDPT<DPTSceneControlType>
    {
        private const int MAX_SIZE = 8;
        
        public DPTSceneControl() : base()
        {
            this.ID = "18.001";
            this.Name = "DPT_SceneControl";
            this.DataLengthInBits = 8;
            Value = new DPTSceneControlType();
        }

        public override byte[] GetData()
        {
            // Byte 0 stays zero and bit 6 of byte 1 stays clear. Example: control 1 and scene 10
            // give 1 << 7 = 0x80, then 0x80 | 10 = 0x8A.
            var result = new byte[2];
            result[1] = (byte) GetValue().SceneControl;
            result[1] = (byte) ((result[1] << 7) | (byte) GetValue().SceneNumber);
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
                LOG.Warn(Resources.DPTSceneControl_HandleTelegram_unused_bits_, payload[0], 0);
                return false;
            }

            // Bit 6 has no field in this layout, so a telegram with it set is refused rather than
            // having the bit silently dropped by the masks below.
            if (((payload[1] >> 6) & 0x01) > 0)
            {
                LOG.Warn(Resources.DPTSceneControl_HandleTelegram_);
                return false;
            }

            var newSceneControlType = new DPTSceneControlType();
            // Decoding 0x8A gives scene 0x8A & 0x3F = 10 and control (0x8A >> 7) & 1 = 1.
            newSceneControlType.SceneNumber = (payload[1] & 0x3f); 
            newSceneControlType.SceneControl = (SceneControl)((payload[1] >> 7) & 0x01); 

            return SetValue(newSceneControlType);
        }

        internal override bool ValidateValue(DPTSceneControlType value)
        {
            // The accepted range is 0..63.
            return 0 <= value.SceneNumber && value.SceneNumber <= 63;
        }

        private static readonly LogManagerFactory LOG = LogManager.GetLogger<DPTSceneControl>();
    }
}
