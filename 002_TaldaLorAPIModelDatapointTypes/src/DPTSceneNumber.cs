/*
 * Models datapoint type 17.001, a bare scene number from 0 to 63 carried in the second byte of a
 * two-byte payload. GetData writes the number out directly. HandleTelegram reverses that after
 * checking the length, a zero first byte and bit positions 6 and 7.
 */
using TaldaLor.API.Model.Properties;
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTSceneNumber : SimpleDPT<int>
    {
        private const int MAX_SIZE = 8;

        public DPTSceneNumber()
        {
            this.ID = "17.001";
            this.Name = "DPT_SceneNumber";
            this.DataLengthInBits = 8;
            Value = 0;
        }

        public override byte[] GetData()
        {
            var result = new byte[2];
            result[0] = 0;
            // The cast keeps only the low eight bits, so a value within 0..63 lands in bits 0 to
            // 5.
            result[1] = (byte) GetValue();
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
                LOG.Warn(Resources.DPTSceneNumber_HandleTelegram_unused_bits_, payload[0], 0);
                return false;
            }

            if (payload[1].CheckReservedBits(6, 7) == false)
            {
                LOG.Warn(Resources.DPTSceneNumber_HandleTelegram_reserved_bits_, payload[1]);
                return false;
            }

            // The byte is taken whole with no mask, so bits 6 and 7 count toward the value; 0x2A
            // gives 42.
            var newVal = payload[1];                    
            return SetValue(newVal);
        }

        internal override bool ValidateValue(int value)
        {
            return 0 <= value && value <= 63;
        }

        private static readonly LogManagerFactory LOG = LogManager.GetLogger<DPTSceneNumber>();
    }
}
