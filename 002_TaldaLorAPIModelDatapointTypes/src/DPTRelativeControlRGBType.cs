namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Value of DPT 254.600: a step code and a direction for each of red, green and blue.
    /// </summary>
    public class DPTRelativeControlRGBType
    {
        public StepCodeDirection StepCodeDirectionRed { get; set; }
        public byte StepCodeRed { get; set; }
        public StepCodeDirection StepCodeDirectionGreen { get; set; }
        public byte StepCodeGreen { get; set; }
        public StepCodeDirection StepCodeDirectionBlue { get; set; }
        public byte StepCodeBlue { get; set; }
    }
}
