namespace TaldaLor.Interface.Driver.BCU
{
    /// <summary>
    /// EMI1 system state values that select the layer.
    /// </summary>
    public enum Emi1Type : byte
    {
        DataLinkLayer = 0x12,
        BusmonitorMode = 0x90
    }
}
