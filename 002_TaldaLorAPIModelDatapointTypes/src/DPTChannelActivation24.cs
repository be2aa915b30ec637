/*
 * Exposes a 24-channel activation datapoint that is serialized through DPTChannelActivation24Type,
 * and accepts an incoming telegram only when its length matches and its first byte is zero.
 */
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.DatapointTypes
{
	public class DPTChannelActivation24 : StructuredDPT<DPTChannelActivation24Type>
	{
		private const int DataLengthBits = 24;

		private static readonly LogManagerFactory Log = LogManager.GetLogger<DPTChannelActivation24>();

		public DPTChannelActivation24()
		{
			ID = "9\u0091Č\u0094ƝȎʕ";
			Name = "ﯙ&ｓ@ﹲ諐閔";
			DataLengthInBits = DataLengthBits;
			Value = new DPTChannelActivation24Type();
		}

		public override byte[] GetData()
		{
			return GetValue().ToByteArray();
		}

		public override bool HandleTelegram(byte[] payload)
		{
			if (payload.Length != GetDataLength())
			{
				Log.Warn("ぬく䕞伲厴朵娯", payload.Length, GetDataLength());
				return false;
			}
			// Byte 0 carries no channel bits, so any nonzero value there rejects the telegram
			// before parsing.
			if (payload[0] > 0)
			{
				Log.Warn("いお\ua533うが\uf8bbき譪そた࿊࿗࿉ໞ࿑࿜຀ന࿗ຓഷ࿔ຖീርʐʇЖёϼ焩尾恧森洊⌙☟", payload[0], 0);
				return false;
			}
			return SetValue(DPTChannelActivation24Type.FromByteArray(payload));
		}
	}
}
