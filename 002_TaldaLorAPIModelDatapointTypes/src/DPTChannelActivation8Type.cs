using System.Diagnostics;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Channel Activation [8x1] (2-octet unsigned value)
    /// </summary>
    /// <remarks>
    /// Please nore: "0" in the MSB -> NOT used in TaldaLor -> used internally for channels with "unknown" status
    /// </remarks>
    public class DPTChannelActivation8Type
    {
        /// <summary>
        /// Channel-1
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ChannelState channel1;

        /// <summary>
        /// Channel-2
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ChannelState channel2;

        /// <summary>
        /// Channel-3
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ChannelState channel3;

        /// <summary>
        /// Channel-4
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ChannelState channel4;

        /// <summary>
        /// Channel-5
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ChannelState channel5;

        /// <summary>
        /// Channel-6
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ChannelState channel6;

        /// <summary>
        /// Channel-7
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ChannelState channel7;

        /// <summary>
        /// Channel-8
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ChannelState channel8;

        public ChannelState Channel1
        {
            get => channel1;
            set => channel1 = value;
        }

        public ChannelState Channel2
        {
            get => channel2;
            set => channel2 = value;
        }

        public ChannelState Channel3
        {
            get => channel3;
            set => channel3 = value;
        }

        public ChannelState Channel4
        {
            get => channel4;
            set => channel4 = value;
        }

        public ChannelState Channel5
        {
            get => channel5;
            set => channel5 = value;
        }

        public ChannelState Channel6
        {
            get => channel6;
            set => channel6 = value;
        }

        public ChannelState Channel7
        {
            get => channel7;
            set => channel7 = value;
        }

        public ChannelState Channel8
        {
            get => channel8;
            set => channel8 = value;
        }

        public DPTChannelActivation8Type()
        {
            // Each channel starts as Inactive until a telegram or a caller assigns it.
            Channel1 = ChannelState.Inactive;
            Channel2 = ChannelState.Inactive;
            Channel3 = ChannelState.Inactive;
            Channel4 = ChannelState.Inactive;
            Channel5 = ChannelState.Inactive;
            Channel6 = ChannelState.Inactive;
            Channel7 = ChannelState.Inactive;
            Channel8 = ChannelState.Inactive;
        }

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The channels are listed in numeric order regardless of their bit order.
            return string.Format(
                "Channel1: {0}, Channel2: {1}, Channel3: {2}, Channel4: {3}, Channel5: {4}, Channel6: {5}, Channel7: {6}, Channel8: {7}",
                Channel1, Channel2, Channel3, Channel4,
                Channel5,
                Channel6, Channel7, Channel8);
        }

        /// <summary>
        /// Converts to byte.
        /// </summary>
        /// <returns></returns>
        internal byte ToByte()
        {
            // Starting from 0 means every bit that IntToBit does not set stays cleared in the
            // result.
            byte result = 0;
            // Each channel occupies the bit with its own index, so the order of these calls does
            // not matter; only the bit index passed with each channel does. Channel1 maps to bit 0
            // and Channel8 to bit 7.
            result = result.IntToBit(0, (int) Channel1);
            result = result.IntToBit(1, (int) Channel2);
            result = result.IntToBit(3, (int) Channel4);
            result = result.IntToBit(6, (int) Channel7);
            result = result.IntToBit(2, (int) Channel3);
            result = result.IntToBit(7, (int) Channel8);
            result = result.IntToBit(5, (int) Channel6);
            result = result.IntToBit(4, (int) Channel5);

            return result;
        }

        /// <summary>
        /// Converts the specified b.
        /// </summary>
        /// <param name="b">The b.</param>
        /// <returns></returns>
        internal static DPTChannelActivation8Type Convert(byte b)
        {
            // This is the inverse of ToByte: bit n becomes Channel(n+1). For example, 0x05 sets
            // Channel1 and Channel3 from bit value 1 and the rest from 0.
            var dptChannelActivation8Type = new DPTChannelActivation8Type
            {
                Channel1 = (ChannelState) b.BitIntValue(0),
                Channel2 = (ChannelState) b.BitIntValue(1),
                Channel3 = (ChannelState) b.BitIntValue(2),
                Channel4 = (ChannelState) b.BitIntValue(3),
                Channel5 = (ChannelState) b.BitIntValue(4),
                Channel6 = (ChannelState) b.BitIntValue(5),
                Channel7 = (ChannelState) b.BitIntValue(6),
                Channel8 = (ChannelState) b.BitIntValue(7)
            };

            return dptChannelActivation8Type;
        }
    }
}
