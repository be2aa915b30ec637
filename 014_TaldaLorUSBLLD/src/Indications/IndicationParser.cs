/*
 * Picks which indication parser to try against the HID report queue, based on the pending command,
 * the active EMI and whether set-property mode is on. Each specific parser removes reports from
 * the queue only when it accepts them, so the order of attempts decides which parser claims a
 * report. The first non-null result is returned, and a null means nothing matched. A warning is
 * logged only when no command-specific branch ran or the busmonitor attempt failed.
 */
namespace TaldaLor.USB.LLD.Indications
{
    using System;
    using System.Collections.Concurrent;
    using System.Linq;
    using TaldaLor.Common.Utils.CommonLogging;
    using TaldaLor.USB.LLD.Commands;
    using TaldaLor.USB.LLD.Connection;
    using TaldaLor.USB.LLD.ProtocolCommon;

    internal class IndicationParser
    {
        private static readonly LogManagerFactory _logFactory = LogManager.GetLogger<IndicationParser>();

        public static BaseIndication TryParse(BaseCommand command, ConcurrentQueue<HidReport> reportData, UsbEmi activeEmi, bool useSetProperty)
        {
            // In set-property mode only two outcomes exist: a set-property reply for a
            // SetPropertyCommand, or otherwise a busmonitor frame. L_Data and bus connection
            // frames are not tried at all in this mode.
            if (useSetProperty is true)
            {
                if (command is SetPropertyCommand)
                {
                    var indication = SetPropertyIndication.TryParse(reportData, activeEmi);
                    if (!(indication is null))
                    {
                        _logFactory.Debug("Found Set Property indication.");
                        return indication;
                    }

                    // A SetPropertyCommand that finds no reply returns null here without the
                    // warning below.
                    return null;
                }
                else
                {
                    var indication = BusmonitorIndication.TryParse(reportData);
                    if (!(indication is null))
                    {
                        _logFactory.Debug("Found Busmonitor indication.");
                        return indication;
                    }
                }
            }
            else
            {
                // L_Data and bus connection status frames are checked before the command's own
                // reply, whatever the command is, even null. Such a frame at the head of the queue
                // is therefore taken first.
                var indication = LDataIndication.TryParse(reportData, activeEmi);
                if (!(indication is null))
                {
                    _logFactory.Debug("Found LData indication.");
                    return indication;
                }

                var busConIndication = BusConnectionStatusIndication.TryParse(reportData);
                if (!(busConIndication is null))
                {
                    _logFactory.Debug("Found Bus Connection Status indication.");
                    return busConIndication;
                }

                if (command is GetPropertyCommand)
                {
                    var getPropertyIndication = GetPropertyIndication.TryParse(reportData, activeEmi);
                    if (!(getPropertyIndication is null))
                    {
                        _logFactory.Debug("Found Get Property indication.");
                        return getPropertyIndication;
                    }

                    // Each command-specific branch ends the search. If its parser fails, the
                    // remaining parsers are not tried and no warning is logged.
                    return null;
                }
                else if (command is SetPropertyCommand)
                {
                    var setPropertyIndication = SetPropertyIndication.TryParse(reportData, activeEmi);
                    if (!(setPropertyIndication is null))
                    {
                        _logFactory.Debug("Found Set Property indication.");
                        return setPropertyIndication;
                    }

                    return null;
                }
                else if (command is GetSupportedEMITypeCommand)
                {
                    var getSupportedEmiTypeIndication = GetSupportedEMITypeIndication.TryParse(reportData);
                    if (!(getSupportedEmiTypeIndication is null))
                    {
                        _logFactory.Debug("Found Get Supported EMI Type indication.");
                        return getSupportedEmiTypeIndication;
                    }

                    return null;
                }
                else if (command is LDataCommand)
                {
                    var ldataConfIndication = LDataConfirmIndication.TryParse(reportData, activeEmi);
                    if (!(ldataConfIndication is null))
                    {
                        _logFactory.Debug("Found LData Confirm indication.");
                        return ldataConfIndication;
                    }

                    return null;
                }
                else if (command is ResetSystemStateCommand)
                {
                    var resetSystemStateIndication = ResetSystemStateIndication.TryParse(reportData, activeEmi);
                    if (!(resetSystemStateIndication is null))
                    {
                        _logFactory.Debug("Found Reset System State indication.");
                        return resetSystemStateIndication;
                    }

                    return null;
                }
            }

            // Reached for a null command, a command type without a branch, or a missed busmonitor
            // frame in set-property mode. First requires the queue to be non-null and non-empty at
            // this point.
            _logFactory.Warn($"No implementation for '{command?.GetType().Name ?? "unknown command"}', raw data: {BitConverter.ToString(reportData.First().Content)}");
            return null;
        }
    }
}
