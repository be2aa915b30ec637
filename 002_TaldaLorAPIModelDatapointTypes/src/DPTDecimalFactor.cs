using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
	//dpt.5.003 DPT_DecimalFactor
	public class DPTDecimalFactor : MultiStateDPT
	{
		/// <summary>
		/// The length of the data point type in bits.
		/// </summary>
		private const int _dtpLengthInBits = 8;

		/// <summary>
		/// The maximum number of steps.
		/// </summary>
		private const int _maximumNumberOfSteps = 0xff;

		/// <summary>
		/// An eight-bit value whose step count is capped at 0xff, so one byte holds every step; the
		/// value starts at zero.
		/// </summary>
		public DPTDecimalFactor()
		{
			ID = Properties.Resources.DPTDecimalFactor_ID;
			Name = Properties.Resources.DPTDecimalFactor_Name;
			DataLengthInBits = 8;
			MaxNumberOfSteps = 0xff;

			Value = 0;
		}
	}
}
