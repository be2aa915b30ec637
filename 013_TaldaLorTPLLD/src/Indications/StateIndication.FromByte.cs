namespace TaldaLor.TP.LLD.Indications
{
    internal partial class StateIndication
    {
        /// <summary>
        /// The flags are bits 7 to 3 of the state byte (slave collision, receive error,
        /// transmitter error, protocol error, temperature warning).
        /// </summary>
        public StateIndication(byte data)
            : base(new[] { data })
        {
            SlaveCollision = (data & 0x80) != 0;
            ReceiveError = (data & 0x40) != 0;
            TransmitterError = (data & 0x20) != 0;
            ProtocolError = (data & 0x10) != 0;
            TemperatureWarning = (data & 0x08) != 0;
        }
    }
}
