/*
 * Holds either a general status or a command, and the read-datapoint flag decides which one is
 * active. ToByte and FromByte convert only the active member to or from one byte; DPTV32Z8 uses
 * that byte as the first byte of its payload. The inactive member keeps its default, a new
 * DPTStatusGenType or default(Command).
 */
using TaldaLor.API.Model.DatapointTypes;

namespace TaldaLor.API.Model.Templates
{
    /// <summary>
    /// Datapointtype that can abstract DPT and DPC, that means DPT_Switch inherits from StatusCommand.
    /// </summary>
    public class StatusCommand
    {
        DPTStatusGenType status;

        Command command;

        bool _isStatus;

        public DPTStatusGenType Status { get => status; set => status = value; }

        public Command Command { get => command; set => command = value; }

        public bool IsStatus { get => _isStatus; set => _isStatus = value; }

        public StatusCommand(bool isReadDatapoint)
        {
            // A read datapoint carries status, while any other carries a command.
            IsStatus = isReadDatapoint;
            Command = default(Command);
            Status = new DPTStatusGenType();
        }

        public override string ToString()
        {
            return string.Format(Strings.STATUS__0__COMMAND__1__ISSTATUS__2_, Status, Command, IsStatus);
        }

        internal byte ToByte()
        {
            // Only the active member is encoded, so the other member's state is lost.
            return IsStatus ? Status.GetByte() : (byte)Command;
        }

        internal static StatusCommand FromByte(bool isReadDatapoint, byte value)
        {
            StatusCommand retValue = new StatusCommand(isReadDatapoint);

            if (retValue.IsStatus)
            {
                retValue.Status = DPTStatusGenType.FromByte(value);
            }
            else
            {
                // A byte cast to Command is accepted whether or not Command defines that value.
                retValue.Command = (Command)value;
            }

            return retValue;
        }
    }
}
