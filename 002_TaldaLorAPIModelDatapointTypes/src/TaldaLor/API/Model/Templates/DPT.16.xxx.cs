/*
 * Packs a float and two bytes into a five-byte telegram payload and reads them back.
 * DPTV16U8B8Type holds the values and does the byte layout for a given scale factor. DPTV16U8B8<T>
 * supplies its stored factor and refuses incoming payloads on length or a non-zero first byte. It
 * decodes accepted payloads into a fresh T and hands that to SetValue, with Value and Power each
 * bounded by their own limit pair.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.Templates
{
  /// <summary>
  /// Structure for V16U8B8 data
  /// </summary>
  public class DPTV16U8B8Type
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private float _Value;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte _Humidity;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte _Power;
    

    public DPTV16U8B8Type()
    {
      Power = 0;
      Value = 0f;
      Humidity = 0;
    }

    internal float Value
    {
      get => _Value;
      set => _Value = value;
    }

    internal byte Power
    {
      get => _Power;
      set => _Power = value;
    }

    internal byte Humidity
    {
      get => _Humidity;
      set => _Humidity = value;
    }

    /// <summary>
    /// Byte 0 stays zero, bytes 1-2 hold Value times factor as an Int16, then Power and Humidity;
    /// for example, Value 21.5 with factor 100 is encoded as 2150. Convert.ToInt16 rounds to
    /// nearest even and throws OverflowException when the product leaves the Int16 range.
    /// </summary>
    internal byte[] GetData(float factor)
    {
      byte[] buffer = new byte[5];
      Interface.Extensions.Encode(Convert.ToInt16(Value * factor)).CopyTo(buffer, 1);
      buffer[3] = Power;
      buffer[4] = Humidity;
      return buffer;
    }

    /// <summary>
    /// Inverse of GetData: the Int16 at offset 1 is divided by factor, so a factor of zero yields
    /// infinity or NaN; payload needs at least five bytes.
    /// </summary>
    internal void SetData(byte[] payload, float factor)
    {
      Value = Interface.Extensions.DecodeInt16(payload, 1) / factor;
      Power = payload[3];
      Humidity = payload[4];
    }
  }

  public abstract class DPTV16U8B8<T> : StructuredDPT<T> where T : DPTV16U8B8Type
  {
    private const int _DPLength = 32;

    private float _factor;

    private ValueLimit _VLimits;

    private ValueLimit _ULimits;

    private static readonly LogManagerFactory log = LogManager.GetLogger<DPTV16U8B8<T>>();

    public DPTV16U8B8(string id, string name, float factor, ValueLimit vLimits, ValueLimit uLimits)
    {
      ID = id;
      Name = name;
      _factor = factor;
      _VLimits = vLimits;
      _ULimits = uLimits;
      DataLengthInBits = 32;
      // T needs a public parameterless constructor, because Activator.CreateInstance<T> checks
      // this only at run time.
      Value = Activator.CreateInstance<T>();
    }

    public override byte[] GetData()
    {
      var val = GetValue();
      return val.GetData(_factor);
    }

    public override bool HandleTelegram(byte[] payload)
    {
      if (payload.Length != GetDataLength())
      {
        DPTV16U8B8<T>.log.Warn("wdPayload length mismatch, have {0} vs len {1}", payload.Length, GetDataLength());
        return false;
      }
      // A payload whose first byte is non-zero is refused before any decoding.
      if (payload[0] > 0)
      {
        DPTV16U8B8<T>.log.Warn("wdPayload length !=2 , have {0} vs len {1}", payload[0], 0);
        return false;
      }
      T val = Activator.CreateInstance<T>();
      val.SetData(payload, _factor);
      return SetValue(val);
    }

    /// <summary>
    /// Value is bounded by the first limit pair and Power by the second, both inclusive; Humidity
    /// is not compared.
    /// </summary>
    internal override bool ValidateValue(T newData)
    {
      return newData.Value >= _VLimits.MinValue
        && newData.Value <= _VLimits.MaxValue
        && newData.Power >= _ULimits.MinValue
        && newData.Power <= _ULimits.MaxValue;
    }
  }
}
