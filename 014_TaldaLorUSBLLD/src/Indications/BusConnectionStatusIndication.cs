/*
 * Recognizes the device indication that carries the bus cable state and maps it to a
 * KNXCableState. TryParse reads the complete indication from the HID report queue. It accepts only
 * a two-byte UsbConfiguration device message whose first payload byte is 0x03, and dequeues the
 * reports only after accepting, so a rejected indication stays queued.
 */
using TaldaLor.Common.Utils.CommonLogging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using TaldaLor.USB.LLD.Connection;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface;
using TaldaLor.USB.LLD.ProtocolCommon;

namespace TaldaLor.USB.LLD.Indications
{

    /// <summary>
    /// Kapselt ein USB-Indication
    /// </summary>
    internal class BusConnectionStatusIndication : BaseIndication
    {
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<BusConnectionStatusIndication>();

        public BusConnectionStatusIndication(List<byte[]> indicationData)
            : base(indicationData)
        {
        }

        public KNXCableState KnxCableState { get; set; }

        /// <summary>
        /// parse the indicationdata 
        /// </summary>
        /// <param name="reports">Queue from UsbHID</param>
        /// <returns>Return an BusConnectionStatusIndication</returns>
        public static BusConnectionStatusIndication TryParse(ConcurrentQueue<HidReport> reports)
        {
            // An empty queue is rejected up front, before any parsing is attempted.
            bool error = (reports == null || reports.Count == 0);
            if (error)
            {
                Logger.Error("error, reports param is null or no reports");
                return null;
            }
            try
            {
                // If no end packet is queued, GetIndicationData returns null and the base
                // constructor throws; the catch below then returns null and the queue is
                // unchanged.
                var csi = new BusConnectionStatusIndication(GetIndicationData(reports));
                if (csi.Data.Length != 2)
                {
                    Logger.Debug("unexpected indication: {0}", BitConverter.ToString(reports.First().Content));
                    return null;
                }
                // A mismatch in any of these fields means this is not a cable state message;
                // returning before RemoveIndicationData leaves its reports in the queue.
                if (csi.Protocol != UsbProtocol.Device || csi.DeviceFeatureService != UsbDeviceFeatureService.UsbConfiguration || csi.Data[0] != 0x03)
                {
                    Logger.Debug("unexpected indication: {0}", BitConverter.ToString(reports.First().Content));
                    return null;
                }
                // Bit 0 of the second payload byte: set means bus power (PlugIn).
                csi.KnxCableState = csi.Data[1].BitBoolValue(0) ? KNXCableState.PlugIn : KNXCableState.NotOperational;
                // Removal happens only after a successful parse; if it fails, the decoded state is
                // discarded and null is returned.
                if (RemoveIndicationData(reports) == false)
                {
                    Logger.Error("Could not remove element from indication data queue");
                    return null;
                }
                return csi;
            }
            catch (Exception ex)
            {
                // Exceptions from malformed or too-short reports land here; nothing has been
                // dequeued, so the same reports remain queued.
                Logger.Error("Could not parse indication data: {0}", ex, BitConverter.ToString(reports.First().Content));
            }
            return null;
        }

        #region ToString() Override

        public override string ToString()
        {
            string collector = string.Format("KNXCableState: {0}, ChannelId: {1}", this.KnxCableState, this.IndicationData);
            return collector;
        }

        #endregion
    }

}
