/*
 * Configures DPTV16Z8 with this type's resource ID and name, a third argument of 18 and the full
 * Int16 range. The parameterless constructor passes true.
 */
using System;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
	//DPT_63_008
	public class DPTDeltaTime10MsecZ : DPTV16Z8
	{
		private DPTDeltaTime10MsecZ() : this(true) { }

		public DPTDeltaTime10MsecZ(Boolean isReadDatapoint = true)
			: base(Properties.Resources.DPTDeltaTime10MsecZ_ID, Properties.Resources.DPTDeltaTime10MsecZ_Name, 18, new ValueLimit(Int16.MinValue, Int16.MaxValue), isReadDatapoint)
		{
		}
	}
}
