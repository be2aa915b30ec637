#region --- Using Statements ---

using System;
using TaldaLor.Interface;

using TaldaLor.API.Model.Templates;

#endregion

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>Defines the Brightness Colour Temperature Transition type.</summary>
    public class DPTBrightnessColourTemperatureTransitionType
    {
        /// <summary>The 'Value_Time_Period' represents a control value.
        /// The stepping reflects the time horizon 0..6356.4s with a resolution of a 100ms.</summary>
        public double TimePeriod 
        { 
            get; 
            set;
        }

        /// <summary>The 'Value_Absolute_Colour_Temperature' represents a control value.</summary>
        public double AbsoluteColourTemperature 
        { 
            get; 
            set;
        }

        /// <summary>The 'Value_Absolute_Brightness' represents a control value.</summary>
        public Int32 AbsoluteBrightness 
        { 
            get; 
            set;
        }


        /// <summary>Indicates the validity of the 'TimePeriod'.</summary>
        public ValueValid TimePeriodValid 
        { 
            get; 
            set;
        }

        /// <summary>Indicates the validity of the 'AbsoluteColourTemperature'.</summary>
        public ValueValid AbsoluteColourTemperatureValid
        { 
            get; 
            set;
        }

        /// <summary>Indicates the validity of the 'AbsoluteBrightness'.</summary>
        public ValueValid AbsoluteBrightnessValid
        { 
            get; 
            set;
        }


        /// <summary>Returns an empty instance.</summary>
        public DPTBrightnessColourTemperatureTransitionType()
        { 
            TimePeriod = 0;
            AbsoluteColourTemperature = 0;
            AbsoluteBrightness = 0;
            TimePeriodValid = default(ValueValid);
            AbsoluteColourTemperatureValid = default(ValueValid);
            AbsoluteBrightnessValid = default(ValueValid);
        }

        /// <summary>Returns human readable string representation of the Brightness Colour Temperature Transition.</summary>
        public override String ToString()
        {
            string result = string.Format("TimePeriod: {0}, AbsoluteColourTemperature: {1}, AbsoluteBrightness: {2}, ", TimePeriod, AbsoluteColourTemperature, AbsoluteBrightness)
                          + string.Format("Valid: {0}, {1}, {2}", TimePeriodValid, AbsoluteColourTemperatureValid, AbsoluteBrightnessValid);
            return result;
        }
    }

    /// <summary>This is the implementation of the DPTBrightnessColourTemperatureTransition data point type.
    /// <para />Name: DPT_BrightnessColourTemperatureTransition <br />
    /// Number: 250.120 <br />
    /// Unit: s,K,lux</summary>
    public class DPTBrightnessColourTemperatureTransition : StructuredDPT<DPTBrightnessColourTemperatureTransitionType>
    {
        static readonly TaldaLor.Common.Utils.CommonLogging.LogManagerFactory log = TaldaLor.Common.Utils.CommonLogging.LogManager.GetLogger<DPTBrightnessColourTemperatureTransition>();
        private const Int32 numberOfBits = 48;

        /// <summary>Initializes a new instance of the DPTBrightnessColourTemperatureTransition class.</summary>
        public DPTBrightnessColourTemperatureTransition()
        {
            ID = "250.120";
            Name = "DPT_BrightnessColourTemperatureTransition";
            DataLengthInBits = 48;
            Value = new DPTBrightnessColourTemperatureTransitionType();
        }

        public override bool HandleTelegram(byte[] payload)
        {
            if (payload.Length != GetDataLength())
            {
                log.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, GetDataLength());
                return false;
            }

            var value = new DPTBrightnessColourTemperatureTransitionType();
            value.TimePeriod = payload.DecodeUInt16(1) / 10.0;
            value.AbsoluteColourTemperature = payload.DecodeUInt16(3);
            value.AbsoluteBrightness = (int)Math.Round(payload[5] * 100m / 255);
            value.AbsoluteBrightnessValid = (ValueValid)payload[6].BitIntValue(0);
            value.AbsoluteColourTemperatureValid = (ValueValid)payload[6].BitIntValue(1);
            value.TimePeriodValid = (ValueValid)payload[6].BitIntValue(2);
            return SetValue(value);
        }

        /// <summary>Convert the current value to a byte array using the Datapoint Type definition from the KNX specification.
        /// This method throws an Exception if the byte array could not be generated or a ValidationException if the validation of the values was not successful.</summary>
        public override Byte[] GetData()
        {
            // Seven bytes are allocated for 48 bits; index 0 stays zero and the payload takes
            // indices 1..6.
            Byte[] data = new Byte[7];

            // The time is sent in 100 ms units, so 1.5 s becomes 15. Convert.ToUInt16 rounds and
            // throws OverflowException for results below 0 or above 65535.
            Byte[] bytes = BitConverter.GetBytes(Convert.ToUInt16(GetValue().TimePeriod * 10));
            // The bus order is most significant byte first, so the bytes are reversed on
            // little-endian hosts.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            Array.Copy(bytes, 0, data, 1, 2);

            // Kelvin value is sent unscaled as an unsigned 16-bit number; Convert.ToUInt16 rounds
            // fractions and throws outside 0..65535.
            bytes = BitConverter.GetBytes(Convert.ToUInt16(GetValue().AbsoluteColourTemperature));
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            Array.Copy(bytes, 0, data, 3, 2);

            // Percent is mapped to 0..255: 50 gives 127.5, which rounds to 128 because Math.Round
            // on decimal rounds half to even. The Byte cast throws nothing under default unchecked
            // arithmetic but wraps above 100.
            data[5] = (Byte)Math.Round((decimal)(GetValue().AbsoluteBrightness * 255) / 100m);

            // Bit 0 is brightness validity, bit 1 colour temperature validity and bit 2 time
            // period validity, the reverse of the order the values take in octets 1..5.
            data[6] = TaldaLor.Interface.Extensions.IntToBit(data[6], 0, (int)GetValue().AbsoluteBrightnessValid);
            data[6] = TaldaLor.Interface.Extensions.IntToBit(data[6], 1, (int)GetValue().AbsoluteColourTemperatureValid);
            data[6] = TaldaLor.Interface.Extensions.IntToBit(data[6], 2, (int)GetValue().TimePeriodValid);

            return data;
        }

    }
}
