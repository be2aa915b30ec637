/*
 * Contract for a low-level driver. It initializes, sends telegrams and control requests that each
 * return a DriverResult, and delivers incoming messages through MessageEvent.
 */
using System;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Messages;

namespace TaldaLor.Interface.Driver
{
    public interface ILowLevelDriver
    {
        DriverResult Initialize();

        event EventHandler<BaseMessage> MessageEvent;

        ConnectionState State { get; }

        DriverResult CloseConnection();

        DriverResult SendTelegram(Telegram telegram);

        DriverResult RequestReset();

        DriverResult ActivateBusmonitorMode();

        DriverResult SetPhysicalAddress(IndividualAddress address);
    }
}
