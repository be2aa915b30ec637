/*
 * Watches WMI for Plug and Play devices whose caption contains "(COM" appearing or disappearing,
 * and turns these changes into four .NET events that carry a device id string. Two
 * ManagementEventWatcher instances run from construction onward. Each arrival goes through
 * ReadDeviceId, which picks the id from the device's caption, and the id's prefix then decides
 * whether the USB event or the COM port event fires. Handlers are added and removed without locks
 * by compare-and-exchange. Stop and Start pause and resume the watchers, and Dispose stops and
 * releases both of them.
 */
using TaldaLor.Common.Utils.CommonLogging;
using System;
using System.Management;

namespace TaldaLor.IP.Router.Common.Utilities
{
    public class UsbEvents : IDisposable
    {
        private static readonly LogManagerFactory Log = LogManager.GetLogger<UsbEvents>();

        /// <summary>
        /// WMI event queries built once in the static constructor and shared by every instance.
        /// </summary>
        private static readonly string USB_INSERTED_QUERY;
        private static readonly string USB_ENTFERNT_QUERY;

        /// <summary>
        /// Delegate backing fields for the custom events; they change only through the
        /// compare-and-exchange loops below and are copied into a local before they are invoked.
        /// </summary>
        private EventHandler<string> _usbAdded;
        private EventHandler<string> _usbRemoved;

        private EventHandler<string> _comPortAdded;
        private EventHandler<string> _comPortRemoved;

        /// <summary>
        /// Created in the constructor and set to null by Dispose, so Start must not be called after
        /// Dispose.
        /// </summary>
        private ManagementEventWatcher m_DevInsertWatcher;
        private ManagementEventWatcher m_DevRemoveWatcher;

        /// <summary>
        /// Combines the handler with a snapshot of the field and stores the result only if the
        /// field still holds that snapshot; if another thread changed the field in the meantime,
        /// CompareExchange returns a different value and the loop retries with the new one.
        /// </summary>
        public event EventHandler<string> UsbAdded
        {
            add
            {
                EventHandler<string> save;
                EventHandler<string> xchg;
                do
                {
                    save = _usbAdded;
                    xchg = (EventHandler<string>) save + value;
                } while (System.Threading.Interlocked.CompareExchange(ref _usbAdded, xchg, save) != save);
            }
            // Same retry loop, removing the handler instead; removing a handler that was never
            // added leaves the delegate unchanged.
            remove
            {
                EventHandler<string> save;
                EventHandler<string> xchg;
                do
                {
                    save = _usbAdded;
                    xchg = (EventHandler<string>) save - value;
                } while (System.Threading.Interlocked.CompareExchange(ref _usbAdded, xchg, save) != save);
            }
        }

        /// <summary>
        /// Same compare-and-exchange pattern as UsbAdded, applied to _usbRemoved.
        /// </summary>
        public event EventHandler<string> UsbRemoved
        {
            add
            {
                EventHandler<string> save;
                EventHandler<string> xchg;
                do
                {
                    save = _usbRemoved;
                    xchg = (EventHandler<string>) save + value;
                } while (System.Threading.Interlocked.CompareExchange(ref _usbRemoved, xchg, save) != save);
            }
            remove
            {
                EventHandler<string> save;
                EventHandler<string> xchg;
                do
                {
                    save = _usbRemoved;
                    xchg = (EventHandler<string>) save - value;
                } while (System.Threading.Interlocked.CompareExchange(ref _usbRemoved, xchg, save) != save);
            }
        }

        /// <summary>
        /// Same compare-and-exchange pattern, applied to _comPortAdded.
        /// </summary>
        public event EventHandler<string> ComPortAdded
        {
            add
            {
                EventHandler<string> save;
                EventHandler<string> xchg;
                do
                {
                    save = _comPortAdded;
                    xchg = (EventHandler<string>) save + value;
                } while (System.Threading.Interlocked.CompareExchange(ref _comPortAdded, xchg, save) != save);
            }
            remove
            {
                EventHandler<string> save;
                EventHandler<string> xchg;
                do
                {
                    save = _comPortAdded;
                    xchg = (EventHandler<string>) save - value;
                } while (System.Threading.Interlocked.CompareExchange(ref _comPortAdded, xchg, save) != save);
            }
        }

