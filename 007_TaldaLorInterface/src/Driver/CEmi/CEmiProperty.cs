namespace TaldaLor.Interface.Driver.CEmi
{
    /// <summary>
    /// Properties the telegram handler recognises in property replies, valued by their property id; 0 is none.
    /// </summary>
    public enum CEmiProperty
    {
        DEVICE_OBJECT_PROGRAM_VERSION = 13,
        KNX_INDIVIDUAL_ADDRESS = 52,
        ADDITIONAL_INDIVIDUAL_ADDRESSES = 53,
        PROGRAMMING_MODE = 54,
        MAX_APDU_LENGTH = 56,
        ROUTING_MULTI_CAST_ADDRESS = 66
    }
}
