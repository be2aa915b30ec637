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
                return U8Value;
            }
            set
            {
                U8Value = value;
            }
        }

        public bool LockRequest
        {
            get
            {
                // Bit 0 of B8Value holds the lock request.
                return Extensions.BitBoolValue(B8Value, 0);
            }
            set
            {
                B8Value = Extensions.BoolToBit(B8Value, 0, value);
            }
        }

        public CriticalValues Type
        {
            get
            {
                // Type is read from and written to B8Value at position 1, apart from the lock flag
                // at bit 0.
                return (CriticalValues)Extensions.BitIntValue(B8Value, 1);
            }
            set
            {
                B8Value = Extensions.IntToBit(B8Value, 1, (int)value);
            }
        }
    }
}
