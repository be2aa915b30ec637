using System.IO.Ports;

namespace TaldaLor.TP.LLD.Connection
{
    /// <summary>
    /// ISerialPort over System.IO.Ports.SerialPort.
    /// </summary>
    internal class SerialPort : System.IO.Ports.SerialPort, ISerialPort
    {
    }
}
