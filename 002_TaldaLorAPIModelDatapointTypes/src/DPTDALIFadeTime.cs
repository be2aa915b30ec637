using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTDALIFadeTimeType
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private Dictionary<int, float> iDict;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private float value;

        /// <summary>
        /// variable iDict
        /// </summary>
        internal Dictionary<int, float> Idict
        {
            get => iDict;
            set => iDict = value;
        }

        /// <summary>
        /// DALI fade time value
        /// </summary>
        public float Value
        {
            get => value;
            set => this.value = value;
        }

        /// <summary>
        /// constructor
        /// </summary>
        public DPTDALIFadeTimeType()
        {
            // The key is the telegram value 0..15. The seconds roughly double every two steps (key
            // 2 is 1 s, key 4 is 2 s, key 6 is 4 s). The keys must stay 0..15 to match the range
            // check in HandleTelegram.
            Idict = new Dictionary<int, float>();

            Idict.Add(0, 0);
            Idict.Add(1, 0.7f);
            Idict.Add(2, 1);
            Idict.Add(3, 1.4f);
            Idict.Add(4, 2f);
            Idict.Add(5, 2.8f);
            Idict.Add(6, 4);
            Idict.Add(7, 5.7f);
            Idict.Add(8, 8);
            Idict.Add(9, 11.3f);
            Idict.Add(10, 16f);
            Idict.Add(11, 22.6f);
            Idict.Add(12, 32f);
            Idict.Add(13, 45.3f);
            Idict.Add(14, 64f);
            Idict.Add(15, 90.5f);
        }

        /// <summary>
        /// Converts the given type value to a byte array, which is being send to the KNX bus.
        /// </summary>
        internal byte[] ConvertToTelegram()
        {
            var payload = new byte[2];
            // Value must exactly equal one of the float entries in the table, otherwise First
            // throws InvalidOperationException. For example, Value 4 gives key 6 and the payload
            // {0, 6}.
            var kvp = Idict.First(i => i.Value.Equals(Value));

            payload[1] = Convert.ToByte(kvp.Key);

            return payload;
        }

        /// <summary>
        /// Converts the KNX bus telegram to the value of the type.
        /// </summary>
        /// <param name="payload">The payload send out by the KNX bus.</param>
        internal void SetFromTelegram(byte[] payload)
        {
            // The indexer throws KeyNotFoundException for any byte above 15, so the byte must be
            // range-checked before this call.
            Value = Idict[payload[1]];
        }
    }

    public class DPTDALIFadeTime : StructuredDPT<DPTDALIFadeTimeType>
    {
        private const int Precision = 8;
        private static readonly LogManagerFactory Log = LogManager.GetLogger<DPTDALIFadeTime>();

        public DPTDALIFadeTime()
        {
            ID = "9.xx6";
            Name = "DALIFadeTime";
            DataLengthInBits = 5;
            Value = new DPTDALIFadeTimeType();
        }

        public override byte[] GetData()
        {
            var payload = (Value as DPTDALIFadeTimeType).ConvertToTelegram();

            return payload;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            if (payload.Length != GetDataLength())
            {
                Log.Warn($"Payload wrong length! Payload is '{payload.Length}', datatype expects '{GetDataLength()}'!");
                return false;
            }

            if (payload[0] > 0)
            {
                Log.Warn(
                    $"DALIFadeTimeType data is out of range: '{payload[0]}' incoming but should be '0'!.");
                return false;
            }

            // This check runs before SetFromTelegram because the table only has keys 0..15.
            if (payload[1] > 15)
            {
                Log.Warn(
                    $"DALIFadeTimeType data is out of range: '{payload[1]}' incoming but should be '0..15'!.");
                return false;
            }

            var newValue = new DPTDALIFadeTimeType();
            newValue.SetFromTelegram(payload);

            //set the value
            var ret = SetValue(newValue);

            return ret;
        }
    }
}
