using System;
using TaldaLor.Interface;

namespace TaldaLor.TP.LLD.Commands
{
    /// <summary>
    /// Reset of MxTxCnt, MxRxCnt, TxCnt and RxCnt Counters
    /// </summary>
    internal class MxRstCntCommand : BaseCommand
    {
        /// <summary>
        /// Kept only for ToString; the encoded form is the second byte of Payload.
        /// </summary>
        private int mxTxCnt;
        private int mxRxCnt;

        /// <summary>
        /// Initializes a new instance of the <see cref="MxRstCntCommand" /> class.
        /// </summary>
        /// <param name="mxTxCnt">The mx tx count.</param>
        /// <param name="mxRxCnt">The mx rx count.</param>
        /// <exception cref="System.ArgumentException">A count is greater than 7.</exception>
        public MxRstCntCommand(int mxTxCnt, int mxRxCnt)
        {
            int mask = 0;
            // Only the upper bound is checked, so negative counts are accepted.
            bool txTooLarge = mxTxCnt > 7;

            if (txTooLarge)
            {
                throw new ArgumentException("Counter value needs to be smaller than 8.", "mxTxCnt");
            }

            if (mxRxCnt > 7)
            {
                throw new ArgumentException("Counter value needs to be smaller than 8.", "mxRxCnt");
            }

            this.IsEnabled = false;
            this.mxRxCnt = mxRxCnt;
            this.mxTxCnt = mxTxCnt;

            // Tx goes into bits 5 to 7 and Rx into the low bits; for example tx 3 and rx 2 gives
            // 0x62.
            mask = mxTxCnt << 0x05;
            mask += mxRxCnt;

            // Unlike the other commands this sends two bytes: the 0xF0 code first, then the
            // counter mask.
            this.Payload = new[]
            {
                (byte)0xF0,
                (byte)mask
            };
        }

        /// <summary>
        /// Returns a description of the command.
        /// </summary>
        /// <returns>A description of the command.</returns>
        public override string ToString()
        {
            return string.Format("Reset of MxTxCnt: {0}, MxRxCnt: {1}.", this.mxTxCnt, this.mxRxCnt);
        }
    }
}
