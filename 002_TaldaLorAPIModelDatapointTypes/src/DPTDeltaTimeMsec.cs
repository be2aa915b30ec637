/*
 * Configures DPTInt16 with this type's resource ID and name, a third argument of 1 and the full
 * Int16 range.
 */
using System;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
	//DPT_63_009
	public class DPTDeltaTimeMsec : DPTInt16
	{
		public DPTDeltaTimeMsec()
			: base(Properties.Resources.DPTDeltaTimeMsec_ID, Properties.Resources.DPTDeltaTimeMsec_Name, 1, new ValueLimit(Int16.MinValue, Int16.MaxValue))
		{
		}
	}
}
