/*
 * Sets repetition, where 0 allows it and 1 forbids it.
 */
namespace TaldaLor.Interface.Driver.CEmi
{
    enum LDataRepeat
    {
        RepetitionAllowed = 0,
        NoRepetition = 1
    }
}
