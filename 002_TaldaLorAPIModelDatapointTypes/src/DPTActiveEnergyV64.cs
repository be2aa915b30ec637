/*
 * Declares datapoint type "29.010", the 64-bit active energy, on DPTInt64.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes {
	public class DPTActiveEnergyV64 : DPTInt64 {
		public DPTActiveEnergyV64() : base("29.010", "Active energy (V64)") {

		}
	}
}
