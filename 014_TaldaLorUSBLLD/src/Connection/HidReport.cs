namespace TaldaLor.USB.LLD.Connection;

/// <summary>
/// One HID input report as read from the device, report id at index 0.
/// </summary>
internal class HidReport
{
    public HidReport(byte[] content)
    {
        this.Content = content;
    }

    public byte[] Content { get; }
}
