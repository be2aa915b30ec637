using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
	/// <summary>
	/// value of the datapoint type DPT_DemandBoiler
	/// </summary>
	public class DPTValueDemBOCType : DPTU8B8Type
	{
		#region constructors

		/// <summary>
		/// constructor
		/// </summary>
		public DPTValueDemBOCType()
		{
			// nothing to do
		}

		#endregion

		#region properties

		/// <summary>
		/// relative burner demand
		/// </summary>
		public byte RelBurnerDem
		{
			get
			{
				// Burner demand is stored directly as the unsigned byte half of the pair.
				return ByteVal;
			}
			set
			{
				ByteVal = value;
			}
		}

		/// <summary>
		/// control of the first stage (bit 0)
		/// </summary>
		public bool Stage1Control
		{
			get
			{
				// Bit 0 of the flag byte holds stage 1.
				return StatusCommandVal.BitBoolValue(0);
			}
			set
			{
				// Only bit 0 is rewritten, so stage 2 keeps its state.
				StatusCommandVal = StatusCommandVal.BoolToBit(0, value);
			}
		}

		/// <summary>
		/// control of the second stage (bit 1)
		/// </summary>
		public bool Stage2Control
		{
			get
			{
				// Bit 1 of the flag byte holds stage 2.
				return StatusCommandVal.BitBoolValue(1);
			}
			set
			{
				// Only bit 1 is rewritten, so stage 1 keeps its state.
				StatusCommandVal = StatusCommandVal.BoolToBit(1, value);
			}
		}

		#endregion
	}
}
