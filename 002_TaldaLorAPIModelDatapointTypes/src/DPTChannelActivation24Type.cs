/*
 * Holds a ChannelState for each of 24 channels and converts it to and from a 4-byte array. In that
 * array byte 0 stays zero, and bytes 3, 2 and 1 carry channels 1–8, 9–16 and 17–24 at bit
 * positions 0 to 7. ToByteArray and FromByteArray mirror each other byte for byte and bit for bit,
 * so writing a value and reading it back keeps every channel in place. The wrapping datapoint
 * calls ToByteArray to send its value, and calls FromByteArray only after checking an incoming
 * payload's length and leading byte.
 */
using TaldaLor.Interface;


namespace TaldaLor.API.Model.DatapointTypes
{
	public class DPTChannelActivation24Type
	{
		public ChannelState Channel1 { get; set; }

		public ChannelState Channel2 { get; set; }

		public ChannelState Channel3 { get; set; }

		public ChannelState Channel4 { get; set; }

		public ChannelState Channel5 { get; set; }

		public ChannelState Channel6 { get; set; }

		public ChannelState Channel7 { get; set; }

		public ChannelState Channel8 { get; set; }

		public ChannelState Channel9 { get; set; }

		public ChannelState Channel10 { get; set; }

		public ChannelState Channel11 { get; set; }

		public ChannelState Channel12 { get; set; }

		public ChannelState Channel13 { get; set; }

		public ChannelState Channel14 { get; set; }

		public ChannelState Channel15 { get; set; }

		public ChannelState Channel16 { get; set; }

		public ChannelState Channel17 { get; set; }

		public ChannelState Channel18 { get; set; }

		public ChannelState Channel19 { get; set; }

		public ChannelState Channel20 { get; set; }

		public ChannelState Channel21 { get; set; }

		public ChannelState Channel22 { get; set; }

		public ChannelState Channel23 { get; set; }

		public ChannelState Channel24 { get; set; }

		/// <summary>
		/// Every channel starts as Inactive, so a fresh value encodes whatever that enum member
		/// casts to in each bit.
		/// </summary>
		public DPTChannelActivation24Type()
		{
			Channel1 = ChannelState.Inactive;
			Channel2 = ChannelState.Inactive;
			Channel3 = ChannelState.Inactive;
			Channel4 = ChannelState.Inactive;
			Channel5 = ChannelState.Inactive;
			Channel6 = ChannelState.Inactive;
			Channel7 = ChannelState.Inactive;
			Channel8 = ChannelState.Inactive;
			Channel9 = ChannelState.Inactive;
			Channel10 = ChannelState.Inactive;
			Channel11 = ChannelState.Inactive;
			Channel12 = ChannelState.Inactive;
			Channel13 = ChannelState.Inactive;
			Channel14 = ChannelState.Inactive;
			Channel15 = ChannelState.Inactive;
			Channel16 = ChannelState.Inactive;
			Channel17 = ChannelState.Inactive;
			Channel18 = ChannelState.Inactive;
			Channel19 = ChannelState.Inactive;
			Channel20 = ChannelState.Inactive;
			Channel21 = ChannelState.Inactive;
			Channel22 = ChannelState.Inactive;
			Channel23 = ChannelState.Inactive;
			Channel24 = ChannelState.Inactive;
		}

		public override string ToString()
		{
			// Channel1 through Channel24 are passed as format arguments 0 to 23, in channel order.
			return string.Format("ですすねすぽすはすびすぽすはཁསེསདསོས+ཆསཀསཉསཌསོསདསཀསཆཱྀསཆསཌསཟསཀསཁསཚསཀསཆཚཧསནསషསཽསཿསཷསཽསཔསཾསཛསླྀངཧསཨསཛསཪསཾསདསཏསبثتثوثظثཤསམསདསཝསགསགསཁསི充࿕࿴ ༳࿜࿩࿗ ", Channel1, Channel2, Channel3, Channel4, Channel5, Channel6, Channel7, Channel8, Channel9, Channel10, Channel11, Channel12, Channel13, Channel14, Channel15, Channel16, Channel17, Channel18, Channel19, Channel20, Channel21, Channel22, Channel23, Channel24);
		}

