/*
 * Stands in for an IKnxConnection that has no bus behind it. Every property getter logs an info
 * line and returns a default: a new ConnectionState, a new IndividualAddress, or zero for the
 * counters and MaxApduLength. OpenConnection returns a DriverResult built from false. SendMessage
 * logs a warning and returns a DriverResult built from true without passing the telegram on.
 * Nothing in this class raises KnxConnectionStateChanged or MessageEvent, so subscribers receive
 * no state changes or messages from it.
 */
namespace TaldaLor.IP.Router.Connection;

using System;
using TaldaLor.IP.Router.Common.Model;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Messages;
using TaldaLor.Common.Utils.CommonLogging;

internal class DummyKnxConnection : IKnxConnection, IDisposable
{
    private static readonly LogManagerFactory log = LogManager.GetLogger<DummyKnxConnection>();

    public ConnectionState State
    {
      get
      {
        log.Info("At DummyKnxConnection > State");
        return new ConnectionState();
      }
    }

    public event EventHandler<ConnectionState> KnxConnectionStateChanged;

    public uint NumberOfMessagesSent
    {
      get
      {
        log.Info("At DummyKnxConnection > NumberOfMessagesSent");
        return 0;
      }
    }

    public ushort NumberOfLostMessages
    {
      get
      {
        log.Info("At DummyKnxConnection > NumberOfLostMessages");
        return 0;
      }
    }

    public event EventHandler<BaseMessage> MessageEvent;

    public IndividualAddress PhysicalAddress
    {
      get
      {
        log.Info("At DummyKnxConnection > PhysicalAddress");
        return new IndividualAddress();
      }
    }

    public ushort MaxApduLength
    {
      get
      {
        log.Info("At DummyKnxConnection > MaxApduLength");
        return 0;
      }
    }

    public DriverResult OpenConnection() => new DriverResult(false);

    public DriverResult SendMessage(Telegram telegram, bool onlyKnxDriverRouterSend = false)
    {
      log.Warn("At DummyKnxConnection > SendMessage > This is the dummy driver, the message will not be send!");
      return new DriverResult(true);
    }

    public void Dispose() => log.Info("Dispose dummy driver connection ...");
}
