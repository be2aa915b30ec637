/*
 * Message naming a telegram that failed; because the constructor rejects null, Telegram is never
 * null on a constructed instance.
 */
using System;
using TaldaLor.Interface.Driver;
namespace TaldaLor.Interface.Messages
{
	public class TelegramFailedMessage : BaseMessage
	{
		public Telegram Telegram
		{
			get
			{
				return this.telegram;
			}
		}

		public TelegramFailedMessage(Telegram telegram)
		{
			if (telegram == null)
			{
				throw new ArgumentNullException("telegram");
			}

			this.telegram = telegram;
		}

		/// <summary>
		/// The constructor's null check is what lets this call Telegram.ToString without a guard.
		/// </summary>
		public override string ToString()
		{
			return string.Format("Telegram: {0}", this.Telegram.ToString());
		}

		private Telegram telegram;
	}
}