		internal byte[] ToByteArray()
		{
			// A fresh array is all zeros, so each byte starts with no bits set before the channel
			// values are written into it.
			byte[] data = new byte[4];
			// Byte 0 holds no channel and stays zero, which is also what HandleTelegram in the
			// datapoint demands of incoming payloads.
			data[0] = 0;
			// The lowest channels go in the last byte, from Channel1 at bit position 0 of byte 3
			// to Channel8 at position 7. Each call returns the updated byte, which is assigned
			// back before the next channel is added.
			data[3] = data[3].IntToBit(0, (int)Channel1);
			data[3] = data[3].IntToBit(1, (int)Channel2);
			data[3] = data[3].IntToBit(2, (int)Channel3);
			data[3] = data[3].IntToBit(3, (int)Channel4);
			data[3] = data[3].IntToBit(4, (int)Channel5);
			data[3] = data[3].IntToBit(5, (int)Channel6);
			data[3] = data[3].IntToBit(6, (int)Channel7);
			data[3] = data[3].IntToBit(7, (int)Channel8);
			// Channels 9 to 16 fill byte 2 the same way, so Channel10 lands at position 1 of byte
			// 2.
			data[2] = data[2].IntToBit(0, (int)Channel9);
			data[2] = data[2].IntToBit(1, (int)Channel10);
			data[2] = data[2].IntToBit(2, (int)Channel11);
			data[2] = data[2].IntToBit(3, (int)Channel12);
			data[2] = data[2].IntToBit(4, (int)Channel13);
			data[2] = data[2].IntToBit(5, (int)Channel14);
			data[2] = data[2].IntToBit(6, (int)Channel15);
			data[2] = data[2].IntToBit(7, (int)Channel16);
			// Channels 17 to 24 fill byte 1, ending with Channel24 at position 7, so the bytes run
			// from the highest channels first to the lowest channels last.
			data[1] = data[1].IntToBit(0, (int)Channel17);
			data[1] = data[1].IntToBit(1, (int)Channel18);
			data[1] = data[1].IntToBit(2, (int)Channel19);
			data[1] = data[1].IntToBit(3, (int)Channel20);
			data[1] = data[1].IntToBit(4, (int)Channel21);
			data[1] = data[1].IntToBit(5, (int)Channel22);
			data[1] = data[1].IntToBit(6, (int)Channel23);
			data[1] = data[1].IntToBit(7, (int)Channel24);
			return data;
		}

		/// <summary>
		/// Reverses ToByteArray by reading bytes 3, 2 and 1 at bit positions 0 to 7 and ignoring
		/// byte 0, which HandleTelegram checks before calling. An array shorter than 4 elements
		/// throws IndexOutOfRangeException on the first read.
		/// </summary>
		internal static DPTChannelActivation24Type FromByteArray(byte[] array)
		{
			// The constructor first sets every channel to Inactive, but all 24 are overwritten
			// below, so the result depends only on the array.
			DPTChannelActivation24Type dPTChannelActivation24Type = new DPTChannelActivation24Type();
			// Each bit value is cast straight to ChannelState, with no check that it names a
			// defined member.
			dPTChannelActivation24Type.Channel1 = (ChannelState)array[3].BitIntValue(0);
			dPTChannelActivation24Type.Channel2 = (ChannelState)array[3].BitIntValue(1);
			dPTChannelActivation24Type.Channel3 = (ChannelState)array[3].BitIntValue(2);
			dPTChannelActivation24Type.Channel4 = (ChannelState)array[3].BitIntValue(3);
			dPTChannelActivation24Type.Channel5 = (ChannelState)array[3].BitIntValue(4);
			dPTChannelActivation24Type.Channel6 = (ChannelState)array[3].BitIntValue(5);
			dPTChannelActivation24Type.Channel7 = (ChannelState)array[3].BitIntValue(6);
			dPTChannelActivation24Type.Channel8 = (ChannelState)array[3].BitIntValue(7);
			dPTChannelActivation24Type.Channel9 = (ChannelState)array[2].BitIntValue(0);
			dPTChannelActivation24Type.Channel10 = (ChannelState)array[2].BitIntValue(1);
			dPTChannelActivation24Type.Channel11 = (ChannelState)array[2].BitIntValue(2);
			dPTChannelActivation24Type.Channel12 = (ChannelState)array[2].BitIntValue(3);
			dPTChannelActivation24Type.Channel13 = (ChannelState)array[2].BitIntValue(4);
			dPTChannelActivation24Type.Channel14 = (ChannelState)array[2].BitIntValue(5);
			dPTChannelActivation24Type.Channel15 = (ChannelState)array[2].BitIntValue(6);
			dPTChannelActivation24Type.Channel16 = (ChannelState)array[2].BitIntValue(7);
			dPTChannelActivation24Type.Channel17 = (ChannelState)array[1].BitIntValue(0);
			dPTChannelActivation24Type.Channel18 = (ChannelState)array[1].BitIntValue(1);
			dPTChannelActivation24Type.Channel19 = (ChannelState)array[1].BitIntValue(2);
			dPTChannelActivation24Type.Channel20 = (ChannelState)array[1].BitIntValue(3);
			dPTChannelActivation24Type.Channel21 = (ChannelState)array[1].BitIntValue(4);
			dPTChannelActivation24Type.Channel22 = (ChannelState)array[1].BitIntValue(5);
			dPTChannelActivation24Type.Channel23 = (ChannelState)array[1].BitIntValue(6);
			dPTChannelActivation24Type.Channel24 = (ChannelState)array[1].BitIntValue(7);
			return dPTChannelActivation24Type;
		}
	}
}
