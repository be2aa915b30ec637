using TaldaLor.API.Model.DatapointTypes;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.Templates
{
	/// <summary>
	/// Abstract class representing a generic special Using to DPT [16, 8] XXXSeqNum-Types (e.g. DPT_DateTime, DPT_StartingFrameNum, DPT_SequenceNum, ... )
	/// </summary>
	public abstract class DPTU16U8 : StructuredDPT<DPTU16U8Type>
	{
		// Minimum payload size
		private const int PAYLOADSIZE = 24;

		/// <summary>
		/// Create a new one
		/// </summary>
		/// <param name="id">DPT ID</param>
		/// <param name="name">DPT name</param>
		public DPTU16U8(string id, string name)
		{
			ID = id;
			Name = name;

			// 3 * 8 + 5 is 29 bits, so any length check based on this reads more than the three
			// bytes of a 16-bit value plus an 8-bit status.
			DataLengthInBits = 3 * 8 + 5;

			Value = new DPTU16U8Type();
		}

		/// <summary>
		/// Returns payload representation for underlaying value
		/// </summary>
		public override byte[] GetData()
		{
			var dataBytes = new byte[0];

			{
				byte[] valueData = this.GetValue().ToValue();
				dataBytes = valueData;
			}

			return dataBytes;
		}

		/// <summary>
		/// Mutates general state of this datapoint from a given payload either from a group monitor or reading from KNX bus
		/// </summary>
		/// <param name="payload"></param>
		/// <returns>
		/// <code>true</code> when the given payload has modified the state
		/// </returns>
		public override bool HandleTelegram(byte[] payload)
		{
			bool ver = false;

			// Only an exact length match is accepted; shorter or longer payloads are logged and
			// leave the state unchanged.
			if (payload.Length != GetDataLength())
			{
				log.Warn("Payload does not match required size of {1} bytes for {0}", payload.Length, GetDataLength());
				return ver;
			}

			// optimization (compare first byte e.g. datapoint type of time -> type xy)
			if (payload[0] > 0x06)
			{
				log.Warn("Cannot handle datapoint type {1} for {0}", payload[0], this.ID);
				return ver;
			}

			DPTU16U8Type res = new DPTU16U8Type();
			{
				// restore value from payload
				res.FromData(payload);

				// The result reports whether SetValue accepted the decoded value, not merely that
				// decoding succeeded.
				ver = SetValue(res);
			}

			return ver;
		}

		//
		// private parts
		//

		private static readonly LogManagerFactory log = LogManager.GetLogger<DPTU16U8>();
	}
}
