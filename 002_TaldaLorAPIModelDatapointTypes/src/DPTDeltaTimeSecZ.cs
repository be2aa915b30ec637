/*
 * Configures DPTV16Z8 with this type's resource ID and name, a third argument of 1 and the full
 * Int16 range. The parameterless constructor passes true.
 */
using System;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
	public class DPTDeltaTimeSecZ : DPTV16Z8
	{
		private DPTDeltaTimeSecZ() : this(true) { }

		public DPTDeltaTimeSecZ(Boolean isReadDatapoint = true)
			: base(Properties.Resources.DPTDeltaTimeSecZ_ID, Properties.Resources.DPTDeltaTimeSecZ_Name, 1, new ValueLimit(Int16.MinValue, Int16.MaxValue), isReadDatapoint)
		{
		}
	}
}
