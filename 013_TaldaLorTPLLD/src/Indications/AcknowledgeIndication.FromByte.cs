/*
 * Builds an acknowledge indication from a single received byte, casting it directly to
 * AcknowledgeValue.
 */
namespace TaldaLor.TP.LLD.Indications
{
    internal partial class AcknowledgeIndication
    {
        public AcknowledgeIndication(byte data)
            : base(new[] { data })
        {
            Value = (AcknowledgeValue)data;
        }
    }
}
