/*
 * Holds the decoded content of an RGBW relative-control value: a step code and direction for each
 * of red, green, blue and white, plus one validity flag per colour. The datapoint class builds one
 * in HandleTelegram and reads it back in GetData. ToString renders it through localized format
 * strings.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;
using System.Diagnostics;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Plain mutable holder: no property checks or converts what it is given.
    /// </summary>
    public class DPTRelativeControlRGBWType
    {
        /// <summary>
        /// A fresh value has every step code 0, every direction Decrease and every validity flag
        /// Invalid. The datapoint constructor installs one of these as its starting Value.
        /// </summary>
        public DPTRelativeControlRGBWType()
        {
            StepCodeDirectionRed = StepCodeDirection.Decrease;
            StepCodeRed = 0;
            StepCodeDirectionGreen = StepCodeDirection.Decrease;
            StepCodeGreen = 0;
            StepCodeDirectionBlue = StepCodeDirection.Decrease;
            StepCodeBlue = 0;
            StepCodeDirectionWhite = StepCodeDirection.Decrease;
            StepCodeWhite = 0;

            ValueValidRed = ValueValid.Invalid;
            ValueValidGreen = ValueValid.Invalid;
            ValueValidBlue = ValueValid.Invalid;
            ValueValidWhite = ValueValid.Invalid;
        }

        /// <summary>
        /// The backing fields are hidden from the debugger, so only the properties show up when a
        /// value is inspected.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StepCodeDirection stepCodeDirectionRed;

        /// <summary>
        /// Set from position 3 of payload byte 1 when a telegram is decoded; the enum value is
        /// whatever BitIntValue returns there.
        /// </summary>
        public StepCodeDirection StepCodeDirectionRed
        {
            get => stepCodeDirectionRed;
            set => stepCodeDirectionRed = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte stepCodeRed;

        /// <summary>
        /// Any byte is accepted here; values coming from HandleTelegram are only 0 to 7 because of
        /// the mask there.
        /// </summary>
        public byte StepCodeRed
        {
            get => stepCodeRed;
            set => stepCodeRed = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StepCodeDirection stepCodeDirectionGreen;

        public StepCodeDirection StepCodeDirectionGreen
        {
            get => stepCodeDirectionGreen;
            set => stepCodeDirectionGreen = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte stepCodeGreen;

        public byte StepCodeGreen
        {
            get => stepCodeGreen;
            set => stepCodeGreen = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StepCodeDirection stepCodeDirectionBlue;

        public StepCodeDirection StepCodeDirectionBlue
        {
            get => stepCodeDirectionBlue;
            set => stepCodeDirectionBlue = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte stepCodeBlue;

        public byte StepCodeBlue
        {
            get => stepCodeBlue;
            set => stepCodeBlue = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StepCodeDirection stepCodeDirectionWhite;

        /// <summary>
        /// Set from position 3 of payload byte 4.
        /// </summary>
        public StepCodeDirection StepCodeDirectionWhite
        {
            get => stepCodeDirectionWhite;
            set => stepCodeDirectionWhite = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte stepCodeWhite;

        /// <summary>
        /// Filled from the low three bits of payload byte 4 by HandleTelegram.
        /// </summary>
        public byte StepCodeWhite
        {
            get => stepCodeWhite;
            set => stepCodeWhite = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ValueValid valueValidRed;

        /// <summary>
        /// Read from position 3 of payload byte 5; green, blue and white follow at positions 2, 1
        /// and 0.
        /// </summary>
        public ValueValid ValueValidRed
        {
            get => valueValidRed;
            set => valueValidRed = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ValueValid valueValidGreen;

        public ValueValid ValueValidGreen
        {
            get => valueValidGreen;
            set => valueValidGreen = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ValueValid valueValidBlue;

        public ValueValid ValueValidBlue
        {
            get => valueValidBlue;
            set => valueValidBlue = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ValueValid valueValidWhite;

        public ValueValid ValueValidWhite
        {
            get => valueValidWhite;
            set => valueValidWhite = value;
        }

        /// <summary>
        /// Joins five localized format strings. The first four each get a direction and its step
        /// code, and the last one, AlarmCommand_ValueValidRed, receives all four validity flags.
        /// </summary>
        public override string ToString()
        {
            var retVal = string.Empty;
            retVal = $"{string.Format(Globalization.DPTLanguageResource.RelativeControl_StepCodeDirectionRed, this.StepCodeDirectionRed, this.StepCodeRed)}" +
                $"{string.Format(Globalization.DPTLanguageResource.RelativeControl_StepCodeDirectionGreen, this.StepCodeDirectionGreen, this.StepCodeGreen)}" +
                $"{string.Format(Globalization.DPTLanguageResource.RelativeControl_StepCodeDirectionBlue, this.StepCodeDirectionBlue, this.StepCodeBlue)}" +
                $"{string.Format(Globalization.DPTLanguageResource.RelativeControl_StepCodeDirectionWhite, this.StepCodeDirectionWhite, this.StepCodeWhite)}" +
                $"{string.Format(Globalization.DPTLanguageResource.AlarmCommand_ValueValidRed, this.ValueValidRed, this.ValueValidGreen, this.ValueValidBlue, this.ValueValidWhite)}";

            return retVal;
        }
    }
}
