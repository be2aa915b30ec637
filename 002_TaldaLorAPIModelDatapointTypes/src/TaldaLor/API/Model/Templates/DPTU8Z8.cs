using System;
using System.Diagnostics;
using System.Linq;

using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.Templates
{
	/// <summary>
	/// Handling of	telegram payload bytes. Suited for UI binding and convenient conversion to raw bytes.
	/// </summary>
	public class DPTU8Z8Type
	{
		private bool _isReadDatapoint;

		/// <summary>
		/// Constructs a new instance of DPTU8Z8Type.
		/// </summary>
		/// <param name="isReadDatapoint"></param>
		public DPTU8Z8Type(bool isReadDatapoint)
		{
			// The flag is kept so InitFromBytes can rebuild StatusCommand with the same read/write
			// role.
			_isReadDatapoint = isReadDatapoint;

			StatusCommand = new StatusCommand(isReadDatapoint);
		}

		/// <summary>
		/// Value
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public byte Value { get; set; }

		/// <summary>
		/// StatusCommand
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public StatusCommand StatusCommand { get; set; }

		internal byte[] CreateBytes()
		{
			byte[] dataBytes = new byte[0];
			{
				// The fixed layout is a zero byte, then the value, then the status byte, for three
				// bytes in total.
				dataBytes = new byte[3];

				dataBytes[1] = Value;
				dataBytes[2] = this.StatusCommand.ToByte();
			}

			return dataBytes;
		}

		/// <summary>
		/// Indexes 1 and 2 are read without checking the length, so a shorter array throws
		/// IndexOutOfRangeException.
		/// </summary>
		internal void InitFromBytes(byte[] dataBytes)
		{
			// second byte of payload contains the value, third one the status
			{
				Value = dataBytes[1];
				// StatusCommand is replaced with a new instance rather than updated in place, so
				// references held to the old one do not see the new status.
				this.StatusCommand = StatusCommand.FromByte(this._isReadDatapoint, dataBytes[2]);
			}
		}

		/// <summary>
		/// Summary
		/// </summary>
		/// <returns></returns>
		public override string ToString() => string.Format("V:{0} / CMD:{1}", Value, StatusCommand);
	}

	/// <summary>
	/// Abstract class representing a generic special Using to DPT [8, 8] XXXSeqNum-Types (e.g. DPT_StartingFrameNum, DPT_SequenceNum, ... )
	/// </summary>
	public abstract class DPTU8Z8 : StructuredDPT<DPTU8Z8Type>
	{
		/// <summary>
		/// Container for supported IDs
		/// </summary>
		public static string[] AVAILABLE_IDS = new[]
		{
			"(DPT_BinaryValue_1)"
		  , "(DPT_BleedRelief)"
		  , "6.010", "14.010"
		};

		/// <summary>
		/// Minimum payload size
		/// </summary>
		private const int PAYLOADSIZE = 16;

		private bool _isReadDatapoint;

		/// <summary>
		/// Create a new one
		/// </summary>
		/// <param name="id">DPT ID</param>
		/// <param name="name">DPT name</param>
		public DPTU8Z8(string id, string name, bool isReadDatapoint = true)
		{
			// For an unlisted ID the constructor only logs, leaving Value unset, and GetData will
			// then fail on a null value.
			if (!AVAILABLE_IDS.Contains(id))
			{
				log.Error("Cannot construct DPT for ID: {0}", id);
				return;
			}

			ID = id;
			Name = name;

			// 16 bits is two bytes, while CreateBytes emits three.
			DataLengthInBits = 2 * 8;

			Value = new DPTU8Z8Type(isReadDatapoint);

			_isReadDatapoint = isReadDatapoint;
		}

		/// <summary>
		/// Returns payload representation for underlaying value
		/// </summary>
		public override byte[] GetData()
		{
			var dataBytes = new byte[0];

			{
				var dataTimeValue = (DPTU8Z8Type)this.Value;
				byte[] valueData = dataTimeValue.CreateBytes();

				dataBytes = valueData;
			}

			return dataBytes;
		}


		//
		// private parts
		//

		/// <summary>
		/// Inverse of GetData: value byte 1, status byte 2.
		/// </summary>
		public override bool HandleTelegram(byte[] payload)
		{
			if (payload.Length != GetDataLength())
			{
				log.Warn(Strings.TELEGRAM_LEN__0__DOESNT_MATCH_DATAPOINTTYPE_DATALENGTH__1_, payload.Length, GetDataLength());
				return false;
			}

			var value = new DPTU8Z8Type(_isReadDatapoint);
			value.InitFromBytes(payload);
			return SetValue(value);
		}

		private static readonly LogManagerFactory log = LogManager.GetLogger<DPTU8Z8>();
	}
}
