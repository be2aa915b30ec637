using TaldaLor.Interface.Messages;
using System;
using System.Linq;

namespace TaldaLor.Interface.Driver.CEmi
{
	/// <summary>
	/// Provides contents of L_DataService
	/// </summary>
	public class LDataService
	{
		/// <summary>
		/// Fixed octets around the variable parts: message code, additional information length, two
		/// control fields, two source, two destination, data length, plus the one payload octet
		/// beyond DataLength. With no additional information and DataLength 1, Encode returns 11
		/// bytes.
		/// </summary>
		private const int ConstantApduOffset = 10;

		#region Properties

		/// <summary>
		/// The message code of the L_DataService.
		/// </summary>
		public CEmiMessageCode MessageCode { get; set; }

		/// <summary>
		/// Gets or sets the additional information length field containing the length of the additional information field with a length of 1 octet. If the value of this field is zero there shall be no additional information field.
		/// </summary>
		public byte AdditionalInformationLength { get; set; }

		/// <summary>
		///  Gets or sets the additional information field contains an optional part with a length in octets denoted by the Length field
		/// </summary>
		public byte[] AdditionalInformation { get; set; }

		/// <summary>
		/// Gets or sets the field which shall contain information that instructs the receiving application layer(s) if and how the reception of the message shall be acknowledged.
		/// </summary>
		public LDataConfirmFlag ConfirmFlag { get; set; }

		/// <summary>
		/// Gets or sets the value of this field shall indicate if the destination address contains a KNX Individual Address (value 0) or a KNX Group Address (value 1)
		/// </summary>
		public DestinationAddressType DestinationAddressType { get; set; }

		/// <summary>
		/// Gets or sets the value of this field shall contain the hop count of the message.
		/// </summary>
		public int HopCount { get; set; }

		/// <summary>
		/// Gets or sets the field that constitutes the standard and/or the extended frame formats of the message
		/// </summary>
		public LDataExtendedFrameFormat ExtendedFrameFormat { get; set; }

		/// <summary>
		/// Gets or sets the Source field contains the KNX Individual Address of the device which has sent the message to the media.
		/// </summary>
		public IndividualAddress SourceAddress { get; set; }

		/// <summary>
		/// Gets or sets the destination field contains either the KNX Individual Address or the KNX Group Address of the device(s) to which the message is directed.
		/// </summary>
		public byte[] DestinationAddress { get; set; }

		/// <summary>
		/// Gets or sets the data length field of the message
		/// </summary>
		internal byte DataLength { get; set; }

		/// <summary>
		/// Gets or sets the payload of the message (data length plus one octet)
		/// </summary>
		internal byte[] Payload { get; set; }

		/// <summary>
		/// Gets or sets the repeat mode bit of the first control field
		/// </summary>
		internal RepeatMode RepeatMode { get; set; }

		/// <summary>
		/// Gets or sets the acknowledge mode bit of the first control field
		/// </summary>
		internal AckMode AckMode { get; set; }

		/// <summary>
		/// Gets or sets the frame type bit of the first control field
		/// </summary>
		internal FrameType FrameType { get; set; }

		/// <summary>
		/// Gets or sets the addressing mode bit of the first control field
		/// </summary>
		internal AddressingMode AddressingMode { get; set; }

		/// <summary>
		/// Gets or sets the priority of the message
		/// </summary>
		internal Priority Priority { get; set; }

		#endregion Properties

		/// <summary>
		/// Creates a copy of the current object
		/// </summary>
		/// <returns>The new object which is a copy of the current one</returns>
		public LDataService CreateCopy()
		{
			// Shallow copy: AdditionalInformation, DestinationAddress and Payload arrays and
			// SourceAddress are shared with the original, so changing an element through one
			// object changes the other.
			var newService = new LDataService();
			newService.MessageCode = MessageCode;
			newService.AdditionalInformationLength = AdditionalInformationLength;
			newService.AdditionalInformation = AdditionalInformation;
			newService.FrameType = FrameType;
			newService.AddressingMode = AddressingMode;
			newService.AckMode = AckMode;
			newService.Priority = Priority;
			newService.RepeatMode = RepeatMode;
			newService.ConfirmFlag = ConfirmFlag;
			newService.DestinationAddressType = DestinationAddressType;
			newService.HopCount = HopCount;
			newService.ExtendedFrameFormat = ExtendedFrameFormat;
			newService.SourceAddress = SourceAddress;
			newService.DestinationAddress = DestinationAddress;
			newService.DataLength = DataLength;
			newService.Payload = Payload;
			return newService;
		}

