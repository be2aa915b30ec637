/*
 * Defines datapoint type "9.600" as a DPTUInt16, passing 2 and a 0 to 65535 limit to the base
 * constructor.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes {
	public class DPTAbsoluteColourTemperature : DPTUInt16 {
		public DPTAbsoluteColourTemperature() : base("9.600", "Absolute colour temperature", 2, new ValueLimit(0, 65535)) {

		}
	}
}
