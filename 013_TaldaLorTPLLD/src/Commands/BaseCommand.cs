using TaldaLor.Interface;
using TaldaLor.Interface.Driver;
using System;

namespace TaldaLor.TP.LLD.Commands
{
    /// <summary>
    /// Base object for TP-UART commands
    /// </summary>
    internal abstract class BaseCommand
    {
        #region Properties

        /// <summary>
        /// Gets or sets the telegram.
        /// </summary>
        /// <value>The telegram.</value>
        public Telegram CurrentTelegram { get; set; }

        /// <summary>
        /// Gets or sets the byte array.
        /// </summary>
        /// <value>The byte array.</value>
        public byte[] Payload { get; set; }

        /// <summary>
        /// Gets or sets the buffer.
        /// </summary>
        /// <value>The buffer.</value>
        public byte[] Buffer { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is pending.
        /// </summary>
        /// <value><c>true</c> if this instance is pending; otherwise, <c>false</c>.</value>
        public bool IsPending { get; set; }

        /// <summary>
        /// Gets or sets the timestamp.
        /// </summary>
        /// <value>The timestamp.</value>
        public long Timestamp { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</value>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is extended.
        /// </summary>
        /// <value><c>true</c> if this instance is extended; otherwise, <c>false</c>.</value>
        public bool IsExtended { get; set; }

        #endregion Properties

        /// <summary>
        /// Wraps the command.
        /// </summary>
        /// <returns>
        /// Real code for message.
        /// </returns>
        public virtual byte[] WrapCommand()
        {
            // The Payload array itself is returned rather than a copy, so changing the result
            // changes the command; a subclass that never sets Payload returns null.
            return this.Payload;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public abstract override string ToString();
    }
}
