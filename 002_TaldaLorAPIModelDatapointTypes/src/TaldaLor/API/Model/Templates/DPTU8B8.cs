using System;
using System.Diagnostics;

using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.Templates
{
	/// <summary>
	/// Handling of	telegram payload bytes. Suited for UI binding and convenient conversion to raw bytes.
	/// </summary>
	public class DPTU8B8Type
	{

		//ctors

		/// <summary>
		/// No-Parameter ctor
		/// </summary>
		public DPTU8B8Type() { }

		//
		// Properties
		//

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal byte ByteVal { get; set; }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal byte StatusCommandVal { get; set; }

		internal byte[] CreateBytes()
		{
			byte[] dataBytes = new byte[0];
			{
				// Byte 0 is always left zero, and the value and status follow at fixed positions,
				// so the array is always three bytes long.
				dataBytes = new byte[3];

				dataBytes[1] = this.ByteVal;
				dataBytes[2] = this.StatusCommandVal;
			}

			return dataBytes;
		}

		/// <summary>
		/// Indexes 1 and 2 are read without checking the length, so callers must pass at least
		/// three bytes.
		/// </summary>
		internal void InitFromBytes(byte[] dataBytes)
		{
			// second byte of payload contains the value, third one the status
			{
				this.ByteVal = dataBytes[1];
				this.StatusCommandVal  = dataBytes[2];
			}
		}
	}

	/// <summary>
	/// Abstract class representing a generic special Using to DPT [8, 8] XXXSeqNum-Types (e.g. DPT_StartingFrameNum, DPT_SequenceNum, ... )
	/// </summary>
	public abstract class DPTU8B8<T> : StructuredDPT<T> where T : DPTU8B8Type
	{
		// Minimum payload size
		private const int PAYLOADSIZE = 16;

		private ValueLimit Limits;

		/// <summary>
		/// Create a new one
		/// </summary>
		/// <param name="id">DPT ID</param>
		/// <param name="name">DPT name</param>
		/// <param name="limits">Min/Max range</param>
		public DPTU8B8(string id, string name, ValueLimit limits)
		{
			ID = id;
			Name = name;

			Limits = limits;

			// 16 bits covers two bytes, but CreateBytes produces three with a leading zero byte,
			// so the exact-length check in HandleTelegram depends on how GetDataLength turns these
			// bits into bytes.
			DataLengthInBits = 2 * 8;

			// T is created through its public parameterless constructor, which is why DPTU8B8Type
			// declares one; a T without it fails at runtime here.
			Value = Activator.CreateInstance<T>();
		}

		/// <summary>
		/// Returns payload representation for underlaying value
		/// </summary>
		public override byte[] GetData()
		{
			var dataBytes = new byte[0];

			{
				// The cast to the base type is needed to reach the internal CreateBytes on the
				// generic value.
				var dataTimeValue = (DPTU8B8Type)this.Value;
				byte[] valueData = dataTimeValue.CreateBytes();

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

			T res = Activator.CreateInstance<T>();
			{
				// restore value from payload
				res.InitFromBytes(payload);

				ver = SetValue(res);
			}

			return ver;
		}

		/// <summary>
		/// Compares given value with the internal defined one
		/// </summary>
		override internal bool ValidateValue(T aValue)
		{
			// Only ByteVal is checked, inclusive at both ends; the status byte is not limited.
			return aValue.ByteVal >= Limits.MinValue && aValue.ByteVal <= Limits.MaxValue;
		}

		//
		// private parts
		//

		private static readonly LogManagerFactory log = LogManager.GetLogger<DPTU8B8<T>>();
	}
}
