/*
 * Configures DPTInt16 with this type's resource ID and name, a third argument of 18 and the full
 * Int16 range.
 */
using System;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
	// DPT_63_007
	public class DPTDeltaTime10Msec : DPTInt16
	{
		public DPTDeltaTime10Msec()
			: base(Properties.Resources.DPTDeltaTime10Msec_ID, Properties.Resources.DPTDeltaTime10Msec_Name, 18, new ValueLimit(Int16.MinValue, Int16.MaxValue))
		{
		}
	}
}
