using System;
using TaldaLor.API.Model.Templates;
namespace TaldaLor.API.Model.DatapointTypes
{
	// dpt.1.024 DPT_DayNight
	public class DPTDayNight : EnumeratedDPT<DPTDayNightValues>
	{
		/// <summary>
		/// The length of the data point type in bits.
		/// </summary>
		private const Int32 _dtpLengthInBits = 1;

		/// <summary>
		/// A one-bit enumerated point whose value starts as Day.
		/// </summary>
		public DPTDayNight()
		{
			ID = Properties.Resources.DPTDayNight_ID;
			Name = Properties.Resources.DPTDayNight_Name;
			DataLengthInBits = 1;

			Value = DPTDayNightValues.Day;
		}
	}
}
