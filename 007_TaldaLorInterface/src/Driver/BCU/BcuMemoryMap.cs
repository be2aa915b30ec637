namespace TaldaLor.Interface.Driver.BCU
{
    /// <summary>
    /// BCU 1 memory addresses read and written over EMI1.
    /// </summary>
    public enum BcuMemoryMap : ushort
    {
        Emi = 0x0060,
        PeiType = 0x0109,
        AddressTableStart = 0x0116,
        IndividualAddress = 0x0117,
        MaskType = 0x004E
    }
}
