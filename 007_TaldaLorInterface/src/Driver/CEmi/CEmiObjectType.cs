namespace TaldaLor.Interface.Driver.CEmi
{
    /// <summary>
    /// Interface object types; InterfaceObject is the KNXnet/IP parameter object.
    /// </summary>
    public enum CEmiObjectType
    {
        DeviceObject = 0,
        CEmiServer = 8,
        InterfaceObject = 11
    }
}
