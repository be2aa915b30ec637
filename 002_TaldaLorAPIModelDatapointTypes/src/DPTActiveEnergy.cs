/*
 * Declares datapoint type "13.010", "Active energy", on the DPTInt32 base.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes {
	public class DPTActiveEnergy : DPTInt32 {
		public DPTActiveEnergy() : base("13.010", "Active energy") {

		}
	}
}
