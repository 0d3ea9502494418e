namespace evroBex
{
    public enum ConnectType : byte
    {
        /// <summary>
        /// Values 3 and 4 are unused; serial is 5.
        /// </summary>
        Unknown = 0x00,

        /// <summary>
        /// Bluetooth Device.
        /// </summary>
        Bluetooth = 0x01,

        /// <summary>
        /// Bluetooth LE Device.
        /// </summary>
        BluetoothLe = 0x02,

        /// <summary>
        /// Serial Device.
        /// </summary>
        Serial = 0x05,
        // Names TagAccess uses: an alias keeps the value above, a new name has a value of its own.
        None = Unknown,
        Com = Serial,
        USB = 0x06
    }
}
