namespace TaldaLor.Interface.Driver.CEmi
{
    /// <summary>
    /// cEMI message codes; byte-based because raw bytes are passed to Enum.IsDefined.
    /// </summary>
    public enum CEmiMessageCode : byte
    {
        Unknown = 0x00,
        L_Data_Req = 0x11,
        LDataInd = 0x29,
        L_Data_Con = 0x2E,
        TDataConnectedReq = 0x41,
        TDataIndividualReq = 0x4A,
        TDataConnectedInd = 0x89,
        TDataIndividualInd = 0x94,
        PropertyWriteConfirmation = 0xF5,
        MPropWriteReq = 0xF6,
        PropertyReadConfirmation = 0xFB,
        MPropReadReq = 0xFC
    }
}
