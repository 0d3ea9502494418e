namespace evroBex
{
    /// <summary>
    /// GPIO pin numbers as the GPIO calls of UHFReader take them (an int).
    /// </summary>
    public static class GpioPinID
    {
        public const int GPIO2 = 2;
        public const int GPIO3 = 3;
        public const int GPIO4 = 4;
    }
}
