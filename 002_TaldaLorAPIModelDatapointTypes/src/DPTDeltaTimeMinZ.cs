/*
 * Configures DPTV16Z8 with this type's resource ID and name, a third argument of 1 and the full
 * Int16 range. The parameterless constructor passes true.
 */
using System;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
	//DPT_63_003
	public class DPTDeltaTimeMinZ : DPTV16Z8
	{
		private DPTDeltaTimeMinZ() : this(true) { }

		public DPTDeltaTimeMinZ(Boolean isReadDatapoint = true)
			: base(Properties.Resources.DPTDeltaTimeMinZ_ID, Properties.Resources.DPTDeltaTimeMinZ_Name, 1, new ValueLimit(Int16.MinValue, Int16.MaxValue), isReadDatapoint)
		{
		}
	}
}
