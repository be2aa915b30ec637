/*
 * Extended frame format values; only the standard frame, zero, exists.
 */
namespace TaldaLor.Interface.Driver.CEmi
{
    public enum LDataExtendedFrameFormat
    {
        StandardFrame = 0
    }
}
