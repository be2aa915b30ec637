namespace TaldaLor.Interface.Driver.CEmi
{
    /// <summary>
    /// Bits of the cEMI server's medium type property.
    /// </summary>
    public enum CEmiServerMediumType
    {
        TP1 = 0x0002,
        PL110 = 0x0004,
        RF = 0x0010,
        KnxIp = 0x0020
    }
}
