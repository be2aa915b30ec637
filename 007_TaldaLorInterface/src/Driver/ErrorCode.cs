/*
 * Driver error codes; zero, the default value, means no error.
 */
namespace TaldaLor.Interface.Driver
{
    public enum ErrorCode
    {
        E_NO_ERROR = 0,
        E_INVERTED_CONFIRM,
        CN_ErrNoFurtherData
    }
}
