using System;

namespace TagAccess.Models.Events
{

    /// <summary>
    /// Device event arguments.
    /// </summary>
    public class DeviceEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets device serial number.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets different events.
        /// </summary>
        public DeviceEventType  EventType { get; set; }

        /// <summary>
        /// Both values are stored as given. Neither is checked for null.
        /// </summary>
        public DeviceEventArgs(string serialNumber, DeviceEventType  eventType)
        {
            this.SerialNumber = serialNumber;
            this.EventType = eventType;
        }
    }
}
