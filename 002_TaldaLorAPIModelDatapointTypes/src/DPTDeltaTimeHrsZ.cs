/*
 * Configures DPTV16Z8 with this type's resource ID and name, a third argument of 1 and the full
 * Int16 range. The parameterless constructor passes true.
 */
using System;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
	//DPT_63_005
	public class DPTDeltaTimeHrsZ : DPTV16Z8
	{
		private DPTDeltaTimeHrsZ() : this(true) { }

		public DPTDeltaTimeHrsZ(Boolean isReadDatapoint = true)
			: base(Properties.Resources.DPTDeltaTimeHrsZ_ID, Properties.Resources.DPTDeltaTimeHrsZ_Name, 1, new ValueLimit(Int16.MinValue, Int16.MaxValue), isReadDatapoint)
		{
		}
	}
}
