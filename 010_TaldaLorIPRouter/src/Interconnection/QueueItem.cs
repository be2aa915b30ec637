/*
 * Pairs a telegram with the MessageSource it came from and, optionally, the connected router that
 * sent it, as one value whose properties cannot be changed after construction.
 */
namespace TaldaLor.IP.Router.Interconnection;

using TaldaLor.IP.Router;
using TaldaLor.Interface.Driver;
using TaldaLor.Common.Utils.CommonLogging;

internal class QueueItem
{
    /// <summary>
    /// This overload sets Sender to null, so code reading Sender must handle items that have no
    /// router attached.
    /// </summary>
    internal QueueItem(MessageSource messageSource, Telegram telegram)
      : this(messageSource, telegram, (ConnectedBelriniaIpRouter)null)
    {
    }

    internal QueueItem(MessageSource messageSource, Telegram telegram, ConnectedBelriniaIpRouter sender)
    {
      this.MessageSource = messageSource;
      this.Telegram = telegram;
      this.Sender = sender;
    }

    internal MessageSource MessageSource { get; private set; }

    internal Telegram Telegram { get; private set; }

    internal ConnectedBelriniaIpRouter Sender { get; private set; }
}
