/*
 * Holds the decoded xyY relative-control value: a step code and direction for saturation, colour
 * and brightness, plus one validity flag each. DPTRelativeControlXyY fills a new instance in
 * HandleTelegram and packs one in GetData. ToString gives a fixed-format English summary.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;
using System.Diagnostics;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Plain mutable holder: the properties neither check nor convert what they are given.
    /// </summary>
    public class DPTRelativeControlXyYType
    {
        /// <summary>
        /// Defaults are step 0, direction Decrease and validity Invalid for all three parts. The
        /// datapoint constructor installs one of these as its starting Value.
        /// </summary>
        public DPTRelativeControlXyYType()
        {
            StepCodeDirectionSaturation = StepCodeDirection.Decrease;
            StepCodeSaturation = 0;
            StepCodeDirectionColour = StepCodeDirection.Decrease;
            StepCodeColour = 0;
            StepCodeDirectionBrightness = StepCodeDirection.Decrease;
            StepCodeBrightness = 0;

            ValueValidSaturation = ValueValid.Invalid;
            ValueValidColour = ValueValid.Invalid;
            ValueValidBrightness = ValueValid.Invalid;
        }

        /// <summary>
        /// Backing fields are hidden from the debugger, so inspection shows only the properties.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StepCodeDirection stepCodeDirectionSaturation;

        public StepCodeDirection StepCodeDirectionSaturation
        {
            get => stepCodeDirectionSaturation;
            set => stepCodeDirectionSaturation = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte stepCodeSaturation;

        /// <summary>
        /// Accepts any byte; telegram decoding only produces 0 to 7.
        /// </summary>
        public byte StepCodeSaturation
        {
            get => stepCodeSaturation;
            set => stepCodeSaturation = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StepCodeDirection stepCodeDirectionColour;

        public StepCodeDirection StepCodeDirectionColour
        {
            get => stepCodeDirectionColour;
            set => stepCodeDirectionColour = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte stepCodeColour;

        /// <summary>
        /// Filled from payload byte 2, the middle of the three step-code bytes.
        /// </summary>
        public byte StepCodeColour
        {
            get => stepCodeColour;
            set => stepCodeColour = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StepCodeDirection stepCodeDirectionBrightness;

        public StepCodeDirection StepCodeDirectionBrightness
        {
            get => stepCodeDirectionBrightness;
            set => stepCodeDirectionBrightness = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte stepCodeBrightness;

        /// <summary>
        /// Filled from payload byte 3.
        /// </summary>
        public byte StepCodeBrightness
        {
            get => stepCodeBrightness;
            set => stepCodeBrightness = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ValueValid valueValidSaturation;

        /// <summary>
        /// Read from position 2 of payload byte 4, the highest of the three flag positions used.
        /// </summary>
        public ValueValid ValueValidSaturation
        {
            get => valueValidSaturation;
            set => valueValidSaturation = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ValueValid valueValidColour;

        public ValueValid ValueValidColour
        {
            get => valueValidColour;
            set => valueValidColour = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ValueValid valueValidBrightness;

        public ValueValid ValueValidBrightness
        {
            get => valueValidBrightness;
            set => valueValidBrightness = value;
        }

        /// <summary>
        /// Unlike the RGBW type, the labels here are literal English text rather than localized
        /// resources. A default instance gives "Saturation: Decrease 0 Colour: Decrease 0
        /// Brightness: Decrease 0 Valid: Invalid Invalid Invalid".
        /// </summary>
        public override string ToString()
        {
            var retVal = string.Empty;
            retVal = $"{string.Format("Saturation: {0} {1} ", this.StepCodeDirectionSaturation, this.StepCodeSaturation)}" +
                $"{string.Format("Colour: {0} {1} ", this.StepCodeDirectionColour, this.StepCodeColour)}" +
                $"{string.Format("Brightness: {0} {1} ", this.StepCodeDirectionBrightness, this.StepCodeBrightness)}" +
                $"{string.Format("Valid: {0} {1} {2}", this.ValueValidSaturation, this.ValueValidColour, this.ValueValidBrightness)}";

            return retVal;
        }
    }
}
