/*
 * Declares enums for AC line, power state and battery status values, and a class over the coredll
 * power API. The constructor creates an unnamed readable message queue, asks the system to post
 * every power notification into it, and starts a background reader thread. That thread polls the
 * queue with a timeout and raises PowerStateResume or PowerStateTransition by notification type.
 * ScreenBacklightAlwaysOn and DisableEvents share one lock. DisableEvents clears the flag that the
 * reader polls, so the loop ends within about one read timeout and then closes the queue itself.
 */
namespace WindowsMobile6Client
{
public enum ACLineStatus
{
      Offline = 0x00,
      Online = 0x01,
      Unknown = 0xFF
}
public enum PowerState
{
      /// <summary>
      /// Each value is a distinct single bit, so values can be OR-ed together and tested as masks.
      /// </summary>
      On       = 0x00010000,
      Off      = 0x00020000,
      Critical = 0x00040000,
      Boot     = 0x00080000,
      Idle     = 0x00100000,
      Suspend  = 0x00200000,
      Reset    = 0x00800000
}
public enum BatteryStatus
{
      High            = 0x01,
      Low             = 0x02,
      Critical        = 0x04,
      Charging        = 0x08,
      NoSystemBattery = 0x80,
      /// <summary>
      /// 0xFF sets all eight low bits, so as a mask it overlaps every other value here.
      /// </summary>
      Unknown         = 0xFF  
}
}

namespace WindowsMobile6Client
{
    using System;
    using System.Runtime.InteropServices;
    using System.Threading;

    /// <summary>
    /// The device's power API in coredll.dll: holds the screen backlight on through a power
    /// requirement, and raises events from the power notifications that the device posts to a
    /// message queue, which a background thread reads.
    /// </summary>
    public class PowerManager
    {
        private const int PBT_TRANSITION = 0x00000001;
        private const int PBT_RESUME = 0x00000002;
        /// <summary>
        /// 0xFFFFFFFF does not fit in an int, so the unchecked cast is needed to get all 32 bits
        /// set (-1), which requests every notification type.
        /// </summary>
        private const int POWER_NOTIFY_ALL = unchecked((int)0xFFFFFFFF);
        private const int POWER_NAME = 0x00000001;
        private const int D0 = 0; // device power state: full on
        /// <summary>
        /// Milliseconds. This bounds how long the reader thread takes to see that _listening has
        /// been cleared.
        /// </summary>
        private const int QUEUE_READ_TIMEOUT = 500;

        /// <summary>
        /// Sequential layout keeps the field order of the native struct: five 4-byte ints, so
        /// Marshal.SizeOf gives 20.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct MSGQUEUEOPTIONS
        {
            public int dwSize;
            public int dwFlags;
            public int dwMaxMessages;
            public int cbMaxMessage;
            public int bReadAccess;
        }

        [DllImport("coredll.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SetPowerRequirement(string pvDevice, int DeviceState, int DeviceFlags, IntPtr pvSystemState, int StateFlags);
        [DllImport("coredll.dll")]
        private static extern int ReleasePowerRequirement(IntPtr hPowerReq);
        [DllImport("coredll.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr CreateMsgQueue(string lpszName, ref MSGQUEUEOPTIONS lpOptions);
        [DllImport("coredll.dll")]
        private static extern bool ReadMsgQueue(IntPtr hMsgQ, byte[] lpBuffer, int cbBufferSize, out int lpNumberOfBytesRead, int dwTimeout, out int pdwFlags);
        [DllImport("coredll.dll")]
        private static extern bool CloseMsgQueue(IntPtr hMsgQ);
        [DllImport("coredll.dll")]
        private static extern IntPtr RequestPowerNotifications(IntPtr hMsgQ, int Flags);
        [DllImport("coredll.dll")]
        private static extern bool StopPowerNotifications(IntPtr hPowerNotifications);

        public event EventHandler PowerStateTransition;
        public event EventHandler PowerStateResume;

        private readonly object _sync = new object();
        private IntPtr _backlightRequirement = IntPtr.Zero;
        private IntPtr _queue;
        private IntPtr _notifications;
        /// <summary>
        /// Written under the lock by the caller's thread but read without a lock by the reader
        /// thread, hence volatile.
        /// </summary>
        private volatile bool _listening = true;

        public PowerManager()
        {
            MSGQUEUEOPTIONS options = new MSGQUEUEOPTIONS();
            options.dwSize = Marshal.SizeOf(typeof(MSGQUEUEOPTIONS));
            options.dwMaxMessages = 0; // no limit
            // This matches the 512-byte buffer in ReadNotifications, so any message the queue
            // accepts fits in one read.
            options.cbMaxMessage = 512;
            options.bReadAccess = 1;
            _queue = CreateMsgQueue(null, ref options);
            _notifications = RequestPowerNotifications(_queue, POWER_NOTIFY_ALL);

            Thread reader = new Thread(new ThreadStart(ReadNotifications));
            // As a background thread, it does not keep the process alive on exit.
            reader.IsBackground = true;
            reader.Start();
        }

        /// <summary>
        /// Setting true holds the backlight ("BKL1:") on; setting false releases it again.
        /// </summary>
        public bool ScreenBacklightAlwaysOn
        {
            get { return _backlightRequirement != IntPtr.Zero; }
            set
            {
                lock (_sync)
                {
                    // Setting true twice keeps a single requirement, and setting false when none
                    // is held does nothing.
                    if (value && _backlightRequirement == IntPtr.Zero)
                    {
                        // POWER_NAME marks the first argument as a device name, and D0 asks for
                        // that device's full-on state.
                        _backlightRequirement = SetPowerRequirement("BKL1:", D0, POWER_NAME, IntPtr.Zero, 0);
                    }
                    else if (!value && _backlightRequirement != IntPtr.Zero)
                    {
                        ReleasePowerRequirement(_backlightRequirement);
                        _backlightRequirement = IntPtr.Zero;
                    }
                }
            }
        }

        /// <summary>
        /// Stops the power notifications; no event is raised after this.
        /// </summary>
        public void DisableEvents()
        {
            lock (_sync)
            {
                // The flag is cleared first; the reader tests it again after each read and drops
                // any message that arrives from here on.
                _listening = false;
                // The zero test means a second call does not stop notifications again.
                if (_notifications != IntPtr.Zero)
                {
                    StopPowerNotifications(_notifications);
                    _notifications = IntPtr.Zero;
                }
            }
        }

        private void ReadNotifications()
        {
            // Each message is a POWER_BROADCAST, whose first field is the notification type.
            byte[] buffer = new byte[512];
            int read, flags;
            while (_listening)
            {
                // A failed or timed-out read, or one shorter than the 4-byte type field, loops
                // back to re-test _listening.
                if (!ReadMsgQueue(_queue, buffer, buffer.Length, out read, QUEUE_READ_TIMEOUT, out flags) || read < 4 || !_listening)
                    continue;

                // Reads the first 4 bytes in the platform's byte order. Notification types other
                // than these two raise nothing.
                int message = BitConverter.ToInt32(buffer, 0);
                // Copying the event to a local means a handler removed between the null test and
                // the call cannot leave a null to invoke.
                EventHandler handler = null;
                if (message == PBT_RESUME)
                    handler = PowerStateResume;
                else if (message == PBT_TRANSITION)
                    handler = PowerStateTransition;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
            // The queue is closed only here, after the loop ends, so it is never closed while a
            // read is in progress.
            CloseMsgQueue(_queue);
        }
    }
}
