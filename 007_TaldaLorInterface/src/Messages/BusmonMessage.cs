/*
 * Wraps one raw bus-monitor record; the constructor rejects a null array and stores its reference,
 * which Data hands back unchanged.
 */
using System;

// ReSharper disable once CheckNamespace
namespace TaldaLor.Interface.Messages
{
    public class BusmonMessage: BaseMessage
    {
        /// <summary>
        /// Datensatz mit den Busmonitordaten.
        /// </summary>
        private byte[] _data;

        public BusmonMessage(byte[] data)
        {
            if (data == null) 
                throw new ArgumentNullException(nameof(data));

            this._data = data;
        }

        public byte[] Data
        {
            get { return this._data; }
        }

        public override string ToString()
        {
            // BitConverter renders bytes as hyphen-joined hex pairs: {0x11, 0xBC} gives
            // "Busmonitor: 11-BC".
            return $"Busmonitor: {BitConverter.ToString(this.Data)}";
        }

    }
}
