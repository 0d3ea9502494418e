namespace evroBex.Device.Params
{
    public class FindDevice
    {

        /// <summary>
        /// Find Device Mode.
        /// </summary>
        public FindDeviceMode Mode { get; set; }

        /// <summary>
        /// Active time, unit: second.
        /// </summary>
        public int Timeout { get; set; }


        /// <summary>
        /// Timeout is in seconds and is not range checked.
        /// </summary>
        public FindDevice(FindDeviceMode mode, int timeout)
        {
            Mode = mode;
            Timeout = timeout;
        }

        public override string ToString() => string.Format("Find Device Mode: {0}, Timeout: {1}", Mode, Timeout);

    }
}
