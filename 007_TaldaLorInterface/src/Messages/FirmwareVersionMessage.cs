/*
 * Carries a firmware version string as a message. Because the constructor is internal, only code
 * in this assembly can create one, and the value is fixed afterwards.
 */
using System.Diagnostics;

namespace TaldaLor.Interface.Messages
{
    public class FirmwareVersionMessage: BaseMessage
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _firmwareVersion;

        internal FirmwareVersionMessage(string firmwareVersion)
        {
            this.FirmwareVersion = firmwareVersion;
        }

        public string FirmwareVersion
        {
            get { return this._firmwareVersion; }
            private set { this._firmwareVersion = value; }
        }

        public override string ToString()
        {
            // A null version prints as "Firmware: ".
            return $"Firmware: {this.FirmwareVersion}";
        }
    }
}
