/*
 * Reports a change in the gateway connection together with the KNX cable state and the reason for
 * the change. The constructor sets all three values once. After that, State and Reason stay
 * writable through public setters, while KNXCableState can only be changed inside the class.
 */
using System.Diagnostics;
using TaldaLor.Interface.Connection;

// ReSharper disable once CheckNamespace
namespace TaldaLor.Interface.Messages
{
    public class ConnectionStateMessage: BaseMessage
    {
        /// <summary>
        ///    Die aktuelle Verbindung mit dem Gateway.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ConnectionState _state;

        /// <summary>
        ///    Die aktuelle Verbindung mit dem KNX-Kabel.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private KNXCableState _knxCableState;

        /// <summary>
        ///    Der Reason, weil der Zustand sich geändert hat.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ConnectionStateChangedReason _reason;

        /// <summary>
        /// Stores the arguments as given with no validation, so any enum value, even an undefined
        /// one, is accepted.
        /// </summary>
        public ConnectionStateMessage(
            ConnectionState state,
            KNXCableState knxCableState,
            ConnectionStateChangedReason reason)
        {
            this.Reason = reason;
            this.State = state;
            this.KNXCableState = knxCableState;
        }
        

        public ConnectionState State
        {
            get { return this._state; }
            set { this._state = value; }
        }

        public KNXCableState KNXCableState
        {
            get { return this._knxCableState; }
            private set { this._knxCableState = value; }
        }

        public ConnectionStateChangedReason Reason
        {
            get { return this._reason; }
            set { this._reason = value; }
        }

        public override string ToString()
        {
            // Each enum prints by its name, or by its number if undefined, in the order state,
            // cable state, reason.
            return $"State changed: {this.State} - {this.KNXCableState} - {this.Reason}";
        }
    }
}
