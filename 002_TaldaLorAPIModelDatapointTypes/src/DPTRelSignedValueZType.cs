using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Value of a structured relative data point: one signed relative value plus a status byte. The
    /// read flag is kept so that decoding can rebuild the status with the same direction.
    /// </summary>
    public class DPTRelSignedValueZType
    {
        /// <summary>
        /// Состояние команды управления для чтения.
        /// </summary>
        private bool _isReadDatapoint;

        /// <summary>
        /// Получает или задает относительное значение со знаком.
        /// </summary>
        public sbyte RelSignedValue { get; set; }
        /// <summary>
        /// Получает или задает Управляющий байт состояния <see cref="Templates.StatusCommand"/>.
        /// </summary>
        public Templates.StatusCommand StatusCommand { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DPTRelSignedValueZType"/> class.
        /// </summary>
        /// <param name="isReadDatapoint"><see cref="StatusCommand"/> состояние команды управления для чтения выход/выход</param>
        public DPTRelSignedValueZType(bool isReadDatapoint)
        {
            RelSignedValue = 0;
            StatusCommand = new Templates.StatusCommand(isReadDatapoint);
            _isReadDatapoint = isReadDatapoint;
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <returns></returns>
        internal byte[] GetData()
        {
            // Three bytes are written. Index 0 is never set and stays zero, the value goes at
            // index 1 and the status at index 2. SetValue reads back from the same two positions.
            var result = new byte[3];

            result[2] = StatusCommand.ToByte();
            // The cast keeps the two's-complement bits, so -1 is stored as 0xFF and 100 as 0x64.
            result[1] = (byte)RelSignedValue;
            
            return result;
        }
        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        internal void SetValue(byte[] bytes)
        {
            // The caller must pass at least three bytes. A shorter array throws
            // IndexOutOfRangeException, and byte 0 is ignored.
            RelSignedValue = (sbyte)bytes[1];
            // The status is rebuilt from a byte, not updated in place, so any earlier
            // StatusCommand instance is replaced.
            StatusCommand= Templates.StatusCommand.FromByte(_isReadDatapoint, bytes[2]);
        }

        /// <summary>
        ///     Gets a string that represents the current object.
        /// </summary>
        /// <returns>
        ///     Строка, представляющая текущий объект.
        /// </returns>
        public override string ToString()
        {
            var result = $"({RelSignedValue}, {StatusCommand})";

            return result;
        }
    }
}
