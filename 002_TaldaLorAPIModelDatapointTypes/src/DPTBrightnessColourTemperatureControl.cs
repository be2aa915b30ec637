#region --- Using Statements ---

using System;

using TaldaLor.Common.Utils.CommonLogging;

using TaldaLor.Interface;

using TaldaLor.API.Model.Templates;

#endregion

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Defines the Brightness Colour Temperature Control type.
    /// </summary>
    public class DPTBrightnessColourTemperatureControlType
    {
        /// <summary>
        /// The 'Value_Code_Colour_Temperature' represents a control value. It refers to the data bit
        /// C of octet #0 and defines the direction of a colour change rate of the colour temperature.
        /// </summary>
        public CodeValue CodeColourTemperature
        {
            get;
            set;
        }

        /// <summary>
        /// The 'Step_Code_Colour_Temperature' defines the stepping of change rate of the colour temperature.
        /// It refers to the data bits SSS of octet #0.
        /// </summary>
        public byte CodeColourTemperatureStep
        {
            // Only the three SSS bits belong here, so keep the value within 0..7; GetData writes
            // it into the octet unmasked.
            get;
            set;
        }

        /// <summary>
        /// The 'Value_Code_Brightness' represents a control value. It refers to the data bit E
        /// of octet #1 and defines the direction of a brightness change rate.
        /// </summary>
        public CodeValue CodeBrightness
        {
            get;
            set;
        }

        /// <summary>
        /// The 'Step_Code_Brightness' defines the stepping of change rate of brightness.
        /// It refers to the data bits 'SSS' of octet #1.
        /// </summary>
        public byte CodeBrightnessStep
        {
            // Only the three SSS bits belong here, so keep the value within 0..7; GetData writes
            // it into the octet unmasked.
            get;
            set;
        }

        /// <summary>
        /// Validity for code colour temperature value
        /// </summary>
        public CodeValid CodeColourTemperatureValid
        {
            get;
            set;
        }
        
        /// <summary>
        /// Validity for code brightness value
        /// </summary>
        public CodeValid CodeBrightnessValid
        {
            get;
            set;
        }
    
        /// <summary>
        /// Returns an empty instance.
        /// </summary>
        public DPTBrightnessColourTemperatureControlType()
        {
            // All fields start at their defaults: step 0 and the default enum members for
            // direction and validity.
            CodeColourTemperature = default(CodeValue);
            CodeColourTemperatureStep = 0;
            CodeBrightness = default(CodeValue);
            CodeBrightnessStep = 0;
            CodeColourTemperatureValid = default(CodeValid);
            CodeBrightnessValid = default(CodeValid);
        }

        /// <summary>
        /// Returns human readable string representation of the 
        /// Brightness Colour Temperature Control.
        /// </summary>
        public override String ToString()
        {
            string result = string.Format("ColourTemperature: {0} (Step: {1}), ", CodeColourTemperature, CodeColourTemperatureStep)
                          + string.Format("Brightness: {0} (Step: {1}), ", CodeBrightness, CodeBrightnessStep)
                          + string.Format("Valid: {0}, {1}", CodeColourTemperatureValid, CodeBrightnessValid);
            return result;
        }
    }

    /// <summary>
    /// This is the implementation of the DPTBrightnessColourTemperatureControl data point type.
    /// </summary>
    /// <remarks>
    /// Name: DPT_BrightnessColourTemperatureControl <br />
    /// Number: 250.600 <br />
    /// Unit: [],lux,K
    /// </remarks>
    public class DPTBrightnessColourTemperatureControl : StructuredDPT<DPTBrightnessColourTemperatureControlType>
    {
        static readonly LogManagerFactory log = LogManager.GetLogger<DPTBrightnessColourTemperatureControl>();
        /// <summary>
        /// 24 bits means three octets on the bus; GetData still allocates four bytes and leaves
        /// index 0 at zero.
        /// </summary>
        private const int numberOfBits = 24;

        /// <summary>
        /// Initializes a new instance of the DPTBrightnessColourTemperatureControl class.
        /// </summary>
        public DPTBrightnessColourTemperatureControl()
        {
            ID = "250.600";
            Name = "DPT_BrightnessColourTemperatureControl";
            DataLengthInBits = 24;
            Value = new DPTBrightnessColourTemperatureControlType();
        }

        public override bool HandleTelegram(byte[] payload)
        {
            if (payload.Length != GetDataLength())
            {
                log.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, GetDataLength());
                return false;
            }

            var value = new DPTBrightnessColourTemperatureControlType();
            value.CodeColourTemperatureStep = (byte)(payload[1] & 0x07);
            value.CodeColourTemperature = (CodeValue)payload[1].BitIntValue(3);
            value.CodeBrightnessStep = (byte)(payload[2] & 0x07);
            value.CodeBrightness = (CodeValue)payload[2].BitIntValue(3);
            value.CodeBrightnessValid = (CodeValid)payload[3].BitIntValue(0);
            value.CodeColourTemperatureValid = (CodeValid)payload[3].BitIntValue(1);
            return SetValue(value);
        }

        /// <summary>
        /// Convert the current value to a byte array using the Datapoint Type
        /// definition from the KNX specification. This method throws an Exception
        /// if the byte array could not be generated or a ValidationException if the validation
        /// of the values was not successful.
        /// </summary>
        public override Byte[] GetData()
        {
            // Index 0 is never written; the three octets are at indices 1..3.
            Byte[] data = new Byte[4];

            // The step code lands in the low bits; the direction bit is placed in bit 3 next.
            // Example: step 5 with direction 1 gives 0x0D.
            data[1] = GetValue().CodeColourTemperatureStep;
            // This must run after the step is stored, because the step assignment overwrites the
            // whole byte.
            data[1] = TaldaLor.Interface.Extensions.IntToBit(data[1], 3, (int)GetValue().CodeColourTemperature);

            data[2] = GetValue().CodeBrightnessStep;
            // Same layout as the colour temperature octet: step in bits 0..2, direction in bit 3.
            data[2] = TaldaLor.Interface.Extensions.IntToBit(data[2], 3, (int)GetValue().CodeBrightness);

            // Bit 0 carries brightness validity and bit 1 colour temperature validity, the reverse
            // of the order the fields take in octets 1 and 2.
            data[3] = TaldaLor.Interface.Extensions.IntToBit(data[3], 0, (int)GetValue().CodeBrightnessValid);
            data[3] = TaldaLor.Interface.Extensions.IntToBit(data[3], 1, (int)GetValue().CodeColourTemperatureValid);

            return data;
        }

    }
}
