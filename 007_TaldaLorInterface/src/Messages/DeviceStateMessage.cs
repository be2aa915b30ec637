/*
 * Reports the device's error and warning flags as one message: slave collision, receive,
 * transmitter and protocol errors, and overheating. The constructor copies the five flags into
 * backing fields through private setters, so they cannot be changed from outside once the object
 * exists. ToString lists them one per line.
 */
using System.Diagnostics;
using System.Text;

// ReSharper disable once CheckNamespace
namespace TaldaLor.Interface.Messages
{
    public class DeviceStateMessage : BaseMessage
    {
        /// <summary>
        ///    Ein Kollidierter Slave wurde erkannt.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _slaveCollision;

        /// <summary>
        ///    Ein Fehlerhafter Empfang eines Busdatenpakets wurde erkannt.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _receiveError;

        /// <summary>
        ///    Ein fehlerhafter Empfang von einen Aussendung eines Telegramms.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _transmitterError;

        /// <summary>
        ///    Ein Fehlerhafter Empfang eines Busfelder wurde erkannt.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _protocolError;

        /// <summary>
        ///    Temperaturwarnung, Gerät ist überhitzt.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _temperatureWarning;

        /// <summary>
        /// No flag depends on another; any combination, including all false, is accepted as given.
        /// </summary>
        public DeviceStateMessage(
            bool slaveCollision,
            bool receiveError,
            bool transmitterError,
            bool protocolError,
            bool temperatureWarning)
        {
            this.SlaveCollision = slaveCollision;
            this.ReceiveError = receiveError;
            this.TransmitterError = transmitterError;
            this.ProtocolError = protocolError;
            this.TemperatureWarning = temperatureWarning;
        }

        public bool SlaveCollision
        {
            get { return this._slaveCollision; }
            private set { this._slaveCollision = value; }
        }

        public bool ReceiveError
        {
            get { return this._receiveError; }
            private set { this._receiveError = value; }
        }

        public bool TransmitterError
        {
            get { return this._transmitterError; }
            private set { this._transmitterError = value; }
        }

        public bool ProtocolError
        {
            get { return this._protocolError; }
            private set { this._protocolError = value; }
        }

        public bool TemperatureWarning
        {
            get { return this._temperatureWarning; }
            private set { this._temperatureWarning = value; }
        }

        public override string ToString()
        {
            // Every line, including the last, ends with AppendLine's newline, so the result has
            // six lines and ends with a line break.
            var builder = new StringBuilder();

            builder.AppendLine("Device state changed: ");
            builder.Append("   Slave collison: ");
            builder.AppendLine(this.SlaveCollision.ToString());
            // The output puts the transmitter error before the receive error, which differs from
            // the constructor's parameter order.
            builder.Append("   Transmitter error: ");
            builder.AppendLine(this.TransmitterError.ToString());
            // This label has no space after the colon, so a set flag prints as "   Receive
            // error:True".
            builder.Append("   Receive error:");
            builder.AppendLine(this.ReceiveError.ToString());
            builder.Append("   Protocoll error: ");
            builder.AppendLine(this.ProtocolError.ToString());
            // Shows the TemperatureWarning flag; bool.ToString gives "True" or "False", e.g. "
            // Temperatureless: True" when the warning is set.
            builder.Append("   Temperatureless: ");
            builder.AppendLine(this.TemperatureWarning.ToString());

            return builder.ToString();
        }
    }
}