        /// <summary>
        /// Same compare-and-exchange pattern, applied to _comPortRemoved.
        /// </summary>
        public event EventHandler<string> ComPortRemoved
        {
            add
            {
                EventHandler<string> save;
                EventHandler<string> xchg;
                do
                {
                    save = _comPortRemoved;
                    xchg = (EventHandler<string>) save + value;
                } while (System.Threading.Interlocked.CompareExchange(ref _comPortRemoved, xchg, save) != save);
            }
            remove
            {
                EventHandler<string> save;
                EventHandler<string> xchg;
                do
                {
                    save = _comPortRemoved;
                    xchg = (EventHandler<string>) save - value;
                } while (System.Threading.Interlocked.CompareExchange(ref _comPortRemoved, xchg, save) != save);
            }
        }

        static UsbEvents()
        {
            // WITHIN 2 makes WMI poll every 2 seconds, so a plug or unplug can be reported up to
            // about 2 seconds late; the LIKE filter passes only devices whose caption contains
            // "(COM".
            USB_INSERTED_QUERY = "SELECT * FROM __InstanceCreationEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_PnPEntity' and TargetInstance.Caption like '%(COM%'";
            USB_ENTFERNT_QUERY = "SELECT * FROM __InstanceDeletionEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_PnPEntity' and TargetInstance.Caption like '%(COM%'";
        }

        public UsbEvents()
        {
            // The watchers are created, wired and started inside the constructor, so events can
            // arrive on a watcher thread before the caller subscribes; such early events are
            // dropped, because the handler fields are still null.
            m_DevInsertWatcher = new ManagementEventWatcher(USB_INSERTED_QUERY);
            m_DevRemoveWatcher = new ManagementEventWatcher(USB_ENTFERNT_QUERY);
            m_DevInsertWatcher.EventArrived += DeviceAddedEventReceived;
            m_DevRemoveWatcher.EventArrived += DeviceRemovedEventReceived;
            Start();
        }

        /// <summary>
        /// Raises UsbAdded for ids that start with "_vid" and ComPortAdded for ids that start with
        /// "ASCP00"; a null id from ReadDeviceId raises nothing.
        /// </summary>
        private void DeviceAddedEventReceived(object sender, EventArrivedEventArgs e)
        {
            var deviceId = ReadDeviceId(e);
            if (deviceId != null)
            {
                if (deviceId.StartsWith("_vid"))
                {
                    Log.Info("USB device plugged in: {0}", deviceId);

                    // Copying the field into a local means a concurrent unsubscribe cannot turn
                    // the delegate null between the check and the call.
                    var eventHandler = _usbAdded;
                    eventHandler?.Invoke(this, deviceId);
                }
            }

            if (deviceId != null)
            {
                if (deviceId.StartsWith("ASCP00"))
                {
                    Log.Info("ComPort added: {0}", deviceId);
                    var eventHandler = _comPortAdded;
                    eventHandler?.Invoke(this, deviceId);
                }
            }
        }

        /// <summary>
        /// Mirror of DeviceAddedEventReceived for deletion events, raising UsbRemoved or
        /// ComPortRemoved.
        /// </summary>
        private void DeviceRemovedEventReceived(object sender, EventArrivedEventArgs e)
        {
            var deviceId = ReadDeviceId(e);
            if (deviceId != null)
            {
                if (deviceId.StartsWith("_vid"))
                {
                    Log.Info("USB device unplugged: {0}", deviceId);

                    var eventHandler = _usbRemoved;
                    eventHandler?.Invoke(this, deviceId);
                }
            }

            if (deviceId != null)
            {
                if (deviceId.StartsWith("ASCP00"))
                {
                    Log.Info("ComPort removed: {0}", deviceId);
                    var eventHandler = _comPortRemoved;
                    eventHandler?.Invoke(this, deviceId);
                }
            }
        }

