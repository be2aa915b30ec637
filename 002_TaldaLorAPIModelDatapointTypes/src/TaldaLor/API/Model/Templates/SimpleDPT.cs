using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.Templates
{
    /// <summary>
    /// This is base class for all datapoint types containing a simple data type.
    /// Examples: DPT_Bool, DPT_UTF8
    /// </summary>
    public abstract class SimpleDPT<T> : DatapointType
    {
        private static readonly LogManagerFactory _Logger = LogManager.GetLogger<SimpleDPT<T>>();

        public T GetValue()
        {
            return (T)Value;
        }

        /// <summary>
        /// The value is stored only if the range check accepts it. On rejection it logs and returns
        /// false.
        /// </summary>
        public virtual bool SetValue(T value)
        {
            bool retValue;

            if (ValidateValue(value))
            {
                Value = value;
                retValue = true;
            }
            else
            {
                _Logger.Warn(Strings.VALUE_0__OUT_OF_BOUNDS, value.ToString());
                retValue = false;
            }

            return retValue;
        }

        /// <summary>
        /// Accepts every value by default. Subclasses override it to impose bounds.
        /// </summary>
        internal virtual bool ValidateValue(T value)
        {
            return true;
        }
    }
}
