/*
 * Configures DPTV16Z8 with this type's resource ID and name, a third argument of 1 and the full
 * Int16 range. The parameterless constructor passes true.
 */
using System;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
	//DPT_63_010
	public class DPTDeltaTimeMsecZ : DPTV16Z8
	{
		private DPTDeltaTimeMsecZ() : this(true) { }

		public DPTDeltaTimeMsecZ(Boolean isReadDatapoint = true)
			: base(Properties.Resources.DPTDeltaTimeMsecZ_ID, Properties.Resources.DPTDeltaTimeMsecZ_Name, 1, new ValueLimit(Int16.MinValue, Int16.MaxValue), isReadDatapoint)
		{
		}
	}
}
