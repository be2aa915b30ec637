/*
 * Declares datapoint type "13.013", active energy in kWh, on DPTInt32.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes {
	public class DPTActiveEnergykWh : DPTInt32 {
		public DPTActiveEnergykWh() : base("13.013", "Active energy in kWh") {

		}
	}
}
