/*
 * Models datapoint type 29.1200.1 by reusing the V16U8B8 template under new names. TempFlowDem
 * maps to the template's float and RelDemLimit to its byte. Single bits of the Humidity byte hold
 * a valid flag and the stage and boiler switches. The datapoint class limits the temperature to
 * -20 through 60 and the byte to 0 through 2. After the base decoding succeeds, it also requires
 * payload byte 3 to be zero.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes;

public class DPTPowerFlowWaterDemHPMType : DPTV16U8B8Type
{
    /// <summary>
    /// Temperature Flow Demand
    /// </summary>
    public float TempFlowDem { get => Value; set => Value = value; }

    /// <summary>
    /// Relative Demand Limit
    /// </summary>
    public byte RelDemLimit { get => Power; set => Power = value; }

    /// <summary>
    /// Valid Flag TemFlowDem
    /// </summary>
    public bool TempFlowDemValid { get => Humidity.BitBoolValue(0); set => Humidity = Humidity.BoolToBit(0, value); }

    /// <summary>
    /// Each switch below reads and writes one bit of Humidity through BitIntValue and IntToBit.
    /// Stage 1 enable uses bit 1, and the following properties use bits 2, 4, 3 and 5, as their
    /// indexes show.
    /// </summary>
    public EnabledDisabledValues Stage1Enabled
    { 
        get => (EnabledDisabledValues)Humidity.BitIntValue(1);
        set => Humidity = Humidity.IntToBit(1, (int)value);
    }

    public AutoForcedValues Stage1Forced
    {
        get => (AutoForcedValues)Humidity.BitIntValue(2);
        set => Humidity = Humidity.IntToBit(2, (int)value);
    }

    public EnabledDisabledValues Stage2Enable
    {
        get => (EnabledDisabledValues)Humidity.BitIntValue(4);
        set => Humidity = Humidity.IntToBit(4, (int)value);
    }

    public AutoForcedValues Stage2Forced
    {
        get => (AutoForcedValues)Humidity.BitIntValue(3);
        set => Humidity = Humidity.IntToBit(3, (int)value);
    }

    public EnabledDisabledValues BoilerEnable
    {
        get => (EnabledDisabledValues)Humidity.BitIntValue(5);
        set => Humidity = Humidity.IntToBit(5, (int)value);
    }
}

public class DPTPowerFlowWaterDemHPM : DPTV16U8B8<DPTPowerFlowWaterDemHPMType>
{
    private static readonly LogManagerFactory logger = LogManager.GetLogger<DPTPowerFlowWaterDemHPM>();

    /// <summary>
    /// The arguments are the ID, the name, a value passed as 1, the temperature limit and the
    /// demand-limit limit, in that order.
    /// </summary>
    public DPTPowerFlowWaterDemHPM() : base("29.1200.1", "DPT_PowerFlowWaterDemHPM", 1, new ValueLimit(-20.0f, 60.0f), new ValueLimit(0, 2))
    {
    }

    /// <summary>
    /// If base decoding fails, this returns false without looking at the flag byte; otherwise the
    /// result depends only on payload[3].
    /// </summary>
    public override bool HandleTelegram(byte[] payload)
    {
        var ok = base.HandleTelegram(payload);

        if (!ok)
        {
            return false;
        }

        // Only a zero in payload[3] counts as handled. Any other value logs a warning and returns
        // false, even though the base call has already run.
        var handled = false;

        // ValidFlag validValueKnx (Temperature)
        if (payload[3] == 0)
        {
            handled = true;
        }
        else
        {
            handled = false;
            logger.Warn("invalid validFlag at position 14. Value: {0}", payload[3]);
        }

        return handled;
    }

}
