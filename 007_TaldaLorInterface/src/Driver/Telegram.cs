/*
 * Holds the fields of one bus telegram as a mutable object and turns it into bytes or readable
 * text. EncodeToCEmi passes the whole object to CEmiTelegramHandler, which builds an L_Data
 * service from its properties, and then encodes that service to a byte array. ToString writes one
 * labelled line per property, taking the labels from StringResources. The destination address is
 * printed through GetDestinationAddres, which reads the raw address bytes according to
 * DestinationAddressType.
 */
using TaldaLor.Interface.Driver.CEmi;
using System;
using System.Diagnostics;
using System.Text;

namespace TaldaLor.Interface.Driver
{
	/// <summary>
	/// Plain data holder: the setters check nothing and keep no link between fields, so callers
	/// must set values that agree with each other before encoding.
	/// </summary>
	public class Telegram
	{
		/// <summary>
		/// Erweitertes Frame oder Standard Frame
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private TelegramFrameType _FrameType;
		public TelegramFrameType FrameType
		{
			get
			{
				return _FrameType;
			}
			set
			{
				_FrameType = value;
			}
		}

		/// <summary>
		/// Wiederholung erlaubt
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Repeat _Repeat;
		public Repeat Repeat
		{
			get
			{
				return this._Repeat;
			}
			set
			{
				_Repeat = value;
			}
		}

		/// <summary>
		/// Priorität
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Priority _Priority;
		public Priority Priority
		{
			get
			{
				return _Priority;
			}
			set
			{
				_Priority = value;
			}
		}

		/// <summary>
		/// Quelladresse des Teilnehmers
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IndividualAddress _SourceAddress;
		public IndividualAddress SourceAddress
		{
			get
			{
				return _SourceAddress;
			}
			set
			{
				_SourceAddress = value;
			}
		}

		/// <summary>
		/// Zieladresse
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private byte[] _DestinationAddress;
		/// <summary>
		/// Raw address bytes; whether they are an individual or a group address depends on
		/// DestinationAddressType, so the two properties must be set together.
		/// </summary>
		public byte[] DestinationAddress
		{
			get
			{
				return _DestinationAddress;
			}
			set
			{
				_DestinationAddress = value;
			}
		}

		/// <summary>
		/// Gibt an ob es sich um Gruppenaddresse oder eine individuelle Adresse handelt
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DestinationAddressType _DestinationAddressType;
		public DestinationAddressType DestinationAddressType
		{
			get
			{
				return _DestinationAddressType;
			}
			set
			{
				_DestinationAddressType = value;
			}
		}

		/// <summary>
		/// Hop Counter
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _RoutingCounter;
		/// <summary>
		/// No range check is made here; any int is stored as given.
		/// </summary>
		public int RoutingCounter
		{
			get
			{
				return _RoutingCounter;
			}
			set
			{
				_RoutingCounter = value;
			}
		}

		/// <summary>
		/// Länge der Nutzlast
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _PayloadLength;
		/// <summary>
		/// Stored separately from Payload and not derived from it, so it can differ from
		/// Payload.Length unless the caller keeps them in step.
		/// </summary>
		public int PayloadLength
		{
			get
			{
				return _PayloadLength;
			}
			set
			{
				_PayloadLength = value;
			}
		}

		/// <summary>
		/// Connectionless oder Connectionoriented
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private TelegramCommunicationType _TelegramCommunicationType;
		public TelegramCommunicationType TelegramCommunicationType
		{
			get
			{
				return _TelegramCommunicationType;
			}
			set
			{
				_TelegramCommunicationType = value;
			}
		}

		/// <summary>
		/// Sequence Number bei Connectionoriented
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _SequenceCounter;
		public int SequenceCounter
		{
			get
			{
				return _SequenceCounter;
			}
			set
			{
				_SequenceCounter = value;
			}
		}

		/// <summary>
		/// Kommunikationsbefehl
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private TelegramCommandType _TelegramCommandType;
		public TelegramCommandType TelegramCommandType
		{
			get
			{
				return _TelegramCommandType;
			}
			set
			{
				_TelegramCommandType = value;
			}
		}

		/// <summary>
		/// Nutzlast
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private byte[] _Payload;
		public byte[] Payload
		{
			get
			{
				return _Payload;
			}
			set
			{
				_Payload = value;
			}
		}

		/// <summary>
		/// Always requests encoding with the L_Data_Req message code, whatever the telegram's other
		/// settings.
		/// </summary>
		public byte[] EncodeToCEmi()
		{
			byte[] encoded = CEmiTelegramHandler.TelegramToLDataService(this, CEmiMessageCode.L_Data_Req).Encode();
			return encoded;
		}

		/// <summary>
		/// Needs non-null Payload and DestinationAddress, because BitConverter.ToString throws
		/// ArgumentNullException on a null array.
		/// </summary>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.AppendLine(StringResources.GetString(34682));
			builder.AppendLine(StringResources.GetString(34470) + FrameType.ToString());
			builder.AppendLine(StringResources.GetString(34629) + Repeat.ToString());
			builder.AppendLine(StringResources.GetString(34583) + Priority.ToString());
			builder.AppendLine(StringResources.GetString(34447) + SourceAddress.ToString());
			builder.AppendLine(StringResources.GetString(34638) + GetDestinationAddres());
			builder.AppendLine(StringResources.GetString(34353) + DestinationAddressType.ToString());
			builder.AppendLine(StringResources.GetString(34565) + RoutingCounter.ToString());
			builder.AppendLine(StringResources.GetString(34518) + PayloadLength.ToString());
			builder.AppendLine(StringResources.GetString(34599) + TelegramCommunicationType.ToString());
			builder.AppendLine(StringResources.GetString(34483) + SequenceCounter.ToString());
			builder.AppendLine(StringResources.GetString(34658) + TelegramCommandType.ToString());
			// BitConverter writes each byte as two hex digits joined by hyphens; for example,
			// {0x01, 0xAB} becomes "01-AB", and an empty payload gives an empty string.
			builder.AppendLine(StringResources.GetString(34343) + BitConverter.ToString(Payload));
			// Uses Append rather than AppendLine, so the returned text does not end with a
			// newline.
			builder.Append(StringResources.GetString(34468));
			string result = builder.ToString();
			return result;
		}

		/// <summary>
		/// Chooses how to show DestinationAddress based on DestinationAddressType.
		/// </summary>
		private string GetDestinationAddres()
		{
			string address;
			// Only the IndividualAddress case is parsed into an address object; every other type
			// falls through to a hex dump of the raw bytes.
			if (DestinationAddressType == DestinationAddressType.IndividualAddress)
			{
				address = IndividualAddress.Parse(DestinationAddress).ToString();
			}
			else
			{
				// For example, the bytes {0x09, 0x01} give "09-01".
				address = BitConverter.ToString(DestinationAddress);
			}
			return address;
		}
	}
}
