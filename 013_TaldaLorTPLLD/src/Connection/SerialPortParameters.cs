using System.IO.Ports;

namespace TaldaLor.TP.LLD.Connection
{
    /// <summary>
    /// Represents Serial Port connection parameters.
    /// </summary>
    public class SerialPortParameters
    {
        /// <summary>
        /// Serial port name (COM#).
        /// </summary>
        public string PortName { get; set; }

        /// <summary>
        /// Baud rate.
        /// </summary>
        public int BaudRate { get; set; }

        /// <summary>
        /// Data Bits (7/8).
        /// </summary>
        public int DataBits { get; set; }

        /// <summary>
        /// Stop Bits.
        /// </summary>
        public StopBits StopBits { get; set; }

        /// <summary>
        /// Parity.
        /// </summary>
        public Parity Parity { get; set; }

        /// <summary>
        /// Seconds after opening within which a closed connection is retried (10 by default).
        /// </summary>
        public int ReconnectionPeriode { get; set; } = 10;

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialPortParameters" /> class.
        /// </summary>
        /// <param name="portName">Name the port.</param>
        public SerialPortParameters(string portName)
        {
            // Defaults are 19200 baud, 8 data bits, even parity and one stop bit; only the port
            // name comes from the caller.
            PortName = portName;
            BaudRate = 19200;
            Parity = Parity.Even;
            DataBits = 8;
            StopBits = StopBits.One;
        }

        /// <summary>
        ///Initializes a new instance of the <see cref="SerialPortParameters" /> class.
        /// </summary>
        /// <param name="portName">Name the port.</param>
        /// <param name="baudRate">Baud rate.</param>
        /// <param name="dataBits">Data Bits.</param>
        /// <param name="stopBits">Stop Bits.</param>
        /// <param name="parity">Parity.</param>
        public SerialPortParameters(string portName, int baudRate, int dataBits, StopBits stopBits, Parity parity)
        {
            // No value is checked here, so an unsupported baud rate or data bit count shows up
            // only when the port is opened with these settings.
            PortName = portName;
            BaudRate = baudRate;
            Parity = parity;
            DataBits = dataBits;
            StopBits = stopBits;
        }

        /// <summary>
        /// Convert object into a single string.
        /// </summary>
        /// <returns>String.</returns>
        public override string ToString()
        {
            // The port name is quoted so that an empty or space-padded name is still visible in
            // logs.
            return string.Format("Port: \"{0}\" | BaudRate: {1} | Databits: {2} | StopBits: {3} | Parity: {4}",
                                               PortName,
                                               BaudRate,
                                               DataBits,
                                               StopBits,
                                               Parity);
        }
    }
}
