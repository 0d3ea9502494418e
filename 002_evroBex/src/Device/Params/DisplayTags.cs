/*
 * Two display flags, read-once and beep-and-vibrate, kept as bools; both default to true.
 */
namespace evroBex.Device.Params
{
    public class DisplayTags
    {
        public bool ReadOnce { get; set; }

        public bool BeepAndVibrate { get; set; }


        public DisplayTags() {
            ReadOnce = true;
            BeepAndVibrate = true;
        }

        /// <summary>
        /// Only the On member maps to true; Off, or any other byte value, gives false.
        /// </summary>
        public DisplayTags(ReadOnceState readOnce, BeepAndVibrateState beepAndVibrate)
        {
            ReadOnce = readOnce == ReadOnceState.On;
            BeepAndVibrate = beepAndVibrate == BeepAndVibrateState.On;
        }


        public override string ToString() => string.Format("ReadOnce: {0}, BeepAndVibrate: {1}", ReadOnce, BeepAndVibrate);

    }
}
