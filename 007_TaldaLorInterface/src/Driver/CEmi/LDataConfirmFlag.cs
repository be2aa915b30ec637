/*
 * Confirm flag of a data confirmation: zero no error, one error.
 */
namespace TaldaLor.Interface.Driver.CEmi
{
    public enum LDataConfirmFlag
    {
        NoErrorInformation = 0,
        Error = 1
    }
}
