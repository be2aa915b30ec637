/*
 * Abstract base for datapoint types. It holds a list of group addresses, an ID, a name, a bit
 * length and a protected value that subclasses work with. Subclasses turn their value into payload
 * bytes through GetData and take incoming payloads through HandleTelegram. The instance
 * CreateTelegram sends to the first group address. The static overload checks its inputs and fills
 * in the fixed telegram fields. ToString dumps the whole state for logging.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Driver;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace TaldaLor.API.Model
{
    public abstract class DatapointType
    {
        private static readonly LogManagerFactory logger = LogManager.GetLogger<DatapointType>();

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        private List<byte[]> groupAddress;

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        private string id;

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        private string name;

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        private int dataLengthInBits;

        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        private object value = null;

        public DatapointType()
        {
            // Starting with an empty list lets the Count check in CreateTelegram and the loop in
            // ToString work on a fresh instance.
            this.GroupAddress = new List<byte[]>();
        }

        public List<byte[]> GroupAddress
        {
            get => groupAddress;
            set => groupAddress = value;
        }

        public  string ID
        {
            get => id;
            set => id = value;
        }

        public string Name
        {
            get => name;
            set => name = value;
        }

        public int DataLengthInBits
        {
            get => dataLengthInBits;
            set => dataLengthInBits = value;
        }

        protected object Value
        {
            get => value;
            set => this.value = value;
        }

        public Telegram CreateTelegram( IndividualAddress sourceAddress, bool isReadCommand )
        {
            Telegram resultTelegram = null;
            // Only GroupAddress[0] is used, even when more are set. If there is no address, this
            // logs a warning and returns null. A read sends a single zero byte and does not call
            // GetData.
            if( GroupAddress.Count != 0 )
                resultTelegram = CreateTelegram( sourceAddress, this.GroupAddress[0], isReadCommand, ( isReadCommand == true ? new byte[] { 0 } : GetData() ) );
            else
                logger.Warn( "There is no datapoint group address. This could be result in setup or context errors. Please setup the group address in the ETS application or you choice." );

            return resultTelegram;
        }

        /// <summary>
        /// Each missing input logs a warning and returns null instead of throwing, so callers must
        /// check the result.
        /// </summary>
        public static Telegram CreateTelegram( IndividualAddress sourceAddress, byte[] destinationAddress, bool isReadCommand, byte[] data )
        {
            if (sourceAddress is null)
            {
                logger.Warn( "The source address of the telegram is null!" );
                return null;
            }
            if (destinationAddress is null)
            {
                logger.Warn( "The destination address of the telegram is null!" );
                return null;
            }
            if (data is null)
            {
                logger.Warn( "The data of the telegram is null!" );
                return null;
            }

            // The frame type depends on the length of the data passed in. For example, 2 bytes
            // gives Standard and 3 gives Extended. Priority, routing counter 6 and the group
            // destination type are fixed for every telegram.
            var telegram = new Telegram()
            {
                FrameType = ( data.Length > 2 ) ? TelegramFrameType.Extended : TelegramFrameType.Standard,

                SourceAddress = sourceAddress,

                Priority = Interface.Driver.Priority.Low,

                TelegramCommunicationType = TelegramCommunicationType.UnnumberedDataPacket,

                Repeat = Repeat.AllowRepetition,

                DestinationAddressType = DestinationAddressType.GroupAddress,

                RoutingCounter = 6,

                DestinationAddress = destinationAddress,

                TelegramCommandType = isReadCommand == true ? TelegramCommandType.GroupValueRead : TelegramCommandType.GroupValueWrite,

                PayloadLength = isReadCommand == true ? 1 : data.Length,

                Payload = isReadCommand == true ? new byte[] { 0 } : data
            };

            return telegram;
        }

        /// <summary>
        /// Maps the bit length to a byte count. Up to 6 bits (including zero or negative) gives 1.
        /// 7 or 8 bits gives 2. Otherwise the count is bits/8 + 1, so 16 bits gives 3 and 12 bits
        /// gives 2.
        /// </summary>
        public int GetDataLength()
        {
            var result = 0;

            if( this.DataLengthInBits <= 6 )
                result = 1;
            else if( this.DataLengthInBits <= 8 )
                result = 2;
            else
                result = ( this.DataLengthInBits / 8 ) + 1;

            return result;
        }

        /// <summary>
        /// Subclasses encode their current value here. The result becomes the payload of write
        /// telegrams.
        /// </summary>
        public abstract byte[] GetData();

        public override string ToString()
        {
            var result = new StringBuilder();

            result.AppendLine( "" );
            result.AppendLine( "#### DataPoint Type ####" );
            result.AppendLine( "ID: " + this.ID );
            result.AppendLine( "Name: " + this.Name );
            result.AppendLine( "Value: " + this.Value);
            result.Append( "Group Address DEC.HEX: " );

            var index = 0;
            while (index < this.GroupAddress.Count)
            {
                // BitConverter.ToString writes each address as hyphen-separated hex, such as
                // {0x0A, 0x01} giving "0A-01". Several addresses are appended with no separator
                // between them.
                result.Append( BitConverter.ToString( this.GroupAddress[index] ) );

                index++;
            }

            result.AppendLine( "" );
            result.AppendLine( "######" );

            return result.ToString();
        }
        public abstract bool HandleTelegram( byte[] payload );
    }
}
