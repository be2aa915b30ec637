using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
	/// <summary>
	/// The float maps straight to power and every flag is one bit of b8, so setting one flag stores
	/// a new b8 through BoolToBit.
	/// </summary>
	public class DPTStatusHPMType : DPTV16B8Type
	{
		/// <summary>
		/// Passes the value through to power unchanged, with no scaling or range check.
		/// </summary>
		public float TempFlowProdSegmH
		{
			get
			{
				return power;
			}
			set
			{
				power = value;
			}
		}

		public bool TempFlowValid 
		{ 
			get 
			{
				return this.b8.BitBoolValue(0);
			} 
			set 
			{
				this.b8 = this.b8.BoolToBit(0, value);
			} 
		}

		public bool Fault
		{
			get
			{
				return this.b8.BitBoolValue(1);
			}
			set
			{
				this.b8 = this.b8.BoolToBit(1, value);
			}
		}

		public bool SummerMode
		{
			get
			{
				return this.b8.BitBoolValue(6);
			}
			set
			{
				this.b8 = this.b8.BoolToBit(6, value);
			}
		}

		public bool OffPerm
		{
			get
			{
				return this.b8.BitBoolValue(3);
			}
			set
			{
				this.b8 = this.b8.BoolToBit(3, value);
			}
		}

		public bool NoHeatAvailable
		{
			get
			{
				return this.b8.BitBoolValue(4);
			}
			set
			{
				this.b8 = this.b8.BoolToBit(4, value);
			}
		}
	}

	public class DPTStatusHPM : DPTV16B8<DPTStatusHPMType>
	{
		private static readonly Common.Utils.CommonLogging.LogManagerFactory Log = Common.Utils.CommonLogging.LogManager.GetLogger<DPTStatusHPM>();

		/// <summary>
		/// 2 * 8 = 16 is passed as the factor. The length is the base's 24 bits, which
		/// GetDataLength makes 4 bytes with the leading byte. The value limit is 0 to 16.
		/// </summary>
		public DPTStatusHPM() : base("50.012", "Status_HPM", 2 * 8, new ValueLimit(0, 2 * 8))
		{
		}

		#region Overrides of DPTV16B8

		public override bool HandleTelegram(byte[] payload)
		{
			bool returnValue = false;

			// The base check runs first, and payload[3] is read only after it has passed.
			var result = base.HandleTelegram(payload);

			if (result == false)
			{
				returnValue = false;
			}
			else
			{
				var value = payload[3];


				// Every flag byte is a valid combination of status bits, so any byte value is accepted.
				if (value <= byte.MaxValue)
				{
					returnValue = true;
				}
				else
				{
					returnValue = false;
					Log.Warn("General algorithm for 0/0/18 failsafe {0}", payload[3]);
				}
			}


			return returnValue;
		}

		#endregion Overrides of DPTV16B8
	}
}
