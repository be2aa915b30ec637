using System;
using System.Collections.Generic;
using System.Text;
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    /*
        Data type:  horizontal temperature with abs. note

        This data structure describes the data type "temperature
        and control information"

        Function:
        This data structure is used within heating, ventilating and air-
        conditioning applications. The purpose is to allow start and stop
        priorities to be combined with quality of energy information. In addition
        it also transmits controller functionality variables, such as frost
        protection, or anti-legionella states

        Encoding:
        like 6 DPT1.003 + V16 TempFlowDem + U8 TempLimit, 32bits LSB -> MSB

        This datapoint has 13 fields containing:
        bOOL EmergDem: Emergency flag
        bOOL AuxAllSeasonReq: request auxiliary heating or cooling production (not important whether or not seasonal)
        bOOL SystemPumpReq: system function - pump, overrides WDP_SystemPumpReq
        bOOL DHWLegioReq: request in DHW has been switched on to avoid legionella
        bOOL DemValid: TempFlowDem is valid
        bOOL AbsLoadPriority: absolute load priority is required
        bOOL ShiftLoadPriority: shift load priority is required
        bOOL MaxTempLimit: maximum temperature limit has been reached (inverse!)
        bOOL MinTempLimit: minimum temperature limit has been reached
        bOOL DHWReq: DHW load required
        bOOL RoomCtrlReq: room control load required
        bOOL VentReq: ventilation load required
        V16 TempFlowDem …°C: temperature demand

        Encoding DHW_SystemPumpReq:
        Value | Signification
        00      OFF - disable system pumps
        01      ON - enable system pumps
        02      no request

        Encoding DHW_TempLimit:
        Value       Data type 
        0…+670 760  F16           
        671 280     Data not valid

        Encoding DHW_LoadPriority:
        Value           Data type
        00b             SD - Sliding window
        01b             PABS - Absolute priority
        10b             NONE - no priority
        11b             LPS - shift priority

        Encoding DHW_EmergPrioFlag: Emergency flag
        Value       Data type
        0           Normal
        1           Alarm
    */

    public class DPTTempFlowWaterDemAbsType
    {
        /// <summary>
        /// V16 TempFlowDem demand supply temperature
        /// </summary>
        /// <value>The temperature flow dem.</value>
        public float TempFlowDem
        {
            get;
            set;
        }

        /// <summary>
        /// bOOL AuxAllSeasonReq heating or cooling production (not important whether or not seasonal)
        /// </summary>
        /// <value><c>true</c> if [aux all season req]; otherwise, <c>false</c>.</value>
        public bool AuxAllSeasonReq
        {
            get;
            set;
        }

        /// <summary>
        /// bOOL SystemPumpReq: system function – pump, overrides WDP_SystemPumpReq
        /// </summary>
        /// <value><c>true</c> if [system pump req]; otherwise, <c>false</c>.</value>
        public bool SystemPumpReq
        {
            get;
            set;
        }

        /// <summary>
        /// bOOL EmergDem: Emergency flag
        /// </summary>
        /// <value><c>true</c> if [emerg dem]; otherwise, <c>false</c>.</value>
        public bool EmergDem
        {
            get;
            set;
        }

        /// <summary>
        /// bOOL DHWLegioReq: request in DHW has been switched on to avoid legionella
        /// </summary>
        /// <value><c>true</c> if [DHW legio req]; otherwise, <c>false</c>.</value>
        public bool DHWLegioReq
        {
            get;
            set;
        }

        /// <summary>
        /// bOOL DemValid: TempFlowDem is valid
        /// </summary>
        /// <value><c>true</c> if [dem valid]; otherwise, <c>false</c>.</value>
        public bool DemValid
        {
            get;
            set;
        }

        /// <summary>
        /// bOOL AbsLoadPriority: absolute load priority is required
        /// </summary>
        /// <value><c>true</c> if [abs load priority]; otherwise, <c>false</c>.</value>
        public bool AbsLoadPriority
        {
            get;
            set;
        }

        /// <summary>
        /// bOOL ShiftLoadPriority: shift load priority is required
        /// </summary>
        /// <value><c>true</c> if [shift load priority]; otherwise, <c>false</c>.</value>
        public bool ShiftLoadPriority
        {
            get;
            set;
        }

        /// <summary>
        /// bOOL MaxTempLimit: maximum temperature limit has been reached (inverse!)
        /// </summary>
        /// <value><c>true</c> if [maximum temperature limit]; otherwise, <c>false</c>.</value>
        public bool MaxTempLimit
        {
            get;
            set;
        }

        /// <summary>
        /// bOOL MinTempLimit: minimum temperature limit has been reached
        /// </summary>
        /// <value><c>true</c> if [minimum temperature limit]; otherwise, <c>false</c>.</value>
        public bool MinTempLimit
        {
            get;
            set;
        }

        /// <summary>
        /// bOOL DHWReq: DHW load required
        /// </summary>
        /// <value><c>true</c> if [DHW req]; otherwise, <c>false</c>.</value>
        public bool DHWReq
        {
            get;
            set;
        }

        /// <summary>
        /// bOOL RoomCtrlReq: room control load required
        /// </summary>
        /// <value><c>true</c> if [room control req]; otherwise, <c>false</c>.</value>
        public bool RoomCtrlReq
        {
            get;
            set;
        }

        /// <summary>
        /// bOOL VentReq: ventilation load required
        /// </summary>
        /// <value><c>true</c> if [no vent request]; otherwise, <c>false</c>.</value>
        public bool VentReq
        {
            get;
            set;
        }

        /// <summary>
        /// The flags must use the same byte indices and bit positions as SetData, or a value does
        /// not survive a round trip.
        /// </summary>
        internal byte[] GetData()
        {
            byte[] data = new byte[9];

            // The temperature is scaled by 10 and stored as a signed 16-bit value at index 1. For
            // example, 55.3 °C becomes 553. Convert.ToInt16 rounds to the nearest integer and
            // throws OverflowException beyond about ±3276.7 °C.
            Extensions.Encode(Convert.ToInt16(TempFlowDem * 10)).CopyTo(data, 1);
            data[3] = data[3].BoolToBit(0, AuxAllSeasonReq);
            data[3] = data[3].BoolToBit(1, SystemPumpReq);
            data[3] = data[3].BoolToBit(3, DHWLegioReq);
            data[3] = data[3].BoolToBit(6, EmergDem);
            data[14] = data[14].BoolToBit(0, DemValid);
            data[14] = data[14].BoolToBit(1, AbsLoadPriority);
            data[14] = data[14].BoolToBit(3, MaxTempLimit);
            data[14] = data[14].BoolToBit(4, RoomCtrlReq);
            data[14] = data[14].BoolToBit(6, ShiftLoadPriority);
            data[14] = data[14].BoolToBit(8, VentReq);
            data[14] = data[14].BoolToBit(9, DHWReq);
            data[14] = data[14].BoolToBit(14, MinTempLimit);

            return data;
        }

        internal void SetData(byte[] payload)
        {
            // This reverses the scaling in GetData. For example, the raw value 553 decodes to
            // 55.3f. Only whole tenths are kept.
            TempFlowDem = Extensions.DecodeInt16(payload, 1) / 10.0f;
            // Byte 3 holds the request and emergency flags. Byte 14 holds the validity, priority,
            // limit and load flags. These indices are read without any length check here, so the
            // caller must supply a large enough payload.
            AuxAllSeasonReq = Extensions.BitBoolValue(payload[3], 0);
            SystemPumpReq = Extensions.BitBoolValue(payload[3], 1);
            DHWLegioReq = Extensions.BitBoolValue(payload[3], 3);
            EmergDem = Extensions.BitBoolValue(payload[3], 6);
            DemValid = Extensions.BitBoolValue(payload[14], 0);
            AbsLoadPriority = Extensions.BitBoolValue(payload[14], 1);
            MaxTempLimit = Extensions.BitBoolValue(payload[14], 3);
            RoomCtrlReq = Extensions.BitBoolValue(payload[14], 4);
            ShiftLoadPriority = Extensions.BitBoolValue(payload[14], 6);
            VentReq = Extensions.BitBoolValue(payload[14], 8);
            DHWReq = Extensions.BitBoolValue(payload[14], 9);
            MinTempLimit = Extensions.BitBoolValue(payload[14], 14);
        }
    }

    public class DPTTempFlowWaterDemAbs : StructuredDPT<DPTTempFlowWaterDemAbsType>
    {
        private const int DATALENGTH_MIN = 32;
        /// <summary>
        /// One logger is shared by all instances of this type.
        /// </summary>
        private static readonly LogManagerFactory logger = LogManager.GetLogger<DPTTempFlowWaterDemAbs>();
        private ValueLimit tempFlowDemLimit;

        public DPTTempFlowWaterDemAbs()
        {
            ID = "DPT_HVACAbsNextType";
            Name = "horizontal temperature with abs. note";
            tempFlowDemLimit = new ValueLimit(-670760, 670760);
            // 32 + 2 + 5 + 2 + 9 + 3 + 2 = 55 bits.
            DataLengthInBits = 32 + 2 + 5 + 2 + 9 + 3 + 2;
            Value = new DPTTempFlowWaterDemAbsType();
        }

        public override byte[] GetData()
        {
            return GetValue().GetData();
        }

        public override bool HandleTelegram(byte[] payload)
        {
            bool retValue = false;

            // A telegram of any other size is rejected before decoding. It returns false and
            // leaves the stored value unchanged.
            if (payload.Length != GetDataLength())
            {
                logger.Warn("DPTTempFlowWaterDemAbsType: Payload size {0} doesn't match the DatalengthInBits {1}", payload.Length, GetDataLength());
                return retValue;
            }

            // Only the low two bits are logged as the pump request. The range check below tests
            // the whole byte.
            logger.DebugFormat("DPTTempFlowWaterDemAbsType: DHW_SystemPumpReq: {0:00}", payload[0] & 0b0000_0011);

            // Values above 2 are only logged. The telegram is still decoded and applied.
            if (payload[0] > 2)
                logger.Warn("DPTTempFlowWaterDemAbsType: DHW_SystemPumpReq value out of range {0}", payload[0]);

            // Bit 7 of byte 3 is logged as the emergency priority. The decoded EmergDem flag comes
            // from bit 6.
            logger.DebugFormat("DPTTempOutsideAbsType: DHW_EmergPrio value {0:00}", (payload[3] & 0b1000_0000) >> 7);

            // Decoding goes into a new instance, so the stored value is replaced only through
            // SetValue.
            var val = new DPTTempFlowWaterDemAbsType();

            val.SetData(payload);

            // The result of SetValue becomes the return value of HandleTelegram.
            retValue = SetValue(val);

            return retValue;
        }

        internal override bool ValidateValue(DPTTempFlowWaterDemAbsType value)
        {
            // True when TempFlowDem lies within -670760 to 670760; values exactly on a bound pass.
            bool result = !(value.TempFlowDem < tempFlowDemLimit.MinValue || value.TempFlowDem > tempFlowDemLimit.MaxValue);

            return result;
        }
    }
}
