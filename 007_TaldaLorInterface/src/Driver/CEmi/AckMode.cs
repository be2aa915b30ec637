/*
 * Whether a frame asks for acknowledgement; zero means not requested.
 */
namespace TaldaLor.Interface.Driver.CEmi
{
    public enum AckMode
    {
        NotRequested = 0,
        Requested = 1
    }
}
