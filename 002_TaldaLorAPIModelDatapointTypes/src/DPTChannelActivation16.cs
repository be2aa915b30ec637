using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.DatapointTypes
{
   /// <summary>
   /// 191 Channel activation (16 Bit)
   /// </summary>
   public class DPTChannelActivation16
      : StructuredDPT<DPTChannelActivation16Type>
   {
      /// <summary>
      /// The source of all log messages. Only to be used here.
      /// </summary>
      private static readonly LogManagerFactory log = TaldaLor.Common.Utils.CommonLogging.LogManager.GetLogger<DPTChannelActivation16>();
      /// <summary>
      /// The number of channels; DataLengthInBits below is set to the same 16.
      /// </summary>
      private const int ChannelCount = 16;

      /// <summary>
      /// Initializes a new instance of <see cref="DPTChannelActivation16"/> class and set the default values.
      /// </summary>
      public DPTChannelActivation16()
      {
         ID = "191.xxx";
         Name = "Channel activation (16 Bit)";
         // Only the 16 state bits are counted here, while ToBytes produces three bytes because a
         // leading zero byte is added.
         DataLengthInBits = 16;

         Value = new DPTChannelActivation16Type();
      }

      /// <inheritdoc />
      public override byte[] GetData()
      {
         byte[] data = default;
         var value = GetValue();

         data = value.ToBytes();

         return data;
      }

      /// <inheritdoc />
      public override bool HandleTelegram(byte[] payload)
      {
         bool ret = default;

         // A payload of the wrong length is logged and the value stays unchanged; the method then
         // returns false.
         if (payload.Length != GetDataLength())
         {
            log.Warn("Invalid payload length for DPT {0} detected: expected {1} but got {2}",
               ID, GetDataLength(), payload.Length);
         }
         else
         {
            // A nonzero first byte is rejected before decoding, so only payloads whose command
            // indicator is zero can change the value.
            if (payload[0] > 0)
            {
               log.Warn("Invalid acknowledgment of the command indicator for DPT {0} detected: {1}, expected {2}.",
                  ID, payload[0], 0);

               ret = false;
            }
            else
            {
               // The result comes from SetValue, so HandleTelegram returns true only when SetValue
               // accepts the decoded value.
               ret = SetValue(DPTChannelActivation16Type.FromBytes(payload));
            }
         }

         return ret;
      }
   }
}
