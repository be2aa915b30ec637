using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTLockSignType : DPTU8B8Type
    {
        public byte PwrReduction
        {
            get
            {
                return ByteVal;
            }
            set
            {
                ByteVal = value;
            }
        }

        public bool LockRequest
        {
            get
            {
                // Bit 0 of StatusCommandVal holds the lock request.
                return Extensions.BitBoolValue(StatusCommandVal, 0);
            }
            set
            {
                StatusCommandVal = Extensions.BoolToBit(StatusCommandVal, 0, value);
            }
        }

        public CriticalValues Type
        {
            get
            {
                // Type is read from and written to StatusCommandVal at position 1, apart from the lock flag
                // at bit 0.
                return (CriticalValues)Extensions.BitIntValue(StatusCommandVal, 1);
            }
            set
            {
                StatusCommandVal = Extensions.IntToBit(StatusCommandVal, 1, (int)value);
            }
        }
    }
}
