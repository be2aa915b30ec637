/*
 * Configures DPTInt16 with this type's resource ID and name, a third argument of 1 and the full
 * Int16 range.
 */
using System;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
	//DPT_63_002
	public class DPTDeltaTimeMin : DPTInt16
	{
		public DPTDeltaTimeMin()
			: base(Properties.Resources.DPTDeltaTimeMin_ID, Properties.Resources.DPTDeltaTimeMin_Name, 1, new ValueLimit(Int16.MinValue, Int16.MaxValue))
		{
		}
	}
}
