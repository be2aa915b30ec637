/*
 * Generic base for datapoint types whose value is an object of type T. GetValue casts the
 * inherited Value to T. SetValue stores a value only if ValidateValue, which accepts everything
 * unless overridden, returns true, and otherwise logs a warning.
 */
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.Templates {
	public abstract class StructuredDPT<T> : DatapointType {
		private static readonly LogManagerFactory Logger = LogManager.GetLogger<StructuredDPT<T>>();

		public T GetValue() {
			var value = (T)this.Value;
			return value;
		}

		public bool SetValue(T value) {
			var success = this.ValidateValue(value);

			if(success) {
				this.Value = value;
			} else {
				Logger.Warn("{0} not valid.", value.ToString());
			}

			return success;
		}

		internal virtual bool ValidateValue(T value) {
			return true;
		}
	}
}
