/*
 * Configures DPTInt16 with this type's resource ID and name, a third argument of 1 and the full
 * Int16 range.
 */
using System;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
	//DPT_63_001
	public class DPTDeltaTimeSec : DPTInt16
	{
		public DPTDeltaTimeSec()
			: base(Properties.Resources.DPTDeltaTimeSec_ID, Properties.Resources.DPTDeltaTimeSec_Name, 1, new ValueLimit(Int16.MinValue, Int16.MaxValue))
		{
		}
	}
}
