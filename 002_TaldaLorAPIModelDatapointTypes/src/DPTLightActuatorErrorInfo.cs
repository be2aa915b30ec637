/*
 * Models datapoint 216.1200 as a structured value held in a DPTLightActuatorErrorInfoType. GetData
 * serialises the current value through that type, and HandleTelegram validates an incoming payload
 * before it replaces the value. A telegram is accepted only if its length equals GetDataLength(),
 * byte 0 is zero and byte 1 passes the reserved-bit check for bit 7. Each rejection logs a warning
 * and returns false.
 */
using System;
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// 216.1200
    /// </summary>
    public class DPTLightActuatorErrorInfo : StructuredDPT<DPTLightActuatorErrorInfoType>
    {
        private static readonly LogManagerFactory Log = LogManager.GetLogger<DPTLightActuatorErrorInfo>();

        private const int DataLength = 8;

        public DPTLightActuatorErrorInfo()
        {
            ID = "216.1200";
            Name = "DPTLightActuatorErrorInfo";
            DataLengthInBits = DataLength;

            Value = new DPTLightActuatorErrorInfoType();
        }

        public override byte[] GetData()
        {
            return GetValue().GetDataBytes();
        }

        public override bool HandleTelegram(byte[] payload)
        {
            if (payload.Length != GetDataLength())
            {
                Log.Warn("Telegram wrong length. Length: {0}; DataLength: {1}!", payload.Length, GetDataLength());
                return false;
            }
            else
            {
                //check reserved - byte 0 is not used
                if (payload[0] > 0)
                {
                    Log.Warn("Wrong telegram data found: Byte 0 is: {0}. No reserved bytes in {1}. least significant bits!", payload[0], 0);
                    return false;
                }
                else
                {

                    // Only byte 1 is checked here; the whole payload, including byte 0, is decoded
                    // by SetDataBytes below.
                    var bitHigh = payload[1];

                    if (Extensions.CheckReservedBits(bitHigh, new int[] { 7 }))
                    {
                        // The new value object is filled and passed to SetValue only after all
                        // checks pass, so a rejected telegram leaves the current value as it was.
                        var value = new DPTLightActuatorErrorInfoType();

                        value.SetDataBytes(payload);

                        return SetValue(value);

                    }
                    else
                    {
                        Log.Warn("Wrong telegram data found: Byte 1 with wrong reserved bits. Value: {0}", payload[1]);
                        return false;
                    }


                }
            }
        }
    }
}
