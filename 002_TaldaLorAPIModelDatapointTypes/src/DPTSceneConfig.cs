/*
 * Models datapoint type 238.001, which packs a scene number, an activation flag and a
 * storage-function flag into one data byte. DPTSceneConfigType holds the three fields. GetData
 * packs them into byte 1 of a two-byte array. HandleTelegram checks the payload length and that
 * the first byte is zero, then decodes into a fresh value passed to SetValue. Both directions put
 * the storage function in bit 7, activation in bit 6 and the scene number in bits 0 to 5.
 */
using System.Diagnostics;
using TaldaLor.API.Model.Properties;
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Plain mutable holder for the three decoded fields; it does no range checking of its own.
    /// </summary>
    public class DPTSceneConfigType
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private int sceneNumber = default(int);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private SceneActivation sceneActivation = default(SceneActivation);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private StorageFunction storageFunction = default(StorageFunction);

        public int SceneNumber {
            get => sceneNumber;
            set => sceneNumber = value;
        }

        public SceneActivation SceneActivation {
            get => sceneActivation;
            set => sceneActivation = value;
        }

        public StorageFunction StorageFunction {
            get => storageFunction;
            set => storageFunction = value;
        }

        public DPTSceneConfigType()
        {
        }

        public override string ToString() {
            return string.Format(Resources.DPTSceneConfigType_ToString, SceneNumber, SceneActivation, StorageFunction);
        }
    }

    public class DPTSceneConfig : StructuredDPT<DPTSceneConfigType>
    {
        private const int MAX_SIZE = 8;
        
        public DPTSceneConfig() : base()
        {
            this.ID = "238.001";
            this.Name = "DPT_SceneConfig";
            this.DataLengthInBits = 8;
            Value = new DPTSceneConfigType();
        }

        public override byte[] GetData()
        {
            // Byte 0 stays zero and every field goes into byte 1. Example: storage 1, activation 0
            // and scene 5 give 1, then 2 after the first shift, then 0x80 | 5 = 0x85.
            var result = new byte[2];
            result[1] = (byte) GetValue().StorageFunction;
            result[1] = (byte) ((result[1] << 1) | (byte) GetValue().SceneActivation);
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
                LOG.Warn(Resources.DPTSceneConfig_HandleTelegram_unused_bits_, payload[0], 0);
                return false;
            }

            // Decoding into a new object leaves the current value object unmodified here. Decoding
            // 0x85 gives scene 0x85 & 0x3F = 5, activation (0x85 >> 6) & 1 = 0 and storage (0x85
            // >> 7) & 1 = 1.
            var newSceneConfigType = new DPTSceneConfigType();
            newSceneConfigType.SceneNumber = (payload[1] & 0x3f); 
            newSceneConfigType.SceneActivation = (SceneActivation)((payload[1] >> 6) & 0x01); 
            newSceneConfigType.StorageFunction = (StorageFunction)((payload[1] >> 7) & 0x01); 

            return SetValue(newSceneConfigType);
        }

        /// <summary>
        /// Only the scene number is checked, against 0..63, the range that fits the six bits it
        /// occupies.
        /// </summary>
        internal override bool ValidateValue(DPTSceneConfigType value)
        {
            return 0 <= value.SceneNumber && value.SceneNumber <= 63;
        }

        private static readonly LogManagerFactory LOG = LogManager.GetLogger<DPTSceneConfig>();
    }
}
