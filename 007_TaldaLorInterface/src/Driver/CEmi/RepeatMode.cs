/*
 * Repeat flag values: zero allows repetition, one forbids it.
 */
namespace TaldaLor.Interface.Driver.CEmi
{
    public enum RepeatMode
    {
        Repeat = 0,
        DoNotRepeat = 1
    }
}
