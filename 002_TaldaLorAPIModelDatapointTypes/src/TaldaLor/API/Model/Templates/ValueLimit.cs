/*
 * Pairs a minimum and a maximum as doubles, as DPTAbsoluteColourTemperature does with 0 and 65535.
 */
namespace TaldaLor.API.Model.Templates {
	public class ValueLimit {
		public double MinValue { get; set; }
		public double MaxValue { get; set; }

		/// <summary>
		/// With this constructor both bounds stay at 0 until they are set.
		/// </summary>
		public ValueLimit() { }

		public ValueLimit(double minValue, double maxValue) {
			MinValue = minValue;
			MaxValue = maxValue;
		}
	}
}
