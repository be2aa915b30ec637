/*
 * Narrows a serial port to the members SerialPortConnection uses, so the connection can be given a
 * substitute port. SerialPort implements the interface by inheriting System.IO.Ports.SerialPort,
 * whose members already match these signatures.
 */
using System;
using System.IO.Ports;

namespace TaldaLor.TP.LLD.Connection
{
    /// <summary>
    /// The members of a serial port that SerialPortConnection uses.
    /// </summary>
    internal interface ISerialPort : IDisposable
    {
        int ReadTimeout { get; set; }
        int WriteTimeout { get; set; }
        bool IsOpen { get; }
        string PortName { get; set; }
        int BaudRate { get; set; }
        int DataBits { get; set; }
        StopBits StopBits { get; set; }
        Parity Parity { get; set; }
        int BytesToRead { get; }
        event SerialErrorReceivedEventHandler ErrorReceived;
        void Open();
        void Close();
        int ReadByte();
        void Write(byte[] buffer, int offset, int count);
    }
}