		/// <summary>
		/// Decodes byte array to LDataService.
		/// </summary>
		/// <param name="data">Data to decode.</param>
		/// <returns>L_DataService.</returns>
		public static LDataService Decode(byte[] data)
		{
			if (data == null)
			{
				throw new ArgumentNullException(nameof(data));
			}

			LDataService service = new LDataService();
			int currentPosition = 0;

			EnsureAvailable(data, currentPosition, 2);
			service.MessageCode = (CEmiMessageCode)data[currentPosition++];
			service.AdditionalInformationLength = data[currentPosition++];
			// One check covers the additional information and the fixed header after it (two
			// control fields, source, two destination octets, data length), so the reads up to the
			// data length cannot run past the array.
			EnsureAvailable(data, currentPosition, service.AdditionalInformationLength + 2 + IndividualAddress.Length + 2 + 1);
			service.AdditionalInformation = new byte[service.AdditionalInformationLength];
			Array.Copy(data, currentPosition, service.AdditionalInformation, 0, service.AdditionalInformationLength);
			currentPosition += service.AdditionalInformationLength;

			// First control field layout: bit 7 frame type, 5 addressing mode, 4 ack mode, 3-2
			// priority, 1 repeat, 0 confirm. Bit 6 is not read. Encode must use the same
			// positions.
			service.FrameType = (FrameType)Extensions.GetBitsValue(data[currentPosition], 7, 1);
			service.AddressingMode = (AddressingMode)Extensions.GetBitsValue(data[currentPosition], 5, 1);
			service.AckMode = (AckMode)Extensions.GetBitsValue(data[currentPosition], 4, 1);
			service.Priority = (Priority)Extensions.GetBitsValue(data[currentPosition], 2, 2);
			service.RepeatMode = (RepeatMode)Extensions.GetBitsValue(data[currentPosition], 1, 1);
			service.ConfirmFlag = (LDataConfirmFlag)Extensions.GetBitsValue(data[currentPosition], 0, 1);
			currentPosition++;

			// Second control field layout: bit 7 destination address type, bits 6-4 hop count (0
			// to 7), bits 3-0 extended frame format.
			service.DestinationAddressType = (DestinationAddressType)Extensions.GetBitsValue(data[currentPosition], 7, 1);
			service.HopCount = Extensions.GetBitsValue(data[currentPosition], 4, 3);
			service.ExtendedFrameFormat = (LDataExtendedFrameFormat)Extensions.GetBitsValue(data[currentPosition], 0, 4);
			currentPosition++;

			// This range was already verified by the check above, so Take always returns a full
			// address.
			service.SourceAddress = IndividualAddress.Parse(data.Skip(currentPosition).Take(IndividualAddress.Length).ToArray());
			currentPosition += IndividualAddress.Length;

			service.DestinationAddress = new byte[2];
			Array.Copy(data, currentPosition, service.DestinationAddress, 0, 2);
			currentPosition += 2;

			service.DataLength = data[currentPosition++];
			// The payload is always one octet longer than DataLength. DataLength 0 gives 1 octet
			// and 255 gives 256.
			service.Payload = new byte[service.DataLength + 1];
			// The payload size is known only after the data length octet is read, so it needs its
			// own check. Bytes after the payload are ignored.
			EnsureAvailable(data, currentPosition, service.Payload.Length);
			Array.Copy(data, currentPosition, service.Payload, 0, service.Payload.Length);
			currentPosition += service.Payload.Length;

			return service;
		}

		private static void EnsureAvailable(byte[] data, int position, int count)
		{
			// Written as a subtraction so that a large count cannot overflow position + count and
			// pass the check.
			if (position < 0 || count < 0 || data.Length - position < count)
			{
				throw new ArgumentException("The frame is shorter than its length fields indicate.", nameof(data));
			}
		}

		/// <summary>
		/// Encodes the LDataService to a byte array
		/// </summary>
		/// <returns>Encoded LData Service.</returns>
		public byte[] Encode()
		{
			// Assumes Payload.Length equals DataLength + 1 and AdditionalInformation holds at
			// least AdditionalInformationLength octets. If Payload is longer, the copy below
			// throws. If it is shorter, the trailing octets stay zero.
			byte[] result = new byte[ConstantApduOffset + AdditionalInformationLength + DataLength];
			int currentPosition = 0;
			byte[] array = null;

			result[currentPosition++] = (byte)MessageCode;
			result[currentPosition++] = AdditionalInformationLength;
			Array.Copy(AdditionalInformation, 0, result, currentPosition, AdditionalInformationLength);
			currentPosition += AdditionalInformationLength;

			// The result array starts zeroed, so each field is added into an empty control octet.
			result[currentPosition] = Extensions.AddBitsToByte(result[currentPosition], 7, (int)FrameType);
			result[currentPosition] = Extensions.AddBitsToByte(result[currentPosition], 5, (int)AddressingMode);
			result[currentPosition] = Extensions.AddBitsToByte(result[currentPosition], 4, (int)AckMode);
			result[currentPosition] = Extensions.AddBitsToByte(result[currentPosition], 2, (int)Priority);
			result[currentPosition] = Extensions.AddBitsToByte(result[currentPosition], 1, (int)RepeatMode);
			result[currentPosition] = Extensions.AddBitsToByte(result[currentPosition], 0, (int)ConfirmFlag);
			currentPosition++;

			result[currentPosition] = Extensions.AddBitsToByte(result[currentPosition], 7, (int)DestinationAddressType);
			// HopCount is written as set, so keep it within 0 to 7 to match the three bits Decode
			// reads.
			result[currentPosition] = Extensions.AddBitsToByte(result[currentPosition], 4, HopCount);
			result[currentPosition] = Extensions.AddBitsToByte(result[currentPosition], 0, (int)ExtendedFrameFormat);
			currentPosition++;

			// Only the first two octets of the encoded source address are written, matching the
			// two octets the header reserves.
			array = SourceAddress.EncodeAddress();
			result[currentPosition++] = array[0];
			result[currentPosition++] = array[1];

			// DestinationAddress must hold at least two octets, and only those two are written.
			result[currentPosition++] = DestinationAddress[0];
			result[currentPosition++] = DestinationAddress[1];

			result[currentPosition++] = DataLength;
			Array.Copy(Payload, 0, result, currentPosition, Payload.Length);
			currentPosition += Payload.Length;

			return result;
		}

		#region Overrides

		/// <summary>
		/// Returns a <see cref="string" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="string" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			// Builds a telegram from this service only to show its command type, so the text
			// depends on that conversion succeeding.
			string result = $"[{SourceAddress}]->[{BitConverter.ToString(DestinationAddress)}] ({CEmiTelegramHandler.LDataServiceToTelegram(this).TelegramCommandType})";
			return result;
		}

		#endregion Overrides
	}
}
