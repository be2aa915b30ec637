/*
 * Turns bytes waiting in the serial receive queue into one low-level indication, choosing which
 * parsers to try from the command sent last. TryParse tries the state and acknowledge parsers
 * whatever the command, then only the parser that matches the command type. Each shown parser
 * peeks before it dequeues, so a failed attempt leaves the queue for the next one.
 * WaitingForMoreBytes tells the caller when the queue holds only the first byte of a two-byte
 * reset or product-ID reply, so it can wait instead of parsing too early.
 */
using System.Linq;

namespace TaldaLor.TP.LLD.Indications
{
    internal class IndicationParser
    {
        private static readonly Common.Utils.CommonLogging.LogManagerFactory _logger = Common.Utils.CommonLogging.LogManager.GetLogger<IndicationParser>();

        /// <summary>
        /// Tries to Parse Data from the serial RX Buffer and returns a low-level indication.
        /// </summary>
        /// <param name="cmd">previous send command. (required for some BusFeedbacks )</param>
        /// <returns>the indicaton or null</returns>
        public static BaseIndication TryParse(Commands.BaseCommand cmd, System.Collections.Concurrent.ConcurrentQueue<byte> buffer)
        {
            var acknowledgeIndication = default(AcknowledgeIndication);
            var stateIndication = default(StateIndication);
            var hasStateIndication = default(bool);

            var productIdIndication = default(ProductIDIndication);
            var hasProductIdIndication = default(bool);

            var resetIndication = default(ResetIndication);
            var hasResetIndication = default(bool);

            stateIndication = StateIndication.TryParse(buffer);
            hasStateIndication = stateIndication != null;

            if (hasStateIndication)
            {
                _logger.Info("State indication found");
                return stateIndication;
            }

            // Acknowledge is tried before any command-specific parser, so a head byte it accepts
            // is returned as an acknowledgement even after a reset, product-ID or telegram
            // command.
            acknowledgeIndication = AcknowledgeIndication.TryParse(buffer);

            if (acknowledgeIndication != null)
            {
                _logger.Info("Acknowledge found");
                return acknowledgeIndication;
            }

            // Without a previous command, only state and acknowledge replies can be recognised.
            if (cmd == null)
            {
                return null;
            }

            if (cmd is Commands.ResetCommand)
            {
                resetIndication = ResetIndication.TryParse(buffer);
                hasResetIndication = resetIndication != null;

                if (hasResetIndication)
                {
                    _logger.Info("Reset indication found");
                    return resetIndication;
                }

                return null;
            }
            else if (cmd is Commands.ProductIDCommand)
            {
                productIdIndication = ProductIDIndication.TryParse(buffer);
                hasProductIdIndication = productIdIndication != null;

                if (hasProductIdIndication)
                {
                    _logger.Info("ProductId indication found");
                    return productIdIndication;
                }

                return null;
            }
            else if (cmd is Commands.TelegramCommand)
            {
                var confirmation = DataConfirmIndication.TryParse(buffer);

                if (confirmation != null)
                {
                    _logger.Info("Datas confirmed");
                    return confirmation;
                }

                return null;
            }
            else
            {
                // Any other command type yields null after its type name is logged.
                _logger.Info("Unknown last cmd: {0}", cmd.GetType().Name);
            }

            return null;
        }

        /// <summary>
        /// Function that checks if the data queue contains only the start of a multi-byte indication.
        /// </summary>
        public static bool WaitingForMoreBytes(System.Collections.Concurrent.ConcurrentQueue<byte> data,
                                               Commands.BaseCommand cmd)
        {
            // Only a single queued byte triggers waiting; with several bytes this returns false.
            bool waiting = false;

            // For example, after a ResetCommand a queue holding just 0x00 returns true; once 0x12
            // arrives the count is 2, this returns false, and TryParse can match the full reset
            // signature.
            if (data.Count == 1 &&
                data.ElementAt(0) == TaldaLor.TP.LLD.Indications.ResetIndication.Signature[0] &&
                cmd is Commands.ResetCommand)
            {
                // Start of ResetInd
                _logger.Info("Waiting for bytes From ResetInd.");
                waiting = true;
            }
            else if (data.Count == 1 &&
                     data.ElementAt(0) == Indications.ProductIDIndication.ProductIdCode &&
                     cmd is Commands.ProductIDCommand)
            {
                _logger.Info("Waiting for bytes From ProductIdInd");
                waiting = true;
            }

            return waiting;
        }
    }
}
