/*
 * Wraps a heat-producer specification value as a datapoint. GetData hands serialization to the
 * value's ToPayload. HandleTelegram decodes an incoming payload only after checking its length, a
 * zero first byte and a known burner type, then stores it through SetValue. ValidateValue bounds
 * the nominal power and stage limit fields.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using System;

namespace TaldaLor.API.Model.DatapointTypes
{
    // DPT_SpecHeatProd (10.1000)
    public class DPTSpecHeatProd : StructuredDPT<DPTSpecHeatProdType>
    {
        private static readonly LogManagerFactory log = LogManager.GetLogger<DPTSpecHeatProd>();
        private const int dataLength = 40;

        // according DIN EN ISO 50001 within kW (Kilo Watts)
        //  0x0000 to 0xFFFF
        //  0 to 262 140 kW

        // P_eco / 4 according DIN EN 15316-4-1
        private ValueLimit limitPnom = new ValueLimit(0x0000, (ushort)(0xFFFF >> 2));

        // Bstag/Limit / 2
        // Free in {000 001 010 011 100 101 110 111}
        //  0x00 to 0xFF
        //  0 to 7
        private ValueLimit limitBstageLimit = new ValueLimit(0x00, (ushort)(0xFF >> 5));

        public DPTSpecHeatProd()
        {
            ID = "10.1000";
            Name = "DPT_SpecHeatProd";
            DataLengthInBits = 44;

            Value = new DPTSpecHeatProdType();
        }

        public override byte[] GetData()
        {
            byte[] payload = null;
            payload = (Value as DPTSpecHeatProdType).ToPayload();
            return payload;
        }
        

        public override bool HandleTelegram(byte[] payload)
        {
            bool success = false;

            // Length must equal GetDataLength() exactly; shorter or longer payloads are logged and
            // rejected.
            if (payload.Length != GetDataLength())
            {
                log.Warn("The payload length {0} does not math the data length {1} for this DPT! The datagram cannot get decoded as requested!", payload.Length, GetDataLength());
                goto exitPoint;
            }

            // Byte 0 carries no value field and must be zero.
            if (payload[0] > 0)
            {
                log.Warn("The payload first array element value {0} has an unknown value and will be ignored! Enforce first element to {1}", payload[0], 0);
                goto exitPoint;
            }

            // Byte 4 holds the burner type; checking it here means FromPayload's enum cast never
            // stores an undefined member on this path.
            if (!Enum.IsDefined(typeof(BurnerTypeValue), (int)payload[4]))
            {
                log.Warn("The {0} '{1}' is not part of the enum! This DPT cannot be decoded! ValueError: {2}", nameof(BurnerTypeValue), (int)payload[4], BitConverter.ToString(payload));
                goto exitPoint;
            }

            {
                  DPTSpecHeatProdType dataObject = new DPTSpecHeatProdType();
                  // FromPayload reads bytes 1 to 5 at fixed positions, so it runs only after the
                  // checks above.
                  dataObject.FromPayload(payload);
                  // SetValue decides the result, so a fully decoded value can still be refused.
                  success = SetValue(dataObject);
            }

        exitPoint:
            return success;
        }

        /// <summary>
        /// Range check: Pnom must be 0 to 16383 (0xFFFF &gt;&gt; 2) and BstageLimit 0 to 7 (0xFF
        /// &gt;&gt; 5).
        /// </summary>
        internal override bool ValidateValue(DPTSpecHeatProdType dpt)
        {
            bool isValid = false;

            switch (dpt)
            {
                // A null argument matches no case and leaves isValid false.
                case DPTSpecHeatProdType data:
                    {
                        // For example Pnom 16383 with BstageLimit 7 passes, while Pnom 16384 or
                        // BstageLimit 8 fails.
                        if (data.Pnom >= limitPnom.MinValue && data.Pnom <= limitPnom.MaxValue && data.BstageLimit >= limitBstageLimit.MinValue && data.BstageLimit <= limitBstageLimit.MaxValue)
                            isValid = true;
                    }
                    break;
            }

            return isValid;
        }
    }
}
