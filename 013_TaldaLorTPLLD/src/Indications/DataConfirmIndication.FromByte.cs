namespace TaldaLor.TP.LLD.Indications
{
    internal partial class DataConfirmIndication
    {
        /// <summary>
        /// 0x10 confirms the frame; 0x0F reports it as not confirmed.
        /// </summary>
        public DataConfirmIndication(byte data)
            : base(new[] { data })
        {
            Confirmed = data == AcceptedValues[1];
        }
    }
}
