/*
 * Holds the on/off state of sixteen channels and converts it to and from a three-byte buffer.
 * ToBytes writes a zero first byte, channels 1 to 8 into bits 0 to 7 of the last byte and channels
 * 9 to 16 into bits 0 to 7 of the middle byte. FromBytes reads the same layout back and ignores
 * the first byte. DPTChannelActivation16 calls ToBytes from GetData. Its HandleTelegram checks the
 * payload length and a zero first byte before calling FromBytes.
 */
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
   /// <summary>
   /// 191 Channel activation (16 Bit)
   /// </summary>
   public class DPTChannelActivation16Type
   {
      /// <summary>
      /// Channel activation Channel 1
      /// </summary>
      public ChannelState Channel1 { get; set; }

      /// <summary>
      /// Channel activation Channel 2
      /// </summary>
      public ChannelState Channel2 { get; set; }

      /// <summary>
      /// Channel activation Channel 3
      /// </summary>
      public ChannelState Channel3 { get; set; }

      /// <summary>
      /// Channel activation Channel 4
      /// </summary>
      public ChannelState Channel4 { get; set; }

      /// <summary>
      /// Channel activation Channel 5
      /// </summary>
      public ChannelState Channel5 { get; set; }

      /// <summary>
      /// Channel activation Channel 6
      /// </summary>
      public ChannelState Channel6 { get; set; }

      /// <summary>
      /// Channel activation Channel 7
      /// </summary>
      public ChannelState Channel7 { get; set; }

      /// <summary>
      /// Channel activation Channel 8
      /// </summary>
      public ChannelState Channel8 { get; set; }

      /// <summary>
      /// Channel activation Channel 9
      /// </summary>
      public ChannelState Channel9 { get; set; }

      /// <summary>
      /// Channel activation Channel 10
      /// </summary>
      public ChannelState Channel10 { get; set; }

      /// <summary>
      /// Channel activation Channel 11
      /// </summary>
      public ChannelState Channel11 { get; set; }

      /// <summary>
      /// Channel activation Channel 12
      /// </summary>
      public ChannelState Channel12 { get; set; }

      /// <summary>
      /// Channel activation Channel 13
      /// </summary>
      public ChannelState Channel13 { get; set; }

      /// <summary>
      /// Channel activation Channel 14
      /// </summary>
      public ChannelState Channel14 { get; set; }

      /// <summary>
      /// Channel activation Channel 15
      /// </summary>
      public ChannelState Channel15 { get; set; }

      /// <summary>
      /// Channel activation Channel 16
      /// </summary>
      public ChannelState Channel16 { get; set; }

      /// <summary>
      /// Constructor
      /// </summary>
      public DPTChannelActivation16Type()
      {
      }

      /// <inheritdoc/>
      public override string ToString()
      {
         // Each channel is printed through its ChannelState value, numbered 1 to 16 in property
         // order rather than in wire byte order.
         return $"ChannelActivationState: 1:{Channel1}, 2:{Channel2}, 3:{Channel3}, 4:{Channel4}, 5:{Channel5}, 6:{Channel6}, 7:{Channel7}, 8:{Channel8}, 9:{Channel9}, 10:{Channel10}, 11:{Channel11}, 12:{Channel12}, 13:{Channel13}, 14:{Channel14}, 15:{Channel15}, 16:{Channel16}";
      }

      /// <summary>
      /// The reverse of FromBytes, with the same bit positions, so a round trip keeps all sixteen
      /// states.
      /// </summary>
      internal byte[] ToBytes()
      {
         // A new array starts as all zeros, so each bit that IntToBit is not told to set stays
         // clear.
         byte[] data = new byte[3];

         // Byte 0 is the value HandleTelegram requires to be zero, so a buffer built here passes
         // that check when it comes back.
         data[0] = 0;
         // The result of each IntToBit call is stored back into the array element, so the bits
         // build up one call at a time. For example, Channel1 goes to bit 0 of the last byte and
         // Channel8 to bit 7.
         data[2] = data[2].IntToBit(0, (int)Channel1);
         data[2] = data[2].IntToBit(1, (int)Channel2);
         data[2] = data[2].IntToBit(2, (int)Channel3);
         data[2] = data[2].IntToBit(3, (int)Channel4);
         data[2] = data[2].IntToBit(4, (int)Channel5);
         data[2] = data[2].IntToBit(5, (int)Channel6);
         data[2] = data[2].IntToBit(6, (int)Channel7);
         data[2] = data[2].IntToBit(7, (int)Channel8);
         // The second group of eight channels goes into the middle byte. Channel9 is bit 0 and
         // Channel16 is bit 7.
         data[1] = data[1].IntToBit(0, (int)Channel9);
         data[1] = data[1].IntToBit(1, (int)Channel10);
         data[1] = data[1].IntToBit(2, (int)Channel11);
         data[1] = data[1].IntToBit(3, (int)Channel12);
         data[1] = data[1].IntToBit(4, (int)Channel13);
         data[1] = data[1].IntToBit(5, (int)Channel14);
         data[1] = data[1].IntToBit(6, (int)Channel15);
         data[1] = data[1].IntToBit(7, (int)Channel16);

         return data;
      }

      /// <summary>
      /// The array must hold at least three elements, or indexing throws IndexOutOfRangeException.
      /// This method does not check the length itself; HandleTelegram does that before calling it.
      /// </summary>
      internal static DPTChannelActivation16Type FromBytes(byte[] data)
      {
         DPTChannelActivation16Type value = new DPTChannelActivation16Type();

         // The cast to ChannelState does not check the number, so any bit value becomes an enum
         // value even if it matches no named member.
         value.Channel1 = (ChannelState)data[2].BitIntValue(0);
         value.Channel2 = (ChannelState)data[2].BitIntValue(1);
         value.Channel3 = (ChannelState)data[2].BitIntValue(2);
         value.Channel4 = (ChannelState)data[2].BitIntValue(3);
         value.Channel5 = (ChannelState)data[2].BitIntValue(4);
         value.Channel6 = (ChannelState)data[2].BitIntValue(5);
         value.Channel7 = (ChannelState)data[2].BitIntValue(6);
         value.Channel8 = (ChannelState)data[2].BitIntValue(7);
         // The middle byte holds channels 9 to 16, mirroring the layout used by ToBytes.
         value.Channel9 = (ChannelState)data[1].BitIntValue(0);
         value.Channel10 = (ChannelState)data[1].BitIntValue(1);
         value.Channel11 = (ChannelState)data[1].BitIntValue(2);
         value.Channel12 = (ChannelState)data[1].BitIntValue(3);
         value.Channel13 = (ChannelState)data[1].BitIntValue(4);
         value.Channel14 = (ChannelState)data[1].BitIntValue(5);
         value.Channel15 = (ChannelState)data[1].BitIntValue(6);
         value.Channel16 = (ChannelState)data[1].BitIntValue(7);

         return value;
      }
   }
}
