/*
 * Screen-off delay split into minute and second bytes, each 0–255. The values are not normalised,
 * so 0 minutes 90 seconds stays as given; the default is zero.
 */
namespace evroBex.Device.Params
{
    public class ScreenOffTime
    {
        public byte Minutes { get; set; }

        public byte Seconds { get; set; }


        public ScreenOffTime()
        {
            Minutes = 0;
            Seconds = 0;
        }


        public ScreenOffTime(byte minutes, byte seconds)
        {
            Minutes = minutes;
            Seconds = seconds;
        }


        public override string ToString() => string.Format("Minutes: {0}, Seconds: {1}", Minutes, Seconds);

    }
}
