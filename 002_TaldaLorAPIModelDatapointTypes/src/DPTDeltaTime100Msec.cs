/*
 * Configures DPTInt16 with this type's resource ID and name, a third argument of 2 and the full
 * Int16 range.
 */
using System;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
	//DPT_63_011
	public class DPTDeltaTime100Msec : DPTInt16
	{
		public DPTDeltaTime100Msec()
			: base(Properties.Resources.DPTDeltaTime100Msec_ID, Properties.Resources.DPTDeltaTime100Msec_Name, 2, new ValueLimit(Int16.MinValue, Int16.MaxValue))
		{
		}
	}
}
