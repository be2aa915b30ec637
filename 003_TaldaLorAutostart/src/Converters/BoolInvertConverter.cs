/*
 * Passes false, then true, as BooleanConverter's two output values.
 */
namespace TaldaLor.Autostart.Converters
{
    internal sealed class BoolInvertConverter : BooleanConverter<bool>
    {
        public BoolInvertConverter() :
            base(false, true)
        { }
    }
}
