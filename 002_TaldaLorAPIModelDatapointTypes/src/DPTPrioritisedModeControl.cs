/*
 * Represents datapoint 20.1005.1 as a deactivation flag, a priority level and a mode level.
 * HandleTelegram checks the payload length and a zero first byte, unpacks bit fields of the second
 * byte, and passes the result through SetValue. ValidateValue bounds the levels.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.DatapointTypes;

public class DPTPrioritisedModeControlType
{
    public DeactivationOfPriority DeactivationOfPriority { get; set; }
    public byte PriorityLevel { get; set; }
    public byte ModeLevel { get; set; }

    public DPTPrioritisedModeControlType()
    {
        DeactivationOfPriority = 0;
        PriorityLevel = 0;
        ModeLevel = 0;
    }

    public override string ToString() => $"{DeactivationOfPriority},{PriorityLevel},{ModeLevel}";
}
public class DPTPrioritisedModeControl : StructuredDPT<DPTPrioritisedModeControlType>
{
    private static readonly LogManagerFactory logger = LogManager.GetLogger<DPTPrioritisedModeControl>();

    private const int MAX_PCV_LVL = 8;

    public DPTPrioritisedModeControl()
    {
        ID = "20.1005.1";
        Name = "DPT_PrioritisedModeControl";
        DataLengthInBits = 8;
        Value = new DPTPrioritisedModeControlType();
    }

    /// <summary>
    /// Byte 0 stays zero. Byte 1 is built by shifting in the flag, then the priority level, then
    /// the mode level. For example, flag 1, priority 2 and mode 3 give ((1&lt;&lt;4)|2)&lt;&lt;3|3,
    /// which is 147.
    /// </summary>
    public override byte[] GetData()
    {
        var value = new byte[2];
        value[1] = (byte)GetValue().DeactivationOfPriority;
        value[1] = (byte)((value[1] << 4) | GetValue().PriorityLevel);
        value[1] = (byte)((value[1] << 3) | GetValue().ModeLevel);
        return value;
    }

    public override bool HandleTelegram(byte[] payload)
    {
        // Any payload whose length differs from GetDataLength is rejected before any of its bytes
        // are read.
        if (payload.Length != GetDataLength())
        {
            logger.Warn("payload length error, payload-length: {0}, expected-length: {1}", payload.Length, GetDataLength());
            return false;
        }

        // A nonzero first byte is logged and rejected, and no value is set.
        if (payload[0] == 0)
        {
            var value = new DPTPrioritisedModeControlType();

            // Bit 7 holds the flag, bits 3 to 5 the priority level and bits 0 to 1 the mode level,
            // so 147 (10010011) decodes to 1, 2 and 3.
            value.DeactivationOfPriority = (DeactivationOfPriority)(payload[1] >> 7);
            value.PriorityLevel = (byte)((payload[1] >> 3) & 0x07);
            value.ModeLevel = (byte)(payload[1] & 0b11);
            return SetValue(value);
        }
        else
        {
            logger.Warn("PCV Level invalid, is:{0}, expected: 0-8", payload[0], 0);
            return false;
        }
    }

    /// <summary>
    /// Priority level must be at most 7 and mode level at most 3.
    /// </summary>
    internal override bool ValidateValue(DPTPrioritisedModeControlType value)
    {
        return (value.PriorityLevel <= 7 && value.ModeLevel <= 3) ? true : false;
    }
}
