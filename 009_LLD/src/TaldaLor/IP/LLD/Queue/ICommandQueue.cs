/*
 * Connection-level queue contract: it opens and closes a connection and exposes its state and a
 * thread-safe queue of commands. It raises events for incoming messages and discovered interfaces,
 * and it accepts telegrams, address changes and commands.
 */
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Messages;
using TaldaLor.IP.Interface.CommonType;
using TaldaLor.IP.Interface.Commands;
using System;
using System.Collections.Concurrent;

namespace TaldaLor.IP.LLD.Queue
{
    public interface ICommandQueue : IDisposable
    {
        DriverResult OpenConnection();
        DriverResult CloseConnection(ConnectionStateChangedReason reason);
        ConnectionState State { get; }
        /// <summary>
        /// ConcurrentQueue allows enqueueing and dequeueing from different threads without extra
        /// locks.
        /// </summary>
        ConcurrentQueue<BaseCommand> Queue { get; }
        event EventHandler<BaseMessage> MessageEvent;
        event EventHandler<IPInterfaceSearch> IPInterfaceFoundEvent;
        event EventHandler<IPInterfaceDescription> IPInterfaceDescriptionEvent;
        // driver
        DriverResult SendTelegram(Telegram telegram);
        DriverResult SetPhysicalAddress(IndividualAddress address);
        // KNXnet/IP
        DriverResult EnqueueCommand(BaseCommand command);
    }
}
