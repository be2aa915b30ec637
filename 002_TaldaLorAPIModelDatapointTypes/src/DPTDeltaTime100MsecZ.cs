/*
 * Configures DPTV16Z8 with this type's resource ID and name, a third argument of 2 and the full
 * Int16 range. The private parameterless constructor passes true for isReadDatapoint.
 */
using System;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
	//DPT_63_012
	public class DPTDeltaTime100MsecZ : DPTV16Z8
	{
		private DPTDeltaTime100MsecZ() : this(true) { }

		public DPTDeltaTime100MsecZ(Boolean isReadDatapoint = true)
			: base(Properties.Resources.DPTDeltaTime100MsecZ_ID, Properties.Resources.DPTDeltaTime100MsecZ_Name, 2, new ValueLimit(Int16.MinValue, Int16.MaxValue), isReadDatapoint)
		{
		}
	}
}