        /// <summary>
        /// Starts both watchers; the constructor already calls this, so callers need it only to
        /// resume after Stop.
        /// </summary>
        public void Start()
        {
            m_DevInsertWatcher.Start();
            m_DevRemoveWatcher.Start();
        }

        public void Stop()
        {
            Log.Info("Stop USB device monitoring");
            // Errors during stopping are logged and swallowed, so Stop does not throw, even after
            // Dispose has set the watchers to null.
            try
            {
                m_DevInsertWatcher.Stop();
                m_DevRemoveWatcher.Stop();
            }
            catch (Exception ex)
            {
                Log.Info("Error stopping USB device monitoring", ex);
            }
        }


        /// <summary>
        /// Looks only at the Caption of the event's TargetInstance and returns an id only for two
        /// exact captions: the "(Prod)" caption returns the raw DeviceId, and the other returns the
        /// DeviceId cut down by FormatPortName. Any other caption, or no Caption property at all,
        /// gives null.
        /// </summary>
        private string ReadDeviceId(EventArrivedEventArgs e)
        {
            // NewEvent is the creation or deletion event, and its TargetInstance is the
            // Win32_PnPEntity that appeared or went away.
            var targetInstance = (ManagementBaseObject) e.NewEvent["TargetInstance"];
            foreach (var prop in targetInstance.Properties)
            {
                if (prop.Name != "Caption")
                {
                    continue;
                }

                string value = prop.Value.ToString();
                switch (value)
                {
                    case "EVMEFEN IP Router (COM4) (Prod)":
                        return targetInstance.Properties["DeviceId"].Value.ToString();
                    case "EVMEFEN IP Router (COM4)":
                        return FormatPortName(targetInstance.Properties["DeviceId"].Value.ToString());
                    default:
                        return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Takes the text from just after "(" up to the first ")". For example, "X (COM4)" gives
        /// start 3 and end 7, which yields "COM4". Without "(COM" before a ")", Substring gets an
        /// invalid range and throws.
        /// </summary>
        private string FormatPortName(string portName)
        {
            var start = portName.IndexOf("(COM") + 1;
            var end = portName.IndexOf(")");

            return portName.Substring(start, end - start);
        }

        #region Dispose

        /// <summary>
        /// IDisposable pattern
        /// </summary>
        /// <remarks>
        /// see : http://msdn.microsoft.com/en-us/library/b1yfkh5e(v=vs.100).aspx
        /// </remarks>
        public void Dispose()
        {
            // Goes through Dispose(bool), so the m_isDisposed flag makes repeated calls do
            // nothing.
            Dispose(true);

            // Supress the call of destructor, because all objects are already disposed
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Set once Dispose(bool) has run; it prevents a second disposal but is not checked by
        /// Start or Stop.
        /// </summary>
        private bool m_isDisposed;

        /// <summary>
        /// Implementation of IDisposable pattern - if <see cref="disposing"/> is <c>true</c> than
        /// this method releases the managed resources. Otherwise if <see cref="disposing"/> is <c>false</c>
        /// than it means that this method is called from the finalizer.
        /// </summary>
        /// <param name="disposing">
        /// If <c>true</c> then the call comes from the Dispose() method. 
        /// If <c>false</c> then the call comes from the destructor
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Is disposing required?
            if (m_isDisposed)
                return;

            // Each watcher is stopped before it is disposed and its field is cleared, so later
            // calls see null and the ?. operators skip it.
            if (disposing)
            {
                // Free the managed resources
                m_DevInsertWatcher?.Stop();
                m_DevInsertWatcher?.Dispose();
                m_DevInsertWatcher = null;

                m_DevRemoveWatcher?.Stop();
                m_DevRemoveWatcher?.Dispose();
                m_DevRemoveWatcher = null;
            }

            // Set the disposing flag, so that a 2nd call to dispose has no effect.
            m_isDisposed = true;
        }

        #endregion Dispose
    }
}
