/*
 * Known cEMI mask versions; the value equals the number in the name.
 */
namespace TaldaLor.Interface.Driver.CEmi
{
    public enum CEmiMaskVersion
    {
        MaskVersion_07B0 = 0x07B0
    }
}
