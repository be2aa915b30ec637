/*
 * Declares the operations of a low-level driver over a serial connection: opening with port
 * parameters, querying state and product ID, configuring acknowledgements, busy mode, retry limits
 * and CRC, each reporting a DriverResult.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.IO.Ports;
using TaldaLor.Interface.Driver;
using TaldaLor.TP.LLD.Connection;
using TaldaLor.TP.LLD.Indications;

namespace TaldaLor.TP.LLD
{
    public interface ITPLowLevelDriver : ILowLevelDriver, IDisposable
    {
        DriverResult OpenConnection(SerialPortParameters parameters);

        DriverResult RequestState();

        DriverResult SetAckInformation(bool nack, bool busy, bool addressed);

        DriverResult RequestProductID();

        DriverResult ActivateBusyMode();

        DriverResult ResetBusyMode();

        DriverResult SetMaximumRetryCount(int busyCount, int nackCount);

        DriverResult ActivateCRC();
    }
}
