/*
 * Wraps a telegram and an optional timestamp (0 by default) as a message; both are fixed by the
 * constructor.
 */
#region Using directives

using System;

using TaldaLor.Interface.Driver;

#endregion

namespace TaldaLor.Interface.Messages
{
	public class TelegramMessage
		: BaseMessage
	{
		#region cTor

		public TelegramMessage(Telegram telegram, ulong timeStamp = 0)
		{
			// Rejecting null lets ToString and readers use Telegram without checks.
			if (telegram == null)
				throw new ArgumentNullException(nameof(telegram));

			this.Telegram = telegram;
			this.TimeStamp = timeStamp;
		}

		#endregion

		#region Public API

		public Telegram Telegram
		{
			get;
			private set;
		}

		public ulong TimeStamp
		{
			get;
			private set;
		}

		public override string ToString()
		{
			return $"Telegram = {Telegram}";
		}

		#endregion
	}
}
