using TaldaLor.Common.Utils.CommonLogging;
using System.Collections.Concurrent;
using System.Collections.Generic;
using TaldaLor.USB.LLD.Connection;

namespace TaldaLor.USB.LLD.Indications
{
    /// <summary>
    /// Kapselt ein USB-Indication
    /// </summary>
    internal class BusmonitorIndication : BaseIndication
    {
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<BusmonitorIndication>();

        public BusmonitorIndication(List<byte[]> indicationData)
            : base(indicationData)
        {
        }

        /// <summary>
        /// The monitored frames of this indication (one per indication) and the frame length.
        /// </summary>
        public List<byte[]> SequencesInfoPayload => new List<byte[]> { this.Data };

        public int SequencesInfoLength => this.DataLength;

        /// <summary>
        /// parse the indicationdata 
        /// </summary>
        /// <param name="reports">Queue of the HID-Device</param>
        /// <returns>Return an BusmonitorIndiccation</returns>
        public static BusmonitorIndication TryParse(ConcurrentQueue<HidReport> reports)
        {
            // Unlike the bus connection parser there is no null check or try here: an empty queue
            // or a missing end packet makes the constructor throw to the caller.
            var csi = new BusmonitorIndication(GetIndicationData(reports));
            // The reports are consumed regardless of content, since no header field is checked.
            bool removeSuccessfull = RemoveIndicationData(reports);
            if (removeSuccessfull == false)
            {
                Logger.Error("Could not parse CommonCommunicationDeviceInfo");
                return null;
            }
            return csi;
        }

        #region ToString() Override

        public override string ToString()
        {
            string collector = string.Format("ChannelId: {0}", this.IndicationData);
            return collector;
        }

        #endregion
    }
}
