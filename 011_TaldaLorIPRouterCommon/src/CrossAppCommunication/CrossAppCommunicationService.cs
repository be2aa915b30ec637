/*
 * Receives messages over a named pipe and raises MessageReceived for each one, and offers a static
 * way to send a message to such a pipe. The constructor creates a single-instance, inbound,
 * message-mode server and starts an asynchronous wait. The callback reads one string, parses it
 * and raises the event. It then disposes the pipe and builds a fresh server under the same name,
 * so each client connection carries one message. The pipe name rides along as the async state so
 * that rebuild is possible, and the flags set by Dispose stop the loop.
 */
using System;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Router.Common.CrossAppCommunication.Messages;

namespace TaldaLor.IP.Router.Common.CrossAppCommunication
{
    public class CrossAppCommunicationService : IDisposable
    {
        /// <summary>
        /// Milliseconds passed to NamedPipeClientStream.Connect on each send attempt.
        /// </summary>
        private const int ConnectionTimeout = 1000;
        /// <summary>
        /// The loop tests attempts &lt;= MaxTries, so a send makes at most four tries (attempts 0
        /// to 3).
        /// </summary>
        private const int MaxTries = 3;

        private static readonly LogManagerFactory Logger = LogManager.GetLogger<CrossAppCommunicationService>();

        /// <summary>
        /// Replaced after every handled connection and set to null by Close.
        /// </summary>
        private NamedPipeServerStream _pipe;
        /// <summary>
        /// Set by Dispose before the pipe is closed, so a callback fired by that close does not
        /// rebuild the server.
        /// </summary>
        private bool _moduleStopped;
        private bool _disposed;

        public event EventHandler<BaseMessage> MessageReceived;

        public CrossAppCommunicationService(string pipeName)
        {
            CreatePipeServer(pipeName);
        }

        private void CreatePipeServer(string pipeName)
        {
            try
            {
                // This PipeSecurity is passed to the pipe constructor so other accounts can connect.
                var securityIdentifier = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                var pipeSecurity = new PipeSecurity();
                pipeSecurity.AddAccessRule(
                    new PipeAccessRule(securityIdentifier, PipeAccessRights.ReadWrite, AccessControlType.Allow));

                // PipeDirection.In makes the server read-only, and a maximum of one instance
                // allows only one client at a time.
                _pipe = NamedPipeServerStreamAcl.Create(pipeName, PipeDirection.In, 1, PipeTransmissionMode.Message,
                    PipeOptions.Asynchronous, 0, 0, pipeSecurity);
                // The pipe name is the state object; the callback logs it and reuses it to rebuild
                // the server.
                _pipe.BeginWaitForConnection(WaitForConnectionCallBack, pipeName);
            }
            catch (Exception ex)
            {
                Logger.Error("Creating Pipe Server failed with error: '{0}'", ex);
                // Rethrow so a failure surfaces to the constructor's caller; when this runs from
                // the callback, the catch in its finally block logs it instead.
                throw;
            }
        }

        private void WaitForConnectionCallBack(IAsyncResult asynchronResult)
        {
            BaseMessage message = null;

            try
            {
                // After disposal _pipe may already be null, so the callback leaves before touching
                // it.
                if (_disposed || _moduleStopped)
                {
                    return;
                }

                _pipe.EndWaitForConnection(asynchronResult);

                // Read for string
                message = MessageParser.TryParse(PipeCommunicationProtocol.ReadString(_pipe));
                // An unparsed string gives null and raises no event.
                if (message != null)
                {
                    Logger.Info("Received message: '{0}' from client '{1}'", message, asynchronResult.AsyncState);
                    // Handlers run on the callback thread before the pipe is recycled, and any
                    // exception they throw is caught and logged below.
                    DoMessageReceived(message);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
            }
            finally
            {
                try
                {
                    // Close the pipe
                    if (!_disposed && !_moduleStopped)
                    {
                        _pipe.Dispose();
                        _pipe = null;

                        // Wait for new client!
                        CreatePipeServer(asynchronResult.AsyncState.ToString());
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Pipe Server error within finally block.", ex);
                }
            }
        }

        public static void SendMessage(BaseMessage message, string pipeName)
        {
            var attempts = 0;
            var messageSent = false;

            // Example: with MaxTries 3, three timeouts move attempts to 3, the fourth try still
            // runs, and after a fourth failure the method returns with no signal to the caller.
            while (!messageSent && attempts <= MaxTries)
            {
                Logger.Info("Trying to send message: '{0}' to pipe '{1}', attempt: '{2}'", message, pipeName, attempts);
                try
                {
                    using (var client = new NamedPipeClientStream(".", pipeName, PipeDirection.Out, PipeOptions.Asynchronous))
                    {
                        client.Connect(ConnectionTimeout);
                        PipeCommunicationProtocol.WriteString(message.EncodeMessage(), client);
                        // Blocks until the server has read everything written, so disposing the
                        // client does not cut off delivery.
                        client.WaitForPipeDrain();
                    }

                    messageSent = true;
                }
                catch (TimeoutException)
                {
                    Logger.Info("Timeout sending message: '{0}' to pipe '{1}'", message, pipeName);
                    attempts++;
                }
                catch (Exception ex)
                {
                    Logger.Error("Error sending message: '{0}' to pipe '{1}'", message, pipeName, ex);
                    attempts++;
                }
            }
        }

        /// <summary>
        /// Disposes the current server without setting either stop flag; Dispose sets
        /// _moduleStopped before calling this.
        /// </summary>
        public void Close()
        {
            if (_pipe != null)
            {
                _pipe.Dispose();
                _pipe = null;
            }
        }

        private void DoMessageReceived(BaseMessage e)
        {
            // With no subscribers the null-conditional call does nothing.
            MessageReceived?.Invoke(this, e);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // A second Dispose returns here and does nothing.
            if (_disposed)
            {
                return;
            }

            // Must come before Close, because closing the pipe can fire the callback, which checks
            // this flag.
            _moduleStopped = disposing;

            if (disposing)
            {
                Close();
            }

            _disposed = true;
            Logger.Info("CrossAppCommunicationService disposed");
        }
    }
}
