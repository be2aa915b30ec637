/*
 * Pairs a minimum and a maximum double, both of which must be given when it is constructed.
 */
namespace TaldaLor.API.Model.Templates {
	public class ValueLimitDouble {
		public double MinValue { get; set; }
		public double MaxValue { get; set; }

		public ValueLimitDouble(double minValue, double maxValue) {
			MinValue = minValue;
			MaxValue = maxValue;
		}
	}
}
