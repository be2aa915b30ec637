/*
 * Models a general status datapoint as five flags packed into one byte. DPTStatusGenType converts
 * between the flags and that byte, with GetByte and FromByte using the same positions 0 to 4, so a
 * value packed and read back keeps every flag. DPTStatusGen puts that byte into outgoing data and
 * rebuilds the value from incoming telegrams.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
	public class DPTStatusGenType
	{
		public bool OutOfService { get; set; } = false;

		public bool Fault { get; set; } = false;

		public bool Overriden { get; set; } = false;

		public bool InAlarm { get; set; } = false;

		public bool AlarmUnAck { get; set; } = false;

		public override string ToString()
		{
			return string.Format("{0} {1} {2} {3} {4}", OutOfService, Fault, Overriden, InAlarm, AlarmUnAck);
		}

		internal byte GetByte()
		{
			// Starts from 0 and writes each flag at the position FromByte reads; for example,
			// Fault and InAlarm alone set positions 1 and 3.
			byte returnValue = 0;

			returnValue = returnValue.BoolToBit(0, this.OutOfService);
			returnValue = returnValue.BoolToBit(1, this.Fault);
			returnValue = returnValue.BoolToBit(2, this.Overriden);
			returnValue = returnValue.BoolToBit(3, this.InAlarm);
			returnValue = returnValue.BoolToBit(4, this.AlarmUnAck);

			return returnValue;
		}

		/// <summary>
		/// Reads only positions 0 to 4, so the rest of the byte is ignored.
		/// </summary>
		internal static DPTStatusGenType FromByte(byte input)
		{
			DPTStatusGenType value = new DPTStatusGenType();

			value.OutOfService = input.BitBoolValue(0);
			value.Fault = input.BitBoolValue(1);
			value.Overriden = input.BitBoolValue(2);
			value.InAlarm = input.BitBoolValue(3);
			value.AlarmUnAck = input.BitBoolValue(4);

			return value;
		}
	}

	public class DPTStatusGen : StructuredDPT<DPTStatusGenType>
	{
		private static readonly Common.Utils.CommonLogging.LogManagerFactory Log = Common.Utils.CommonLogging.LogManager.GetLogger<DPTStatusGen>();

		public DPTStatusGen()
		{
			this.ID = "50.001";
			this.Name = "Status_General";
			this.DataLengthInBits = 8;
			// Starts with all flags false, so GetData has a value to pack before any telegram
			// arrives.
			this.Value = new DPTStatusGenType();
		}

		/// <summary>
		/// Returns GetDataLength() bytes with the status byte at index 1.
		/// </summary>
		public override byte[] GetData()
		{
			byte[] returnValue = null;

			returnValue = new byte[GetDataLength()];
			returnValue[1] = GetValue().GetByte();

			return returnValue;
		}

		public override bool HandleTelegram(byte[] payload)
		{
			// A payload of any other length is refused before index 1 is read, and the current
			// value stays unchanged.
			if (payload.Length != GetDataLength())
			{
				Log.Warn("Telegram wrong length. Length: {0}; DataLength: {1}!", payload.Length, GetDataLength());
				return false;
			}

			// Returns whatever SetValue reports, so whether a correctly sized telegram is accepted
			// depends on that call.
			return SetValue(DPTStatusGenType.FromByte(payload[1]));
		}
	}
}
