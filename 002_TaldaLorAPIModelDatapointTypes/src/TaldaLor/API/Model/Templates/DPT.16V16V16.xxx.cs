/*
 * Converts three scaled floats to and from a seven-byte telegram payload. DPTV16V16V16Type holds
 * the three readings and lays them out as consecutive Int16 fields after a leading zero byte.
 * DPTV16V16V16<T> keeps one factor and one limit pair for all three fields. It checks the incoming
 * length and first byte, decodes into a new T and passes it to SetValue, and accepts a value only
 * when every field lies within the shared limits.
 */
using System;
using System.Diagnostics;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.Templates
{
  /// <summary>
  /// Structure for 16V16V16 data
  /// </summary>
  public class DPTV16V16V16Type
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private float _DewpointTemp;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private float _TempDierence;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private float _RelativeHumidity;

    public DPTV16V16V16Type()
    {
      RelativeHumidity = 0f;
      DewpointTemp = 0f;
      TempDierence = 0f;
    }

    internal float DewpointTemp
    {
      get => _DewpointTemp;
      set => _DewpointTemp = value;
    }

    internal float TempDierence
    {
      get => _TempDierence;
      set => _TempDierence = value;
    }

    internal float RelativeHumidity
    {
      get => _RelativeHumidity;
      set => _RelativeHumidity = value;
    }

    /// <summary>
    /// Offsets 1, 3 and 5 each take a field times factor as an Int16, while byte 0 stays zero; with
    /// factor 10, DewpointTemp 12.3 becomes 123. Convert.ToInt16 rounds to nearest even and throws
    /// OverflowException outside the Int16 range, so factor times the largest field magnitude must
    /// fit.
    /// </summary>
    internal byte[] GetData(float factor)
    {
      byte[] buffer = new byte[7];
      Interface.Extensions.Encode(Convert.ToInt16(DewpointTemp * factor)).CopyTo(buffer, 1);
      Interface.Extensions.Encode(Convert.ToInt16(TempDierence * factor)).CopyTo(buffer, 3);
      Interface.Extensions.Encode(Convert.ToInt16(RelativeHumidity * factor)).CopyTo(buffer, 5);
      return buffer;
    }

    /// <summary>
    /// Each decoded Int16 is divided by the same factor GetData multiplied by, so a round trip
    /// drops anything finer than 1/factor; payload needs at least seven bytes.
    /// </summary>
    internal void SetData(byte[] payload, float factor)
    {
      DewpointTemp = Interface.Extensions.DecodeInt16(payload, 1) / factor;
      TempDierence = Interface.Extensions.DecodeInt16(payload, 3) / factor;
      RelativeHumidity = Interface.Extensions.DecodeInt16(payload, 5) / factor;
    }
  }

  public abstract class DPTV16V16V16<T> : StructuredDPT<T> where T : DPTV16V16V16Type
  {
    private const int _DPLength = 48;

    private float _factor;

    private ValueLimit _Limits;

    private static readonly LogManagerFactory log = LogManager.GetLogger<DPTV16V16V16<T>>();

    public DPTV16V16V16(string id, string name, float factor, ValueLimit limits)
    {
      ID = id;
      Name = name;
      _factor = factor;
      _Limits = limits;
      DataLengthInBits = 48;
      // T needs a public parameterless constructor, because Activator.CreateInstance<T> checks
      // this only at run time.
      Value = Activator.CreateInstance<T>();
    }

    public override byte[] GetData()
    {
      var val = GetValue();
      return val.GetData(_factor);
    }

    /// <summary>
    /// The value is replaced only when the length matches, byte 0 is zero and SetValue accepts the
    /// decoded T; every other case returns false.
    /// </summary>
    public override bool HandleTelegram(byte[] payload)
    {
      if (payload.Length != GetDataLength())
      {
        DPTV16V16V16<T>.log.Warn("wdPayload length mismatch, have {0} vs len {1}", payload.Length, GetDataLength());
        return false;
      }
      if (payload[0] > 0)
      {
        DPTV16V16V16<T>.log.Warn("wdPayload length mismatch, have {0} vs len {1}", payload[0], 0);
        return false;
      }
      T val = Activator.CreateInstance<T>();
      val.SetData(payload, _factor);
      return SetValue(val);
    }

    /// <summary>
    /// All three fields share one inclusive range, so the limits must cover the widest of the three
    /// quantities or valid readings get refused.
    /// </summary>
    internal override bool ValidateValue(T newData)
    {
      return newData.DewpointTemp >= _Limits.MinValue
        && newData.DewpointTemp <= _Limits.MaxValue
        && newData.TempDierence >= _Limits.MinValue
        && newData.TempDierence <= _Limits.MaxValue
        && newData.RelativeHumidity >= _Limits.MinValue
        && newData.RelativeHumidity <= _Limits.MaxValue;
    }
  }
}
