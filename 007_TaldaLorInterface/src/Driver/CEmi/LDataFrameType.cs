/*
 * Names two frame kinds, with Standard as 0 and Extended as 1.
 */
namespace TaldaLor.Interface.Driver.CEmi
{
    enum LDataFrameType
    {
        Standard = 0,
        Extended = 1
    }
}
